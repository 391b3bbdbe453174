/*
 * Enemy that attacks when a target enters its attack area and turns around when one is behind it.
 * Each Update flips first, then attacks, then refreshes the stun and attack flags, then handles
 * damage. An attack locks the enemy by setting StunExpirationTime, and a fatigue delay keeps it
 * from attacking again at once.
 */
using UnityEngine;
namespace DrareTor
{
    public class AttackerEnemy : EnemyBase
    {
        [System.Serializable]
        public class Attack
        {
            [AnimatorStatesDropdown]
            public string animation;
            [AnimatorGetStateLength("animation")]
            public float Duration;
            public LayerMask TargetLayer;
            public float Fatigue = 0.5f;
            public bool WhileDamage = true;
        }
        public Attack attack;
        [HideInInspector]
        public Bounds AttackTriggerArea;
        [HideInInspector]
        public Bounds TurnBackTriggerArea;
        [ReadOnlyInPlayMode]
        public bool Attacking = false;
        [ReadOnlyInPlayMode]
        public float AttackFatigueExpireTime;
        private float BlockFlipExpireTime;
        public override void Update()
        {
            if (dead || rootMotion.CutsceneMode) return;
            HandleFlipToPlayer();
            HandleAttack();

            HandleTimeCounters();
            HandleDamage();


        }
        protected override void HandleTimeCounters()
        {
            // Attacking and stunned both follow StunExpirationTime, so an attack ends exactly when
            // its stun time runs out.
            if (Time.time < StunExpirationTime)
            {
                stunned = true;
                Attacking = true;
            }
            else
            {
                Attacking = false;
                stunned = false;
            }
        }
        protected override void HandleDamage()
        {
            if (stunned) return;
            base.HandleDamage();
        }
        public virtual void HandleAttack()
        {
            // With WhileDamage on, a stunned enemy can still attack, as long as its fatigue time
            // has passed.
            if ((stunned && !attack.WhileDamage) || Time.time < AttackFatigueExpireTime) return;
            if (CheckTrigger(AttackTriggerArea, attack.TargetLayer, Color.red))
            {
                Attacking = true;
                stunned = true;
                // Example: at time 10 with Duration 0.8 and Fatigue 0.5 the attack lasts until
                // 10.8 and the next one can start after 11.3.
                StunExpirationTime = Time.time + attack.Duration;
                AttackFatigueExpireTime = StunExpirationTime + attack.Fatigue;
                CrossFade(attack.animation);
            }
        }

        public virtual void HandleFlipToPlayer()
        {
            if (Attacking || (stunned && !attack.WhileDamage) || Time.time < BlockFlipExpireTime) return;
            if (CheckTrigger(TurnBackTriggerArea, attack.TargetLayer, Color.yellow))
            {

                Flip(!facingRight);
                // Blocks another flip for 0.2 seconds so the enemy does not turn back and forth
                // every frame.
                BlockFlipExpireTime = Time.time + 0.2f;
            }
        }
    }

}
