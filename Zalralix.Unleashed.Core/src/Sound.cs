/*
 * Holds one sound's ID, name, volume and playback settings, and passes stop, volume and is-playing
 * requests to app.audioSystem using the handle in the public sound field. The ID is fixed at
 * construction, while sound and app are public fields set from outside. Until app and its audio
 * system are set, StopPlaying and the Volume setter skip the audio system.
 */
namespace Zalralix.Unleashed.Core
{
    using System;
    using global::Zalralix.Maths;
    using global::Zalralix.Resources;
    using global::Zalralix.Toolkit;
    using Unleashed.Core.Logic;
    using SoundBehaviourAtEnd = global::Zalralix.Unleashed.Core.Logic.SoundBehaviourAtEnd;

    class Sound : ISound2, ISound1
    {
        public bool AutoResetPlayOnce { get { return autoResetPlayOnce; } set { autoResetPlayOnce = value; } }
        /// <summary>
        /// By default the play-once state resets automatically, and the end behaviour is RESUMELOOP
        /// unless the three-argument constructor sets another.
        /// </summary>
        bool autoResetPlayOnce = true;
        SoundBehaviourAtEnd soundBehaviour = SoundBehaviourAtEnd.RESUMELOOP;

        public Sound(int ID)
        {
            uniqueID = ID;
        }

        public Sound(int ID, SoundBehaviourAtEnd behaviour, bool playSerial)
            : this(ID)
        {
            soundBehaviour = behaviour;
            PlaySerial = playSerial;
        }

        #region ISample Members

        public void StopPlaying()
        {
            if (app != null && app.audioSystem != null)
                app.audioSystem.Stop(sound);
        }

        public float Volume
        {
            get { return volume; }
            set
            {
                // Volume must lie between 0 and 1 inclusive. The value is stored even when no
                // audio system is attached yet.
                if (value > 1 || value < 0)
                    throw new ArgumentException();
                volume = value;
                if (app != null && app.audioSystem != null)
                    app.audioSystem.SetVolume(sound, value);
            }
        }

        public int UniqueID
        {
            get { return uniqueID; }
        }

        public bool PlaySerial
        {
            get { return playSerial; }
            set { playSerial = value; }
        }

        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
        /// <summary>
        /// This member needs app and its audio system to be set before it is read.
        /// </summary>
        public bool IsPlaying { get { return app.audioSystem.IsPlaying(sound); } }

        public SoundBehaviourAtEnd SoundBehaviour
        {
            get
            {
                return soundBehaviour;
            }
            set
            {
                soundBehaviour = value;
            }
        }
        #endregion

        /// <summary>
        /// The handle passed to every audio system call; volume is the backing field of Volume.
        /// </summary>
        public int sound;
        public float volume;
        public InteractionApplication app;
        private int uniqueID;
        private string name;
        private bool playSerial;
    }
}
