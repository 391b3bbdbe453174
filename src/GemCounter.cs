/*
 * Holds the gem total in memory, read from PlayerPrefs (0 when unset) on Awake; Add and Subtract
 * change only memory until SalvarValueNoRegistro writes it back.
 */
using UnityEngine;

public class GemCounter : MonoBehaviour
{
    const string Key = "Gems";
    public static GemCounter Instance;
    public int _Value;

    void Awake()
    {
        Instance = this;
        _Value = PlayerPrefs.GetInt(Key);
    }

    public void Add(int value)
    {
        _Value += value;
    }

    public void Subtract(int value)
    {
        _Value -= value;
    }

    public void SalvarValueNoRegistro()
    {
        PlayerPrefs.SetInt(Key, _Value);
    }
}
