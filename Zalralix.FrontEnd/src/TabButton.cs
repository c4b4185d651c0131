/*
 * A Windows Forms button painted entirely by hand as one tab in a chain of tabs linked through
 * NextTabButton and PreviousTabButton. OnPaint picks a face image from this tab's own state and
 * whether a neighbour is the forward tab. It builds a bitmap from a gradient, that image, the
 * title text, focus or key-cue marks and a mask-blended logo. The built face is cached: the image
 * it was made from is kept in internalMap, and any state change that alters the look sets
 * internalMap to null so the next paint rebuilds it. Input handlers only flip flags, clear the
 * cache and invalidate, leaving all drawing to OnPaint.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Zalralix.FrontEnd
{
    /// <summary>
    /// A skinned tab button that highlights on mouse over
    /// </summary>
    internal class TabButton : Button
    {
        public Image ForwardImage
        {
            get { return this.forward; }
            set { this.forward = value; }
        }

        public Image Logo
        {
            get { return this.logo; }
            // Clearing internalMap makes the next paint rebuild the face even if the chosen image
            // is unchanged.
            set { this.logo = value; this.internalMap = null; }
        }

        

        public string Title
        {
            get { return this.title; }
            // Only the first '&' is examined, and it must be followed by a letter. For example
            // "Sav&e" gives keyCue 'e', title "Save" and Text "&e", so Text carries the mnemonic
            // while the title is drawn without it. A doubled "&&" or a trailing '&' leaves the
            // title unchanged and no cue is set.
            set { if (value == null) { throw new ArgumentNullException(); } this.keyCue = '\0'; this.Text = ""; int pos = value.IndexOf('&'); if (pos != -1 && pos != value.Length - 1 && value[pos+1] != '&' && Char.IsLetter(value[pos + 1])) { this.keyCue = (Char.ToLower(value[pos + 1])); value = value.Remove(pos, 1); this.Text = "&" + this.keyCue; this.UseMnemonic = true; } this.title = value; this.internalMap = null; }
        }

        /// <summary>
        /// Default title font; the focus and key-cue marks below use fixed pixel offsets.
        /// </summary>
        System.Drawing.Font font = new System.Drawing.Font("arial", 18);
        public System.Drawing.Font TitleFont
        {
            get { return this.font; }
            set 
            { 
                this.font = value; this.internalMap = null; 
            }
        }

        
        public Image NextForward
        {
            get { return this.nextForward; }
            set { this.nextForward = value; }
        }
       
        public Image PreviousForward
        {
            get { return this.prevForward; }
            set { this.prevForward = value; }
        }
        
        public Image BackImage
        {
            get { return this.back; }
            set { this.back = value; }
        }
        
        /// <summary>
        /// Raised from the IsForward setter each time it is set to true, even if it was already
        /// true.
        /// </summary>
        public event EventHandler OnForward;
        
        public bool IsForward
        {
            get { return this.isForward; }
            set 
            { 
                this.isForward = value;
                // The forward tab is taken out of the tab order, so keyboard focus only moves
                // among the other tabs.
                this.TabStop = !value;
                this.Invalidate(this.ClientRectangle);

                if (this.OnForward != null) { if (value)
                { this.OnForward(this, new EventArgs()); } }
            }
        }
        
        public TabButton NextTabButton
        {
            get { return this.next; }
            set { this.next = value; }
        }
        
        public TabButton PreviousTabButton
        {
            get { return this.prev; }
            set { this.prev = value; }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            this.isMouseOver = true;
            this.internalMap = null;

            this.Invalidate(this.ClientRectangle);
            base.OnMouseEnter(e);
        }

        #region variables
        string title;
        Image forward;
        Image back;
        Image nextForward;
        Image logo;
        Image prevForward;
        bool isForward = false;
        bool isMouseOver = false;
        TabButton next;
        TabButton prev;

        /// <summary>
        /// The image the cached face was built from, or null when the face must be rebuilt; OnPaint
        /// compares the chosen image against it.
        /// </summary>
        Image internalMap;
        /// <summary>
        /// The composed face before edge fixing, replaced and disposed on each rebuild.
        /// </summary>
        Image currentImage;
        /// <summary>
        /// The edge-fixed result of currentImage, the only image actually drawn to the screen.
        /// </summary>
        Image displayImage;

        bool showGrip = false;
        bool mouseDown = false;

        bool showKeyCue = false;
        char keyCue = '\0';
        #endregion

        public TabButton()
        {
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            // Opaque, together with the empty OnPaintBackground, means OnPaint must cover the
            // whole client area by itself.
            this.SetStyle(ControlStyles.Opaque, true);
            this.FlatStyle = FlatStyle.Flat;
            this.FlatAppearance.BorderSize = 0;
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // The grip is only enabled when a face is already cached; the cache is then cleared so
            // the next paint shows the grip.
            if (this.internalMap == null) { return; }
            this.showGrip = true;
            this.internalMap = null;
        }

        protected override void OnLostFocus(EventArgs e)
        {
            this.showGrip = false;
            this.internalMap = null;
            this.Invalidate();
            base.OnLostFocus(e);
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);

            // Runs after every message and only matters when the title has a cue letter. It flips
            // showKeyCue to match ShowKeyboardCues and forces a rebuild so the underline appears
            // or disappears.
            if (this.keyCue != '\0' && this.ShowKeyboardCues != this.showKeyCue)
            {
                this.showKeyCue = !this.showKeyCue;
                this.internalMap = null;
                this.Invalidate();
            }
        }

        protected override void OnClick(EventArgs e)
        {
            this.showGrip = false;
            base.OnClick(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            this.showGrip = false;
            this.isMouseOver = false;
            this.internalMap = null;
            this.Invalidate(this.ClientRectangle);
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            if (mevent.Button == MouseButtons.Left)
            {
                this.showGrip = false;
                this.mouseDown = true;
                this.internalMap = null;
                this.Invalidate();
            }
            base.OnMouseDown(mevent);
        }

        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            if (mevent.Button == MouseButtons.Left)
            {
                this.showGrip = false;
                this.mouseDown = false;
                this.internalMap = null;
                this.Invalidate();
            }
            base.OnMouseUp(mevent);
        }

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            if (this.isForward)
            { this.Cursor = System.Windows.Forms.Cursors.Default; }
            else
            { this.Cursor = System.Windows.Forms.Cursors.Hand; }

            Image target = null;

            // A neighbour being the forward tab takes priority over this tab's own state, with the
            // next neighbour checked before the previous one.
            if (this.next != null && this.next.IsForward)
            {
                if (this.NextForward != null)
                {
                    target = this.NextForward;
                    this.BackgroundImageLayout = ImageLayout.None; // draw next clip over actual image
                }
            }
            else if (this.prev != null && this.prev.IsForward)
            {
                if (this.PreviousForward != null)
                {
                    target = this.PreviousForward;
                    this.BackgroundImageLayout = ImageLayout.Stretch;
                }
            }
            else
            {
                if (this.isForward)
                {
                    if (this.ForwardImage != null)
                    { target = this.ForwardImage; }
                }
                else
                {
                    if (this.BackImage != null)
                    { target = this.BackImage; }
                }
                this.BackgroundImageLayout = ImageLayout.Stretch;
            }
            
            // With no image for this state the last face drawn stays, as before the first one.
            if (target != null && target != this.internalMap)
            {
                this.internalMap = target;
                
                if (this.currentImage != null) { this.currentImage.Dispose(); }
                // The face is built at the image's own size; it is scaled to the control's size
                // only when drawn.
                this.currentImage = new Bitmap(target.Width, target.Height);
                Graphics g = Graphics.FromImage(this.currentImage);
                Brush lineAreaGrad;

                Rectangle location = this.Parent.ClientRectangle;
                // Maps the parent's client area into image coordinates so the gradient lines up
                // across tabs. For example, a 200 px image on a 100 px wide button gives percX 2;
                // a 400 px parent then becomes 800 px wide, and a button at X=50 shifts it to
                // X=-100.
                float percX = ((float)this.currentImage.Width / (float)this.Width);
                location.Width = (int)(location.Width * percX);
                float percY = ((float)this.currentImage.Height / (float)this.Height);
                location.Height = (int)(location.Height * percY);
                location.X = location.X - (int)(this.Location.X * percX);
                location.Y = location.Y - (int)(this.Location.Y * percY);

                System.Drawing.Color main = Frontend2.DesaturateColour(Color.FromArgb(236, 233, 216), 0.5f);
                System.Drawing.Color mainTop = Frontend2.DesaturateColour(Color.White, 0.5f);

                lineAreaGrad = new LinearGradientBrush(location, mainTop, main, LinearGradientMode.Vertical);
                g.FillRectangle(lineAreaGrad, location);
                lineAreaGrad.Dispose();

                float extra = 0;

                if (this.BackgroundImage != null && target != this.NextForward)
                {
                    // Skipped when the next-forward clip is chosen, matching the None layout set
                    // for that case above.
                    g.DrawImage(this.BackgroundImage, 0, 0, this.currentImage.Width + (float)this.currentImage.Width / this.BackgroundImage.Width, this.currentImage.Height);
                }
                if(target!=null)
                g.DrawImage(target, 0,0);

                SizeF textSize = g.MeasureString(this.title, this.font);
                // The title starts a sixth of the image width in when there is a logo to leave
                // room for it, otherwise 5 px in.
                float textX = target.Width / 6f;
                if (this.Logo == null)
                { textX = 5; }
                float textY = (target.Height / 2f) - (textSize.Height / 2);
                // Non-forward tabs draw their text lower, by an eighth of the image height with
                // integer division, and one pixel more while pressed. For an 80 px image this is
                // 10, or 11 when pressed.
                if (!this.isForward) { extra = target.Height / 8; if (this.mouseDown) { extra++; } }
                
                // A grey vertical gradient that starts at mid-height and tiles flipped; the
                // forward or hovered tab uses plain WhiteSmoke instead.
                lineAreaGrad = new LinearGradientBrush(new Rectangle(0, target.Height / 2, 1, target.Height), Color.FromArgb(211, 211, 204), Color.FromArgb(120, 120, 115), LinearGradientMode.Vertical);
                ((LinearGradientBrush)lineAreaGrad).WrapMode = WrapMode.TileFlipXY;

                if (this.isForward || this.isMouseOver)
                {
                    lineAreaGrad = new SolidBrush(Color.WhiteSmoke);
                }

                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                g.DrawString(this.title, this.font, lineAreaGrad, textX, textY + extra);
                lineAreaGrad.Dispose();

                // The focus grip is a faint bar 53 px below the text top, 24 px narrower than the
                // text. It needs text wider than 25 px, an active grip flag and focus cues turned
                // on.
                if (this.Focused && textSize.Width > 25 && this.showGrip && !this.isForward && this.ShowFocusCues)
                {
                    lineAreaGrad = new SolidBrush(Color.FromArgb(64, Color.WhiteSmoke));
                    g.FillRectangle(lineAreaGrad, new Rectangle((int)textX + 12, (int)textY + 53 + (int)extra, (int)textSize.Width - 24, 6));
                    lineAreaGrad.Dispose();
                }
                else if (showKeyCue && !this.isForward)
                {
                    // The search ignores case, since keyCue was stored in lower case.
                    int pos = this.title.IndexOf(this.keyCue.ToString(), StringComparison.OrdinalIgnoreCase);
                    if (pos != -1 && pos != this.title.Length - 1)
                    {
                        string before = title.Substring(0, pos);
                        string after = title.Substring(0, pos + 1);

                        SizeF preSize = g.MeasureString(before, this.font);
                        SizeF keyCueSize = g.MeasureString(after, this.font);
                        // The underline spans the middle 60% of the cue letter's width. For
                        // example, a 40 px prefix and a 60 px prefix-plus-letter give a 20 px
                        // letter, so the line starts 4 px into it and is 12 px wide.
                        Rectangle keyRect = new Rectangle((int)(textX + preSize.Width) + (int)((keyCueSize.Width - preSize.Width) * 0.2f), (int)(textY + extra) + 53, (int)((keyCueSize.Width - preSize.Width) * 0.6f), 4);

                        lineAreaGrad = new SolidBrush(Color.FromArgb(96, Color.WhiteSmoke));
                        g.FillRectangle(lineAreaGrad, keyRect);
                        lineAreaGrad.Dispose();
                    }
                }

                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

                g.Dispose();

                if (this.logo != null)
                {
                    // start edge-blend
                    int targetX = target.Width / 48;
                    // Both logo offsets come from the image width; the vertical one also adds the
                    // same text shift, so the logo moves with the title.
                    int targetY = (int)(target.Width / 20 + extra);
                    Bitmap mask;
                    if (this.isForward || this.isMouseOver)
                    {
                        // The brighter state and the resting state use different masks. A clone is
                        // locked so the shared resource bitmap is never locked itself.
                        mask = (Bitmap)Frontend2_res.logo_mask.Clone();
                    }
                    else
                    {
                        mask = (Bitmap)Frontend2_res.logo_mask2.Clone();
                    }
                    byte[] back = new byte[this.logo.Width * this.logo.Height * 4];
                    byte[] frontImg = (byte[])back.Clone();
                    byte[] mask1 = (byte[])back.Clone();

                    // Lock the bits for faster reading...
                    System.Drawing.Imaging.BitmapData frontData = ((Bitmap)this.logo).LockBits(new Rectangle(0, 0, this.logo.Width, this.logo.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
                    // The mask is locked using the logo's size, so both are read as arrays of the
                    // same length.
                    System.Drawing.Imaging.BitmapData maskData = mask.LockBits(new Rectangle(0, 0, this.logo.Width, this.logo.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
                    System.Drawing.Imaging.BitmapData backData = ((Bitmap)this.currentImage).LockBits(new Rectangle(targetX, targetY, this.logo.Width, this.logo.Height), System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppRgb);

                    // Copy the bits from the current bitmap into the array
                    System.Runtime.InteropServices.Marshal.Copy(frontData.Scan0, frontImg, 0, frontImg.Length);
                    System.Runtime.InteropServices.Marshal.Copy(backData.Scan0, back, 0, back.Length);
                    System.Runtime.InteropServices.Marshal.Copy(maskData.Scan0, mask1, 0, mask1.Length);

                    // Blend...
                    for (int i = 0; i < frontImg.Length; i++)
                    {
                        // Each byte is blended separately: a mask value near 255 keeps the
                        // background and near 0 shows the logo. With back 200, logo 100 and mask
                        // 128 this gives (25600>>8) + (12700>>8) = 100 + 49 = 149.
                        back[i] = (byte)((back[i] * mask1[i] >> 8) + (frontImg[i] * (255 - mask1[i]) >> 8));
                    }
                    // Copy the new data into the bitmap...
                    Marshal.Copy(back, 0, backData.Scan0, back.Length);

                    // Unlock both bitmaps...
                    ((Bitmap)this.logo).UnlockBits(frontData);
                    ((Bitmap)this.currentImage).UnlockBits(backData);
                    mask.UnlockBits(maskData);
                    mask.Dispose();
                }

                // Only the edge-fixed copy is displayed, so it must be refreshed whenever
                // currentImage is rebuilt.
                Frontend2.FixImageEdges(this.currentImage, ref this.displayImage);
            }

            // Runs on every paint, cached or not, stretching displayImage over the control's full
            // size.
            Frontend2.DisplayEdgeFixedImage(this.displayImage, pe.Graphics, 0, 0, this.Width, this.Height, false);
        }
    }
}
