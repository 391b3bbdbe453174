/*
 * Short logging wrappers: l logs any object's text, le logs an error.
 */
using UnityEngine;

public static class d
{
    public static void l(object txt) { Debug.Log(txt.ToString()); }
    public static void le(string txt) { Debug.LogError(txt.ToString()); }
}
