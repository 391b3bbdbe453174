/*
 * Plays an optional sound, then loads the named scene through SceneManagerExtension with a fade
 * lasting FadeDuration.
 */
using UnityEngine;

public class LevelSelector : MonoBehaviour
{
    public AudioClip Sfx;
    public float FadeDuration = 0.72f;
    public float sfxVolume = 1f;

    public void LoadScene(string name)
    {
        if (Sfx != null)
            AudioSingleton.instance.PlaySFX(Sfx, transform.position, sfxVolume);

        SceneManagerExtension.LoadSceneWithFades(name, FadeDuration);
    }
}
