/*
 * A mirror that turns about its z axis by RotationAngle degrees over RotationDuration seconds when
 * it is hit. The side the hit comes from sets the direction. The keys "p" and "o" also turn it.
 * Each turn is run by RotateCo, which uses the Rotating flag so that only one turn drives the
 * angle at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RotatingMirror : DamageTaker
{
    public bool Rotating;
    public float RotationAngle = 45;
    public float RotationDuration = 5;

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown("p"))
        {
            StartCoroutine(RotateCo(true));
        }
        if (Input.GetKeyDown("o"))
        {
            StartCoroutine(RotateCo(false));
        }
    }
    public override void TakeDamage(EnemyAIAttackCollider Agressor, bool agressorOnRight)
    {
        // A hit that lands while the mirror is already turning is ignored. Key presses, by
        // contrast, queue up behind the current turn.
        if (!Rotating)
        {
            StartCoroutine(RotateCo(agressorOnRight));
        }
    }
    IEnumerator RotateCo(bool toRight)
    {
        // Waits here until any earlier turn has finished, so the start angle is the one that turn
        // settled on.
        while (Rotating)
        {
            yield return new WaitForFixedUpdate();
        }
        Rotating = true;
        float t = 0;
        // For example, with z at 10, RotationAngle 45 and toRight set, the mirror turns from 10 to
        // 55 over 5 seconds.
        float EndRotation = transform.eulerAngles.z + (toRight ? RotationAngle : -RotationAngle);
        float startRotation = transform.eulerAngles.z;
        while (t < RotationDuration)
        {
            t += Time.deltaTime;
            Vector3 euler = transform.eulerAngles;
            euler.z = Mathf.Lerp(startRotation, EndRotation, t / RotationDuration);
            transform.eulerAngles = euler;
            yield return new WaitForEndOfFrame();
        }
        // Snaps to the exact target, because the last Lerp step can stop short of t /
        // RotationDuration = 1.
        Vector3 eulerF = transform.eulerAngles;
        eulerF.z = EndRotation;
        transform.eulerAngles = eulerF;
        Rotating = false;
    }
}
