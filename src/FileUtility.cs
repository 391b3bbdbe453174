/*
 * Loads a Resources asset by path; null when none matches.
 */
using UnityEngine;

public static class FileUtility
{
    public static Object LoadFile(string name)
    {
        return Resources.Load(name);
    }
}
