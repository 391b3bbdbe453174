/*
 * Replaces the flags of the linked attack collider with a single tag, or clears them when the tag
 * is empty; a null collider is ignored.
 */
using UnityEngine;

namespace DrareTor
{
    public class AttackColliderTagChanger : MonoBehaviour
    {
        public AttackCollider attackCollider;
        public void ChangeTag(string tag)
        {
            if (tag != string.Empty && attackCollider != null)
            {
                attackCollider.flags.Clear();
                attackCollider.flags.Add(tag);
            }
            else if (attackCollider != null)
            {
                attackCollider.flags.Clear();

            }
        }
    }
}
