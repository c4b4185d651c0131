using Zalralix.Maths;

namespace Zalralix.Unleashed.Core.Logic
{
	/// <summary>
	/// Interface to a model in a portal.
	/// </summary>
	public interface IModel1 {
		// Properties
		IMarker Marker { get; }
		bool Selectable { get; set; }
		int RenderPriority { get; set; }

		/// <summary>
		/// Model name.
		/// </summary>
		string Name { get; }

		Vector3 Translation { get; set; }
		Vector3 Scale { get; set; }
		Quaternion Rotation { get; set; }
		Vector3 RotationAngles { get; set; }

		/// <summary>
		/// Model closest to the position of this model's marker.
		/// </summary>
		IModel1 ClosestModel { get; }

		/// <summary>
		/// The model's visible state.
		/// </summary>
		bool Visible { get; set; }

		IMaterial1[] GetMaterials();
		void SetMaterials(params IMaterial1[] materials);

		/// <summary>
		/// Play an animation or stop playing that animation.
		/// </summary>
		/// <param name="name">Name of animation to play or stop.</param>
		/// <param name="playing">Whether the animation should be playing.</param>
		void SetAnimation(string name, bool playing);

		/// <summary>
		/// Play an animation at the current animation position or speed.
		/// </summary>
		/// <param name="name">Name of animation to modify.</param>
		/// <param name="speed">Relative playback speed. 1.0 is normal speed.</param>
		void SetAnimation(string name, float speed);

		/// <summary>
		/// Play an animation at a specified position and speed.
		/// </summary>
		/// <param name="name">Name of animation to play.</param>
		/// <param name="speed">Relative playback speed. 1.0 is normal speed.</param>
		/// <param name="position">Time in animation to set.</param>
		void SetAnimation(string name, float speed, float position);

		/// <summary>
		/// Play and animation or stop either of these.
		/// </summary>
		/// <remarks>
		/// Only works for loaded VTF files.
		/// </remarks>
		/// <param name="index">Animation index to be changed.</param>
		/// <param name="playing">Whether the animation should be playing.</param>
		void SetAnimation(int index, bool playing);

		/// <summary>
		/// Calculate distance between the model and a specified model.
		/// </summary>
		/// <param name="model">Model to measure distance from.</param>
		float Distance(IModel1 model);

		/// <summary>
		/// Calculate distance between the model and a specified model.
		/// </summary>
		/// <param name="model">Model to measure distance from.</param>
		/// <param name="offset">Offset applied to measurement.</param>
		float Distance(IModel1 model, Vector3 offset);

		ISound1 PlaySound(string name, float volume);

		ISound1 PlayLoopingSound(string name, float volume);

		/// <summary>
		/// Rotation of model in rendering.
		/// </summary>
		/// <remarks>
		/// <para>This is the rotation of the model whilst rendered. This is useful for using the rotation of a model whilst
		/// out of rendering so can be read in the Process() method. The setter has been made available for completeness, but is
		/// not recommended.</para>
		/// <para>The engine should not have adjusted the rotation to meet the marker's rotation.</para>
		/// </remarks>
		Quaternion RenderRotation { get; set; }

		/// <summary>
		/// Rotation of model in rendering.
		/// </summary>
		/// <remarks>
		/// <para>This is the rotation of the model whilst rendered. This is useful for using the rotation of a model whilst
		/// out of rendering so can be read in the Process() method. The setter has been made available for completeness, but is
		/// not recommended.</para>
		/// <para>The engine should not have adjusted the rotation to meet the marker's rotation.</para>
		/// </remarks>
		Vector3 RenderRotationAngles { get; set; }

		/// <summary>
		/// Position of model in rendering.
		/// </summary>
		/// <remarks>
		/// <para>This is the position of the model whilst rendered. This is useful for using the position of a model whilst
		/// out of rendering so can be read in the Process() method. The setter has been made available for completeness, but is
		/// not recommended.</para>
		/// </remarks>
		Vector3 RenderPosition { get; set; }
	}
}
