/*
 * Applies damage from a trigger collider to any DamageTaker it touches, with a per-target
 * cooldown, an optional critical hit, a hit effect and a sound. Start caches the base damage, drag
 * force and stun, and every hit rebuilds its values from those cached numbers plus AddDamage, so a
 * critical only changes them for its own TakeDamage call. OnTriggerStay2D repeats hits only while
 * MultiHit is on, and ForceCritical makes every hit critical for a set time.
 */
using Cinemachine;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace DrareTor
{
    public class AttackCollider : EnemyAIAttackCollider
    {
        public CharacterBase Character;
        private bool log = false;
        [ReadOnlyInPlayMode]
        public float LastHitTime;
        public float HitGap = 0.25f;
        [ReadOnlyInPlayMode]
        public IDictionary<Transform, float> CurrentCollidersReceivingDamage;
        [Tooltip("Faz hit no mesmo objeto se o mesmo está dentro do ponto de colisão. O hitgap especifica de quanto em quanto tempo isto acontece")]
        public bool MultiHit = false;
        public Critical critical;
        [System.Serializable]
        public class Critical
        {
            public bool enable;
            [Range(0, 100)]
            public float Probability = 100;
            public float DamageMultiplier = 2;
            [HideInInspector]
            public float _OriginalDamageValue;
            [HideInInspector]
            public bool forceCritical = false;
            public Vector2 DragForce;
            [HideInInspector]
            public Vector2 _OriginalDragForce;
            public float AdditionalStun;
            [HideInInspector]
            public float _OriginalAdditionalStun;
            public AnimationCurve ShakeCurve;
            public bool HandHeldViration;
        }
        public override void Start()
        {
            base.Start();
            if (Character == null && transform.parent != null)
            {
                Character = transform.parent.GetComponent<CharacterBase>();
            }
            // Caches the base values once; changing DamageValue, DragForce or additionalStun after
            // Start has no lasting effect, because each hit resets them from this cache.
            CurrentCollidersReceivingDamage = new Dictionary<Transform, float>();
            critical._OriginalDamageValue = DamageValue;
            critical._OriginalDragForce = DragForce;
            critical._OriginalAdditionalStun = additionalStun;
        }
        public override void OnTriggerEnter2D(Collider2D col)
        {
            // No hit registers before Start has created the dictionary.
            if (CurrentCollidersReceivingDamage == null) return;

            if (CurrentCollidersReceivingDamage.ContainsKey(col.transform))
            {
                // Per-target cooldown: with HitGap 0.25, a target hit at 3.0 is ignored until
                // after 3.25.
                if (Time.time < CurrentCollidersReceivingDamage[col.transform] + HitGap) return;
            }
            // After a pause longer than HitGap every entry is dropped, so the dictionary only
            // holds targets from the current burst of hits.
            if ((Time.time > LastHitTime + HitGap))
            {

                CurrentCollidersReceivingDamage.Clear();
            }
            if (!CurrentCollidersReceivingDamage.ContainsKey(col.transform))
            {
                CurrentCollidersReceivingDamage.Add(col.transform, Time.time);
            }
            else
            {
                CurrentCollidersReceivingDamage[col.transform] = Time.time;
            }
            DamageTaker target = col.GetComponent<DamageTaker>();
            // Updated for any collider that gets past the cooldown, even one without a
            // DamageTaker.
            LastHitTime = Time.time;
            if (target != null)
            {
                if (log) print((transform.parent != null ? transform.parent.name : gameObject.name) + " emite dano para " + target.gameObject.name);
                if (log) Debug.Log(gameObject.name + ".OnTriggerEnter2D(" + col.gameObject.name + ")");



                if (HitEffect != null)
                {
                    // The linecast only sees the target's own layer and finds where the line from
                    // this collider's center meets it, which is where the effect spawns.
                    RaycastHit2D ray = Physics2D.Linecast(Collider.bounds.center, col.bounds.center, 1 << col.gameObject.layer);

                    if (ray.collider != null)
                    {
                        GameObject obj = Instantiate(HitEffect, ray.point, Quaternion.identity);
                        obj.transform.position = ray.point;
                    }
                }
                if (sfx != null)
                {
                    AudioSingleton.instance.PlaySFX(sfx, transform.position, sfxVolume);
                }
                // True when the attacker, or this collider when there is no Character, lies to the
                // right of the target's center.
                bool toRight = (Character != null ? Character.transform.position.x : transform.position.x) > col.bounds.center.x;




                // The && binds first, so forceCritical always crits; otherwise the chance is
                // Probability times LuckyMultiplier, so 25 with a multiplier of 2 gives 50
                // percent.
                if (critical.forceCritical || (critical.enable) && Random.Range(0f, 100f) < critical.Probability * GameManager.instance.LuckyMultiplier)
                {
                    // Example: base 10, AddDamage 2 and multiplier 2 give 24; after the hit the
                    // value is reset to 12.
                    DamageValue = (critical._OriginalDamageValue + AddDamage) * critical.DamageMultiplier;
                    DragForce = critical.DragForce;
                    additionalStun = critical.AdditionalStun;


                    target.TakeDamage(this, toRight);
                    DamageValue = critical._OriginalDamageValue + AddDamage;
                    DragForce = critical._OriginalDragForce;
                    additionalStun = critical._OriginalAdditionalStun;
                    CinemachineShakeCurve.ShakeNow(critical.ShakeCurve);

                }
                else
                {
                    DamageValue = critical._OriginalDamageValue + AddDamage;
                    Debug.Log(gameObject.name + ".OnTriggerEnter2D(" + col.gameObject.name + ") damage " + DamageValue + " add " + AddDamage);
                    target.TakeDamage(this, toRight);
                }
            }
        }

        public virtual void OnTriggerStay2D(Collider2D col)
        {
            if (MultiHit)
            {
                OnTriggerEnter2D(col);
            }
        }


        public void ForceCritical(float duration)
        {
            critical.forceCritical = true;
            // Clears the flag after duration seconds, ending the forced critical hits.
            MonobehaviourMethods.DelayedCall(this, () =>
            {
                critical.forceCritical = false;
            }, duration);

        }
        public override void RewardExperience(float Xp)
        {
            // Experience is only passed on when a Character owns this collider.
            if (Character != null)
            {
                Character.RewardExperience(Xp, Character != null ? Character.transform.position : transform.position);
            }
        }

    }

}
