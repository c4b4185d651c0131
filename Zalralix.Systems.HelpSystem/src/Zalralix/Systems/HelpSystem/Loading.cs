/*
 * A borderless 128x48 topmost window reading 'Loading' over an animated strip. A 25 ms WinForms
 * timer, running only while the window is visible, calls AnimateLoadingBar. That method renders
 * each frame into a bitmap and copies it straight onto the strip panel's window rather than
 * through its Paint event. Close requests are cancelled, so the window stays available for Help to
 * show again.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;


using Zalralix.Languages;
using Zalralix.UI;


namespace Zalralix.Systems.HelpSystem
{
    /// <summary>
    /// The loading form
    /// </summary>
    internal class Loading : System.Windows.Forms.Form
    {
        /// <summary>
        /// X offset of the bright seam in the strip, in pixels; advances 5 per tick and wraps past
        /// the strip width.
        /// </summary>
        private int updateBarIterator;
        /// <summary>
        /// Flipped at each wrap to trade the seam and background colours.
        /// </summary>
        private bool updateBarColourSwap = false;
        private System.Windows.Forms.Timer timer;
        private TextElement LoadingText;
        private Random random = new Random();
        private System.Windows.Forms.Panel LoadStrip;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Creates a 'Please Wait' Dialog
        /// </summary>
        public Loading()
        {
            InitializeComponent();
            timer = new System.Windows.Forms.Timer();
            timer.Interval = 25;
            timer.Tick += new EventHandler(timer_Tick);
            // Replaces the designer text with its translation.
            this.LoadingText.TextValue = ResourceLanguage.Translate("Loading");
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            AnimateLoadingBar();
        }

        private void AnimateLoadingBar()
        {
            lock(this)
            {
                // Each frame is built in the bitmap and copied with one DrawImage call, so the
                // panel shows only whole frames.
                Graphics g = Graphics.FromHwnd(LoadStrip.Handle);
                Bitmap frame = new Bitmap(LoadStrip.Width, LoadStrip.Height);
                Graphics frameGraphics = Graphics.FromImage(frame);
                Rectangle area = LoadStrip.ClientRectangle;
                // Two gradients meet at the seam. With the 108-pixel strip and updateBarIterator
                // 20, the first runs swap to normal from x=20 and fills x=20 to 108; the second
                // spans x=-88 to 21 from normal to swap and fills x=0 to 20. The swap colour peaks
                // at x=20 and fades to normal on both sides.
                area.X += updateBarIterator;
                Color swap = Color.Silver;
                Color normal = BackColor;
				
                if (updateBarColourSwap)
                {
                    Color tmp = swap;
                    swap = normal;
                    normal = tmp;
                }

                Brush lbrush = new System.Drawing.Drawing2D.LinearGradientBrush(area, swap, normal, System.Drawing.Drawing2D.LinearGradientMode.Horizontal);
                area.Width -= updateBarIterator - 1;
                if (area.Width > 0)
                    frameGraphics.FillRectangle(lbrush, area);
                lbrush.Dispose();
                area.Width = LoadStrip.ClientSize.Width + 1;
                area.X -= LoadStrip.ClientSize.Width;
                lbrush = new System.Drawing.Drawing2D.LinearGradientBrush(area, normal, swap, System.Drawing.Drawing2D.LinearGradientMode.Horizontal);
                area.Width = updateBarIterator + 1;
                area.X = 0;
                if (area.Width > 0)
                    frameGraphics.FillRectangle(lbrush, area);
                lbrush.Dispose();
				
                // The top half fades from BackColor to transparent downward and the bottom half
                // back again (4 pixels each on the 8-pixel strip), blending the strip's edges into
                // the form.
                area = new Rectangle(0, 0, LoadStrip.ClientSize.Width, LoadStrip.ClientSize.Height / 2);
                lbrush = new System.Drawing.Drawing2D.LinearGradientBrush(area, BackColor, Color.FromArgb(0, BackColor), System.Drawing.Drawing2D.LinearGradientMode.Vertical);
                frameGraphics.FillRectangle(lbrush, area);
                lbrush.Dispose();
                area = new Rectangle(0, LoadStrip.ClientSize.Height / 2, LoadStrip.ClientSize.Width, LoadStrip.ClientSize.Height / 2);
                lbrush = new System.Drawing.Drawing2D.LinearGradientBrush(area, Color.FromArgb(0, BackColor), BackColor, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
                frameGraphics.FillRectangle(lbrush, area);
                lbrush.Dispose();
				
                
                // The outer quarters fade horizontally into BackColor the same way: 27-pixel
                // gradients over the leftmost 25 and the rightmost 26 pixels.
                lbrush = new System.Drawing.Drawing2D.LinearGradientBrush(new Rectangle(0, 0, LoadStrip.ClientSize.Width / 4, LoadStrip.ClientSize.Height), BackColor, Color.FromArgb(0, BackColor), System.Drawing.Drawing2D.LinearGradientMode.Horizontal);
                frameGraphics.FillRectangle(lbrush, new Rectangle(0, 0, (LoadStrip.ClientSize.Width / 4) - 2, LoadStrip.ClientSize.Height));
                lbrush.Dispose();

                lbrush = new System.Drawing.Drawing2D.LinearGradientBrush(new Rectangle(LoadStrip.ClientSize.Width * 3 / 4, 0, LoadStrip.ClientSize.Width / 4, LoadStrip.ClientSize.Height), Color.FromArgb(0, BackColor), BackColor, System.Drawing.Drawing2D.LinearGradientMode.Horizontal);
                frameGraphics.FillRectangle(lbrush, new Rectangle((LoadStrip.ClientSize.Width * 3 / 4) + 1, 0, (LoadStrip.ClientSize.Width / 4) - 1, LoadStrip.ClientSize.Height));
                lbrush.Dispose();
				
                frameGraphics.Dispose();
				
                g.DrawImage(frame, 0, 0);
                g.Dispose();
                frame.Dispose();

                updateBarIterator += 5;
                // Values run 0, 5, ..., 110, so one sweep takes 23 ticks, about 575 ms at the
                // nominal interval.
                if (updateBarIterator > LoadStrip.ClientSize.Width)
                {
                    updateBarIterator = 0;
                    updateBarColourSwap = !updateBarColourSwap;
                }
            }
        }

        /// <summary>
        /// The animation only runs while the window is shown.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            if (this.Visible)
            {
                timer.Start();
            }
            else
            {
                timer.Stop();
            }
            base.OnVisibleChanged (e);
        }
		
        protected override void Dispose(bool disposing)
        {
            // The timer is created outside components, so it is disposed here directly.
            timer.Dispose();
            if (disposing)
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose (disposing);
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // Every close request is cancelled, so the form stays alive to be shown again;
            // Help.LoadingDialog hides it instead.
            e.Cancel = true;
            base.OnClosing(e);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Loading));
            this.LoadingText = new Zalralix.UI.TextElement();
            this.LoadStrip = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // LoadingText
            // 
            this.LoadingText.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
            this.LoadingText.DisableFade = false;
            this.LoadingText.Highlight = false;
            this.LoadingText.Location = new System.Drawing.Point(2, 4);
            this.LoadingText.Name = "LoadingText";
            this.LoadingText.Size = new System.Drawing.Size(124, 26);
            this.LoadingText.TabIndex = 4;
            this.LoadingText.Tag2 = null;
            this.LoadingText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.LoadingText.TextColour = System.Drawing.Color.WhiteSmoke;
            this.LoadingText.TextColour2 = ((System.Nullable<System.Drawing.Color>)(System.Drawing.Color.Gainsboro));
            this.LoadingText.TextFont = new System.Drawing.Font("Verdana", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LoadingText.TextValue = "Loading";
            // 
            // LoadStrip
            // 
            this.LoadStrip.Location = new System.Drawing.Point(10, 37);
            this.LoadStrip.Name = "LoadStrip";
            this.LoadStrip.Size = new System.Drawing.Size(108, 8);
            this.LoadStrip.TabIndex = 1;
            // 
            // Loading
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(78)))), ((int)(((byte)(78)))));
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(128, 48);
            this.Controls.Add(this.LoadingText);
            this.Controls.Add(this.LoadStrip);
            this.DoubleBuffered = true;
            this.ForeColor = System.Drawing.SystemColors.ControlText;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Loading";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Loading";
            this.TopMost = true;
            this.ResumeLayout(false);

        }
        #endregion
    }
}
