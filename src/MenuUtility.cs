/*
 * Static helpers that load the dialog prefab by name, instantiate it under a parent, set its
 * unique name, initialize it with the message and callbacks, and show it.
 */
using UnityEngine;

public class MenuUtility : CallablePanel
{
    [System.Obsolete("Use DisplayDialog with canvas argument instead")]
    public static void DisplayDialog(string message, DisplayDialog.GenericMethod YesCallBack, DisplayDialog.GenericMethod NoCallBack, Transform Parent, string uniqueName = "")
    {
        print("DisplayDialog()");

        GameObject prefab = (GameObject)FileUtility.LoadFile("DisplayDialogPrefab");
        GameObject dialogObject = GameObject.Instantiate(prefab, Parent);
        dialogObject.name = "newDisplayDialog";
        DisplayDialog dialog = dialogObject.GetComponent<DisplayDialog>();
        dialog.UniqueName = uniqueName;
        // Initialize takes the No callback before the Yes callback, the reverse of this method's
        // parameters.
        dialog.Initialize(message, NoCallBack, YesCallBack);
        dialog.Call();
    }

    /// <summary>
    /// Same steps as the overload above, but parented to the canvas transform.
    /// </summary>
    public static void DisplayDialog(string message, DisplayDialog.GenericMethod YesCallBack, DisplayDialog.GenericMethod NoCallBack, Canvas canvas, string uniqueName = "")
    {
        print("DisplayDialog()");

        GameObject prefab = (GameObject)FileUtility.LoadFile("DisplayDialogPrefab");
        GameObject dialogObject = GameObject.Instantiate(prefab, canvas.transform);
        dialogObject.name = "newDisplayDialog";
        DisplayDialog dialog = dialogObject.GetComponent<DisplayDialog>();
        dialog.UniqueName = uniqueName;
        dialog.Initialize(message, NoCallBack, YesCallBack);
        dialog.Call();
    }
}
