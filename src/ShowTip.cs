using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShowTip : MonoBehaviour
{
    [GetComponentHere(false, false)]
    public CanvasGroup canvasGroup;
    public LayerMask playerLayer = 1 << 8;
    public float fadeSpeed = 5;
    void Start()
    {
        canvasGroup.alpha = 0;
    }

    /// <summary>
    /// Called when a <see cref="Collider2D"/> enters the trigger.
    /// </summary>
    /// <param name="collision">The <see cref="Collider2D"/> that entered the trigger.</param>
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (playerLayer.Contains(collision.gameObject.layer))
        {
            StopAllCoroutines();
            StartCoroutine(FadeInCo());
        }
    }

    /// <summary>
    /// Called when a <see cref="Collider2D"/> has stopped touching the trigger.
    /// </summary>
    /// <param name="collision">The <see cref="Collider2D"/> that stopped touching the trigger.</param>
    void OnTriggerExit2D(Collider2D collision)
    {
        if (playerLayer.Contains(collision.gameObject.layer))
        {
            StopAllCoroutines();
            StartCoroutine(FadeOutCo());
        }
    }
    IEnumerator FadeInCo()
    {
        while (canvasGroup.alpha < .9999f)
        {
            canvasGroup.alpha = Mathf.Lerp(canvasGroup.alpha, 1, fadeSpeed * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }
    }
    IEnumerator FadeOutCo()
    {
        while (canvasGroup.alpha > .0001f)
        {
            canvasGroup.alpha = Mathf.Lerp(canvasGroup.alpha, 0, fadeSpeed * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }
    }
}
