/*
 * A full-screen dark overlay for UI canvases. GoDarken creates a new overlay from the
 * "ScreenDarkerPrefab" resource and fades its alpha up to MaxDarkIntensity. GoClear fades it back
 * to zero and then destroys the object, so each overlay is used once. The fading flag tells each
 * call to stop the coroutine already running, so a darken and a clear never fight over the alpha.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ScreenDarker : MonoBehaviour
{
    [GetComponentHere(true, true)]
    public Image darkImageUI;
    [ReadOnlyInPlayMode]
    public bool fading;
    public float fadeSpeed = 2;
    [Range(0f, 1f)]
    public float MaxDarkIntensity;

    void Start()
    {
        darkImageUI.SetAlpha(0);
    }
    public static ScreenDarker GoDarken(Canvas canvas)
    {
        var prefab = Resources.Load("ScreenDarkerPrefab");
        GameObject gameObject = Instantiate(prefab, canvas.transform) as GameObject;
        ScreenDarker screenDarker = gameObject.GetComponent<ScreenDarker>();
        // Placed last among the canvas children, so it covers everything created before it.
        screenDarker.transform.SetSiblingIndex(screenDarker.transform.parent.childCount);
        screenDarker.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        print("Go Darken");
        if (screenDarker.fading) screenDarker.StopAllCoroutines();
        screenDarker.fading = true;
        screenDarker.StartCoroutine(screenDarker.GoDarkenCo());
        return screenDarker;
    }
    public void GoClear()
    {
        print("Go Clear");
        if (fading) StopAllCoroutines();
        fading = true;
        StartCoroutine(GoClearCo());
    }
    IEnumerator GoDarkenCo()
    {
        darkImageUI.enabled = true;
        while (darkImageUI.color.a < MaxDarkIntensity)
        {
            float alpha = darkImageUI.color.a;
            // Alpha rises by fadeSpeed per unscaled second. With fadeSpeed 2 and MaxDarkIntensity
            // 0.6, it reaches full darkness in about 0.3 seconds, even while the game is paused.
            alpha = Mathf.Clamp(alpha + Time.unscaledDeltaTime * fadeSpeed, 0, MaxDarkIntensity);
            darkImageUI.SetAlpha(alpha);
            yield return new WaitForEndOfFrame();
        }
        fading = false;
    }
    IEnumerator GoClearCo()
    {
        while (darkImageUI.color.a > 0)
        {
            float alpha = darkImageUI.color.a;
            alpha = Mathf.Clamp(alpha - Time.unscaledDeltaTime * fadeSpeed, 0, MaxDarkIntensity);
            darkImageUI.SetAlpha(alpha);
            yield return new WaitForEndOfFrame();
        }
        fading = false;
        darkImageUI.enabled = false;
        // The overlay destroys itself after clearing, so GoDarken must be called again to get a
        // new one.
        Destroy(gameObject);
    }
}
