// Stand-in for the Unity engine (not the real thing): audio clips and sources; nothing is heard, plays are listed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        // Host: a clip of that name and length in seconds.
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        // Host: every clip played (Play, PlayOneShot, PlayClipAtPoint) with its volume; cleared by Engine.Reset.
        public static List<(AudioClip clip, float volume)> Played = new List<(AudioClip clip, float volume)>();

        public AudioClip clip;
        public float volume = 1f;
        [NonSerialized] bool playing;
        [NonSerialized] float playEnd;

        public bool isPlaying => playing && Time.unscaledTime < playEnd;

        public void Play()
        {
            if (clip == null)
                return;
            Played.Add((clip, volume));
            playing = true;
            playEnd = Time.unscaledTime + clip.length;
        }

        public void Stop()
        {
            playing = false;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip != null)
                Played.Add((clip, volume * volumeScale));
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
            if (clip != null)
                Played.Add((clip, volume));
        }
    }
}
