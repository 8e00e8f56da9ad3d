// Stand-in for Unity's UnityEngine.AudioClip and AudioSource (no Unity here): silent clips; playing one prints `[sound] <clip name>`.
using System;

namespace UnityEngine
{
    /// <summary>A sound asset: only its name and length matter here.</summary>
    public sealed class AudioClip : Object
    {
        private int samples;
        private int frequency;

        /// <summary>Seconds: samples per channel over frequency.</summary>
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        private AudioClip() { }

        /// <summary>A blank clip of <paramref name="lengthSamples"/> samples per channel.</summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
    }

    /// <summary>
    /// Plays its clip: Play prints one line and isPlaying stays true for the clip's length (real time,
    /// so timeScale does not stretch it), or until Stop; a looping clip plays until stopped.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;

        private bool playing;
        private float endTime;

        public bool isPlaying => playing && (loop || Time.unscaledTime < endTime);

        public void Play()
        {
            Stop();
            if (clip == null) return;

            float speed = Math.Abs(pitch);
            endTime = speed > 0f ? Time.unscaledTime + clip.length / speed : float.PositiveInfinity;
            playing = true;
            Console.WriteLine("[sound] " + clip.name);
        }

        public void Stop()
        {
            playing = false;
        }
    }
}
