using UnityEngine;

/// <summary>
/// Anything an attack collider can hit.
/// </summary>
public abstract class DamageTaker : MonoBehaviour
{
    /// <summary>
    /// agressorOnRight is true when the attacker stands to the right of the victim.
    /// </summary>
    public abstract void TakeDamage(EnemyAIAttackCollider Agressor, bool agressorOnRight);
}
