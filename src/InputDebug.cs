/*
 * Shows the current Horizontal and Vertical axis values in the Inspector every frame.
 */
using UnityEngine;

public class InputDebug : MonoBehaviour
{
    [ReadOnly]
    public Vector2 AXIS;
    private void Update()
    {
        AXIS = new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"));
    }
    
}
