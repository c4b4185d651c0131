/*
 * Makes a combo box look faded while disabled. On disabling, it snapshots its normal look into a
 * bitmap and switches to user painting, so OnPaint draws that snapshot under a half-transparent
 * BackColor wash. On enabling, it drops the bitmap and returns to native painting.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Zalralix.Systems.Config
{
    class FadedComboBox : ComboBox
    {
        Bitmap image;

        protected override void OnEnabledChanged(EventArgs e)
        {
            if (Enabled)
            {
                if (image != null)
                    image.Dispose();
                image = null;
                this.SetStyle(ControlStyles.UserPaint, false);
            }
            else
            {
                // The snapshot is taken before UserPaint is turned on, so it captures the normal
                // look. A zero width or height makes the Bitmap constructor throw.
                image = new Bitmap(Width, Height);
                DrawToBitmap(image, ClientRectangle);
                this.SetStyle(ControlStyles.UserPaint, true);
            }
            base.OnEnabledChanged(e);
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (Enabled == false)
            {
                using (Brush br = new SolidBrush(Color.FromArgb(128, BackColor)))
                {
                    e.Graphics.DrawImage(image, 0, 0);
                    e.Graphics.FillRectangle(br, ClientRectangle);
                }
            }
        }
    
    }
}
