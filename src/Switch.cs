/*
 * A toggle that a character can actuate while standing inside its trigger. Entering the trigger
 * registers the switch as the character controller's Activator, and leaving clears it. Actuate
 * flips On, plays the matching animator state and, once that clip has finished, invokes the
 * matching CallFunction list. It stops responding after MaxTimesToSwitch toggles.
 */
using System.Collections;
using UnityEngine;

public class Switch : DamageTaker, Actuable
{
    [GetComponentHere(false, false)]
    public Animator animator;
    public bool On;
    private int switchedTimes = 0;
    [AnimatorStatesDropdown("animator")]
    public string SwitchedOnAnimation;
    [AnimatorStatesDropdown("animator")]
    public string SwitchedOffAnimation;
    public CallFunction[] CallWhenSwitchedOn;
    public CallFunction[] CallWhenSwitchedOff;
    public int MaxTimesToSwitch = 2;
    // Start is called before the first frame update
    void Start()
    {
        // Sets the starting animator state at once, with no crossfade, and calls no functions.
        if (On)
        {
            animator.CrossFade(SwitchedOnAnimation, 0);
        }
        else
        {
            animator.CrossFade(SwitchedOffAnimation, 0);
        }
    }

    public void Actuate()
    {
        // With the default limit of 2, the switch can be turned on once and off once. Calls after
        // that do nothing.
        if (switchedTimes >= MaxTimesToSwitch)
        {
            return;
        }
        switchedTimes++;
        On = !On;
        if (On)
        {
            StartCoroutine(StartAndWaitAnimation(SwitchedOnAnimation, CallWhenSwitchedOn));
        }
        else
        {
            StartCoroutine(StartAndWaitAnimation(SwitchedOffAnimation, CallWhenSwitchedOff));
        }
    }
    IEnumerator StartAndWaitAnimation(string animation, CallFunction[] functionsTocall)
    {
        animator.CrossFade(animation, 0);
        // Waits one frame and then a fixed update so the animator has entered the new state before
        // its clip is read. The layer must have at least one clip playing for clipInfo[0] to
        // exist.
        yield return new WaitForEndOfFrame();
        yield return new WaitForFixedUpdate();
        var clipInfo = animator.GetCurrentAnimatorClipInfo(0);
        // The functions run only after the full clip length has passed, so they follow the end of
        // the visible animation.
        yield return new WaitForSeconds(clipInfo[0].clip.length);
        CallFunction.CallAll(functionsTocall);
    }

    public void Test()
    {
        print("Funcionando o acionador");
    }
    public void Test2()
    {
        print("Funcionando o acionador 2");
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        DrareTor.CharacterController2D characterController2D = collision.gameObject.GetComponent<DrareTor.CharacterController2D>();
        if (characterController2D != null)
        {
            characterController2D.Activator = this;
        }
    }
    void OnTriggerExit2D(Collider2D collision)
    {
        DrareTor.CharacterController2D characterController2D = collision.gameObject.GetComponent<DrareTor.CharacterController2D>();
        if (characterController2D != null)
        {
            characterController2D.Activator = null;
        }
    }

    /// <summary>
    /// Damage has no effect on a switch, so it changes state only through Actuate.
    /// </summary>
    public override void TakeDamage(EnemyAIAttackCollider Agressor, bool agressorOnRight)
    {

    }
}
