/*
 * Reads the saved chest count on wake from PlayerPrefs under the active scene's name plus
 * "Chests"; a missing key gives 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

// Chests found in the active scene.
public class ChestCounter : MonoBehaviour
{
    const string Key = "Chests";
    public static ChestCounter instance;
    public int chestCount;

    void Awake()
    {
        instance = this;
        chestCount = PlayerPrefs.GetInt(SceneManager.GetActiveScene().name + Key);
    }
}
