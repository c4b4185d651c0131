/*
 * Extends a portal with sound listing, playback and play-once resets, and a switch for the
 * visibility of paddle models.
 */
namespace Zalralix.Unleashed.Core.Logic
{
    public interface IPortal2:IPortal1
    {
        ISound2[] SoundsList();
        ISound2[] SoundsPlaying();
        /// <summary>
        /// Unlike the model version, this PlaySound has no auto-reset parameter.
        /// </summary>
        ISound1 PlaySound(string name, float volume, bool serial, SoundBehaviourAtEnd behaviour);
        void ResetPlaySoundOnce(string name);
        void ResetPlaySoundOnce();
        void changeVisibilityOfPaddleModels(bool visible);
    }
}
