/*
 * Sizes the sibling BoxCollider2D to the SpriteRenderer's size minus the margin on each side,
 * recomputed only while the object is selected in the editor with Autofit on; with oneway the
 * collider becomes a thin strip along the top edge.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class FitColliderToSpriteSize : MonoBehaviour
{
    public Vector2 margin;
    public Vector2 Offset;
    public bool Autofit = true;
    public bool oneway = true;

    private SpriteRenderer spriteRenderer;
    private BoxCollider2D boxCollider;

    private void OnDrawGizmosSelected()
    {
        if (!Autofit)
        {
            return;
        }
        if (spriteRenderer == null)
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }
        if (boxCollider == null)
        {
            boxCollider = GetComponent<BoxCollider2D>();
        }
        if (oneway)
        {
            Vector2 newSize = spriteRenderer.size - margin * 2;
            // For example, a 4x2 sprite with zero margin and Offset gives an offset y of 1 - 0.05
            // = 0.95, so the 0.05-high strip spans 0.925 to 0.975.
            boxCollider.offset = Offset + new Vector2(0, newSize.y * 0.5f - 0.05f);
            newSize.y = 0.05f;
            boxCollider.size = newSize;
        }
        else
        {
            boxCollider.size = spriteRenderer.size - margin * 2;
            boxCollider.offset = Offset;

        }

    }
}
