namespace Zalralix.Unleashed.Core.Logic
{
	/// <summary>
	/// Interface to a sound in a portal.
	/// </summary>
	public interface ISound {
		float Volume { get; set; }
		void StopPlaying();
	}
}
