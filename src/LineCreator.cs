/*
 * On each left mouse press, spawns the line prefab at the cursor's world position under the main
 * camera.
 */
using UnityEngine;

public class LineCreator : MonoBehaviour
{

    [SerializeField]
    private GameObject line;
    private Vector2 mousePosition;

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Instantiate(line, mousePosition, Quaternion.identity);
        }
    }
}
