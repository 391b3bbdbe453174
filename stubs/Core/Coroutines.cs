// Stand-in for the Unity engine (not the real thing): coroutines and yield instructions.
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Derives from YieldInstruction with its time internal here, unlike Unity, where
    /// WaitForSecondsRealtime is a CustomYieldInstruction with a public waitTime.
    /// </summary>
    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time)
        {
            seconds = time;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        internal object wait;       // what the routine yielded last
        internal double until;      // WaitForSeconds / WaitForSecondsRealtime deadline
        internal int frame, tick;   // frame and phase counter at the yield

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal void Stop()
        {
            done = true;
            Engine.coroutines.Remove(this);
        }

        // Whether the routine may go on in the given phase.
        internal bool Ready(Engine.Phase phase)
        {
            switch (wait)
            {
                case WaitForFixedUpdate _:
                    return phase == Engine.Phase.Fixed && tick < Engine.fixedTicks;
                case WaitForEndOfFrame _:
                    return phase == Engine.Phase.EndOfFrame && tick < Engine.endTicks;
                case WaitForSeconds _:
                    return phase == Engine.Phase.Update && Time.frameCount > frame && Time.time >= until;
                case WaitForSecondsRealtime _:
                    return phase == Engine.Phase.Update && Time.frameCount > frame && Time.realtimeSinceStartup >= until;
                case Coroutine co:
                    return phase == Engine.Phase.Update && co.done;
                case AsyncOperation op:
                    return phase == Engine.Phase.Update && op.isDone;
                default:
                    return phase == Engine.Phase.Update && Time.frameCount > frame;
            }
        }
    }
}
