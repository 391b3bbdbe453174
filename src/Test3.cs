/*
 * Does nothing: its Start and Update methods are both empty.
 */
using UnityEngine;

public class Test3 : MonoBehaviour 
{
    void Start () 
    {
    }

    void Update () 
    {
    }
}
