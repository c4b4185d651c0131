/*
 * Draws a tab-like button from images. Each paint picks a face image from this tab's forward state
 * and its linked neighbours' states, then composes a parent-aligned gradient, the background
 * image, the face, the title, a focus bar or mnemonic underline, and a mask-blended logo into a
 * cached bitmap. The cache is keyed by the face it was built from, held in internalMap; mouse,
 * focus, keyboard-cue and title changes clear that field so the next paint rebuilds, while an
 * unchanged face is redrawn from cache. Setting IsForward to true raises OnForward, and
 * neighbour-dependent faces need NextTabButton and PreviousTabButton set.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Zalralix.Toolkit;

namespace Zalralix.FrontEnd
{
    internal class TabButton : Button
    {
        #region Variables

        /// <summary>
        /// Subscribers of OnForward, called each time IsForward is set to true.
        /// </summary>
        EventHandler forwardHandlers;
        /// <summary>
        /// Default title font; TitleFont replaces it and forces a rebuild.
        /// </summary>
        private Font font = new Font("arial", 18);
        private string title;
        private Image forward;
        private Image back;
        private Image nextForward;
        private Image logo;
        private Image prevForward;
        private bool isForward;
        private bool isMouseOver;
        private TabButton next;
        private TabButton prev;

        /// <summary>
        /// The face image the cached bitmap was built from; setting it to null makes the next paint
        /// recompose even when the same face is chosen.
        /// </summary>
        private Image internalMap;
        /// <summary>
        /// The composed face, built at the face image's own size and disposed before each rebuild.
        /// </summary>
        private Image currentImage;
        /// <summary>
        /// Edge-fixed copy of the composed face produced by Frontend2.FixImageEdges; every paint
        /// draws it, so it stays on screen until the next rebuild.
        /// </summary>
        private System.Drawing.Image displayImage;
        /// <summary>
        /// Enables the focus bar; it is set only when focus is gained while a cache exists, and
        /// cleared by mouse input, clicks and focus loss.
        /// </summary>
        private bool showGrip;
        private bool mouseDown;

        /// <summary>
        /// Last ShowKeyboardCues value seen by WndProc; the mnemonic underline is drawn only while
        /// it is true.
        /// </summary>
        private bool showKeyCue;
        /// <summary>
        /// Lower-case mnemonic letter taken from Title, or '\0' when the title has none.
        /// </summary>
        private char keyCue;

        #endregion

        #region Properties

        /// <summary>
        /// Face image setters other than Logo leave the cache alone; a different image object still
        /// triggers a rebuild, because the paint compares the chosen image with internalMap.
        /// </summary>
        public Image ForwardImage
        {
            get { return forward; }
            set { forward = value; }
        }

        public Image Logo
        {
            get { return logo; }
            set { logo = value; internalMap = null; }
        }

        /// <summary>
        /// Only the first ampersand is examined. '&amp;File' gives the cue 'f', the title 'File'
        /// and Text '&amp;f', so the button still gets the Alt mnemonic. 'A&amp;&amp;B',
        /// 'Save&amp;' and '&amp;1' stay unchanged with no cue, and in 'A&amp;&amp;B&amp;c' the
        /// first ampersand is followed by another, so no cue is taken.
        /// </summary>
        public string Title
        {
            get { return title; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException();
                keyCue = '\0';
                // Text is cleared because OnPaint draws the title itself; Text only carries the
                // mnemonic.
                Text = "";
                int and = value.IndexOf('&');
                if (and != -1 && and != value.Length - 1 && value[and + 1] != '&' && char.IsLetter(value[and + 1]))
                {
                    keyCue = char.ToLower(value[and + 1]);
                    value = value.Remove(and, 1);
                    Text = "&" + keyCue;
                    UseMnemonic = true;
                }
                title = value;
                internalMap = null;
            }
        }

        public Font TitleFont
        {
            get { return font; }
            set { font = value; internalMap = null; }
        }

        public Image NextForward
        {
            get { return nextForward; }
            set { nextForward = value; }
        }

        public Image PreviousForward
        {
            get { return prevForward; }
            set { prevForward = value; }
        }

        public Image BackImage
        {
            get { return back; }
            set { back = value; }
        }

        #endregion

        #region Events

        /// <summary>
        /// Handlers are combined and removed under a lock on the button.
        /// </summary>
        public event EventHandler OnForward
        {
            add
            {
                lock (this)
                {
                    forwardHandlers += value;
                }
            }
            remove
            {
                lock (this)
                {
                    forwardHandlers -= value;
                }
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// A forward tab leaves the tab order. Setting true raises OnForward every time, even if
        /// the tab was already forward; setting false raises nothing.
        /// </summary>
        public bool IsForward
        {
            get
            {
                return isForward;
            }
            set
            {
                isForward = value;
                if (value)
                    TabStop = false;
                else
                    TabStop = true;
                Invalidate(ClientRectangle);
                if (forwardHandlers != null)
                {
                    if (value)
                    {
                        forwardHandlers(this, EventArgs.Empty);
                    }
                }
            }
        }

        public TabButton NextTabButton
        {
            get { return next; }
            set { next = value; }
        }

        public TabButton PreviousTabButton
        {
            get { return prev; }
            set { prev = value; }
        }

        #endregion

        #region Overriden events

        /// <summary>
        /// Hovering changes the title brush and the logo mask, so the cache is dropped.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e)
        {
            isMouseOver = true;
            internalMap = null;
            Invalidate(ClientRectangle);
            base.OnMouseEnter(e);
        }

        /// <summary>
        /// Leaving also hides the focus bar until focus is gained again.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            showGrip = false;
            isMouseOver = false;
            internalMap = null;
            Invalidate(ClientRectangle);
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// Only the left button changes the pressed state, which adds one pixel to the title and
        /// logo shift.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            if (mevent.Button == MouseButtons.Left)
            {
                showGrip = false;
                mouseDown = true;
                internalMap = null;
                Invalidate();
            }
            base.OnMouseDown(mevent);
        }

        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            if (mevent.Button == MouseButtons.Left)
            {
                showGrip = false;
                mouseDown = false;
                internalMap = null;
                Invalidate();
            }
            base.OnMouseUp(mevent);
        }


        #endregion

        /// <summary>
        /// Opaque user painting and the empty OnPaintBackground leave the control's own background
        /// unpainted; the edge-fixed face is drawn over the full width and height instead.
        /// </summary>
        public TabButton()
            : base()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.Opaque, true);
        }


        /// <summary>
        /// When nothing is cached yet, it returns without enabling the focus bar; otherwise it
        /// enables the bar and drops the cache for the next paint.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            if (internalMap == null)
                return;
            showGrip = true;
            internalMap = null;
        }

        protected override void OnLostFocus(EventArgs e)
        {
            showGrip = false;
            internalMap = null;
            Invalidate();
            base.OnLostFocus(e);
        }

        /// <summary>
        /// After each message, compares Windows' keyboard-cue state with the last seen value and,
        /// on a change, rebuilds the face so the mnemonic underline appears or disappears; buttons
        /// without a cue letter skip this.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (keyCue != 0 && ShowKeyboardCues != showKeyCue)
            {
                showKeyCue = !showKeyCue;
                internalMap = null;
                Invalidate();
            }
        }

        protected override void OnClick(EventArgs e)
        {
            showGrip = false;
            base.OnClick(e);
        }

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
        }

        /// <summary>
        /// Face choice: a forward neighbour wins, the next one before the previous, using
        /// NextForward drawn unstretched or PreviousForward stretched; otherwise ForwardImage or
        /// BackImage is used according to this tab's own state.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pe)
        {
            if (isForward)
            {
                Cursor = System.Windows.Forms.Cursors.Default;
            }
            else
            {
                Cursor = Cursors.Hand;
            }

            Image image = null;
            if (next != null && next.IsForward)
            {
                if (NextForward != null)
                {
                    image = NextForward;
                    BackgroundImageLayout = ImageLayout.None;
                }

            }
            else if (prev != null && prev.IsForward)
            {
                if (PreviousForward != null)
                {
                    image = PreviousForward;
                    BackgroundImageLayout = ImageLayout.Stretch;
                }
            }
            else
            {
                if (isForward)
                {
                    if (ForwardImage != null)
                    {
                        image = ForwardImage;
                    }
                }
                else
                {
                    if (BackImage != null)
                    {
                        image = BackImage;
                    }
                }
                BackgroundImageLayout = ImageLayout.Stretch;
            }

            // With no image for this state the last face drawn stays, as before the first one.
            if (image != null && image != internalMap)
            {
                internalMap = image;

                if (currentImage != null)
                    currentImage.Dispose();

                currentImage = new Bitmap(image.Width, image.Height);
                Graphics g = Graphics.FromImage(currentImage);

                Brush b;

                // The parent's client rectangle is mapped into face-image pixels and offset by
                // this button's location, so the vertical gradient runs across the whole parent
                // and lines up between neighbouring tabs. With a 200-pixel face on a 100-pixel
                // button the scale is 2, so a 600-pixel parent becomes 1200 wide and a button at X
                // 150 puts the gradient at X -300.
                Rectangle dest = this.Parent.ClientRectangle;

                float widthScale = (float)currentImage.Width / (float)Width;
                dest.Width = (int)(dest.Width * widthScale);
                float heightScale = (float)currentImage.Height / (float)Height;
                dest.Height = (int)(dest.Height * heightScale);
                dest.X = dest.X - (int)(Location.X * widthScale);
                dest.Y = dest.Y - (int)(Location.Y * heightScale);

                Color linearColour1 = Frontend2.DesaturateColour(Color.FromArgb(236, 233, 216), 0.5f);
                Color linearColour2 = Frontend2.DesaturateColour(Color.White, 0.5f);

                b = new System.Drawing.Drawing2D.LinearGradientBrush(dest, linearColour2, linearColour1, System.Drawing.Drawing2D.LinearGradientMode.Vertical);

                g.FillRectangle(b, dest);
                b.Dispose();

                float shift = 0.0f;

                // The background image is stretched slightly beyond the face width, and it is
                // skipped under NextForward.
                if (BackgroundImage != null && image != NextForward)
                {
                    g.DrawImage(BackgroundImage, 0.0f, 0.0f, currentImage.Width + (float)currentImage.Width / (float)BackgroundImage.Width,
                                (float)currentImage.Height);
                }

                if (image != null)
                    g.DrawImage(image, 0, 0);

                SizeF size = g.MeasureString(title, font);

                // The title starts a sixth of the way across and is centred vertically.
                float x = (float)image.Width / 6.0f;
                float y = (float)image.Height / 2 - size.Height / 2;

                // A non-forward tab's title is pushed down by an eighth of the face height, plus
                // one pixel while pressed: an 80-pixel face gives 10, or 11 when pressed.
                if (!isForward)
                {
                    shift = image.Height / 8;

                    if (mouseDown)
                        shift++;
                }

                // Back tabs that are not hovered get a grey vertical gradient, tiled and flipped;
                // forward or hovered tabs use solid white smoke instead.
                b = new System.Drawing.Drawing2D.LinearGradientBrush(new Rectangle(0, image.Height / 2, 1, image.Height),
                    Color.FromArgb(211, 211, 204), Color.FromArgb(120, 120, 115), System.Drawing.Drawing2D.LinearGradientMode.Vertical);
                ((System.Drawing.Drawing2D.LinearGradientBrush)b).WrapMode = System.Drawing.Drawing2D.WrapMode.TileFlipXY;

                if (isForward || isMouseOver)
                    b = new SolidBrush(Color.WhiteSmoke);

                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                g.DrawString(title, font, b, new PointF(x, y + shift));

                b.Dispose();

                //draw keyboard cues
                if (Focused && size.Width > 25 && showGrip && !isForward && ShowFocusCues)
                {
                    // The focus bar is drawn only for a focused back tab whose title is over 25
                    // pixels wide, after focus was gained with a cache present and while Windows
                    // shows focus cues; it is inset 12 pixels at each end and sits 53 pixels below
                    // the title top.
                    b = new SolidBrush(Color.FromArgb(64, Color.WhiteSmoke));
                    int barX = (int)x + 12;
                    int barY = (int)y + 53;

                    g.FillRectangle(b,
                        new Rectangle(barX, barY + (int)shift, (int)size.Width - 24, 6));
                    b.Dispose();
                }
                else if (showKeyCue && !isForward)
                {
                    // Finds the first case-insensitive occurrence of the cue letter, which can
                    // come before the letter that followed the ampersand; a match on the title's
                    // last character draws nothing.
                    int i = title.IndexOf(keyCue.ToString(), StringComparison.OrdinalIgnoreCase);
                    if (i != -1 && i != title.Length - 1)
                    {
                        string s1 = title.Substring(0, i);
                        string s2 = title.Substring(0, i + 1);

                        SizeF s1size = g.MeasureString(s1, font);
                        SizeF s2size = g.MeasureString(s2, font);
                        // The underline covers the middle 60% of the letter's measured width: if
                        // the prefix including the letter is 20 pixels wider than the prefix
                        // without it, the bar starts 4 pixels in and is 12 wide.
                        Rectangle dest2 = new Rectangle((int)(x + s1size.Width) + (int)((s2size.Width - s1size.Width) * 0.2f),
                                                        (int)(y + shift) + 53, (int)((s2size.Width - s1size.Width) * 0.6f), 4);
                        b = new SolidBrush(Color.FromArgb(96, Color.WhiteSmoke));
                        g.FillRectangle(b, dest2);
                        b.Dispose();
                    }
                }

                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

                g.Dispose();

                // The logo sits a 48th of the face width across and a 20th down plus the title
                // shift. It must fit inside the composed face, and the mask must be at least the
                // logo's size, or LockBits fails.
                if (logo != null)
                {
                    int logoX = image.Width / 48;
                    int logoY = (int)(image.Width / 20f + shift);

                    Bitmap logoMask;

                    // The forward-or-hovered state uses the first mask; a clone is locked so the
                    // shared resource bitmap itself is not locked.
                    if (isForward || isMouseOver)
                    {
                        logoMask = (Bitmap)Frontend2_res.logo_mask.Clone();
                    }
                    else
                    {
                        logoMask = (Bitmap)Frontend2_res.logo_mask2.Clone();
                    }

                    // All three buffers hold 4 bytes per pixel, matching the 32-bit lock format.
                    byte[] logoData = new byte[logo.Width * logo.Height * 4];
                    byte[] backgroundData = (byte[])logoData.Clone();
                    byte[] maskData = (byte[])logoData.Clone();

                    System.Drawing.Imaging.BitmapData logoLock, maskLock, backgroundLock;
                    logoLock = ((Bitmap)logo).LockBits(new Rectangle(0, 0, logo.Width, logo.Height),
                        System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
                    maskLock = logoMask.LockBits(new Rectangle(0, 0, logo.Width, logo.Height),
                        System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppRgb);

                    backgroundLock = ((Bitmap)currentImage).LockBits(new Rectangle(logoX, logoY, logo.Width, logo.Height),
                        System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppRgb);

                    System.Runtime.InteropServices.Marshal.Copy(logoLock.Scan0, logoData, 0, logoData.Length);
                    System.Runtime.InteropServices.Marshal.Copy(backgroundLock.Scan0, backgroundData, 0, backgroundData.Length);
                    System.Runtime.InteropServices.Marshal.Copy(maskLock.Scan0, maskData, 0, maskData.Length);

                    // Per byte: face * mask / 256 + logo * (255 - mask) / 256, where
                    // logoData holds the logo pixels and backgroundData the face area. Mask 255
                    // keeps the face and mask 0 shows the logo. Face 200, logo 100 and mask 128
                    // give 100 + 49 = 149.
                    for (int i = 0; i < logoData.Length; i++)
                    {
                        backgroundData[i] = (byte)(((backgroundData[i] * maskData[i]) >> 8) + ((logoData[i] * (255 - maskData[i])) >> 8));
                    }

                    System.Runtime.InteropServices.Marshal.Copy(backgroundData, 0, backgroundLock.Scan0, backgroundData.Length);

                    ((Bitmap)logo).UnlockBits(logoLock);
                    ((Bitmap)currentImage).UnlockBits(backgroundLock);
                    logoMask.UnlockBits(maskLock);

                    logoMask.Dispose();
                }

                // The edge-fixed result is written into displayImage, which the next line draws on
                // every paint.
                Frontend2.FixImageEdges(currentImage, ref displayImage);
            }

            // Draws the edge-fixed face into the button's 0, 0, Width, Height area, whether or not
            // it was just rebuilt.
            Frontend2.DisplayEdgeFixedImage(displayImage, pe.Graphics, 0, 0, Width, Height, false);
        }
    }
}
