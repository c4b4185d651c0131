/*
 * Builds a checkbox on SkinnedButton's sprite drawing by adding a checked flag that clicks on the
 * button or on an optional linked control flip, raising CheckedChanged and repainting. The linked
 * control forwards its mouse down and up to this button, so the pressed sprite also shows while
 * the user presses it. Painting draws the base button first, then overlays a check image.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Drawing;

namespace Zalralix.UI
{
    public class SkinnedCheckBox : SkinnedButton
    {
        /// <summary>
        /// Occurs when the checked state changes
        /// </summary>
        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
        public event EventHandler CheckedChanged;

        /// <summary>
        /// Gets or sets whether or not the checkbox is checked
        /// </summary>
        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
        public bool Checked
        {
            get { return ischecked; }
            set
            {
                // Assigning the current value returns here, so no repaint or event fires;
                // otherwise the event comes after the field is set, so handlers read the new
                // state.
                if (value == ischecked) return;
                ischecked = value;
                Invalidate();

                if (CheckedChanged != null)
                    CheckedChanged(this, EventArgs.Empty);
            }
        }
        bool ischecked;

        public SkinnedCheckBox()
            : base()
        {
            // With TabStop false, SkinnedButton's focus handlers return early, so focus never
            // underlines the text or shows the grip.
            TabStop = false;
        }

        Control text;
        public Control CheckText
        {
            get { return text; }
            set
            {
                if (text == value) return;

                // Unhooking the old control first stops it from still toggling this box; the
                // equality check above prevents subscribing the same control twice.
                if (text != null)
                {
                    text.Click -= text_Click;
                    text.MouseUp -= text_MouseUp;
                    text.MouseDown -= text_MouseDown;
                    text.MouseDoubleClick -= text_Click;
                    text.KeyPress -= text_KeyPress;
                }

                text = value;

                if (text == null) return;

                text.Click += text_Click;
                text.MouseUp += text_MouseUp;
                text.MouseDown += text_MouseDown;
                text.MouseDoubleClick += text_Click;
                text.KeyPress += text_KeyPress;
            }
        }

        void text_KeyPress(object sender, KeyPressEventArgs e)
        {
            Control c = (Control)sender;
            // Space, Enter or newline toggle only while the linked control itself has focus.
            if (c.Focused)
            {
                if (e.KeyChar == ' ' || e.KeyChar == '\r' || e.KeyChar == '\n')
                {
                    //should trigger this control's code
                    text_Click(sender, EventArgs.Empty);
                }
            }
        }

        void text_MouseDown(object sender, MouseEventArgs e)
        {
            // Only left-button presses change SkinnedButton's IsPressed and sprite, so other
            // buttons pass through without visual change.
            OnMouseDown(e);
        }

        void text_MouseUp(object sender, MouseEventArgs e)
        {
            OnMouseUp(e);
        }

        void text_Click(object sender, EventArgs e)
        {
            //toggle the check state
            Checked = !Checked;
        }

        protected override void OnClick(EventArgs e)
        {
            //toggle the check state
            Checked = !Checked;
            // Toggling before base.OnClick lets Click handlers already see the new Checked value.
            base.OnClick(e);
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            //fake a single click
            //toggle the check state
            Checked = !Checked;
            base.OnDoubleClick(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The check is hidden while pressed so the pressed sprite shows, and it is inset one
            // pixel on every side.
            if (Checked && !IsPressed && Enabled)
            {
                e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                e.Graphics.DrawImage(UIImaging_res.skin_button_check, new Rectangle(1, 1, Width - 2, Height - 2));
            }
            else if (Checked && !IsPressed && !Enabled)
            {
                e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                e.Graphics.DrawImage(UIImaging_res.skin_button_check_disabled, new Rectangle(1, 1, Width - 2, Height - 2));
            }
        }
    }
}
