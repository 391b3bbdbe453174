using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stands before UnityEngine.Input for every script: answers as it does, with the on-screen
/// buttons (UIButtonToButton, SwitcherUIButtonToButton) added.
/// </summary>
public static class Input
{
    // Frame each on-screen button was last held / went down / went up in.
    static Dictionary<string, int> heldFrame = new Dictionary<string, int>();
    static Dictionary<string, int> downFrame = new Dictionary<string, int>();
    static Dictionary<string, int> upFrame = new Dictionary<string, int>();
    // Downs and ups no script has read yet.
    static HashSet<string> pendingDown = new HashSet<string>();
    static HashSet<string> pendingUp = new HashSet<string>();

    public static Vector3 mousePosition { get { return UnityEngine.Input.mousePosition; } }

    /// <summary>
    /// Prepares the on-screen buttons' tables, clearing what they held.
    /// </summary>
    public static void Autoconfigure()
    {
        heldFrame.Clear();
        downFrame.Clear();
        upFrame.Clear();
        pendingDown.Clear();
        pendingUp.Clear();
    }

    /// <summary>
    /// Holds the button for the frame it is sent in.
    /// </summary>
    public static void PressButtonMobile(string name)
    {
        heldFrame[name] = Time.frameCount;
    }

    /// <summary>
    /// GetButtonDown answers true for the frame in which a script next reads the button.
    /// </summary>
    public static void PressButtonDownMobile(string name)
    {
        pendingDown.Add(name);
    }

    public static void PressButtonUpMobile(string name)
    {
        pendingUp.Add(name);
    }

    static bool Mobile(Dictionary<string, int> frames, HashSet<string> pending, string name)
    {
        if (pending != null && pending.Remove(name)) frames[name] = Time.frameCount;
        int frame;
        return frames.TryGetValue(name, out frame) && frame == Time.frameCount;
    }

    public static float GetAxis(string name)
    {
        return UnityEngine.Input.GetAxis(name);
    }

    public static bool GetButton(string name)
    {
        return UnityEngine.Input.GetButton(name) || Mobile(heldFrame, null, name);
    }

    public static bool GetButtonDown(string name)
    {
        return UnityEngine.Input.GetButtonDown(name) || Mobile(downFrame, pendingDown, name);
    }

    public static bool GetButtonUp(string name)
    {
        return UnityEngine.Input.GetButtonUp(name) || Mobile(upFrame, pendingUp, name);
    }

    public static bool GetKeyDown(string name)
    {
        return UnityEngine.Input.GetKeyDown(name);
    }

    public static bool GetMouseButton(int button)
    {
        return UnityEngine.Input.GetMouseButton(button);
    }

    public static bool GetMouseButtonDown(int button)
    {
        return UnityEngine.Input.GetMouseButtonDown(button);
    }

    public static bool GetMouseButtonUp(int button)
    {
        return UnityEngine.Input.GetMouseButtonUp(button);
    }
}
