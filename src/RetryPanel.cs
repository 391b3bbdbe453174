/*
 * A panel with two buttons, one to retry the current scene and one to go to the level selector.
 * Both throw away the gold gained this run, start a half-second faded scene load and close the
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class RetryPanel : CallablePanel
{
    public RetryPanel instance;
    public string LevelSelectorSceneName = "LevelSelector";
    // Start is called before the first frame update
    void Start()
    {
        instance = this;
    }

    public void ReloadScene()
    {
        print("ReloadScene");
        // Gains are discarded before the load, so a retried or abandoned run keeps none of the
        // gold picked up during it.
        GoldCounter.DiscardGains();
        SceneManagerExtension.LoadSceneWithFades(SceneManager.GetActiveScene().name, .5f);
        Close();
    }
    public void ExitToLevelSelector()
    {
        print("ExitToLevelSelector");
        GoldCounter.DiscardGains();
        SceneManagerExtension.LoadSceneWithFades(LevelSelectorSceneName, .5f);
        Close();
    }
}
