using System;

namespace Zalralix.Unleashed.Core.Logic
{
	/// <summary>
	/// Interface to a UI element in a portal.
	/// </summary>
	public interface IUserInterfaceElement1 {
		bool Visible { get; set; }
		string GetTextValue(string element);
		void SetTextValue(string element, string text);
		bool GetElementVisible(string element);
		void SetElementVisible(string element, bool visible);
		event EventHandler Clicked;


		bool Clickable { set; }

		void SetElementClickable(string element, bool clickable);
	}
}
