/*
 * Keeps a script-loaded element's per-part state in memory, keyed by part name. A part is visible
 * until hidden, not clickable until added, and has no text until set. The element-wide Visible and
 * Clickable flags are separate from the per-part sets.
 */
using System;
using System.Collections.Generic;
using Zalralix.Unleashed.Core.Logic;

namespace Zalralix.Unleashed.Core.Interaction
{
    /// <summary>
    /// A user interface element loaded from a script: the text, visibility and clickability of
    /// its parts by name.
    /// </summary>
    class UserInterfaceElement : IUserInterfaceElement1
    {
        private readonly Dictionary<string, string> texts = new Dictionary<string, string>();
        /// <summary>
        /// Only hidden parts are stored, so a part that was never mentioned counts as visible.
        /// </summary>
        private readonly HashSet<string> hidden = new HashSet<string>();
        /// <summary>
        /// Independent of the Clickable property, which applies to the whole element.
        /// </summary>
        private readonly HashSet<string> clickable = new HashSet<string>();

        public UserInterfaceElement(string script, bool visible)
        {
            Script = script;
            Visible = visible;
        }

        public string Script { get; private set; }
        public bool Visible { get; set; }
        public bool Clickable { set; get; }

        public event EventHandler Clicked;

        public string GetTextValue(string element)
        {
            string text;
            // A part with no text set gives null rather than throwing.
            return texts.TryGetValue(element, out text) ? text : null;
        }

        public void SetTextValue(string element, string text)
        {
            texts[element] = text;
        }

        public bool GetElementVisible(string element)
        {
            return !hidden.Contains(element);
        }

        public void SetElementVisible(string element, bool visible)
        {
            if (visible)
                hidden.Remove(element);
            else
                hidden.Add(element);
        }

        public void SetElementClickable(string element, bool value)
        {
            if (value)
                clickable.Add(element);
            else
                clickable.Remove(element);
        }
    }
}
