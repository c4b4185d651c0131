namespace Zalralix.Unleashed.Core.Logic
{
	/// <summary>
	/// Interface to a sound in a portal.
	/// </summary>
	public interface ISound1 {
		float Volume { get; set; }
		void StopPlaying();
	}
}
