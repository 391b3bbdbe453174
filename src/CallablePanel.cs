using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the UI panels. A panel with a UniqueName is registered when it wakes, so it can be
/// called or closed by name. Call slides it in from PanelSlideFrom; Close slides it back.
/// </summary>
public class CallablePanel : MonoBehaviour
{
    public static Dictionary<string, CallablePanel> registredPanels = new Dictionary<string, CallablePanel>();
    public static List<CallablePanel> OpenedPanels = new List<CallablePanel>();
    // Time of the last clearing: an Awake at another time belongs to a newly loaded scene.
    public static float LastStart;

    public string UniqueName = string.Empty;
    public Vector2 PanelSlideFrom = new Vector2(0, -1080);
    // Duration of the slide, in seconds of real time.
    public float slideSpeed = 0.3f;
    public bool DestroyOnClose;
    [ReadOnlyInPlayMode]
    public bool Waiting;
    [ReadOnlyInPlayMode]
    public bool Closing;

    public RectTransform rectTransform
    {
        get { return (RectTransform)transform; }
    }

    public static void ClearRegisters()
    {
        // Frees the names of the panels that are gone (a previous scene's); live panels stay.
        foreach (string name in new List<string>(registredPanels.Keys))
        {
            if (registredPanels[name] == null)
                registredPanels.Remove(name);
        }
        OpenedPanels.RemoveAll(panel => panel == null);
        LastStart = Time.time;
    }

    public virtual void Awake()
    {
        if (string.IsNullOrEmpty(UniqueName))
            return;
        CallablePanel registred;
        if (registredPanels.TryGetValue(UniqueName, out registred) && registred != null)
            print("Há 2 paineis usando o mesmo nome. " + gameObject.name);
        else
            registredPanels[UniqueName] = this;
    }

    public virtual void Call()
    {
        gameObject.SetActive(true);
        StopAllCoroutines();
        transform.SetAsLastSibling();
        Waiting = true;
        Closing = false;
        if (!OpenedPanels.Contains(this))
            OpenedPanels.Add(this);
        rectTransform.SlideFromTo(PanelSlideFrom, Vector2.zero, slideSpeed);
    }

    public void Close()
    {
        // A panel already closed (inactive, or destroyed by DestroyOnClose) has nothing to do.
        if (this == null || !gameObject.activeInHierarchy)
            return;
        Waiting = false;
        Closing = true;
        StartCoroutine(CloseCo());
    }

    IEnumerator CloseCo()
    {
        yield return rectTransform.SlideFromTo(rectTransform.anchoredPosition, PanelSlideFrom, slideSpeed);
        Closing = false;
        OpenedPanels.Remove(this);
        if (DestroyOnClose)
            Destroy(gameObject);
        else
            gameObject.SetActive(false);
    }

    public static void Close(string name)
    {
        CallablePanel panel;
        if (registredPanels.TryGetValue(name, out panel))
            panel.Close();
    }

    public static void CallPanel(string name)
    {
        registredPanels[name].Call();
    }
}
