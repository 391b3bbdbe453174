/*
 * Pause panel that exposes itself as a static instance from Start. Calling it also paints the
 * map's revealed cells into the shadow overlay.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PausePanel : CallablePanel
{
    public static PausePanel instance;
    public LevelMap levelMap;

    public void Start()
    {
        instance = this;
    }

    public override void Call()
    {
        // A panel that is still waiting ignores the call, so neither the base call nor the map
        // update runs.
        if (Waiting)
            return;

        base.Call();

        levelMap.ApplyShadowMapCleaning();
    }

    /// <summary>
    /// Saves the gem counter first; an empty name reloads the active scene.
    /// </summary>
    public void LoadScene(string name)
    {
        GemCounter.Instance.SalvarValueNoRegistro();

        if (name == string.Empty)
            name = SceneManager.GetActiveScene().name;

        SceneManagerExtension.LoadSceneWithFades(name);
    }
}
