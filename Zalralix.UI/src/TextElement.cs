/*
 * Renders the text once into a cached bitmap with a margin, then scales that bitmap onto the
 * control, so text larger than the control shrinks to fit and keeps its alignment. Property
 * setters, focus changes and keyboard-cue changes dispose the cache and invalidate, and OnPaint
 * rebuilds it on demand. An '&'-marked letter in TextValue becomes a mnemonic that raises
 * KeyClick, as Space or Enter does. PrePreparePaint and PaintToBitmap both go through OnPaint to
 * build the cache or render offscreen.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zalralix.UI
{
    public class TextElement : UserControl
    {
        Font font = new Font ("Verdana", 8);
        string text = "Text";
        Color colour = Color.WhiteSmoke;
        /// <summary>
        /// When set, the text gets a vertical gradient from colour to this colour instead of a
        /// solid brush.
        /// </summary>
        Color? colour2 = null;
        ContentAlignment align = ContentAlignment.TopLeft;

        bool disableFade;
        public bool DisableFade {get { return disableFade; } set { disableFade = value; } }

        public event EventHandler KeyClick;

        object tag2;
        public object Tag2 { get { return tag2; } set { tag2 = value; } }

        /// <summary>
        /// Cached rendering including the buffer margin; null means OnPaint must rebuild it.
        /// </summary>
        private Image drawImage = null;

        /// <summary>
        /// Margin in pixels around the text in the cache, computed on the first rebuild and kept
        /// afterwards.
        /// </summary>
        private int buffer = 0;
        /// <summary>
        /// Size of the last cached bitmap, used to keep nearly equal dimensions between rebuilds.
        /// </summary>
        private int bmp_width = 0;
        private int bmp_height = 0;
        private bool showGrip = false;
        /// <summary>
        /// Cleared only when text or font change, since colour and alignment do not affect the
        /// measured size.
        /// </summary>
        private SizeF stringSize = SizeF.Empty;
        private bool showKeyCue = false;
        /// <summary>
        /// Lower-case mnemonic letter, or '\0' when TextValue had none.
        /// </summary>
        private char keyCue = '\0';

        public Font TextFont
        {
            get { return font; }
            set 
            {
                if (drawImage != null)
                    drawImage.Dispose();
                drawImage = null;
                showGrip = false;
                stringSize = SizeF.Empty;

                // Invalidate only queues a repaint, so the font assigned after it is what OnPaint
                // sees.
                Invalidate(); 
                font = value; 
            }
        }

        private bool forceHighlight = false;
        public bool Highlight
        {
            get { return forceHighlight; }
            set {
                if (forceHighlight != value)
                {
                    forceHighlight = value;

                    if (drawImage != null)
                        drawImage.Dispose();
                    drawImage = null;
                    showGrip = false;

                    Invalidate();
                }
            }
        }

        public void Redraw()
        {
            if (drawImage != null)
                drawImage.Dispose();
            drawImage = null;
            Invalidate();
        }

        public string TextValue
        {
            get { return text; }
            set 
            {
                if (value == null)
                    throw new ArgumentNullException();

                if (text == value)
                    return;

                // The previous mnemonic and base Text are cleared first, so a value without a
                // valid cue leaves none behind.
                keyCue = '\0';
                Text = "";
                int ampIndex = value.IndexOf ('&');
                // Only the first '&' is examined, and it counts only when a letter follows.
                // "&Open" gives cue 'o', stored text "Open" and base Text "&o"; "a&&b" or a
                // trailing '&' is kept unchanged with no cue.
                if (ampIndex != -1 && ampIndex != value.Length - 1 && value [ampIndex + 1] != '&' && char.IsLetter (value [ampIndex + 1]))
                {
                    keyCue = char.ToLower (value [ampIndex + 1]);
                    value = value.Remove (ampIndex, 1);
                    Text = "&" + keyCue;
                }

                if (drawImage != null)
                    drawImage.Dispose();
                drawImage = null;
                showGrip = false;
                stringSize = SizeF.Empty;

                Invalidate(); 

                text = value; 
            }
        }

        public Color TextColour
        {
            get { return colour; }
            set 
            {
                if (drawImage != null)
                    drawImage.Dispose();
                drawImage = null;
                showGrip = false;

                Invalidate(); 
                colour = value; 
            }
        }

        public Color? TextColour2
        {
            get { return colour2; }
            set 
            {
                if (drawImage != null)
                    drawImage.Dispose();
                drawImage = null;
                showGrip = false;

                Invalidate(); 
                colour2 = value; 
            }
        }

        public ContentAlignment TextAlign
        {
            get { return align; }
            set 
            {
                if (drawImage != null)
                    drawImage.Dispose();
                drawImage = null;
                showGrip = false;

                Invalidate(); 
                align = value; 
            }
        }

        public TextElement() 
        {
            // The cache is cleared to transparent, so with a transparent BackColor the parent
            // shows through around the glyphs.
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;

            DoubleBuffered = true;
        }

        bool preparedPainting = false;
        public void PrePreparePaint(Graphics g)
        {
            // The flag makes OnPaint build the cache without drawing it to g, so the bitmap is
            // ready before the first real paint.
            preparedPainting = true;
            OnPaint(new PaintEventArgs (g, Rectangle.Empty));
            preparedPainting = false;
        }

        protected override void OnKeyPress (KeyPressEventArgs e)
        {
            if (e.KeyChar == ' ' || e.KeyChar == '\n' || e.KeyChar == '\r')
            {
                if (KeyClick != null)
                    KeyClick (this, EventArgs.Empty);
            }

            base.OnKeyPress (e);
        }

        protected override bool ProcessMnemonic (char charCode)
        {
            // Returning true marks the key as handled; any other character is left unhandled.
            if (charCode == keyCue)
            {
                if (KeyClick != null)
                    KeyClick (this, EventArgs.Empty);

                return true;
            }

            return false;
        }

        protected override void OnGotFocus (EventArgs e)
        {
            base.OnGotFocus (e);

            // The focus highlight applies only to controls that take focus by tab.
            if (!TabStop)
                return;

            // If nothing has been cached yet, showGrip stays false and no highlight appears for
            // this focus.
            if (drawImage == null)
                return;

            showGrip = true;

            if (drawImage != null)
                drawImage.Dispose();
            drawImage = null;
            Invalidate();
        }

        protected override void OnLostFocus (EventArgs e)
        {
            if (!TabStop)
            {
                base.OnLostFocus(e);
                return;
            }

            showGrip = false;

            if (drawImage != null)
                drawImage.Dispose();
            drawImage = null;
            Invalidate();

            base.OnLostFocus(e);
        }

        protected override void OnClick(EventArgs e)
        {
            // Only the flag is cleared; the cached image keeps any highlight until something else
            // forces a rebuild.
            showGrip = false;
            base.OnClick(e);
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);

            if (keyCue == '\0') // no cue
                return;

            // if there was some sort of show cue state change
            if (ShowKeyboardCues != showKeyCue)
            {
                // showKeyCue mirrors ShowKeyboardCues. Checking after every message catches the
                // change from whichever message caused it.
                showKeyCue = !showKeyCue;

                if (drawImage != null)
                    drawImage.Dispose();
                drawImage = null;
                Invalidate();
            }
        }

        protected override void OnResize(EventArgs e)
        {
            // At run time the cached bitmap is simply rescaled to the new size; only in the
            // designer is it rebuilt.
            if (DesignMode)
            {
                if (drawImage != null)
                    drawImage.Dispose();
                drawImage = null;
            }

            base.OnResize(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            String s = text;
            Font f = font;

            if (e == null || e.Graphics == null || s == null || f == null)
                return;

            Graphics g;

            if (stringSize.IsEmpty)
                stringSize = e.Graphics.MeasureString(s, f);

            if (drawImage == null)
            {
                // A ratio above 1 means the text is larger than the control in that direction.
                float ratioX = stringSize.Width / Width;
                float ratioY = stringSize.Height / Height;

                // Example: text 200x20 in a 100x20 control gives ratioX 2 and ratioY 1, so buffer
                // becomes (int)(2*4)+1 = 9. Text that fits gives a buffer of 1.
                if (buffer == 0)
                {
                    if (ratioX > ratioY)
                    {
                        if (ratioX > 1)
                            buffer = (int)(ratioX * 4);
                    }
                    else
                    {
                        if (ratioY > 1)
                            buffer = (int)(ratioY * 4);
                    }
                    buffer++;
                }

                if (ratioY == 0)
                    ratioY = 1;

                // Normalising gives the crop the control's aspect ratio. In the example, ratioX
                // becomes 1 and ratioY 0.5, so the crop is 200x40, which matches 100x20.
                ratioX /= ratioY;
                ratioY = 1;

                if (ratioX > 1)
                {
                    ratioY = 1.0f / ratioX;
                    ratioX = 1;
                }

                // Keeps the divisions below finite when the control or the text has zero size.
                if (ratioY == 0)
                    ratioY = 1;
                if (ratioX == 0)
                    ratioX = 1;

                float cropWidth = stringSize.Width / ratioX;
                float cropHeight = stringSize.Height / ratioY;

                // dx and dy are the spare room beyond the text (0 and 20 in the example). The
                // alignment switch puts none, half or all of it before the text.
                float dx = cropWidth - stringSize.Width;
                float dy = cropHeight - stringSize.Height;

                float adjustX = 0;
                float adjustY = 0;

                switch (align)
                {
                case ContentAlignment.BottomCenter:
                    adjustX = dx / 2;
                    adjustY = dy;
                    break;
                case ContentAlignment.BottomLeft:
                    adjustX = 0;
                    adjustY = dy;
                    break;
                case ContentAlignment.BottomRight:
                    adjustX = dx;
                    adjustY = dy;
                    break;
                case ContentAlignment.MiddleCenter:
                    adjustX = dx / 2;
                    adjustY = dy / 2;
                    break;
                case ContentAlignment.MiddleLeft:
                    adjustX = 0;
                    adjustY = dy / 2;
                    break;
                case ContentAlignment.MiddleRight:
                    adjustX = dx;
                    adjustY = dy / 2;
                    break;
                case ContentAlignment.TopCenter:
                    adjustX = dx / 2;
                    adjustY = 0;
                    break;
                case ContentAlignment.TopLeft:
                    adjustX = 0;
                    adjustY = 0;
                    break;
                case ContentAlignment.TopRight:
                    adjustX = dx;
                    adjustY = 0;
                    break;                    
                }

                // Adds the margin and one pixel, so the example gets 210x50.
                int bmpx = (int)(cropWidth + buffer + 1);
                int bmpy = (int)(cropHeight + buffer + 1);

                // Within 10% of the previous size, the old dimensions are kept. On the first
                // rebuild bmp_width is 0, the ratio is infinite, and the test fails.
                if (!DesignMode && Math.Abs((float)bmpx / bmp_width - 1) < 0.1 && Math.Abs((float)bmpy / bmp_height - 1) < 0.1)
                {
                    bmpy = bmp_height;
                    bmpx = bmp_width;
                }

                drawImage = new Bitmap(bmpx, bmpy);
                if (drawImage == null)
                    return;

                bmp_height = bmpy;
                bmp_width = bmpx;

                g = Graphics.FromImage(drawImage);
                if (g == null)
                    return;

                Brush brush = null;

                g.Clear(Color.Transparent);

                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

                // Integer division halves the margin (4 for a buffer of 9), and the same offset is
                // cropped off when drawing.
                float x = buffer / 2 + adjustX;
                float y = buffer / 2 + adjustY;

                if (colour2 == null)
                    brush = new SolidBrush (colour);
                else
                    brush = new System.Drawing.Drawing2D.LinearGradientBrush (new RectangleF (x, y, stringSize.Width, stringSize.Height), colour, colour2.Value, System.Drawing.Drawing2D.LinearGradientMode.Vertical);

                if (brush == null)
                    return;

                g.DrawString(s, f, brush, x, y);

                // The band is drawn when the control is keyboard-focused with focus cues shown, or
                // whenever Highlight is set. Otherwise the mnemonic underline may be drawn.
                if (((Focused && showGrip && TabStop && ShowFocusCues) || forceHighlight) && !stringSize.IsEmpty)
                {
                    // A 1-pixel-wide vertical gradient starting halfway down the text, tiled with
                    // flipping across the whole text rectangle, giving repeating faint bands of
                    // the text colour.
                    brush = new System.Drawing.Drawing2D.LinearGradientBrush (
                        new Rectangle ((int)x, (int)(y + stringSize.Height / 2), 1, (int)(stringSize.Height * 0.75)),
                        Color.FromArgb (64, Color.FromArgb (64, TextColour)),
                        Color.Transparent,
                        System.Drawing.Drawing2D.LinearGradientMode.Vertical);
                    
                    if (brush == null)
                        return;

                    ((System.Drawing.Drawing2D.LinearGradientBrush)brush).WrapMode = System.Drawing.Drawing2D.WrapMode.TileFlipXY;

                    g.FillRectangle (brush, new Rectangle ((int)x, (int)y, (int)stringSize.Width, (int)stringSize.Height));
                    brush.Dispose();
                }
                else if (showKeyCue)
                {
                    // Finds the cue letter case-insensitively; a cue on the last character gets no
                    // underline.
                    int keyIndex = s.IndexOf (keyCue.ToString(), StringComparison.OrdinalIgnoreCase);
                    if (keyIndex != -1 && keyIndex != s.Length - 1)
                    {
                        string first = s.Substring (0, keyIndex);
                        string second = s.Substring (0, keyIndex + 1);
                        SizeF sizeOne = g.MeasureString (first, f);
                        SizeF sizeTwo = g.MeasureString (second, f);
                        // Measuring the text before and through the cue letter gives that letter's
                        // left edge and width; the bar is 4 pixels tall near the text's bottom.
                        Rectangle underscore = new Rectangle ((int)sizeOne.Width, (int)(sizeTwo.Height - 2), (int)(sizeTwo.Width - sizeOne.Width), 4);

                        // A cue at the very start keeps only the right half of its bar.
                        if (keyIndex == 0)
                        {
                            underscore.X += underscore.Width / 2;
                            underscore.Width /= 2;
                        }

                        brush = new SolidBrush (Color.FromArgb (96, TextColour));
                        g.FillRectangle (brush, underscore);
                        brush.Dispose();
                    }
                }

                brush.Dispose();
                g.Dispose();
            }

            // Skipped during PrePreparePaint, which only needs the cache built.
            if (!preparedPainting)
            {
                e.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                // The source rectangle drops buffer/2 on each side, and bicubic scaling maps the
                // rest to the client area. In the example, 201x41 of the 210x50 bitmap lands on
                // 100x20.
                e.Graphics.DrawImage(drawImage, // destination
                    new Rectangle(0, 0, Width, Height),
                    new Rectangle(buffer / 2, buffer / 2, drawImage.Width - buffer, drawImage.Height - buffer), // src coords
                    GraphicsUnit.Pixel);
            }

            // When disabled, a half-transparent BackColor overlay dims the text, but only if
            // DisableFade is true.
            if (!Enabled && disableFade)
            {
                Brush brush = new SolidBrush(Color.FromArgb(128, BackColor));
                try
                {
                    e.Graphics.FillRectangle(brush, ClientRectangle);
                }
                finally
                {
                    if (brush != null)
                        brush.Dispose();
                }
            }
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);

            if (disableFade)
                Invalidate();
        }

        public Bitmap PaintToBitmap(Color clear)
        {
            // Measuring needs a Graphics, and reading Handle creates the window if it does not
            // exist yet.
            Graphics tempGraphics = Graphics.FromHwnd(Handle);
            stringSize = tempGraphics.MeasureString(text, font);
            tempGraphics.Dispose();

            // The control itself is resized to the measured text, and the new size remains after
            // this call.
            Width = (int)stringSize.Width;
            Height = (int)stringSize.Height;

            Bitmap bmp = new Bitmap(Width, Height);

            tempGraphics = Graphics.FromImage(bmp);
            // Clears to the given colour at alpha 1 before OnPaint draws over it.
            tempGraphics.Clear(Color.FromArgb(1, clear));

            // An existing cache is reused as it is, because OnPaint rebuilds only when drawImage
            // is null.
            OnPaint(new PaintEventArgs(tempGraphics, new Rectangle(0, 0, Width, Height)));

            tempGraphics.Dispose();

            return bmp;
        }
    }
}
