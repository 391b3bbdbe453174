using UnityEngine;

public static class SceneManagerExtension
{
    // Fades the screen to black over the duration in real time (also while paused), loads the scene, fades back.
    public static void LoadSceneWithFades(string name, float duration = 0.5f)
    {
        SceneFade fade = new GameObject("SceneFade").AddComponent<SceneFade>();
        fade.sceneName = name;
        fade.duration = duration;
    }
}
