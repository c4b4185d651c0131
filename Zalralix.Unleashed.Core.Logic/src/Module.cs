namespace Zalralix.Unleashed.Core.Logic
{
	/// <summary>
	/// Interface class for logic modules. These implement application logic and behaviour.
	/// </summary>
	public abstract class Module1 {
		public abstract void Initalise(IPortalLoader1 loader);

		/// <summary>
		/// Process logic.
		/// </summary>
		/// <remarks>
		/// This method should return as quickly as possible. Long processing or waiting should be avoided, otherwise the
		/// logic loop will not be precise.
		/// </remarks>
		/// <param name="deltaTime">An interval since the last logic update.</param>
		public abstract void Process(float deltaTime, IPortal1 models);

		/// <summary>
		/// Key state change event.
		/// </summary>
		/// <remarks>
		/// This method should return as quickly as possible. Long processing or waiting should be avoided, otherwise the
		/// logic loop will not be precise.
		/// </remarks>
		/// <param name="key">The key that has been pressed or released.</param>
		/// <param name="state">A boolean value expressing the new state of the key.</param>
		public virtual void OnKeyStateChange(char key, bool state) {}

		/// <summary>
		/// Key state change event.
		/// </summary>
		/// <remarks>
		/// This method should return as quickly as possible. Long processing or waiting should be avoided, otherwise the
		/// logic loop will not be precise.
		/// </remarks>
		/// <param name="keycode">The key that has been pressed or released.</param>
		/// <param name="state">A boolean value expressing the new state of the key.</param>
		public virtual void OnKeyCodeStateChange(int keycode, bool state) {}

		/// <summary>
		/// Joystick button state change event.
		/// </summary>
		/// <remarks>
		/// This method should return as quickly as possible. Long processing or waiting should be avoided, otherwise the
		/// logic loop will not be precise.
		/// </remarks>
		/// <param name="button">The button that has been pressed or released.</param>
		/// <param name="state">A boolean value expressing the new state of the key.</param>
		public virtual void OnJoystickButtonStateChange(int button, bool state) {}
	}
}
