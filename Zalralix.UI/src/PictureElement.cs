/*
 * Paints BackgroundImage through a cached copy made by UIImaging.FixImageEdges, rebuilding that
 * copy only when a different BackgroundImage is assigned and filling with BackColor when there is
 * none. PrePreparePaint runs the same cache check as OnPaint, so a caller can build the copy
 * before the first paint.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Zalralix.UI
{
    public class PictureElement : Panel
    {
        /// <summary>
        /// Cached copy owned by this control, disposed whenever the source image changes.
        /// </summary>
        Image drawImage;
        /// <summary>
        /// BackgroundImage the cache was built from, compared by reference.
        /// </summary>
        Image back;

        public PictureElement () 
        {
            SetStyle (ControlStyles.UserPaint, true);
            SetStyle (ControlStyles.AllPaintingInWmPaint, true);
            // With Opaque set and OnPaintBackground empty, OnPaint must cover every pixel, and
            // both of its branches do.
            SetStyle (ControlStyles.Opaque, true);
        }

        protected override void OnResize (EventArgs eventargs)
        {
            // The image is drawn to the full Width and Height, so the whole control is repainted
            // on resize.
            Invalidate();
            base.OnResize(eventargs);
        }

        protected override void OnPaintBackground (PaintEventArgs e)
        {
            // do nothing since we'll paint the entire thing anyway
            // prevents flicker
        }

        public void PrePreparePaint ()
        {
            if (back != BackgroundImage)
            {
                back = BackgroundImage;
                if (drawImage != null)
                    drawImage.Dispose();
                drawImage = null;
            }

            if (drawImage == null && BackgroundImage != null)
                UIImaging.FixImageEdges(BackgroundImage, ref drawImage);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (back != BackgroundImage)
            {
                back = BackgroundImage;
                if (drawImage != null)
                    drawImage.Dispose();
                drawImage = null;
            }

            if (drawImage == null && BackgroundImage != null)
                UIImaging.FixImageEdges (BackgroundImage, ref drawImage);

            if (drawImage != null)
                UIImaging.DisplayEdgeFixedImage (drawImage, e.Graphics, 0, 0, Width, Height, false);
            else
                e.Graphics.Clear(BackColor);
        }
    }
}
