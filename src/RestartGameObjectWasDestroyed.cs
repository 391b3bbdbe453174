/*
 * Reloads the active scene by name on every frame in which Observed compares equal to null,
 * whether it was destroyed or never assigned.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class RestartGameObjectWasDestroyed : MonoBehaviour
{
    public GameObject Observed;
    private void Update()
    {
        if (Observed == null)
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
    }
}
