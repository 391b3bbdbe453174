/*
 * Runs the walker's step sequence from Update and overrides FixedUpdate as empty, so the probes
 * and walking run once per rendered frame. It calls Die the first time damage.life is zero or
 * below. Its HandleWalk differs from the base only at ledges, where turning depends on a random
 * roll.
 */
using UnityEngine;

namespace DrareTor
{
    public class WalkerEnemy : WalkerBase
    {

        [System.Serializable]
        public class LFlip
        {
            [Range(0, 100), Tooltip("When is facing the abyss, it will (Or will not) flip.")]
            public float WhenFacingTheAbyss = 100;
        }



        public LFlip flip;

        public override void FixedUpdate()
        {
        }

        public virtual void Update()
        {
            if (rootMotion.UseRootMotion)
            {
                HandleRootMotion();
                return;
            }
            if (damage.life <= 0 && !dead) Die();
            if (dead || rootMotion.CutsceneMode)
                return;

            HandleTimeCounters();
            HandleDamage();
            HandleGroundAndWallDetection();
            HandleAbyssDetection();
            HandleWalk();
        }

        private void LateUpdate()
        {
        }

        private void ForceXScale()
        {
            transform.LossyScaleXSign(facingRight ? 1 : -1);
        }

        protected override void HandleWalk()
        {
            if (stunned && !walk.WalkOnDamage)
                return;

            if (grounded)
            {
                // A wall still forces a turn. At a ledge, a roll is made each frame against
                // WhenFacingTheAbyss: at 0 it never turns, and at 50 it turns on roughly half the
                // frames. If it does not turn, it walks on.
                if (FacingWall || ((facingAbyss) && Random.Range(0f, 100.1f) < flip.WhenFacingTheAbyss))
                {
                    Flip(!facingRight);
                }
                else
                {
                    CrossFade(walk.WalkAnimation, 0);
                    velocity = new Vector2(Mathf.Lerp(velocity.x, facingRight ? walk.WalkSpeed : -walk.WalkSpeed, walk.WalkAceleration * Time.deltaTime), velocity.y);
                }
            }

        }
    }
}
