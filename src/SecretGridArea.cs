/*
 * Fades a tilemap toward see-through while a collider on the player layers is in its trigger, and
 * back to opaque when it leaves. Entering lowers alpha to transparency at fadeSpeed per second,
 * and leaving raises it to 1. Each fade reads the tilemap's current colour, so an interrupted fade
 * continues from wherever the alpha stopped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

[RequireComponent(typeof(Tilemap))]
public class SecretGridArea : MonoBehaviour
{
    [GetComponentHere]
    public Tilemap tilemap;

    public LayerMask playerLayer;

    int Entered = 0;
    public float fadeSpeed = 1;
    public float transparency = 0.3f;

    /// <summary>
    /// Forces full opacity at start, so the first fade-in begins from alpha 1.
    /// </summary>
    public void Start()
    {
        Color begin = tilemap.color;
        begin.a = 1;
        tilemap.color = begin;
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (playerLayer.Contains(collision.gameObject.layer))
        {
            print("1 c:" + collision.gameObject);
            // Stopping any running fade first keeps an enter and an exit fade from writing the
            // colour on the same frames.
            StopAllCoroutines();
            StartCoroutine(FadeInCo());
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (playerLayer.Contains(collision.gameObject.layer))
        {
            print("2 c:" + collision.gameObject);
            StopAllCoroutines();
            StartCoroutine(FadeOutCo());
        }
    }

    IEnumerator FadeInCo()
    {
        Color transition = tilemap.color;
        // The tolerance ends the loop near the target and the alpha is then set exactly; with
        // fadeSpeed 1, going from 1 to 0.3 takes about 0.7 seconds.
        while (transition.a > transparency + 0.0001f)
        {
            yield return new WaitForEndOfFrame();
            transition.a -= Time.deltaTime * fadeSpeed;
            tilemap.color = transition;
        }

        transition.a = transparency;
        tilemap.color = transition;
    }

    IEnumerator FadeOutCo()
    {
        Color transition = tilemap.color;
        while (transition.a < 0.999f)
        {
            yield return new WaitForEndOfFrame();
            transition.a += Time.deltaTime * fadeSpeed;
            tilemap.color = transition;
        }

        transition.a = 1;
        tilemap.color = transition;
    }
}
