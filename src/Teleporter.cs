using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DrareTor;

/// <summary>
/// Portal that either loads TeleportToScene or hands the player to ToAnotherPortal; if both are
/// set, Actuate starts both sequences.
/// </summary>
public class Teleporter : MonoBehaviour, Actuable
{
    [InputAxesListDropdown(), Tooltip("Button used to Teleport.")]
    public string ButtonToTeleport;

    [Header("Teleport Emission")]
    [AnimatorStatesDropdown()]
    public string PortalIdle;

    [AnimatorStatesDropdown()]
    public string TeleportEmissionAnimation;

    [AnimatorGetStateLength("TeleportEmissionAnimation")]
    public float EmissionDuration;


    [Header("Teleport Reception")]
    [AnimatorStatesDropdown()]
    public string TeleportReceptionAnimation;

    [AnimatorGetStateLength("TeleportReceptionAnimation")]
    public float ReceptionDuration;


    [Header("Settings")]
    public LayerMask playerLayer = 1 << 8; // used for knowing wich layer the teleport is gonna be detected
    public Vector3 positionOffset; // used for fix the teleports position
    public string TeleportToScene; // the next scene name
    public Teleporter ToAnotherPortal;


    /// <summary>
    /// True while a send or receive sequence runs; it blocks new teleports and stops trigger events
    /// from changing player or Activator.
    /// </summary>
    private bool Teleporting;
    /// <summary>
    /// Set only from trigger events, so Actuate does nothing until a CharacterController2D has
    /// stayed inside the trigger.
    /// </summary>
    private CharacterController2D player; // used for storing the player

    void Start()
    {
       
    }

    void Update()
    {
        
    }

    public void Actuate()
    {
        if (!Teleporting)
        {
            if (TeleportToScene != string.Empty && player != null)
            { // if the scene name is different than an empty string then it should teleport to another scene and wait some seconds for run it
                StartCoroutine(WaitToTeleportToAnotherScene(player));
            }
            if (ToAnotherPortal != null && player != null)
            {
                StartCoroutine(WaitToEmitToAnotherPortal(player));
            }
        }
    }

    void OnTriggerStay2D(Collider2D collision) // evokes while collider is in touch with another collider
    {
        // This runs every physics step while the player is inside, so player and Activator are
        // refreshed each step.
        if (!Teleporting && playerLayer.Contains(collision.gameObject.layer))
        { // check if is the player layer and is not teleporting 
            player = collision.gameObject.GetComponent<CharacterController2D>(); // get the player controller
            if (player != null)
            {
                player.Activator = this;
            }
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        // During a teleport an exit is ignored, so player and Activator keep their values.
        if (!Teleporting && playerLayer.Contains(collision.gameObject.layer))
        { // check if is the player layer and is not teleporting 
            player = collision.gameObject.GetComponent<CharacterController2D>(); // get the player controller
            if (player != null)
            {
                player.Activator = null;
            }
        }
    }

    IEnumerator WaitToTeleportToAnotherScene(CharacterController2D player)
    { // wait and then teleports the player to another scene
        Teleporting = true;
        player.EnableCutsceneMode(); // disable player motion 
        GetComponent<Animator>().CrossFade(TeleportEmissionAnimation, 0f); // play emission animation

        AsyncOperation sceneLoad = SceneManager.LoadSceneAsync(TeleportToScene); // load the scene async
        // With activation off, Unity stops progress at 0.9 and isDone stays false until activation
        // is allowed again.
        sceneLoad.allowSceneActivation = false; // disable automatic scene activation

        float expireTime = Time.time + EmissionDuration;
        while (Time.time < expireTime)
        {
            // t is 30 * deltaTime, about 0.5 at 60 fps, so the player covers half the remaining
            // gap each frame; below 30 fps t clamps to 1 and the player snaps onto the portal.
            player.transform.position = Vector3.Lerp(player.transform.position, transform.position + positionOffset, 30 * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }

        // Waits until loading reaches the 0.9 mark; if it already has, this loop is skipped.
        while (!sceneLoad.isDone && sceneLoad.progress < 0.9f)
        {
            // The game is frozen while loading finishes.
            Time.timeScale = 0;
            yield return new WaitForEndOfFrame();
        }
        // timeScale carries over into the next scene, so it must be back at 1 before activation.
        Time.timeScale = 1;

        sceneLoad.allowSceneActivation = true;
    }


    IEnumerator WaitToEmitToAnotherPortal(CharacterController2D player)
    { // wait and then sends the player to another portal
        Teleporting = true;
        player.EnableCutsceneMode(); // disable player motion 
        GetComponent<Animator>().CrossFade(TeleportEmissionAnimation, 0f); // play emission animation


        var expireTime = Time.time + EmissionDuration;
        while (Time.time < expireTime)
        {
            var pos = player.transform.position;
            // Only x is pulled toward the portal; t is 5 * deltaTime, about 0.083 per frame at 60
            // fps.
            pos.x = Mathf.Lerp(player.transform.position.x, transform.position.x + positionOffset.x, 5 * Time.deltaTime);
            player.transform.position = pos;
            yield return new WaitForEndOfFrame();
        }
        GetComponent<Animator>().CrossFade(PortalIdle, 0f);

        // Cutscene mode stays on here; the receiving portal turns it off after its animation.
        ToAnotherPortal.RecieveTeleporter(player);
        // Cleared right after the hand-off, so this portal can be used again while the other one
        // is still receiving.
        Teleporting = false;
    }


    public void RecieveTeleporter(CharacterController2D player)
    {
        StartCoroutine(RecieveTeleport(player));
    }

    IEnumerator RecieveTeleport(CharacterController2D player)
    {   // wait some seconds for make the recieving animation effect
        Teleporting = true;

        // The player and the main camera snap straight to this portal; positionOffset is not
        // applied here.
        player.transform.position = this.transform.position;
        Camera.main.transform.position = this.transform.position;

        this.GetComponent<Animator>().CrossFade(TeleportReceptionAnimation, 0f); // play the recieving teleport animation

        yield return new WaitForSeconds(ReceptionDuration);

        // Player control returns only after ReceptionDuration has passed.
        player.EnableCutsceneMode(false);
        Teleporting = false;

        this.GetComponent<Animator>().CrossFade(PortalIdle, 0f);
    }
}
