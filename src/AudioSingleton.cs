using UnityEngine;

/// <summary>
/// Plays the music and the sound effects at the volumes kept in PlayerPrefs. Made on first use
/// when the scene has none, and kept across scenes.
/// </summary>
public class AudioSingleton : MonoBehaviour
{
    // PlayerPrefs keys of the volumes, written by the UISliderSetFloatOnPlayerPrefs sliders.
    public const string MusicVolumeKey = "MusicVolume";
    public const string SfxVolumeKey = "SfxVolume";

    static AudioSingleton _instance;
    public AudioSource musicChannel;
    [ReadOnlyInPlayMode]
    public float sfxVolume = 1;

    public static AudioSingleton instance
    {
        get
        {
            if (_instance == null)
                new GameObject("AudioSingleton").AddComponent<AudioSingleton>();
            return _instance;
        }
    }

    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(gameObject);
        if (musicChannel == null)
            musicChannel = gameObject.AddComponent<AudioSource>();
        LoadPrefs();
    }

    public void LoadPrefs()
    {
        musicChannel.volume = PlayerPrefs.GetFloat(MusicVolumeKey, 1);
        sfxVolume = PlayerPrefs.GetFloat(SfxVolumeKey, 1);
    }

    public void PlaySFX(AudioClip clip, Vector3 position, float volume)
    {
        if (clip != null)
            AudioSource.PlayClipAtPoint(clip, position, volume * sfxVolume);
    }

    // Plays one of the clips, at random.
    public void PlaySFX(AudioClip[] clips, Vector3 position, float volume)
    {
        if (clips != null && clips.Length > 0)
            PlaySFX(clips[Random.Range(0, clips.Length)], position, volume);
    }
}
