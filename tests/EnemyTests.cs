/*
 * Scenario tests for the enemy behaviours, the NPC and the rotating mirror. Each test builds a
 * level through World's Scene and steps time with Engine.Frame and Engine.Run. Walker assembles a
 * walker with fixed ground, wall and ledge probes. Hit makes a box whose EnemyAIAttackCollider
 * deals a set damage, and Range steps frames while recording the lowest and highest x that a
 * transform reaches. Assertions read the playing clip name through St from states that each scene
 * adds to its Animator. Between runs, the tests move targets, hitboxes and cameras by hand into
 * and out of trigger areas.
 */
using DrareTor;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EnemyTests : World
{
    static string St(Component c) => c.GetComponent<Animator>().GetCurrentAnimatorClipInfo(0)[0].clip.name;
    /// <summary>
    /// Builds a walker of type T at (x, 0) with an Animator, a box and a Rigidbody2D. Its probes
    /// sit relative to the body: the ground point half a unit down, a 0.2 by 0.5 wall box at x
    /// offset 0.75, and a ledge box at offset (0.75, -0.75). It walks at 2 units per second, the
    /// speed the walker test reads back from velocity.
    /// </summary>
    static T Walker<T>(float x) where T : WalkerBase
    {
        var go = Go("W", x, 0, 9);
        go.AddComponent<Animator>();
        Box(go);
        go.AddComponent<Rigidbody2D>();
        var w = go.AddComponent<T>();
        w.GroundDetectionPoint = new Vector3(0, -0.5f);
        w.WallDetectorArea = new Bounds(new Vector3(0.75f, 0), new Vector3(0.2f, 0.5f));
        w.walk.AbyssDetectionArea = new Bounds(new Vector3(0.75f, -0.75f), new Vector3(0.2f, 0.5f));
        w.walk.WalkSpeed = 2;
        return w;
    }
    /// <summary>
    /// A hitbox at (x, y): a box passed true, with a Rigidbody2D and an EnemyAIAttackCollider
    /// dealing d damage. Tests park it far away and then move it onto a target to strike.
    /// </summary>
    static GameObject Hit(float x, float y, float d)
    {
        var go = Go("H", x, y, 10);
        Box(go, 1, 1, true);
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<EnemyAIAttackCollider>().DamageValue = d;
        return go;
    }
    /// <summary>
    /// Counts each Engine.Frame as 1/60 s and keeps stepping until s seconds are reached. It
    /// returns the smallest x seen in .x and the largest in .y, starting from the current x. Float
    /// steps of 1/60 can add one extra frame.
    /// </summary>
    static Vector2 Range(Transform t, float s)
    {
        var r = new Vector2(t.position.x, t.position.x);
        for (float e = 0; e < s; e += 1 / 60f)
        {
            Engine.Frame();
            r = new Vector2(Mathf.Min(r.x, t.position.x), Mathf.Max(r.y, t.position.x));
        }
        return r;
    }
    // Job 15: Patrol enemy.
    [Fact]
    public void PatrolTurnsFlashesAndDies()
    {
        EnemyBG e = null;
        Scene(() =>
        {
            Box(Go("G", 0, -1), 6, 1);
            Box(Go("Wall", -2.5f));
            var go = Go("E", 0, 0, 9);
            go.AddComponent<Rigidbody2D>();
            go.AddComponent<SpriteRenderer>();
            e = go.AddComponent<EnemyBG>();
            e.speed = 2;
            e.health = 3;
            e.layerGround = 1;
            // The probes sit at x offset -0.6, so the enemy first heads left; parenting them makes
            // them move with the enemy.
            e.groudCheck = Go("g", -0.6f, -0.8f).transform;
            e.wallCheck = Go("w", -0.6f).transform;
            e.groudCheck.SetParent(go.transform);
            e.wallCheck.SetParent(go.transform);
        });
        // The floor is 6 wide at y = -1 and ends at x = ±3, and the wall stands at x = -2.5.
        // Turning when the wall probe, 0.6 ahead, meets the wall's side near x = -2 gives about
        // -1.4. Turning when the ground probe passes the floor's end gives about 2.4, so both
        // ranges leave a little room for overshoot.
        var r = Range(e.transform, 5);
        Assert.InRange(r.x, -1.6f, -1.2f);
        Assert.InRange(r.y, 2.4f, 2.9f);
        var s = e.GetComponent<SpriteRenderer>();
        var c = Color.white;
        // c tracks the last colour seen, so a red that lasts several frames counts once; three
        // flashes must follow one hit within 60 frames.
        int n = 0;
        e.TakeDamage(1);
        for (int i = 0; i < 60; i++, Engine.Frame())
            if (s.color != c && (c = s.color) == Color.red)
                n++;
        Assert.Equal(3, n);
        // Health 3 - 1 - 2 reaches 0, and the further 5 damage must not push it below 0. One frame
        // later the destroyed enemy compares equal to null.
        e.TakeDamage(2);
        e.TakeDamage(5);
        Assert.Equal(0, e.health);
        Engine.Frame();
        Assert.True(e == null);
    }
    // Job 16: WalkerBase / WalkerEnemy.
    [Fact]
    public void WalkerTurnsAtWallAndLedgeAndDies()
    {
        WalkerEnemy w = null;
        GameObject h = null;
        var clip = new AudioClip("Land", 1);
        Scene(() =>
        {
            Box(Go("G", 0, -1), 8, 1);
            Box(Go("Wall", 3, 0, 11));
            w = Walker<WalkerEnemy>(0);
            w.walk.WallLayer = 1 << 11;
            w.walk.LandSfx = clip;
            h = Hit(0, 9, 100);
        });
        // A fixed seed makes any random choice in the walker repeat from run to run.
        Random.InitState(1);
        Engine.Run(0.5f);
        // By 0.5 s the walker moves right at WalkSpeed 2, compared to one decimal place.
        Assert.Equal(2, w.velocity.x, 1);
        // The 8-wide floor ends at x = -4 and the wall's near side is at x = 2.5. Turning on the
        // ledge box and the wall box, both 0.75 ahead, keeps x between about -3.6 and 1.9.
        var r = Range(w.transform, 4);
        Assert.InRange(r.x, -3.6f, -3.1f);
        Assert.InRange(r.y, 1.4f, 1.9f);
        Assert.Contains(AudioSource.Played, p => p.clip == clip);
        // Moving the 100-damage hitbox onto the walker must kill it within 0.1 s.
        h.transform.position = w.transform.position;
        Engine.Run(0.1f);
        Assert.True(w.dead);
    }
    // Job 17: AttackerEnemy.
    [Fact]
    public void AttackerAttacksAndTurnsToTargetBehind()
    {
        AttackerEnemy a = null;
        GameObject p = null;
        Scene(() =>
        {
            Box(p = Go("P", 1, 0, 8));
            var go = Go("A");
            go.AddComponent<Animator>().AddState("Bite", 0.5f);
            a = go.AddComponent<AttackerEnemy>();
            a.attack.animation = "Bite";
            a.attack.Duration = 0.5f;
            // TargetLayer 256 is 1 << 8, the number used when building P. The attack area around
            // (1, 0) covers P at x = 1, while the turn-back area around (-1, 0) does not.
            a.attack.TargetLayer = 256;
            a.AttackTriggerArea = new Bounds(new Vector3(1, 0), Vector3.one);
            a.TurnBackTriggerArea = new Bounds(new Vector3(-1, 0), Vector3.one);
        });
        Engine.Frame();
        Assert.True(a.Attacking);
        Assert.Equal("Bite", St(a));
        // 0.6 s outlasts the 0.5 s Bite. With the target still in range, a new attack must begin
        // within the next 0.5 s.
        Engine.Run(0.6f);
        Assert.False(a.Attacking);
        Engine.Run(0.5f);
        Assert.True(a.Attacking);
        Engine.Run(0.6f);
        // Moving the target into the turn-back area behind makes the attacker face left by the
        // next frame.
        p.transform.position = new Vector3(-1, 0);
        Engine.Frame();
        Assert.False(a.facingRight);
    }
    // Job 18: Bat.
    [Fact]
    public void BatWakesAndReturnsAsleepOnceCameraIsFar()
    {
        Bat b = null;
        GameObject p = null;
        Scene(() =>
        {
            Box(p = Go("P", 1, -2, 8));
            p.tag = "MainCamera";
            p.AddComponent<Camera>();
            var go = Go("B");
            var an = go.AddComponent<Animator>();
            an.AddState("Idle", 1);
            an.AddState("Wake", 0.5f, new Vector2(4, -2));
            go.AddComponent<Rigidbody2D>();
            b = go.AddComponent<Bat>();
            b.idle.IdleAnimation = "Idle";
            // The wake box, centred at (0, -2) and 4 by 2, covers P at (1, -2). P also carries the
            // MainCamera tag and a Camera, so it doubles as Camera.main.
            b.wake.Trigger = new TriggerBox { Bounds = new Bounds(new Vector3(0, -2), new Vector3(4, 2)), TargetLayer = 256 };
            b.wake.animation = new MoveAnimation { Name = "Wake", duration = 0.5f, useRootMotion = true, AnimatorMediator = b };
        });
        Engine.Run(0.5f);
        Assert.Equal("Wake", St(b));
        // The bat moves along the (4, -2) direction, so y stays at -x / 2. After 0.5 s, x must lie
        // between 1.8 and 2.
        Vector3 w = b.transform.position;
        Assert.InRange(w.x, 1.8f, 2);
        Assert.Equal(-w.x / 2, w.y, 3);
        // With the camera 30 units away, the bat goes back to sleep: it returns to the origin,
        // plays Idle and clears waked.
        p.transform.position = new Vector3(30, 0);
        Engine.Run(0.1f);
        Assert.Equal(Vector3.zero, b.transform.position);
        Assert.Equal("Idle", St(b));
        Assert.False(b.waked);
    }
    // Job 19: MotherSpiderComplement.
    [Fact]
    public void SpiderThrowsWebsUntilDead()
    {
        GameObject h = null;
        Scene(() =>
        {
            var w = Walker<WalkerEnemy>(0);
            h = Hit(0, 9, 100);
            var m = w.gameObject.AddComponent<MotherSpiderComplement>();
            m.walkerEnemy = w;
            m.ThrowWebEverySeconds = 1;
            m.Target = Go("T", 0, -1).transform;
            var web = Go("Web");
            web.AddComponent<SpriteRenderer>();
            m.WebPrefab = Engine.MakePrefab(web);
        });
        // After 1.05 s with ThrowWebEverySeconds = 1, exactly one SpriteRenderer is found: the
        // thrown web, placed at the target's (0, -1).
        Engine.Run(1.05f);
        var webs = Object.FindObjectsOfType<SpriteRenderer>();
        Assert.Single(webs);
        Assert.Equal(new Vector3(0, -1), webs[0].transform.position);
        // Killing the spider stops the throwing. The 1.5 s run passes the 2 s mark, yet the count
        // stays at one.
        h.transform.position = Vector3.zero;
        Engine.Run(1.5f);
        Assert.Single(Object.FindObjectsOfType<SpriteRenderer>());
    }
    // Job 20: NPC.
    [Fact]
    public void NpcAlternatesIdleAndWalkAndTurnsAtScope()
    {
        NPC n = null;
        CharacterController2D p = null;
        Scene(() =>
        {
            Box(Go("G", 0, -1), 20, 1);
            p = Player(9, 9);
            // The AutoDialog box at (9, 5) is out of the player's reach at (9, 9) until the player
            // is moved onto it.
            var d = Go("D", 9, 5);
            Box(d, 1, 1, true);
            var b = d.AddComponent<DialogueBox>();
            b.General.AutoDialog = true;
            b.General.Baloon = Go("B").transform;
            b.General.TextUI = Go("T").AddComponent<Text>();
            b.dialogue.phrases = new[] { new DialogueBox.Dialogue.Phrase { Others = new DialogueBox.Dialogue.Phrase.config { calls = new CallFunction[0], animations = new DialogueBox.Dialogue.Phrase.DialogAnimation[0] } } };
            n = Walker<NPC>(0);
            var an = n.GetComponent<Animator>();
            an.AddState("Idle", 1);
            an.AddState("Walk", 1);
            n.idle.IdleAnimation = "Idle";
            n.walk.WalkAnimation = "Walk";
            // Each time range has equal min and max of 1 s, and ProbabilityToFlip is 100, which
            // leaves no random spread in when the NPC switches. WalkScope spans x from -1 to 1
            // around its start.
            n.Ai = new NPC.ai { walkTimeMinRange = 1, walkTimeMaxRange = 1, idleTimeMinRange = 1, idleTimeMaxRange = 1, ProbabilityToFlip = 100, WalkScope = new Bounds(Vector3.zero, new Vector3(2, 2)), dialogueBox = b };
        });
        Engine.Frame();
        Assert.False(n.facingRight);
        Engine.Run(0.9f);
        Assert.Equal("Walk", St(n));
        Assert.True(n.facingRight);
        Engine.Run(0.2f);
        // State 0 is checked alongside the Idle clip, and state 1 after the following 1 s idle
        // period.
        Assert.Equal(0, n.state);
        Assert.Equal("Idle", St(n));
        Assert.False(n.facingRight);
        Engine.Run(1);
        Assert.Equal(1, n.state);
        // Once the player reaches the dialogue box, the NPC keeps state 1 yet shows Idle rather
        // than Walk.
        p.transform.position = new Vector3(9, 5);
        Engine.Run(0.2f);
        Assert.Equal(1, n.state);
        Assert.Equal("Idle", St(n));
    }
    // Job 21: RotatingMirror.
    [Fact]
    public void MirrorTurnsOnHitAndKeyOneTurnAtATime()
    {
        RotatingMirror m = null;
        Scene(() =>
        {
            var go = Go("M");
            Box(go);
            m = go.AddComponent<RotatingMirror>();
            m.RotationDuration = 0.5f;
            // The hitbox at x = 0.8 overlaps the mirror from the start, so a turn begins at once.
            // 0.2 s into the 0.5 s turn, the angle must lie between 5 and 40 degrees.
            Hit(0.8f, 0, 1);
        });
        Engine.Run(0.2f);
        Assert.InRange(m.transform.eulerAngles.z, 5, 40);
        // The o key is held for a single frame only.
        UnityEngine.Input.SetKey("o", true);
        Engine.Frame();
        UnityEngine.Input.SetKey("o", false);
        Engine.Run(1);
        // (z + 1) % 360 within 0..2 accepts an angle within one degree of 0, on either side of the
        // wrap at 360.
        Assert.InRange((m.transform.eulerAngles.z + 1) % 360, 0, 2);
    }
}
