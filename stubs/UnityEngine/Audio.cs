// Stand-in for Unity's UnityEngine audio API (AudioClip, AudioSource, UnityEngine.Audio), written
// from what the game's scripts call, not from Unity's sources. Nothing is heard; sources record
// what they played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Stand-in clip: a name; made with new AudioClip { name = ... }.</summary>
    public sealed class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, playOnAwake = true;
        /// <summary>Stand-in only: every clip this source played (Play and PlayOneShot), in order.</summary>
        [NonSerialized] public readonly List<AudioClip> played = new List<AudioClip>();
        [NonSerialized] bool playing;
        /// <summary>True from Play until Stop or the source is disabled (clips have no length here).</summary>
        public bool isPlaying => playing;
        public void Play() { played.Add(clip); playing = true; }
        public void Stop() { playing = false; }
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        public void PlayOneShot(AudioClip clip, float volumeScale) { played.Add(clip); }
        void OnEnable() { if (playOnAwake && clip != null) Play(); }
        void OnDisable() => Stop();
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}
