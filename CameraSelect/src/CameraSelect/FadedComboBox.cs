using System;
using System.Windows.Forms;
using System.Drawing;

namespace CameraSelect
{
	class FadedComboBox : ComboBox
	{
		Bitmap image;

		protected override void OnEnabledChanged(EventArgs e)
		{
			if(this.Enabled)
			{
				if(image != null)
					image.Dispose();
				image = null;

				// reset double buffered rendering to be default for windows forms
				SetStyle(ControlStyles.UserPaint, false);
			}
			else
			{
				// The current look is captured while UserPaint is still off. When disabled,
				// OnPaint redraws this snapshot instead of the native rendering.
				image = new Bitmap(this.Width, this.Height);
				this.DrawToBitmap(image, this.ClientRectangle);

				// enable custom double buffered rendering
				SetStyle(ControlStyles.UserPaint, true);
			}

			base.OnEnabledChanged(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			// fade if the control is not enabled
			if(! this.Enabled)
			{
				// An alpha of 128 of 255 blends the snapshot about halfway toward BackColor.
				using(Brush brush = new SolidBrush(Color.FromArgb(128, BackColor)))
				{
					e.Graphics.DrawImage(image, 0, 0);
					e.Graphics.FillRectangle(brush, this.ClientRectangle);
				}
			}
		}
	}
}
