/*
 * Swaps two UI buttons when a collider accepted by PlayerLayer.Contains enters or leaves this
 * object's 2D trigger. Entering shows and pulses ButtonToEnable while fading out ButtonToDisable,
 * and leaving reverses it. ExpireTime, set on entry, makes the exit coroutine wait until the
 * entry's 0.5 s delayed deactivation has passed, so the two swaps don't overlap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ButtonSwitcher : MonoBehaviour
{
    [DescriptionBox("Disable and Enable Button When Trigger Enter")]
    public GameObject ButtonToEnable;
    public GameObject ButtonToDisable;

    public LayerMask PlayerLayer;

    public bool Enabled = false;

    public float ExpireTime = 0;


    void OnTriggerEnter2D(Collider2D Col)
    {
        if (PlayerLayer.Contains(Col))
        {
            Enabled = true;

            ButtonToEnable.SetActive(true);

            // Stops any exit coroutine still waiting on this component, so a quick re-entry is not
            // undone by an earlier exit.
            StopAllCoroutines();
            ButtonToEnable.GetComponent<Image>().StopAllCoroutines();
            ButtonToEnable.GetComponent<Image>().raycastTarget = true;
            ButtonToEnable.GetComponent<Image>().FadeIn(0.5f);

            ButtonToEnable.GetComponent<RectTransform>().Pulse(Vector3.one, 2, 0.25f);

            ButtonToDisable.GetComponent<Image>().raycastTarget = false;
            ButtonToDisable.GetComponent<Image>().StopAllCoroutines();
            ButtonToDisable.GetComponent<Image>().FadeOut(0.25f);

            
            this.DelayedCall(() => ButtonToDisable.SetActive(false), 0.5f);

            // 0.52 s is just past the 0.5 s delayed call above. For example, entering at t=10
            // gives 10.52, and an exit at t=10.1 waits until after that.
            ExpireTime = Time.time + 0.52f;
        }
    }
    void OnTriggerExit2D(Collider2D Col)
    {
        if (PlayerLayer.Contains(Col))
        {
            StartCoroutine(WaitToDisableIterationButton());
        }
    }
    IEnumerator WaitToDisableIterationButton()
    {
        // Polls once per frame, so an exit long after entry falls straight through.
        while (Time.time <= ExpireTime)
        {
            yield return new WaitForEndOfFrame();
        }
       

        Enabled = false;

        ButtonToEnable.GetComponent<Image>().raycastTarget = false;
        ButtonToEnable.GetComponent<Image>().FadeOut(0.5f);
        // Clears any scale left over from the pulse started on entry.
        ButtonToEnable.transform.localScale = Vector3.one;
        
        this.DelayedCall(() => ButtonToEnable.SetActive(false), 0.5f);

        ButtonToDisable.SetActive(true);
        ButtonToDisable.GetComponent<Image>().raycastTarget = true;
        ButtonToDisable.GetComponent<Image>().FadeIn(0.5f);
    }
}
