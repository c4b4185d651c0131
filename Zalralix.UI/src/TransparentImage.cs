/*
 * Composes Image with a vertical gradient covering the parent's client area, optionally multiplies
 * in BlendImage, and paints the result after UIImaging.FixImageEdges. The composite is cached and
 * rebuilt only when Image is replaced by reference or BlendImage is set. Nothing is painted while
 * Image is null.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Runtime.InteropServices;


namespace Zalralix.UI
{
    public class TransparentImage : PictureBox
    {
        /// <summary>
        /// Composite from BlendImages, owned here; null forces a rebuild in OnPaint.
        /// </summary>
        Image generatedImage;
        Image displayImage;
        /// <summary>
        /// Image reference the cache was built from.
        /// </summary>
        Image blendedImage;
        Bitmap blendImage;
        public Bitmap BlendImage { 
            get { return blendImage; }
            set 
            {
                blendImage = value;
                // Dropping the composite makes the next paint rebuild it with the new blend image.
                if (generatedImage != null)
                {
                    generatedImage.Dispose ();
                    generatedImage = null;
                }
                Invalidate ();
            }
        }

        void BlendImages (Control parent)
        {
            Bitmap bmpSource = new Bitmap (Image.Width, Image.Height);
            Graphics g = Graphics.FromImage (bmpSource);

            Rectangle parentArea = parent.ClientRectangle;
            // Moves the parent's client rectangle into this control's coordinates, then scales its
            // size by the image-to-control ratio so it lines up in image pixels.
            parentArea.X -= Location.X;
            parentArea.Y -= Location.Y;

            float scaleDiff = (float)Image.Width / Width;
            parentArea.Width = (int)(parentArea.Width * scaleDiff);
            scaleDiff = (float)Image.Height / Height;
            parentArea.Height = (int)(parentArea.Height * scaleDiff);

            Color col1 = UIImaging.DesaturateColour (Color.FromArgb (236, 233, 216), 0.5f);
            Color col2 = UIImaging.DesaturateColour (Color.White, 0.5f);

            // The gradient direction flips when the parent is docked at the bottom.
            if (this.Parent.Dock == DockStyle.Bottom)
            {
                Color temp = col1;
                col1 = col2;
                col2 = temp;
            }

            Brush brush = new System.Drawing.Drawing2D.LinearGradientBrush(parentArea, col2, col1,
                System.Drawing.Drawing2D.LinearGradientMode.Vertical);
            g.FillRectangle(brush, parentArea);
            brush.Dispose();
            g.Dispose();

            Bitmap secondBMP = new Bitmap(Image.Width, Image.Height);
            g = Graphics.FromImage(secondBMP);
            // White behind Image turns its transparent pixels white before the multiply.
            g.Clear(Color.White);
            g.DrawImage(Image, 0, 0);
            g.Dispose();

            byte[] sourceARGBvalues = new byte [Image.Width * Image.Height * 4];
            byte[] dataARGBvalues = (byte[])sourceARGBvalues.Clone();

            // Both bitmaps are read at 4 bytes per pixel, which matches the array length because
            // 32bpp rows have no padding.
            BitmapData sourceData = bmpSource.LockBits (new Rectangle (0, 0, Image.Width, Image.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppRgb);
            BitmapData data = secondBMP.LockBits(new Rectangle(0, 0, Image.Width, Image.Height), ImageLockMode.ReadWrite, PixelFormat.Format32bppRgb);

            System.Runtime.InteropServices.Marshal.Copy (sourceData.Scan0, sourceARGBvalues, 0, sourceARGBvalues.Length);
            System.Runtime.InteropServices.Marshal.Copy(data.Scan0, dataARGBvalues, 0, dataARGBvalues.Length);

            // BlendImage is used only when its size matches Image exactly; otherwise the two-way
            // multiply below runs instead.
            if (blendImage != null && blendImage.Width == Image.Width && blendImage.Height == Image.Height)
            {
                byte[] secondData = (byte[])sourceARGBvalues.Clone ();
                BitmapData rawData = blendImage.LockBits (new Rectangle(0, 0, Image.Width, Image.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppRgb);

                System.Runtime.InteropServices.Marshal.Copy(rawData.Scan0, secondData, 0, secondData.Length);
                
                // Each byte is multiplied and scaled down with >> 8. For example, image 200 times
                // gradient 128 gives 100, and 100 times a blend byte of 255 gives 99.
                for (int i = 0; i < sourceARGBvalues.Length; i++)
                    dataARGBvalues [i] = (byte)((((dataARGBvalues [i] * sourceARGBvalues [i]) >> 8) * secondData [i]) >> 8);

                blendImage.UnlockBits(rawData);
            }
            else
            {
                for (int i = 0; i < sourceARGBvalues.Length; i++)
                    dataARGBvalues[i] = (byte)((((dataARGBvalues[i] * sourceARGBvalues[i]) >> 8)));
            }

            System.Runtime.InteropServices.Marshal.Copy(dataARGBvalues, 0, data.Scan0, dataARGBvalues.Length);

            bmpSource.UnlockBits(sourceData);
            secondBMP.UnlockBits(data);

            if (generatedImage != null)
                generatedImage.Dispose();
            generatedImage = secondBMP;
        }

        protected override void OnPaint (PaintEventArgs e)
        {
            if (Image != null)
            {
                if (generatedImage == null || blendedImage != Image)
                {
                    blendedImage = Image;
                    BlendImages (Parent);
                    // displayImage is passed by ref, so FixImageEdges can replace it from the new
                    // composite.
                    UIImaging.FixImageEdges (generatedImage, ref displayImage);
                }
                UIImaging.DisplayEdgeFixedImage (displayImage, e.Graphics, 0, 0, Width, Height, false);
            }
        }
    }
}
