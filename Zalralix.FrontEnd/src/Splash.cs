/*
 * Shows a borderless, centered logo window through one shared instance: ShowSplash displays it and
 * records the time of the first display, and HideSplash later waits out the rest of a 2500 ms
 * minimum, then closes the window and clears the instance.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Zalralix.FrontEnd
{
    class Splash : Form
    {
        private System.ComponentModel.IContainer components;
        private static Splash splash = new Splash();
        private static int showTick = 0;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();

            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(550, 200);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            Name = "Splash";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = Zalralix.Languages.ResourceLanguage.Translate("Splash");

            this.ResumeLayout(false);
        }

        public static void ShowSplash()
        {
            splash.Show();
            // Pumps pending messages so the window paints before control returns to the caller.
            Application.DoEvents();
            // Only the first display sets the start time, so repeated calls do not extend the
            // minimum.
            if (showTick == 0)
                showTick = Environment.TickCount;
        }

        public static void HideSplash()
        {
            if (splash == null) return;
            // Shown at tick 10000 and hidden at 11000: 10000 - (11000 - 2500) = 1500 ms of sleep.
            int delay = showTick - (Environment.TickCount - 2500);
            if (delay > 0)
                System.Threading.Thread.Sleep(delay);
            if (splash != null)
                splash.Close();
            splash = null;
        }

        public Splash()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            // With Opaque set, the background is not erased first, so OnPaint's bitmap supplies
            // all the pixels.
            SetStyle(ControlStyles.Opaque, true);
            InitializeComponent();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Bitmap bmp = Properties.Resources.Logo_splash2;
            e.Graphics.DrawImage(bmp, 0, 0);
            // Each read of the resource makes a new bitmap.
            bmp.Dispose();
            base.OnPaint(e);
        }
    }
}
