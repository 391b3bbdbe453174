/*
 * Opens and closes through the Actuable interface when a CharacterController2D in its trigger
 * actuates it. Actuate flips Openned at once and starts a coroutine for the new state. The
 * coroutine waits for any earlier animation to finish, plays the matching state, waits for its
 * clip length, then runs the open or closed callbacks.
 */
using DrareTor;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Door : UnityEngine.MonoBehaviour, Actuable {
    [GetComponentHere]
    public Animator animator;

    /// <summary>
    /// Counts every toggle, whether it opens or closes the door; with 1 the door can be toggled
    /// only once.
    /// </summary>
    public int maxTimesToOpen = 9999;

    public bool Openned;
    public bool locked;


    int switchedTimes;

    [AnimatorStatesDropdown("animator")]
    public string OpenDoorAnimation;
    [AnimatorStatesDropdown("animator")]
    public string ClosedDoorAnimation;

    public CallFunction[] CallsWhenTheDoorHasBeenOpened;
    public CallFunction[] CallsWhenTheDoorHasBeenClosed;


    bool inAnimation;

    /// <summary>
    /// A normalized time offset of 1 starts the state at its end, so the door shows its final open
    /// or closed pose without playing the animation.
    /// </summary>
    private void Start() {
        if (Openned) {
            animator.CrossFade(OpenDoorAnimation, 0, 0, 1f);
        }
        else {
            animator.CrossFade(ClosedDoorAnimation, 0, 0, 1f);
        }
    }

    public void UnlockTheDoor() {
        locked = false;
    }

    public void Actuate() {
        if (locked) return;
        if (switchedTimes >= maxTimesToOpen) return;
        switchedTimes++;
        
        Openned = !Openned;
        if (Openned) {
            StartCoroutine(StartAndWaitAnimation(OpenDoorAnimation, CallsWhenTheDoorHasBeenOpened));
        }
        else {
            StartCoroutine(StartAndWaitAnimation(ClosedDoorAnimation, CallsWhenTheDoorHasBeenClosed));
        }
    }




    IEnumerator StartAndWaitAnimation(string animation, CallFunction[] functionsTocall) {
        while (inAnimation) {
            yield return new WaitForEndOfFrame();
        }
        inAnimation = true;
        

        animator.CrossFade(animation, 0f);
        // Waiting a frame and a fixed step lets the Animator enter the new state before its clip
        // length is read from layer 0.
        yield return new WaitForEndOfFrame();
        yield return new WaitForFixedUpdate();
        
        var clipInfo = animator.GetCurrentAnimatorClipInfo(0);       
        yield return new WaitForSeconds(clipInfo[0].clip.length);

        CallFunction.CallAll(functionsTocall);

        inAnimation = false;
    }

    void OnTriggerEnter2D(Collider2D collision) {
        var mover = collision.gameObject.GetComponent<CharacterController2D>();

        if (mover != null) {
            mover.Activator = this;
        }
    }

    void OnTriggerExit2D(Collider2D collision) {
        var mover = collision.gameObject.GetComponent<CharacterController2D>();

        if (mover != null) {
            mover.Activator = null;
        }
    }
}
