/*
 * Plots frame time as a red line graph after the camera renders. Start sizes a 300-slot buffer and
 * the x step from the main camera's visible width. Each OnPostRender stores this frame's sample in
 * a ring slot and draws segments up to that slot.
 */
using UnityEngine;

public class DeltaTimeDebuger : MonoBehaviour {

    public Material mat;
    public bool enable;
    private float gridSize = 0.0025f;
    private int pointsNumber = 300;
    public Vector3[] points;

	void Start ()
    {
        points = new Vector3[pointsNumber];
        var screenWith = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0)).x - Camera.main.ScreenToWorldPoint(new Vector3(0, 0)).x;
        gridSize = screenWith / pointsNumber * 0.056f;
    }

    private void OnPostRender()
    {
        if (!enable)
            return;

        // For example, frame 605 gives slot 5, so the graph restarts every 300 frames.
        int index = Time.frameCount % pointsNumber;
        // A frame of 0.016 s gives a height of 0.08 in the 0 to 1 space set by GL.LoadOrtho.
        points[index] = new Vector3(index * gridSize, Time.deltaTime * 5, 0);

        if (!mat)
        { Debug.LogError("Please Assign a material on the inspector"); return; }

        GL.PushMatrix();
        mat.SetPass(0);
        GL.LoadOrtho();
        // Slots after index still hold the previous cycle's samples and are skipped.
        for (int i = 0; i < points.Length - 1 && i < index; i++)
        {
            GL.Begin(GL.LINES);
            GL.Color(Color.red);
            GL.Vertex(points[i]);
            GL.Vertex(points[i + 1]);
            GL.End();
        }
        GL.PopMatrix();
    }
}
