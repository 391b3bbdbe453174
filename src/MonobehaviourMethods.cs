using System;
using System.Collections;
using UnityEngine;

public static class MonobehaviourMethods
{
    // Runs action after seconds of game time, on the behaviour's coroutines.
    public static void DelayedCall(this MonoBehaviour behaviour, Action action, float seconds)
    {
        behaviour.StartCoroutine(Delayed(action, new WaitForSeconds(seconds)));
    }

    // Same, in real time, so it also runs while the game is paused.
    public static void DelayedCallRealTime(this MonoBehaviour behaviour, Action action, float seconds)
    {
        behaviour.StartCoroutine(Delayed(action, new WaitForSecondsRealtime(seconds)));
    }

    static IEnumerator Delayed(Action action, object wait)
    {
        yield return wait;
        action();
    }
}
