/*
 * Wandering NPC that alternates between idle and walking on random timers. A DelayedCall chain
 * restarts ChangeState after each state change, and each change may randomly flip the NPC's
 * facing. FixedUpdate walks only in the walking state and turns back past the WalkScope x limits.
 * While the dialogue box runs, the NPC holds its idle animation.
 */
using System;
using DrareTor;
using UnityEngine;

public class NPC : WalkerBase
{
    public ai Ai;
    [ReadOnlyInPlayMode]
    public int state;//0 = idle, 1 = walking;
    [ReadOnlyInPlayMode]
    public bool InDialog;

    /// <summary>
    /// Runs base setup, then starts the timer chain; since state begins at 0, the NPC walks first.
    /// </summary>
    public override void OnEnable()
    {
        base.Start();
        ChangeState();
    }

    /// <summary>
    /// Each call schedules the next one with a random delay from the range of the state just
    /// entered.
    /// </summary>
    void ChangeState()
    {
        if (state == 0)
        {
            state = 1;
            an.CrossFade(walk.WalkAnimation, 0f);
            MonobehaviourMethods.DelayedCall(this, ChangeState, UnityEngine.Random.Range(Ai.walkTimeMinRange, Ai.walkTimeMaxRange));
        }
        else
        {
            state = 0;
            an.CrossFade(idle.IdleAnimation, 0f);
            MonobehaviourMethods.DelayedCall(this, ChangeState, UnityEngine.Random.Range(Ai.idleTimeMinRange, Ai.idleTimeMaxRange));
        }

        // ProbabilityToFlip 0 never flips, because the roll is never below 0.
        if (UnityEngine.Random.Range(0f, 100.001f) < Ai.ProbabilityToFlip)
        {
            // The next state change is already scheduled, so returning here only skips the flip.
            if (Ai.dialogueBox != null)
                if (Ai.dialogueBox.running)
                    return;

            Flip();
        }
    }

    /// <summary>
    /// Flips only when beyond a limit and still facing outward; for example, left of min.x while
    /// facing left turns right.
    /// </summary>
    public void CheckLimit()
    {
        if (transform.position.x < Ai.WalkScope.min.x && !facingRight)
        {
            Flip();
        }
        else if (transform.position.x > Ai.WalkScope.max.x && facingRight)
        {
            Flip();
        }
    }

    public override void FixedUpdate()
    {
        // Root motion is handled before the dead and cutscene checks.
        if (rootMotion.UseRootMotion)
        {
            HandleRootMotion();
            return;
        }

        if (dead || rootMotion.CutsceneMode) return;

        if (Ai.dialogueBox != null)
        {
            if (Ai.dialogueBox.running)
            {
                an.CrossFade(idle.IdleAnimation, 0f);
                return;
            }
        }

        HandleGroundAndWallDetection();
        HandleAbyssDetection();

        if (state == 1)
        {
            HandleWalk();
            CheckLimit();
        }
    }

    [System.Serializable]
    public class ai
    {
        /// <summary>
        /// Delay ranges drawn with Random.Range for each walk and idle period.
        /// </summary>
        public float walkTimeMinRange;
        public float walkTimeMaxRange;
        public float idleTimeMinRange;
        public float idleTimeMaxRange;
        [Range(0f, 100f)]
        public float ProbabilityToFlip;
        [ReadOnly]
        public Bounds WalkScope;
        public DialogueBox dialogueBox;
    }
}
