/*
 * Reloads the active scene by name once this object's world y position drops below
 * YPositionToRestart, checked every frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RestartsWhenitFallsIntoTheAbyss : MonoBehaviour
{
    
    public float YPositionToRestart = -20;

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if(transform.position.y < YPositionToRestart)
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
    }
}
