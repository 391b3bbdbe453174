using UnityEngine;
using UnityEngine.SceneManagement;

public static class SceneManagerExtension
{
    // Loads the scene once the fade's duration has passed in real time (also while paused).
    public static void LoadSceneWithFades(string name, float duration = 0.5f)
    {
        new GameObject("SceneFade").AddComponent<SceneFade>().DelayedCallRealTime(() => SceneManager.LoadScene(name), duration);
    }
}
