using UnityEngine;
using UnityEngine.UI;

public class FPSConter : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Single-frame rate, truncated: 0.016 s gives 62.5, shown as 62.
        text.text = ((int)(1 / Time.deltaTime)).ToString();
    }
    public Text text;
}
