/*
 * Draws a polyline with Debug.DrawLine, joining each point to the next for the given duration.
 */
using UnityEngine;

public class DebugDrawUtility : MonoBehaviour
{
    public static void DrawLines(Vector3[] points, Color color, float duration)
    {
        // An array with fewer than two points draws nothing.
        for (int i = 0; i < points.Length - 1; i++)
        {
            Debug.DrawLine(points[i], points[i + 1], color, duration);
        }
    }
    /// <summary>
    /// Each point is shifted by offset before it is drawn.
    /// </summary>
    public static void DrawLines(Vector3 offset, Vector3[] points, Color color, float duration)
    {
        for (int i = 0; i < points.Length - 1; i++)
        {
            Debug.DrawLine(offset + points[i], offset + points[i + 1], color, duration);
        }
    }
}
