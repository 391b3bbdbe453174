/*
 * Binds a slider to a float in PlayerPrefs under Key, showing the stored value on start, or else
 * 1, which is also saved.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISliderSetFloatOnPlayerPrefs : MonoBehaviour
{
    [GetComponentHere]
    public Slider slider;
    public string Key;
    private void Start()
    {
        if (PlayerPrefs.HasKey(Key))
        {
            slider.value = PlayerPrefs.GetFloat(Key);
        }
        else
        {
            slider.value = 1;
            PlayerPrefs.SetFloat(Key, 1);

        }
    }

    public void SetFloat()
    {
        // The value is stored before LoadPrefs is called, so that call runs after the new value is
        // saved.
        PlayerPrefs.SetFloat(Key, slider.value);
        AudioSingleton.instance.LoadPrefs();
    }
}
