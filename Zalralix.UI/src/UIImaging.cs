using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace Zalralix.UI
{
    /// <summary>
    /// Static class providing post-processing, and other imaging tools.
    /// </summary>
    class UIImaging
    {

        #region Colours and Column Calculations
        /// <summary>
        /// Interpolates one colour linearly towards another
        /// </summary>
        /// <param name="c1">The start colour</param>
        /// <param name="c2">The end colour</param>
        /// <param name="lerp">The amount to interpolate (0 - 1 normalised)</param>
        /// <returns>The colour lerp% towards c2, from c1</returns>
        internal static Color LerpColours(Color c1, Color c2, float lerp)
        {
            float r1=c1.R, g1=c1.G, b1=c1.B,
                  r2=c2.R, g2=c2.G, b2=c2.B;

            //interpolate
            r1 = r2 * lerp + r1 * (1f - lerp);
            g1 = g2 * lerp + g1 * (1f - lerp);
            b1 = b2 * lerp + b1 * (1f - lerp);

            //clamp
            r1 = (float)Math.Max(Math.Min(r1, 255f), 0);
            g1 = (float)Math.Max(Math.Min(g1, 255f), 0);
            b1 = (float)Math.Max(Math.Min(b1, 255f), 0);

            //return
            return Color.FromArgb((int)r1, (int)g1, (int)b1);
        }

        internal static Color DesaturateColour(Color c, float saturation)
        {
            float r = c.R, g = c.G, b = c.B;

            //calculate the average of r, g and b
            float avg = ((r + g * 2 + b) / 4);

            //calculate the display based off the saturation
            r = r * saturation + avg * (1 - saturation);
            g = g * saturation + avg * (1 - saturation);
            b = b * saturation + avg * (1 - saturation);

            //clamp
            r = (float)Math.Max(Math.Min(r, 255f), 0);
            g = (float)Math.Max(Math.Min(g, 255f), 0);
            b = (float)Math.Max(Math.Min(b, 255f), 0);

            return Color.FromArgb((int)r, (int)g, (int)b);
        }
        #endregion

        #region Edge Management
        /// <summary>
        /// Displays an image so that it does not have scaling artifacts on the edges
        /// </summary>
        /// <param name="image">The image to display</param>
        /// <param name="g">The Graphics object to display it on</param>
        /// <param name="x">The x-coordinate</param>
        /// <param name="y">The y-coordinate</param>
        /// <param name="w">The width</param>
        /// <param name="h">The height</param>
        internal static void DisplayEdgeFixedImage(Image image, Graphics g, int x, int y, int w, int h, bool isFont)
        {
            if (isFont)
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
            else
                g.InterpolationMode = InterpolationMode.HighQualityBilinear;

            if (image != null)
                g.DrawImage(image,
                    new Rectangle(x, y, w, h),
                new Rectangle(4, 4, image.Width-8, image.Height-8),
                GraphicsUnit.Pixel);
        }
        internal static Image FixImageEdges(Image baseImage)
        {
            Image displayImage = null;
            FixImageEdges(baseImage, ref displayImage);

            return displayImage;
        }
        internal static void FixImageEdges(Image baseImage, ref Image displayImage)
        {
            //Expand the surface area around the image
            //have a zero-sized edge. Filter using nearest neighbour, to avoid complex antialiasing

            if(displayImage!=null)
                displayImage.Dispose();
            displayImage = new Bitmap(baseImage.Width + 8, baseImage.Height + 8);

            Graphics g = Graphics.FromImage(displayImage);
            g.InterpolationMode = InterpolationMode.NearestNeighbor;

            g.DrawImage(baseImage,
                new Rectangle(4, 4, baseImage.Width, baseImage.Height),
                new Rectangle(0, 0, baseImage.Width, baseImage.Height),
                GraphicsUnit.Pixel);

            //draw the top width
            g.DrawImage(baseImage,
                new Rectangle(0, 0, baseImage.Width + 8, 4),        //target image, x, y, width then height
                new Rectangle(-4, 0, baseImage.Width + 8, 1),       //source x,y, width, height
                GraphicsUnit.Pixel);

            //draw the bottom width
            g.DrawImage(baseImage,
                new Rectangle(0, baseImage.Height + 4, baseImage.Width + 8, 8),        //target image, x, y, width then height
                new Rectangle(-4, baseImage.Height - 1, baseImage.Width + 8, 1),       //source x,y, width, height
                GraphicsUnit.Pixel);

            //draw the left width
            g.DrawImage(baseImage,
                new Rectangle(0, 0, 4, baseImage.Height + 8),        //target image, x, y, width then height
                new Rectangle(0, -4, 1, baseImage.Height + 8),       //source x,y, width, height
                GraphicsUnit.Pixel);

            //draw the right width
            g.DrawImage(baseImage,
                new Rectangle(baseImage.Width + 4, 0, 8, baseImage.Height + 8),        //target image, x, y, width then height
                new Rectangle(baseImage.Width - 1, - 4, 1, baseImage.Height + 8),       //source x,y, width, height
                GraphicsUnit.Pixel);

            //draw the top left corner
            g.DrawImage(baseImage,
                new Rectangle(0, 0, 4, 4),                      //target image, x, y, width, height
                new Rectangle(0, 0, 1, 1),                      //source x,y, width, height
                GraphicsUnit.Pixel);

            //draw the top right corner
            g.DrawImage(baseImage,
                new Rectangle(baseImage.Width + 4, 0, 4, 4),                      //target image, x, y, width, height
                new Rectangle(baseImage.Width - 1, 0, 1, 1),                      //source x,y, width, height
                GraphicsUnit.Pixel);

            //draw the bottom left corner
            g.DrawImage(baseImage,
                new Rectangle(0, baseImage.Height + 4, 4, 4),                      //target image, x, y, width, height
                new Rectangle(0, baseImage.Height - 1, 1, 1),                      //source x,y, width, height
                GraphicsUnit.Pixel);

            //draw the bottom right corner
            g.DrawImage(baseImage,
                new Rectangle(baseImage.Width + 4, baseImage.Height + 4, 4, 4),                      //target image, x, y, width, height
                new Rectangle(baseImage.Width - 1, baseImage.Height - 1, 1, 1),                      //source x,y, width, height
                GraphicsUnit.Pixel);
            
            g.Dispose();
        }
        #endregion

        #region Colour to Int
        /// <summary>
        /// Returns the hex colour of the specified color argument
        /// </summary>
        /// <param name="c">The System.Drawing.Color colour to be converted</param>
        /// <returns>The 6 digit hex string, in the format RRGGBB</returns>
        public static string ColourToHex(Color c)
        {
            return IntToHex(c.R) + IntToHex(c.G) + IntToHex(c.B);
        }

        /// <summary>
        /// Converts a value from 0-255 into a 2 digit hex string
        /// </summary>
        /// <param name="i">The int to be converted</param>
        /// <returns>The 2 digit hex string</returns>
        private static string IntToHex(int i)
        {
            // get the 'tens' component
            int tens = i / 16;
            int units = i - tens * 16;

            //convert to ASCII characters, and return
            char t = (char)((tens < 10) ? 48 + tens : 65 + tens - 10);
            char u = (char)((units < 10) ? 48 + units : 65 + units - 10);

            return t.ToString() + u.ToString();
        }
        #endregion
    }
}
