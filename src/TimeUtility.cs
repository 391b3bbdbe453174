/*
 * Formats a count of seconds as two-digit minutes and seconds, truncating fractions.
 */
using UnityEngine;
public class TimeUtility
{

    public static string FormatSeconds(float elapsed)
    {
        // For example, 125.5 seconds gives 12550 centiseconds, 2 minutes and 5 seconds, shown as
        // 02:05; minutes are not capped at 59.
        int centiseconds = (int)(elapsed * 100.0f);
        int minutes = centiseconds / (60 * 100);
        int seconds = centiseconds % (60 * 100) / 100;
        return string.Format("{0:00}:{1:00}", minutes, seconds);
    }

    public static string FormatSeconds2(float elapsed)
    {
        int centiseconds = (int)(elapsed * 100.0f);
        int minutes = centiseconds / (60 * 100);
        int seconds = centiseconds % (60 * 100) / 100;
        return string.Format("{0:00}'{1:00}\"", minutes, seconds);
    }
}
