/*
 * Shared character logic runs in FixedUpdate. Root motion, when on, only turns the animation's
 * movement into velocity and skips everything else. Otherwise the stun flag is refreshed and death
 * is checked, unless the character is dead or in a cutscene. TakeDamage lowers life, knocks the
 * body back and sets the stun end time; the death itself comes on a later HandleDamage. Subclasses
 * extend Start, FixedUpdate and Die and use CheckTrigger to test areas beside the character.
 */
using UnityEngine;

namespace DrareTor
{
    /// <summary>
    /// Base of every character: animation, facing, stun, damage, death, root motion and cutscenes.
    /// </summary>
    public class CharacterBase : DamageTaker
    {
        [System.Serializable]
        public class RootMotion
        {
            public bool UseRootMotion;
            [Tooltip("While true the character's own logic (and the player's input) is paused.")]
            public bool CutsceneMode;
        }

        [System.Serializable]
        public class Idle
        {
            [AnimatorStatesDropdown]
            public string IdleAnimation;
        }

        [System.Serializable]
        public class Damage
        {
            public float life = 100;
            public float MaxLife = 100;
            [Tooltip("Seconds a hit stuns, the attack's additionalStun added.")]
            public float StunDuration = 0.3f;
            [AnimatorStatesDropdown]
            public string DamageAnimation;
            [AnimatorStatesDropdown]
            public string DieAnimation;
        }

        public RootMotion rootMotion = new RootMotion();
        public Idle idle = new Idle();
        public Damage damage = new Damage();
        [Tooltip("Given to the attacker that takes the last life; rewards are added to it.")]
        public float Experience;

        [ReadOnlyInPlayMode]
        public bool dead;
        [ReadOnlyInPlayMode]
        public bool stunned;
        public bool facingRight = true;
        /// <summary>
        /// Time.time at which the current stun ends; HandleTimeCounters compares against it.
        /// </summary>
        [ReadOnlyInPlayMode]
        public float StunExpirationTime;
        [ReadOnlyInPlayMode]
        public float StunnedExpirationTime;
        /// <summary>
        /// When on, each CheckTrigger call also draws its area.
        /// </summary>
        public bool HilightOverlapAreas;
        [HideInInspector]
        public Animator an;
        /// <summary>
        /// Fetched in Start; the velocity property reads and writes through it.
        /// </summary>
        protected Rigidbody2D rb;

        public Vector2 velocity
        {
            get { return rb.velocity; }
            set { rb.velocity = value; }
        }

        public virtual void Start()
        {
            an = GetComponent<Animator>();
            rb = GetComponent<Rigidbody2D>();
            CrossFade(idle.IdleAnimation);
        }

        /// <summary>
        /// On first enable this runs before Start, while an may still be unset, so CrossFade does
        /// nothing; Start then plays the idle state.
        /// </summary>
        public virtual void OnEnable()
        {
            CrossFade(idle.IdleAnimation);
        }

        public virtual void FixedUpdate()
        {
            // Root motion takes priority: stun refresh and the death check are skipped while it is
            // on.
            if (rootMotion.UseRootMotion)
            {
                HandleRootMotion();
                return;
            }
            if (dead || rootMotion.CutsceneMode) return;

            HandleTimeCounters();
            HandleDamage();
        }

        public virtual void OnDrawGizmos()
        {
        }

        protected virtual void HandleTimeCounters()
        {
            // Recomputed every tick from the stored end time, so a stun ends without any other
            // call.
            stunned = Time.time < StunExpirationTime;
        }

        /// <summary>
        /// Dies once the life has run out.
        /// </summary>
        protected virtual void HandleDamage()
        {
            // dead is set inside Die, so Die runs once however long life stays at or below 0.
            if (damage.life <= 0 && !dead) Die();
        }

        /// <summary>
        /// Plays the state, if there is one and an Animator.
        /// </summary>
        public void CrossFade(string state, float duration = 0)
        {
            if (an == null || string.IsNullOrEmpty(state)) return;
            an.CrossFade(state, duration);
        }

        public void Flip()
        {
            Flip(!facingRight);
        }

        public void Flip(bool toRight)
        {
            facingRight = toRight;
            transform.ScaleXSign(toRight ? 1 : -1);
        }

        /// <summary>
        /// True when a collider of the layer is inside the area beside the character (the area is
        /// mirrored on x when facing left, as WalkerBase does its areas).
        /// </summary>
        public bool CheckTrigger(Bounds area, LayerMask layer, Color color)
        {
            if (HilightOverlapAreas)
            {
                area.DrawBox(transform.position, !facingRight, color);
            }
            // Facing left negates both x edges. For an area with center 0.75 and width 0.2, the
            // corners at 0.65 and 0.85 become -0.65 and -0.85; OverlapArea takes any two opposite
            // corners.
            return Physics2D.OverlapArea(transform.position + (facingRight ? area.min : new Vector3(-area.min.x, area.min.y, 0)),
            transform.position + (facingRight ? area.max : new Vector3(-area.max.x, area.max.y, 0)),
            layer);
        }

        public bool CheckTrigger(TriggerBox trigger)
        {
            // Comparing with Negate inverts the result when Negate is true.
            return CheckTrigger(trigger.Bounds, trigger.TargetLayer, trigger.TriggerColor) != trigger.Negate;
        }

        /// <summary>
        /// The animation's movement becomes the body's velocity.
        /// </summary>
        public void HandleRootMotion()
        {
            // Animation movement per step over step time gives velocity: a deltaPosition of 0.05
            // over 0.02 s becomes 2.5.
            velocity = an.deltaPosition / Time.deltaTime;
        }

        public void EnableRootMotion()
        {
            rootMotion.UseRootMotion = true;
        }

        public void DisableRootMotion()
        {
            rootMotion.UseRootMotion = false;
        }

        public void EnableCutsceneMode(bool enable = true)
        {
            rootMotion.CutsceneMode = enable;
            // Entering a cutscene plays idle and zeroes only x, so a character in the air keeps
            // falling.
            if (enable)
            {
                CrossFade(idle.IdleAnimation);
                velocity = new Vector2(0, velocity.y);
            }
        }

        public void EnableCutsceneMode(CutsceneMode mode)
        {
            EnableCutsceneMode(mode != CutsceneMode.Disable);
        }

        public override void TakeDamage(EnemyAIAttackCollider Agressor, bool agressorOnRight)
        {
            // Hits on a character already out of life are ignored, so the experience reward below
            // is given once.
            if (dead || damage.life <= 0) return;

            damage.life -= Agressor.DamageValue;
            // Knockback points away from the attacker: DragForce (3, 2) with the attacker on the
            // right gives (-3, 2).
            velocity = new Vector2(agressorOnRight ? -Agressor.DragForce.x : Agressor.DragForce.x, Agressor.DragForce.y);
            // For example, hit at time 10 with StunDuration 0.3 and additionalStun 0.2, the stun
            // lasts until 10.5.
            StunExpirationTime = Time.time + damage.StunDuration + Agressor.additionalStun;
            StunnedExpirationTime = StunExpirationTime;
            stunned = true;
            CrossFade(damage.DamageAnimation);

            // The hit that empties life rewards the attacker with this character's Experience. Die
            // follows on the next HandleDamage.
            if (damage.life <= 0)
            {
                Agressor.RewardExperience(Experience);
            }
        }

        public virtual void Die()
        {
            dead = true;
            CrossFade(damage.DieAnimation);
        }

        /// <summary>
        /// Adds xp to Experience, which later passes to whoever lands this character's last hit.
        /// </summary>
        public void RewardExperience(float xp, Vector3 position)
        {
            Experience += xp;
        }
    }
}
