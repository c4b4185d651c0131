using Zalralix.Maths;

namespace Zalralix.Unleashed.Core.Logic
{
	/// <summary>
	/// Interface to a marker.
	/// </summary>
	public interface IMarker {
		// Properties
		Quaternion Quaternion { get; }
		Vector3 Position { get; }
		bool Visible { get; }
	}
}
