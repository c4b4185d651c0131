using System;
using Zalralix.Maths;

namespace Zalralix.Unleashed.Core.Logic
{
	/// <summary>
	/// Interface to a portal.
	/// </summary>
	public interface IPortal1 {
		IModel1 this[string name] { get; }
		IModel1 this[int id] { get; }
		int ModelCount { get; }

		bool ARInterface { get; }

		bool ARInterfaceMirrored { get; }

		Vector3 CameraPosition { get; }

		float CameraFOV { get; }

		Quaternion CameraRotation { get; }

		Vector3 CameraDirection { get; }

		string LanguageTranslation(int index);

		/// <summary>
		/// Find closest pair of models in the set.
		/// </summary>
		/// <param name="models">Array of models to consider.</param>
		/// <param name="m1">First model of the closest pair.</param>
		/// <param name="m2">Second model of the closest pair.</param>
		bool GetClosestPair(IModel1[] models, out IModel1 m1, out IModel1 m2);

		/// <summary>
		/// Find closest pair of selected models.
		/// </summary>
		/// <param name="m1">First model of the closest pair.</param>
		/// <param name="m2">Second model of the closest pair.</param>
		bool GetClosestPair(out IModel1 m1, out IModel1 m2);

		void DebugOutput(string value);

		ISound1 PlaySound(string name, float volume);

		ISound1 PlayLoopingSound(string name, float volume);

		void StopAllSounds();

		/// <summary>
		/// Get position of joystick.
		/// </summary>
		Vector2 JoystickPosition { get; }

		/// <summary>
		/// Get state of joystick button.
		/// </summary>
		/// <remarks>
		/// Supports up to 128 buttons being detected. This restriction is redundant at the moment.
		/// </remarks>
		/// <param name="button">Index of button to examined (zero-based).</param>
		/// <returns>True if the button is currently depressed.</returns>
		bool JoystickButtonState(int button);

		/// <summary>
		/// Get a key state.
		/// </summary>
		/// <param name="key">Character of key. Note that this does not use the system's keyboard layout.</param>
		bool KeyState(char key);

		/// <summary>
		/// Get a key state by keycode.
		/// </summary>
		/// <remarks>
		/// Unlike KeyState(), the state will not repeat on key repeat.
		/// </remarks>
		/// <param name="keycode">Key code.</param>
		bool KeyCodeState(int keycode);

		/// <summary>
		/// Load a material from the portal. Mainly used to create limited duplicates.
		/// </summary>
		IMaterial1 LoadMaterial(string name);

		IMaterial1 DuplicateMaterial(IMaterial1 material);

        /// <summary>
		/// Generate a texture from the text specified.
		/// </summary>
		/// <param name="text">Text to convert to a texture. Note that '\n' is honoured as a line break.</param>
		/// <param name="font">Font to use.</param>
		string GenerateTextureFromText(string text, string font);

		/// <summary>
		/// Dispose of a generated text texture.
		/// </summary>
		/// <param name="texture">Texture to dispose.</param>
		void DisposeGeneratedTextTexture(string texture);

		/// <summary>
		/// Sets on/off state of scene light with the specified "name".
		/// </summary>
		void SetSceneLightState(string light, bool enabled);

		/// <summary>
		/// Sets on/off state of scene light with the specified "name" to the specified colour, position and attenuation.
		/// </summary>
		void SetSceneLightState(string light, Vector3 colour, Vector3 position, float brightness);

		/// <summary>
		/// Sets on/off state of scene light with the specified "name" to the specified colour at the specified model's position with the specified attenuation.
		/// </summary>
		void SetSceneLightState(string light, Vector3 colour, Vector3 position, IModel1 model, float brightness);
	}
}
