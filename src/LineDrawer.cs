/*
 * While the left button is held, appends the cursor's world point to the LineRenderer every frame.
 * On release it optionally simplifies the line and disables itself, so each component draws one
 * stroke.
 */
using UnityEngine;

public class LineDrawer : MonoBehaviour
{
    private LineRenderer line;
    private Vector2 mousePosition;

    [SerializeField]
    private bool simplifyLine;
    [SerializeField]
    private float simplifyTolerance = 0.02f;

    void Start()
    {
        line = GetComponent<LineRenderer>();

    }
    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Grows the position count by one and writes the new last point.
            line.positionCount++;
            line.SetPosition(line.positionCount - 1, mousePosition);
        }

        if (Input.GetMouseButtonUp(0))
        {
            if (simplifyLine)
            {
                line.Simplify(simplifyTolerance);
            }

            // Stops Update, so later mouse input no longer extends this line.
            enabled = false;

        }
    }
}
