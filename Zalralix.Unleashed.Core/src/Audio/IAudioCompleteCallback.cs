namespace Zalralix.Audio
{
    /// <summary>
    /// Told when a sound of the audio system ends or is stopped.
    /// </summary>
    public interface IAudioCompleteCallback
    {
        /// <summary>
        /// A sound has ended, or was stopped when stopLoop is set.
        /// </summary>
        /// <returns>True when the sound is done; false when it has been loaded again to loop.</returns>
        bool SoundComplete(int sound, bool stopLoop);
    }
}
