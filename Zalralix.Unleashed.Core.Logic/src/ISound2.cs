/*
 * Adds identity and playback state to a sound: a name, a unique ID, a playing flag, serial and
 * auto-reset switches, and an end behaviour.
 */
namespace Zalralix.Unleashed.Core.Logic
{
    public enum SoundBehaviourAtEnd
    {
        Loop,
        Stop,
        WaitUntilReset,
        /// <summary>
        /// The aliases share values with the first three members. Switching on both an alias and
        /// its target gives duplicate case labels, which do not compile.
        /// </summary>
        StopLoop = Stop,
        PlayOnce = WaitUntilReset,
        RESUMELOOP = Loop
    }

    public interface ISound2: ISound1
    {
        string Name { get; set; }
        int UniqueID { get; }
        bool IsPlaying { get; }
        bool PlaySerial { get; set; }
        bool AutoResetPlayOnce { get; set; }
        SoundBehaviourAtEnd SoundBehaviour { get; set; }
    }
}
