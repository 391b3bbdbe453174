/*
 * A flag that reads true only before a deadline in game time: set(true) keeps it true for duration
 * seconds, and set(false) clears it at once.
 */
using UnityEngine;

[System.Serializable]
public class TempBool
{
    float expireTime;

    public TempBool()
    {
    }

    public static implicit operator bool(TempBool d)
    {
        return d.value;
    }
    public bool value => Time.time < expireTime;
    
    public void set(bool _value, float duration = 0.5f)
    {
        expireTime = Time.time + (_value ? duration : 0);
    }
}
