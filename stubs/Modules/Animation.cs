// Stand-in for the Unity engine (not the real thing): Animator with host-given states and clip lengths.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; internal set; }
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

        public Vector3 deltaPosition => Vector3.zero;

        // Host: adds a state of the controller with its clip length.
        public void AddState(string name, float length)
        {
            states.Add(new AnimationClip { name = name, length = length });
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
        {
            current = stateName;
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            string name = current ?? (states.Count > 0 ? states[0].name : null);
            AnimationClip clip = states.Find(n => n.name == name);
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
