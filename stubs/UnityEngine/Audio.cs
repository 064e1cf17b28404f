// Stand-in for Unity's audio: AudioClip, AudioSource and UnityEngine.Audio's mixer. Nothing is
// heard: the speaker prints "♪ <clip name>" when a clip starts.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public AudioMixerGroup outputAudioMixerGroup;
        bool playing, paused;
        float startTime, pausedAt;

        /// <summary>From Play until the clip's length of game time has passed, unless it loops.</summary>
        public bool isPlaying => playing && !paused && clip != null && (loop || Time.time - startTime < clip.length);

        public void Play()
        {
            if (clip == null) return;
            playing = true;
            paused = false;
            startTime = Time.time;
            Speaker(clip);
        }

        public void Stop() => playing = paused = false;

        public void Pause()
        {
            if (paused) return;
            paused = true;
            pausedAt = Time.time;
        }

        public void UnPause()
        {
            if (!paused) return;
            paused = false;
            startTime += Time.time - pausedAt;
        }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) Debug.LogError("PlayOneShot was called with a null AudioClip.");
            else Speaker(clip);
        }

        static void Speaker(AudioClip clip) => Console.WriteLine("♪ " + clip.name);
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        /// <summary>The parameters by name (stand-in only: the host's show prints them).</summary>
        public readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        /// <summary>
        /// Every name is stored and gives true in this stub, unlike Unity, where a name that is not
        /// an exposed parameter of the mixer gives false and sets nothing.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer;
    }
}
