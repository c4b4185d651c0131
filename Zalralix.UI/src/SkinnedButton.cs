using System;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Drawing.Text;

namespace Zalralix.UI
{
    /// <summary>
    /// A skinned button. Designed for fixed sizes.
    /// </summary>
    public class SkinnedButton : Button
    {
        #region Button Display
        //the normal button sprite - 3 sections: left edge, centre fill, right edge
        static Image[] normal = {
                                    UIImaging.FixImageEdges(UIImaging_res.skin_button_left),
                                    UIImaging.FixImageEdges(UIImaging_res.skin_button_centre),
                                    UIImaging.FixImageEdges(UIImaging_res.skin_button_right)
                                };

        //normal button sprite, when the mouse hovers over the button
        static Image[] hover = {
                                    UIImaging.FixImageEdges(UIImaging_res.skin_button_left_hover),
                                    UIImaging.FixImageEdges(UIImaging_res.skin_button_centre_hover),
                                    UIImaging.FixImageEdges(UIImaging_res.skin_button_right_hover)
                                };

        //normal button sprite, when the user presses the button
        static Image[] press = {
                                   UIImaging.FixImageEdges(UIImaging_res.skin_button_left_press),
                                   UIImaging.FixImageEdges(UIImaging_res.skin_button_centre_press),
                                   UIImaging.FixImageEdges(UIImaging_res.skin_button_right_press)
                               };

        //the sprite to use, based off what the user does (Mouse Move, Mouse Leave, Mouse Press)
        Image[] images = normal;

        //the text to present over the button
        string text;
       
        //the font to use when drawing the button text
        Font font;
        Font underline;

        //the texture that represents the button text
        Image textImage;

        #endregion

        #region Properties

        bool isPressed;

        int brightnessBias;
        public int BrightnessBias
        {
            get { return brightnessBias; }
            set
            {
                if (brightnessBias == value) return;
                brightnessBias = value;
                
                if (DesignMode)
                    //do fast invalidate for the designer
                    Invalidate();
            }
        }

        bool showGrip = false;
        bool underlined;

        bool disableFade = false;
        /// <summary>
        /// Controls whether the button does its gray "disabled" fade when its Enabled property is set to false.
        /// </summary>
        [Browsable(true)]
        public bool DisableFade
        {
            get { return disableFade; }
            set { disableFade = value; }
        }

        /// <summary>
        /// Controls whether or not the button's text is underlined.
        /// </summary>
        public bool Underlined
        {
            get { return underlined; }
            set 
            {
                if (underlined == value) return;
                underlined = value;

                if (textImage != null)
                    textImage.Dispose();
                textImage = null;
                Invalidate();
            }
        }
        #endregion

        #region Grip
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (Focused && showGrip)
            {
                if (e.KeyChar == '\r' || e.KeyChar == '\n')
                {
                    //should trigger the button's code (the base button already clicks on space)
                    this.OnClick(EventArgs.Empty);
                    this.OnMouseClick(new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                }
            }

            base.OnKeyPress(e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            if (!TabStop) return;

            if (textImage == null) return;

            //show the grip on the button
            showGrip = true;

            if (textImage != null)
                textImage.Dispose();
            textImage = null;
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            if (!TabStop) return;

            //hide the grip on the button
            showGrip = false;

            if (textImage != null)
                textImage.Dispose();
            textImage = null;
            Invalidate();
        }
        
        #endregion

        /// <summary>
        /// Gets whether or not the button is presssed.
        /// </summary>
        [Browsable(false)]
        public bool IsPressed
        {
            get { return isPressed; }
        }

        /// <summary>
        /// Gets or sets the text to use on the button
        /// </summary>
        public string ButtonText
        {
            get { return text; }
            set 
            {
                if (text == value) return;
                text = value;
                
                if (textImage != null)
                    textImage.Dispose();
                textImage = null;

                Invalidate();
            }
        }

        /// <summary>
        /// Gets or sets the font to use on the button
        /// </summary>
        public Font ButtonFont
        {
            get { return font; }
            set 
            {
                if (font == value) return;
                font = value;

                if (font != null)
                {
                    underline = new Font(font, FontStyle.Underline | font.Style);
                }

                if (textImage != null)
                    textImage.Dispose();
                textImage = null;

                Invalidate();
            }
        }
        #region Mouse Events
        /// <summary>
        /// Handles Mouse Move
        /// </summary>
        /// <param name="e">EventArguments</param>
        protected override void OnMouseEnter(EventArgs e)
        {

            if (Enabled == false) return;

            //set the sprite being used to the highlighted one
            images = hover;
            
            //force a repaint
            Invalidate();
            base.OnMouseEnter(e);
        }
        /// <summary>
        /// Handles Mouse Leave
        /// </summary>
        /// <param name="e">EventArguments</param>
        protected override void OnMouseLeave(EventArgs e)
        {
            if (Enabled == false) return;

            //set the sprite being used to the normal one
            images = normal;
            
            //force a repaint
            Invalidate();
            base.OnMouseLeave(e);
        }
  
        /// <summary>
        /// Handles Mouse Down
        /// </summary>
        /// <param name="e">EventArguments</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (Enabled == false) return;
            if (e.Button == MouseButtons.Left)
            {
                //set the sprite being used to the pressed one
                isPressed = true;
                images = press;

                //trigger a repaint
                Invalidate();
            }
            base.OnMouseDown(e);
        }
        
        /// <summary>
        /// Handles Mouse Up
        /// </summary>
        /// <param name="e">EventArguments</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (Enabled == false) return;
            if (e.Button == MouseButtons.Left)
            {
                //set the sprite being used to the normal one
                isPressed = false;
                images = normal;

                //force a repaint
                Invalidate();
            }
            base.OnMouseUp(e);
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Creates a new instance of the SkinnedButton control
        /// </summary>
        public SkinnedButton()
        {
            //remove 'useless' drawing that would be in the background of the button: makes it a smoother transition
            //if the button had one, it would be mostly covered anyway
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.Opaque, true);

            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
            TabStop = true;
        }
        #endregion

        #region Resizing
        protected override void OnResize(EventArgs eventargs)
        {
            //force a repaint
            Invalidate();
            base.OnResize(eventargs);
        }
        #endregion

        protected override void OnClick(EventArgs e)
        {
            if (Enabled == false) return;
            isPressed = false;
            images = normal;
            
            Invalidate();

            //browsers use a 'wait' mouse cursor when loading content
            //force that cursor here, to have a similar feel
            Cursor previousCursor = this.Cursor;
            this.Cursor = Cursors.WaitCursor;
            //force processing of messages, so that the 'wait' cursor is displayed
            Application.DoEvents();

            base.OnClick(e);

            //restore the cursor
            this.Cursor = previousCursor;
        }

        #region Painting
        protected override void OnPaint(PaintEventArgs e)
        {
            //if the text to show on the button has changed, set it up
            if (textImage == null && font != null && text != null)
            {
                TextElement el = new TextElement();
                el.TextAlign = ContentAlignment.MiddleCenter;
                el.TextColour = Color.FromArgb(68, 68, 68);
                el.TextColour2 = Color.FromArgb(22, 22, 22);

                if (Underlined || (Focused && showGrip))
                    el.TextFont = underline;
                else
                    el.TextFont = font;

                el.TextValue = text;
                textImage = UIImaging.FixImageEdges(el.PaintToBitmap(Color.Black));
                el.Dispose();
            }

            //Draw the sprite here
            Bitmap bmp = new Bitmap(Width, Height);
            Graphics g = Graphics.FromImage(bmp);

            //calculate the end of the left, centre and right portions to be displayed
            int Split = (int)(this.Height * 3.0 / 8.0);

            //display the background
            //left edge
            UIImaging.DisplayEdgeFixedImage(images[0], g,
                0, 0, Split + 1, this.Height, false);

            //middle fill
            if(Width>Split*2)
                UIImaging.DisplayEdgeFixedImage(images[1], g,
                    Split, 0, Width - Split*2, this.Height, false);

            //right edge
            UIImaging.DisplayEdgeFixedImage(images[2], g,
                Width - Split, 0, Split, this.Height, false);
            
            //display the text
            if (font != null && text != null)
            {
                //prevent the text from going off the edges of the button
                //calculate the text width/height by the scaling factor

                //get the scaled width and height
                double scaleX = this.Width * (0.80) / textImage.Width;
                double scaleY = this.Height * (0.65) / textImage.Height;

                //use the smaller one as the factor, so that it fits within the display (it'll be smaller than the button)
                double scale = scaleX >  scaleY ? scaleY : scaleX;

                //the dimensions to render can now be calculated
                int width = (int)(((double)textImage.Width) * scale);
                int height = (int)(((double)textImage.Height) * scale);

                //subtract a small bit off if the button is pressed
                int subAmt = 0;
                if (IsPressed)
                    subAmt = this.Height / 20;

                //draw the text on the display
                UIImaging.DisplayEdgeFixedImage(textImage, g,
                    this.Width / 2 - width / 2 + subAmt / 2, this.Height / 2 - height / 2 + subAmt,
                    width - subAmt / 3, height - subAmt / 3, true);
            }

            //apply button lightness
            if (brightnessBias != 0)
            {
                BitmapData data = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height),
                    ImageLockMode.ReadWrite,
                    PixelFormat.Format24bppRgb);

                byte[] vals = new byte[data.Stride * bmp.Height];
                Marshal.Copy(data.Scan0, vals, 0, vals.Length);

                for (int i = 0; i < vals.Length; i++)
                {
                    vals[i] = (byte)Math.Max(Math.Min(vals[i] + brightnessBias, 255), 0);
                }

                Marshal.Copy(vals, 0, data.Scan0, vals.Length);

                bmp.UnlockBits(data);
            }

            //on a disabled button, show a fade - towards the button's backcolour
            if (!Enabled && disableFade)
            {
                using (Brush fade = new SolidBrush(Color.FromArgb(128, BackColor)))
                {
                    g.FillRectangle(fade, ClientRectangle);
                }
            }

            //draw the composed button onto the control
            e.Graphics.DrawImage(bmp, 0, 0);

            g.Dispose();
            bmp.Dispose();
        }
        #endregion

        #region Enable Change
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            if (disableFade)
            {
                Invalidate();
            }
        }
        #endregion

        /// <summary>
        /// Variant of BlurImage, which returns the blur of the parameter image
        /// </summary>
        /// <param name="bmp">Image to blur</param>
        /// <param name="blur">Amount of pixels to blur by</param>
        /// <returns>The blurred image</returns>
        Bitmap BlurImage(Bitmap bmp, int blur)
        {
            //create a new bitmap to store the result
            Bitmap res = new Bitmap(bmp.Width, bmp.Height);

            byte[] pixelValues = new byte[bmp.Width * bmp.Height * 4];
            byte[] blurredPixelValues = new byte[bmp.Width * bmp.Height * 4];

            //copy image into pixel values
            BitmapData sourceData = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            BitmapData resultData = res.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            Marshal.Copy(sourceData.Scan0, pixelValues, 0, pixelValues.Length);

            //for each row
            for (int ypixel = 0; ypixel < bmp.Height; ypixel++)
            {
                int yp = ypixel * bmp.Width;

                for (int xpixel = 0; xpixel < bmp.Width; xpixel++)
                {
                    //add up blurred amount, weighted by distance from the pixel being set
                    //eg. if there are three pixels, red, white, red - middle one would be red+(white-red)*0.5, and the more red would be 0.528 red, and 0.528 white
                    int r = 0, g = 0, b = 0, a = 0, totalWeight = 0;
                    for (int ir = -blur; ir <= blur; ir++)
                    {
                        int pixelAmount = (blur - Math.Abs(ir) + 2);
                        int x = xpixel + ir;
                        if (x < 0 || x >= bmp.Width) continue;
                        totalWeight += pixelAmount;

                        r += pixelValues[(x + yp) * 4] * pixelAmount;
                        g += pixelValues[(x + yp) * 4 + 1] * pixelAmount;
                        b += pixelValues[(x + yp) * 4 + 2] * pixelAmount;
                        a += pixelValues[(x + yp) * 4 + 3] * pixelAmount;
                    }

                    //divide for the weighted average (e.g. if we had 0.528, with 0.528 and 1 weightings - total 2.056, then 0.528 is 25% of the average)
                    blurredPixelValues[(xpixel + yp) * 4] = (byte)(r / totalWeight);
                    blurredPixelValues[(xpixel + yp) * 4 + 1] = (byte)(g / totalWeight);
                    blurredPixelValues[(xpixel + yp) * 4 + 2] = (byte)(b / totalWeight);
                    blurredPixelValues[(xpixel + yp) * 4 + 3] = (byte)(a / totalWeight);

                }
            }
            
            //copy first pass results to pixel values
            //the image is now represented by the results of the first pass
            for (int i = 0; i < pixelValues.Length; i++)
            {
                pixelValues[i] = blurredPixelValues[i];
            }

            //for each column
            for (int xpixel = 0; xpixel < bmp.Width; xpixel++)
            {

                for (int ypixel = 0; ypixel < bmp.Height; ypixel++)
                {

                    //add up blurred amount, weighted by distance from the pixel being set
                    //eg. if there are three pixels, red, white, red - middle one would be red+(white-red)*0.5, and the more red would be 0.528 red, and 0.528 white
                    int r = 0, g = 0, b = 0, a = 0, totalWeight = 0;
                    for (int jr = -blur; jr <= blur; jr++)
                    {
                        int pixelAmount = (blur - Math.Abs(jr) + 2);
                        int y = ypixel + jr;
                        if (y < 0 || y >= bmp.Height) continue;
                        y *= bmp.Width;
                        totalWeight += pixelAmount;

                        r += pixelValues[(xpixel + y) * 4] * pixelAmount;
                        g += pixelValues[(xpixel + y) * 4 + 1] * pixelAmount;
                        b += pixelValues[(xpixel + y) * 4 + 2] * pixelAmount;
                        a += pixelValues[(xpixel + y) * 4 + 3] * pixelAmount;
                    }
                    int yp = ypixel * bmp.Width;

                    //divide for the weighted average (e.g. if we had 0.528, with 0.528 and 1 weightings - total 2.056, then 0.528 is 25% of the average)
                    blurredPixelValues[(xpixel + yp) * 4] = (byte)(r / totalWeight);
                    blurredPixelValues[(xpixel + yp) * 4 + 1] = (byte)(g / totalWeight);
                    blurredPixelValues[(xpixel + yp) * 4 + 2] = (byte)(b / totalWeight);
                    blurredPixelValues[(xpixel + yp) * 4 + 3] = (byte)(a / totalWeight);
                }
            }

           
            //copy blurred pixels back into image, return it
            Marshal.Copy(blurredPixelValues, 0, resultData.Scan0, blurredPixelValues.Length);

            res.UnlockBits(resultData);
            bmp.UnlockBits(sourceData);

            return res;
        }
    }
}
