/*
 * On Awake reads the active scene's best time; CheckToUpdateRecord measures Time.time minus
 * GameManager's LevelStartTime and saves it to PlayerPrefs at once when shorter.
 */
using DrareTor;
using UnityEngine;
using UnityEngine.SceneManagement;

// Best (shortest) completion time of the active scene.
public class RecordCounter : MonoBehaviour
{
    const string Key = "Record";
    public static RecordCounter instance;
    public float Record;

    void Awake()
    {
        instance = this;
        // Infinity when unset, so any first finished run becomes the record.
        Record = PlayerPrefs.GetFloat(SceneManager.GetActiveScene().name + Key, Mathf.Infinity);
    }

    public void CheckToUpdateRecord()
    {
        float time = Time.time - GameManager.instance.LevelStartTime;
        if (time < Record)
        {
            Record = time;
            PlayerPrefs.SetFloat(SceneManager.GetActiveScene().name + Key, Record);
        }
    }
}
