/*
 * A picture box that paints a caller-supplied bitmap unscaled at its top-left corner. While
 * disabled, it overlays a faded wash unless configurationShowing is set. Without a bitmap, it
 * falls back to normal PictureBox painting.
 */
using System.Windows.Forms;
using System.Drawing;

namespace Zalralix.Systems.Config
{
    class PreviewWindow : PictureBox
    {
        public bool configurationShowing = false;

        Bitmap map = null;
        public Bitmap Map
        {
            // The control owns each bitmap given here and disposes the previous one. Setting it
            // does not invalidate the control, so the new picture appears on the next repaint.
            set
            {
                if (map != null)
                    map.Dispose();
                map = value;
            }
        }
        
        protected override void OnPaint(PaintEventArgs e)
        {
            if (map != null)
            {
                try
                {
                    e.Graphics.DrawImageUnscaled(map, 0, 0);
                    // While disabled, a half-transparent BackColor wash fades the picture, unless
                    // configurationShowing is set.
                    if (!Enabled && configurationShowing == false)
                    {
                        using (Brush br = new SolidBrush(Color.FromArgb(128, BackColor)))
                        {
                            e.Graphics.FillRectangle(br, ClientRectangle);
                        }
                    }
                }
                catch
                {
                }
            }
            else
            {
                base.OnPaint(e);
            }
        }
    }
}
