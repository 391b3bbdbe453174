/*
 * Builds a small level in code, loads it, then drives the player through it by setting input and
 * stepping frames. BuildLevel is registered as the builder of "Level", and it fills the static
 * fields, which Main reads right after LoadScene. The player walks right to the lever, passing the
 * coin at x 6, and presses the action button there. It then walks to the door and presses again,
 * and the final positions and states are printed. The lever's CallWhenSwitchedOn sends
 * UnlockTheDoor to the door, which links the two presses.
 */
using System;
using DrareTor;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part: builds the scene "Level" in code, as its scene file would hold it, loads it and
/// runs its frames at 60 per second while feeding input.
/// </summary>
public static class Program
{
    /// <summary>
    /// Set by BuildLevel and read by Main and WalkTo, so they hold values only once "Level" has
    /// been built.
    /// </summary>
    static CharacterController2D player;
    static Switch lever;
    static Door door;
    static WalkerEnemy enemy;

    public static void Main()
    {
        SceneManager.Register("Level", BuildLevel);
        SceneManager.LoadScene("Level");

        WalkTo(lever.transform.position.x);
        Press("Action");
        Engine.Run(1f);
        WalkTo(door.transform.position.x);
        Press("Action");
        Engine.Run(1f);

        Console.WriteLine("Player at " + player.transform.position);
        Console.WriteLine("Switch on: " + lever.On);
        Console.WriteLine("Gold: " + GoldCounter.Value);
        Console.WriteLine("Door open: " + door.Openned);
        Console.WriteLine("Enemy at " + enemy.transform.position);
    }

    static void BuildLevel()
    {
        var camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>().orthographicSize = 5;

        new GameObject("GameManager").AddComponent<GameManager>();

        var ground = new GameObject("Ground");
        ground.transform.position = new Vector3(10, -1, 0);
        ground.AddComponent<BoxCollider2D>().size = new Vector2(40, 1);

        var playerObject = new GameObject("Player");
        playerObject.layer = 8;
        playerObject.tag = "Player";
        playerObject.AddComponent<Animator>();
        playerObject.AddComponent<BoxCollider2D>();
        // Freezing y keeps the player at height 0 whatever its collider meets, so walking only
        // changes x.
        playerObject.AddComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezePositionY;
        player = playerObject.AddComponent<CharacterController2D>();

        var coin = new GameObject("Coin");
        coin.transform.position = new Vector3(6, 0, 0);
        coin.AddComponent<BoxCollider2D>().isTrigger = true;
        coin.AddComponent<Coin>().Value = 5;

        // The door starts locked; the lever's message below is what sends UnlockTheDoor to it.
        door = Actuator<Door>("Door", 16);
        door.locked = true;
        door.OpenDoorAnimation = "Open";
        door.ClosedDoorAnimation = "Closed";
        door.animator = door.GetComponent<Animator>();

        lever = Actuator<Switch>("Switch", 10);
        lever.SwitchedOnAnimation = "Open";
        lever.SwitchedOffAnimation = "Closed";
        lever.animator = lever.GetComponent<Animator>();
        // Switching the lever on sends the door's object the message UnlockTheDoor.
        lever.CallWhenSwitchedOn = new[] { new CallFunction { Target = door.gameObject, MethodName = "UnlockTheDoor" } };

        var enemyObject = new GameObject("Walker");
        enemyObject.layer = 9;
        enemyObject.transform.position = new Vector3(20, 0, 0);
        enemyObject.AddComponent<Animator>();
        enemyObject.AddComponent<BoxCollider2D>();
        enemyObject.AddComponent<Rigidbody2D>();
        enemy = enemyObject.AddComponent<WalkerEnemy>();
        // These areas are offsets from the enemy's position; CharacterBase.CheckTrigger mirrors
        // such areas on x when the character faces left.
        enemy.GroundDetectionPoint = new Vector3(0, -0.5f, 0);
        enemy.WallDetectorArea = new Bounds(new Vector3(0.75f, 0, 0), new Vector3(0.2f, 0.5f, 0));
        enemy.walk.AbyssDetectionArea = new Bounds(new Vector3(0.75f, -0.75f, 0), new Vector3(0.2f, 0.5f, 0));
        enemy.walk.WalkSpeed = 2;

        var canvas = new GameObject("Canvas");
        canvas.AddComponent<Canvas>();
        var bar = new GameObject("LifeBar");
        bar.transform.SetParent(canvas.transform);
        var life = bar.AddComponent<LifeCounter>();
        life.lifeBar = bar.AddComponent<Image>();
        life.lifebarText = new GameObject("LifeText").AddComponent<Text>();
        // The text object is parented under the bar, so the life text sits inside the bar on the
        // canvas.
        life.lifebarText.transform.SetParent(bar.transform);
    }

    /// <summary>
    /// A trigger with an animator holding the open and closed states.
    /// </summary>
    static T Actuator<T>(string name, float x) where T : Component
    {
        // The trigger collider, the animator and its two states exist before T is added. The Door
        // and Switch animation fields above name these same "Open" and "Closed" states.
        var go = new GameObject(name);
        go.transform.position = new Vector3(x, 0, 0);
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        var animator = go.AddComponent<Animator>();
        animator.AddState("Open", 0.5f);
        animator.AddState("Closed", 0.5f);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Holds the axis at 1 and steps single frames until the player is within 0.5 of x, which for
    /// the lever at 10 means 9.5. It then releases the axis and runs on so the lerped walk speed
    /// settles.
    /// </summary>
    static void WalkTo(float x)
    {
        UnityEngine.Input.SetAxis("Horizontal", 1);
        // The loop ends only when the player's x reaches x - 0.5.
        while (player.transform.position.x < x - 0.5f)
        {
            Engine.Frame();
        }
        UnityEngine.Input.SetAxis("Horizontal", 0);
        Engine.Run(0.5f);
    }

    /// <summary>
    /// The button is down for exactly one Engine.Frame, so CharacterController2D.Update sees one
    /// button-down and calls Actuate at most once.
    /// </summary>
    static void Press(string button)
    {
        UnityEngine.Input.SetButton(button, true);
        Engine.Frame();
        UnityEngine.Input.SetButton(button, false);
    }
}
