using Zalralix.Maths;

namespace Zalralix.Unleashed.Core.Logic
{
	/// <summary>
	/// Interface to a particle system in a portal.
	/// </summary>
	public interface IParticleSystem1 {
		bool Visible { get; set; }
		Vector3 Position { get; set; }
		Quaternion Rotation { get; set; }
		Vector3 RotationAngles { get; set; }
	}
}
