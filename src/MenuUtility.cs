using UnityEngine;

public class MenuUtility : CallablePanel
{
    [System.Obsolete("Use DisplayDialog with canvas argument instead")]
    public static void DisplayDialog(string message, DisplayDialog.GenericMethod YesCallBack, DisplayDialog.GenericMethod NoCallBack, Transform Parent, string uniqueName = "")
    {
        print("DisplayDialog()");

        GameObject prefab = (GameObject)FileUtility.LoadFile("DisplayDialogPrefab");
        GameObject Ddialog = GameObject.Instantiate(prefab, Parent);
        Ddialog.name = "newDisplayDialog";
        DisplayDialog dialog = Ddialog.GetComponent<DisplayDialog>();
        dialog.UniqueName = uniqueName;
        dialog.Initialize(message, NoCallBack, YesCallBack);
        dialog.Call();
    }

    public static void DisplayDialog(string message, DisplayDialog.GenericMethod YesCallBack, DisplayDialog.GenericMethod NoCallBack, Canvas canvas, string uniqueName = "")
    {
        print("DisplayDialog()");

        GameObject prefab = (GameObject)FileUtility.LoadFile("DisplayDialogPrefab");
        GameObject Ddialog = GameObject.Instantiate(prefab, canvas.transform);
        Ddialog.name = "newDisplayDialog";
        DisplayDialog dialog = Ddialog.GetComponent<DisplayDialog>();
        dialog.UniqueName = uniqueName;
        dialog.Initialize(message, NoCallBack, YesCallBack);
        dialog.Call();
    }
}
