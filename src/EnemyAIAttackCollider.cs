using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A trigger that damages the DamageTaker it touches.
/// </summary>
public class EnemyAIAttackCollider : MonoBehaviour
{
    public float DamageValue = 10;
    public float AddDamage;
    [Tooltip("Velocity given to the victim, x pointing away from the attacker.")]
    public Vector2 DragForce;
    public float additionalStun;
    public GameObject HitEffect;
    [HideInInspector]
    public Collider2D Collider;
    public AudioClip[] sfx;
    [Range(0, 1)]
    public float sfxVolume = 1;
    public List<string> flags = new List<string>();

    public virtual void Start()
    {
        Collider = GetComponent<Collider2D>();
    }

    public virtual void OnTriggerEnter2D(Collider2D col)
    {
        DamageTaker target = col.GetComponent<DamageTaker>();
        if (target != null)
        {
            target.TakeDamage(this, transform.position.x > col.bounds.center.x);
        }
    }

    /// <summary>
    /// Called by the victim whose life this attack ran out.
    /// </summary>
    public virtual void RewardExperience(float Xp)
    {
    }
}
