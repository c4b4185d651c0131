// Stand-in for the sound output device, which this machine doesn't have. It takes the decoded
// samples of each voice and keeps what a device would: whether the voice is playing, how far it
// has played as time passes, its volume, and when it ends or is stopped. No sound is heard.
using System.Collections.Generic;

namespace Zalralix.Audio
{
    class SoundDevice
    {
        class Voice
        {
            public float length;
            public float position;
            public float volume;
        }

        private readonly Dictionary<int, Voice> voices = new Dictionary<int, Voice>();
        private int next;

        /// <summary>
        /// Starts a voice of interleaved samples and returns its handle.
        /// </summary>
        public int Play(float[] samples, int channels, int sampleRate, float volume)
        {
            voices[++next] = new Voice { length = (float)samples.Length / (channels * sampleRate), volume = volume };
            return next;
        }

        public void Stop(int voice)
        {
            voices.Remove(voice);
        }

        public bool IsPlaying(int voice)
        {
            return voices.ContainsKey(voice);
        }

        public float GetVolume(int voice)
        {
            Voice v;
            return voices.TryGetValue(voice, out v) ? v.volume : 0f;
        }

        public void SetVolume(int voice, float volume)
        {
            Voice v;
            if (voices.TryGetValue(voice, out v))
                v.volume = volume;
        }

        /// <summary>
        /// Plays on for the given time and returns the voices that reached their end.
        /// </summary>
        public List<int> Advance(float seconds)
        {
            List<int> ended = new List<int>();
            foreach (KeyValuePair<int, Voice> v in voices)
            {
                v.Value.position += seconds;
                if (v.Value.position >= v.Value.length)
                    ended.Add(v.Key);
            }
            foreach (int v in ended)
                voices.Remove(v);
            return ended;
        }
    }
}
