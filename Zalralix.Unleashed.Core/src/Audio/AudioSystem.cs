/*
 * Decodes each Ogg Vorbis stream fully into memory, plays it on a SoundDevice voice, and keeps
 * that voice and its callback under an integer id. Load issues new ids, while ReLoadLooping reuses
 * an id and replaces its entry. Update advances the device by the frame time. Update and Stop both
 * drop finished entries before telling their callbacks: stopLoop is false for a natural end and
 * true for a stop. Dictionary and device work runs under lockflag, and callbacks run after it is
 * released.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NVorbis;

namespace Zalralix.Audio
{
    /// <summary>
    /// Plays the module's Ogg Vorbis sounds: each is decoded and handed to the sound device, and its
    /// callback is told when it ends or is stopped.
    /// </summary>
    class AudioSystem : IDisposable
    {
        /// <summary>
        /// Pairs a device voice with the callback to tell; there is one per live id.
        /// </summary>
        class Playing
        {
            public int voice;
            public IAudioCompleteCallback callback;
        }

        /// <summary>
        /// Guards sounds, next and the device calls; Start expects its caller to hold it already.
        /// </summary>
        public readonly object lockflag = new object();

        private readonly SoundDevice device = new SoundDevice();
        private readonly Dictionary<int, Playing> sounds = new Dictionary<int, Playing>();
        private int next;

        /// <summary>
        /// Starts a sound and returns its id.
        /// </summary>
        public int Load(Stream data, float volume, object source, IAudioCompleteCallback callback)
        {
            lock (lockflag)
            {
                // Pre-increment makes the first id 1, so 0 is never issued and behaves as an
                // unknown id.
                int id = ++next;
                Start(id, data, volume, callback);
                return id;
            }
        }

        /// <summary>
        /// Starts a looping sound again under the same id.
        /// </summary>
        public void ReLoadLooping(int id, Stream data, float volume, object source, IAudioCompleteCallback callback)
        {
            lock (lockflag)
                Start(id, data, volume, callback);
        }

        /// <summary>
        /// Example: a stereo sound of 88200 samples per channel gets a 176400-float buffer before
        /// anything plays.
        /// </summary>
        private void Start(int id, Stream data, float volume, IAudioCompleteCallback callback)
        {
            float[] samples;
            int channels, rate;
            using (VorbisReader reader = new VorbisReader(data, true))
            {
                channels = reader.Channels;
                rate = reader.SampleRate;
                samples = new float[reader.TotalSamples * channels];
                int read, total = 0;
                // Stops when the buffer is full or the reader returns 0; a short stream leaves the
                // remaining floats at zero.
                while (total < samples.Length && (read = reader.ReadSamples(samples, total, samples.Length - total)) > 0)
                    total += read;
            }
            // The indexer overwrites an existing entry, which is how ReLoadLooping rebinds an id
            // to a new voice.
            sounds[id] = new Playing { voice = device.Play(samples, channels, rate, volume), callback = callback };
        }

        public void Stop(int id)
        {
            Playing p;
            lock (lockflag)
            {
                // Unknown or already ended ids do nothing, and no callback fires.
                if (!sounds.TryGetValue(id, out p))
                    return;
                device.Stop(p.voice);
                sounds.Remove(id);
            }
            // Runs after the lock is released, with stopLoop true to mark an explicit stop.
            if (p.callback != null)
                p.callback.SoundComplete(id, true);
        }

        public void StopAll()
        {
            int[] ids;
            // Takes a snapshot of the keys because each Stop removes its entry and takes the lock
            // again.
            lock (lockflag)
                ids = new List<int>(sounds.Keys).ToArray();
            foreach (int id in ids)
                Stop(id);
        }

        public void SetVolume(int id, float volume)
        {
            lock (lockflag)
            {
                Playing p;
                if (sounds.TryGetValue(id, out p))
                    device.SetVolume(p.voice, volume);
            }
        }

        public float GetVolume(int id)
        {
            lock (lockflag)
            {
                Playing p;
                // Unknown ids read as volume 0.
                return sounds.TryGetValue(id, out p) ? device.GetVolume(p.voice) : 0f;
            }
        }

        public bool IsPlaying(int id)
        {
            lock (lockflag)
            {
                Playing p;
                return sounds.TryGetValue(id, out p) && device.IsPlaying(p.voice);
            }
        }

        /// <summary>
        /// Lets the sounds play on for the given time, telling the callbacks of those that end.
        /// </summary>
        public void Update(float seconds)
        {
            List<KeyValuePair<int, Playing>> ended = new List<KeyValuePair<int, Playing>>();
            lock (lockflag)
            {
                // The voices that Advance returns are the ones treated as ended in this step.
                List<int> voices = device.Advance(seconds);
                foreach (KeyValuePair<int, Playing> s in sounds)
                    if (voices.Contains(s.Value.voice))
                        ended.Add(s);
                // Removal happens in a second loop because changing sounds while enumerating it
                // would throw.
                foreach (KeyValuePair<int, Playing> s in ended)
                    sounds.Remove(s.Key);
            }
            // Callbacks run outside the lock with stopLoop false, meaning the sound reached its
            // end.
            foreach (KeyValuePair<int, Playing> s in ended)
                if (s.Value.callback != null)
                    s.Value.callback.SoundComplete(s.Key, false);
        }

        public void Dispose()
        {
            // Stopping everything means each remaining callback is told with stopLoop true.
            StopAll();
        }
    }
}
