// Stand-in for the Unity engine (not the real thing): Animator with host-given states, clip lengths and root motion.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; internal set; }
        // Host-given root motion per second.
        internal Vector3 rootMotion;
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }

    public class Animator : Behaviour
    {
        // The controller's states (the first is the default state); copies share the clips.
        List<AnimationClip> states = new List<AnimationClip>();
        [NonSerialized] string current;
        [NonSerialized] Dictionary<string, bool> bools;

        // The current state's root motion over this frame (zero when it has none).
        public Vector3 deltaPosition => (Current()?.rootMotion ?? Vector3.zero) * Time.deltaTime;

        // Host: adds a state of the controller with its clip length and, optionally, its root motion per second.
        public void AddState(string name, float length, Vector3 rootMotion = default)
        {
            states.Add(new AnimationClip { name = name, length = length, rootMotion = rootMotion });
        }

        AnimationClip Current()
        {
            string name = current ?? (states.Count > 0 ? states[0].name : null);
            return states.Find(n => n.name == name);
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
        {
            current = stateName;
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            AnimationClip clip = Current();
            return clip == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = clip } };
        }

        public void SetBool(string name, bool value)
        {
            (bools ??= new Dictionary<string, bool>())[name] = value;
        }

        public bool GetBool(string name)
        {
            return bools != null && bools.TryGetValue(name, out bool value) && value;
        }
    }
}
