using UnityEngine;

/// <summary>
/// The player's gold. startValue is the gold when the level began, so the level's gains can be
/// discarded.
/// </summary>
public class GoldCounter : MonoBehaviour
{
    const string Key = "Gold";
    public static GoldCounter instance;
    public static float Value;
    public static float startValue;

    void Awake()
    {
        instance = this;
        Value = startValue = PlayerPrefs.GetFloat(Key);
    }

    public static void DiscardGains()
    {
        Value = startValue;
    }

    public void SalvarValueNoRegistro()
    {
        PlayerPrefs.SetFloat(Key, Value);
    }
}
