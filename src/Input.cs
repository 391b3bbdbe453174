using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stands before UnityEngine.Input for every script: answers as it does, with the on-screen
/// buttons (UIButtonToButton, SwitcherUIButtonToButton) added.
/// </summary>
public static class Input
{
    // On-screen buttons held: from their down until their up.
    static HashSet<string> held = new HashSet<string>();
    // Frame each on-screen button last went down / went up in, for its readers.
    static Dictionary<string, int> downFrame = new Dictionary<string, int>();
    static Dictionary<string, int> upFrame = new Dictionary<string, int>();
    // Downs and ups no script has read yet, with the frame they were sent in.
    static Dictionary<string, int> pendingDown = new Dictionary<string, int>();
    static Dictionary<string, int> pendingUp = new Dictionary<string, int>();

    public static Vector3 mousePosition { get { return UnityEngine.Input.mousePosition; } }

    /// <summary>
    /// Prepares the on-screen buttons' tables, clearing what they held.
    /// </summary>
    public static void Autoconfigure()
    {
        held.Clear();
        downFrame.Clear();
        upFrame.Clear();
        pendingDown.Clear();
        pendingUp.Clear();
    }

    /// <summary>
    /// Holds the button (its down already holds it until its up).
    /// </summary>
    public static void PressButtonMobile(string name)
    {
        held.Add(name);
    }

    /// <summary>
    /// GetButtonDown answers true for the frame in which a script first reads the button: the
    /// frame it was sent in, or the next one when it came after that frame's readers; never later.
    /// </summary>
    public static void PressButtonDownMobile(string name)
    {
        pendingDown[name] = Time.frameCount;
        held.Add(name);
    }

    public static void PressButtonUpMobile(string name)
    {
        pendingUp[name] = Time.frameCount;
        held.Remove(name);
    }

    static bool Mobile(Dictionary<string, int> frames, Dictionary<string, int> pending, string name)
    {
        int frame;
        if (pending.Remove(name, out frame) && frame >= Time.frameCount - 1) frames[name] = Time.frameCount;
        return frames.TryGetValue(name, out frame) && frame == Time.frameCount;
    }

    public static float GetAxis(string name)
    {
        return UnityEngine.Input.GetAxis(name);
    }

    public static bool GetButton(string name)
    {
        return UnityEngine.Input.GetButton(name) || held.Contains(name);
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
