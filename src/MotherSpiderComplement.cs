/*
 * Spawns WebPrefab from the pool at Target's position every ThrowWebEverySeconds, skipping a throw
 * while the WalkerEnemy is stunned or dead.
 */
using System.Collections;
using System.Collections.Generic;
using DrareTor;
using UnityEngine;

[RequireComponent(typeof(WalkerEnemy))]
public class MotherSpiderComplement : MonoBehaviour
{
    [GetComponentHere(true, true)]
    public WalkerEnemy walkerEnemy;
    public GameObject WebPrefab;
    public float ThrowWebEverySeconds = 5f;
    public Transform Target;

    bool coroutineStarted;

    /// <summary>
    /// Restarting on enable resets the wait, so the first web comes a full interval after each
    /// activation.
    /// </summary>
    void OnEnable()
    {
        StopAllCoroutines();
        StartCoroutine(ThrowWeb());
    }

    IEnumerator ThrowWeb()
    {
        coroutineStarted = true;
        while (true)
        {
            yield return new WaitForSeconds(ThrowWebEverySeconds);

            if (!walkerEnemy.stunned && !walkerEnemy.dead)
            {
                UniversalObjectPooling.PooledInstantiate(WebPrefab, Target.position, Quaternion.identity);
            }
        }
    }
}
