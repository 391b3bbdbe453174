/*
 * Publishes itself as Instance and reads its count from PlayerPrefs under the active scene's name
 * followed by "Puppies", 0 when unset.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

// Puppies found in the active scene.
public class PuppyCounter : MonoBehaviour
{
    const string Key = "Puppies";
    public static PuppyCounter Instance;
    public int Value;

    void Awake()
    {
        Instance = this;
        Value = PlayerPrefs.GetInt(SceneManager.GetActiveScene().name + Key);
    }
}
