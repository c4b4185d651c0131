using System;
using System.Threading;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;
using Zalralix.Platform;
using Zalralix.Systems.Config;
using Zalralix.Languages;
using Zalralix.UI;

namespace Zalralix.FrontEnd
{
	/// <summary>
	/// Setup menu that hosts the configuration panels.
	/// </summary>
	internal partial class SetupMenu : UserControl
	{

		System.Windows.Forms.Timer timer;

        CameraSelectPanel cameraPanel;
		UpdateManagerPanel updatePanel;
		ModuleListFilterPanel filterPanel;
		VideoConfig videoPanel;
		SetupMenuPaddle paddlePanel;

        Frontend2 portal;
        // The camera detection thread that a load waits for; another load or Shutdown clears it.
        Thread detection;

        public void SetParent(Frontend2 portal)
        {
            this.portal = portal;
        }

        public SetupMenu()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();

			loadStrip.VisibleChanged += new EventHandler(loadStrip_VisibleChanged);
			timer = new System.Windows.Forms.Timer();
            // Was 20, caused app to 'jam' when many modules loaded and n dynamics mounted. Try 40 instead
            timer.Interval = 40;
			timer.Tick += new EventHandler(AnimateLoadingBar);

            loading.TextValue = ResourceLanguage.Translate("Loading");

            cameraPanel = new CameraSelectPanel();
            updatePanel = new UpdateManagerPanel();
			videoPanel = new VideoConfig();
			filterPanel = new ModuleListFilterPanel();
			paddlePanel = new SetupMenuPaddle(null, null, false);

			Controls.Add(updatePanel);
			updatePanel.Visible = false;
            Controls.Add(cameraPanel);
            cameraPanel.Visible = false;
			Controls.Add(videoPanel);
			videoPanel.Visible = false;
			Controls.Add(filterPanel);
			filterPanel.Visible = false;

			Translate(this);
			
			return;
		}
		
		void Translate(Control control)
		{
			// Children are translated before the type checks, so controls inside a SkinnedCheckBox
			// are still translated even though the checkbox itself is skipped.
			foreach (Control c in control.Controls)
				Translate(c);
			string s;
			
			try
			{
				if (control is SkinnedCheckBox)
					return;
				else if (control is TextElement)
				{
					s = ResourceLanguage.Translate(((TextElement)control).TextValue);
					if (s != null)
						((TextElement)control).TextValue = s;
				}
				else if (control is SkinnedButton)
				{
					s = ResourceLanguage.Translate(((SkinnedButton)control).ButtonText);
					if (s != null)
						((SkinnedButton)control).ButtonText = s;
				}
				else
				{
					s = ResourceLanguage.Translate(control.Text);
					if (s != null)
						control.Text = s;
				}
			}
			catch (NotSupportedException)
			{}
		}

        public void Shutdown()
        {
            StopDetection();
            cameraPanel.ShutdownCamera();
            updatePanel.Shutdown();
            videoPanel.Shutdown();
            filterPanel.Save(portal);
            
            Controls.Remove(cameraPanel);
            Controls.Remove(updatePanel);
            Controls.Remove(videoPanel);
            Controls.Remove(filterPanel);
            Controls.Remove(paddlePanel);
        }

		#region Layout

        /// <summary>
        /// The page resize code
        /// </summary>
        /// <param name="e">args</param>
        protected override void OnResize(EventArgs e)
		{
			// The strip is a quarter of the width, 12 px high and centred. For 535x300 that gives
			// 133 px wide at (201, 144).
			loadStrip.Width = Width / 4;
			loadStrip.Height = 12;
			loadStrip.Location = new Point(Width / 2 - loadStrip.Width / 2, Height / 2 - 6);
            base.OnResize(e);
		}

		#endregion
		#region Reactions

		private void loadStrip_VisibleChanged(object sender, EventArgs e)
		{
			// The animation timer runs only while the strip is visible.
			if (loadStrip.Visible)
				timer.Start();
			else
				timer.Stop();
		}

		#endregion

		public bool LoadCameraPanel()
		{
			LoadingVisible = true;

            // Do camera detection in a thread - same issue as Dynamics where there is
            // keep-alive or other timeout - camera takes a long time to respond on some
            // PCs and this blocks other processes including the application update days-left
            // period check.  
            bool res = false;
		    // The thread writes res, and it is read only after Join has returned true, so the read
		    // sees the final result.
		    Thread t = detection = new Thread(new ThreadStart(() =>
		        {
                    Thread.Sleep(100);
                    res = cameraPanel.InitaliseCamera();
		        }));

            t.Priority = ThreadPriority.BelowNormal;
            t.Start();
            // Waiting in 25 ms slices and pumping messages keeps the loading bar timer ticking and
            // the window responsive while detection runs. This method still returns only after the
            // thread has finished.
            while (!t.Join(25))
                System.Windows.Forms.Application.DoEvents();

            // Another page, or leaving the tab, took over while the messages were pumped.
            if (detection != t)
                return false;

            if (!res)
            {
                SetError("No video devices were detected");
                return false;
            }

            cameraPanel.InitaliseComponents();

            LoadingVisible = false;
            Controls.Add(cameraPanel);
            cameraPanel.Visible = true;

            return true;
        }

        public bool LoadVideoPanel()
        {
            LoadingVisible = true;

            videoPanel.Initalise();

            Controls.Add(videoPanel);
            videoPanel.Visible = true;
            LoadingVisible = false;

            return true;
        }

        public bool LoadUpdatePanel()
		{
			LoadingVisible = true;

            string error;
            if (!updatePanel.InitaliseUpdater(portal, out error))
			{
				SetError(error);
				return false;
			}

            LoadingVisible = false;
            Controls.Add(updatePanel);
            updatePanel.Visible = true;

            return true;
        }

        public bool LoadModuleFilterPanel()
        {
            LoadingVisible = true;

            filterPanel.Initialise();

            Controls.Add(filterPanel);
            LoadingVisible = false;
            filterPanel.Visible = true;


            return true;
        }


		public bool LoadingVisible
		{
			set
			{
				// Every Load method sets this to true first, which shuts down and removes all five
				// panels so only one is ever shown. filterPanel.Save uses portal, so SetParent
				// should come before any load.
				if (value == true)
				{
                    StopDetection();
                    cameraPanel.ShutdownCamera();
                    Controls.Remove(cameraPanel);
                    updatePanel.Shutdown();
                    Controls.Remove(updatePanel);
                    filterPanel.Save(portal);
                    Controls.Remove(filterPanel);
                    videoPanel.Shutdown();
                    Controls.Remove(videoPanel);
                    Controls.Remove(paddlePanel);
				}
				// The error line is hidden on both true and false. That is why SetError must make
				// it visible after calling this setter.
				error.Visible = false;
				loadStrip.Visible = value;
				loading.Visible = value;
			}
		}

		/// <summary>
		/// Waits for a running camera detection, so the camera is not shut down while it starts.
		/// </summary>
		void StopDetection()
		{
			if (detection != null)
				detection.Join();
			detection = null;
		}

		void SetError(string error)
		{
			LoadingVisible = false;
            this.error.TextValue = error;

            // The untranslated message stays if Translate returns null.
            error = ResourceLanguage.Translate(error);
            if (error != null)
                this.error.TextValue = error;

            this.error.Visible = true;
        }

		int updateBarIterator;
		Boolean updateBarColourSwap;

        /// <summary>
        /// This is a animation for the loading bar that draws / erases it smoothly on each timer tick.
        /// If the timer interval is much greater than the current one the animation will become jumpy.
        /// </summary>
        /// <param name="sender">The one whom called us</param>
        /// <param name="args">our args... we dont use them but we need to specify them :)</param>
        void AnimateLoadingBar(Object sender, EventArgs args)
		{
			lock (this)
			{
				// Drawing into an offscreen bitmap and copying it once avoids flicker on every
				// tick.
				Graphics graph = Graphics.FromHwnd(loadStrip.Handle);
				Bitmap buffer = new Bitmap(loadStrip.Width, loadStrip.Height);
				Graphics bufferGraph = Graphics.FromImage(buffer);

				Rectangle blendbar = loadStrip.ClientRectangle;
				blendbar.X += updateBarIterator;

				Color c1 = BackColor;
				Color c2 = Color.Silver;
				
				if (updateBarColourSwap)
				{
					Color tempColour = c1;
					c1 = c2;
					c2 = tempColour;
				}

				// This gradient fills from the offset to the right end. The next brush is placed
				// one strip width further left so its colours continue across 0..offset, giving a
				// sweep that wraps around.
				Brush blendBrush = new LinearGradientBrush(blendbar, c1, c2, LinearGradientMode.Horizontal);
				// The width becomes W - offset + 1. It is skipped once the offset passes the right
				// edge.
				blendbar.Width -= updateBarIterator - 1;
				if (blendbar.Width > 0)
					bufferGraph.FillRectangle(blendBrush, blendbar);
				blendBrush.Dispose();

				blendbar.Width = loadStrip.ClientSize.Width + 1;
				blendbar.X -= loadStrip.ClientSize.Width;
				blendBrush = new LinearGradientBrush(blendbar, c2, c1, LinearGradientMode.Horizontal);
				blendbar.Width = updateBarIterator + 1;
				blendbar.X = 0;
				if (blendbar.Width > 0)
					bufferGraph.FillRectangle(blendBrush, blendbar);
				blendBrush.Dispose();

				// The top and bottom halves fade from the background colour to transparent toward
				// the middle, softening the strip vertically.
				blendbar.Width = loadStrip.ClientSize.Width;
				blendbar.Height = loadStrip.ClientSize.Height / 2;
				blendBrush = new LinearGradientBrush(blendbar, BackColor, Color.FromArgb(0, BackColor), LinearGradientMode.Vertical);
				bufferGraph.FillRectangle(blendBrush, blendbar);
				blendBrush.Dispose();

				blendbar.Height = loadStrip.ClientSize.Height / 2;
				blendbar.Y = loadStrip.ClientSize.Height/2;
				blendBrush = new LinearGradientBrush(blendbar, Color.FromArgb(0, BackColor), BackColor, LinearGradientMode.Vertical);
				bufferGraph.FillRectangle(blendBrush, blendbar);
				blendBrush.Dispose();

				blendbar.Width = loadStrip.ClientSize.Width / 4;
				blendbar.Height = loadStrip.ClientSize.Height;
				blendbar.X = 0;
				blendbar.Y = 0;
				blendBrush = new LinearGradientBrush(blendbar, BackColor, Color.FromArgb(0, BackColor), LinearGradientMode.Horizontal);
				bufferGraph.FillRectangle(blendBrush, blendbar);
				blendBrush.Dispose();

				// The brush rectangle extends beyond the filled area so the fill lies inside the
				// gradient and no wrapped colour shows at its edges.
				blendbar.Width = loadStrip.ClientSize.Width / 4 + 3;
				blendbar.X = loadStrip.ClientSize.Width * 3 / 4 - 1;
				blendbar.Height = loadStrip.ClientSize.Height;
				blendBrush = new LinearGradientBrush(blendbar, Color.FromArgb(0, BackColor), BackColor, LinearGradientMode.Horizontal);
				blendbar.Width = loadStrip.ClientSize.Width / 4 + 1;
				blendbar.X = loadStrip.ClientSize.Width * 3 / 4;
				bufferGraph.FillRectangle(blendBrush, blendbar);
				blendBrush.Dispose();

				bufferGraph.Dispose();

				graph.DrawImage(buffer, 0, 0);
				graph.Dispose();
				buffer.Dispose();

				// The bar advances 8 px per tick. For a 133 px strip the offsets run 0..128, then
				// 136 wraps, so each sweep takes 17 ticks, about 680 ms at 40 ms, and the colours
				// swap on each wrap.
				updateBarIterator += 8;
				if (updateBarIterator > loadStrip.ClientSize.Width)
				{
					updateBarIterator = 0;
					updateBarColourSwap = !updateBarColourSwap;
				}
			}
		}

        public bool LoadPaddlePanel()
        {
            LoadingVisible = true;
            LoadingVisible = false;
            Controls.Add(paddlePanel);
            paddlePanel.Visible = true;

            return true;
        }
    }
}
