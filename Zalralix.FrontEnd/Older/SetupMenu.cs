/*
 * Hosts one setup page at a time (camera selection, update management, video configuration or
 * module filtering) behind a shared loading indicator and error line. Each Load method first sets
 * LoadingVisible to true, which tears down and removes every page, then initialises its own page
 * and adds it back visible. When a page fails to initialise, SetError hides the indicator and
 * shows a translated message instead. Camera detection runs on a background thread while the UI
 * thread pumps messages, so a later load or Shutdown can supersede it. SetParent must be called
 * before the update or filter pages are used, since both receive that object.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Zalralix.Toolkit;
using Zalralix.UI;
using Zalralix.Video;
using CameraSelect;

namespace Zalralix.FrontEnd
{
	internal class SetupMenu : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// Ticks every 40 ms to redraw the loading bar; loadStrip_VisibleChanged starts it when the
        /// strip is shown and stops it when the strip is hidden.
        /// </summary>
        private System.Windows.Forms.Timer timer;
        private CameraSelectPanel cameraPanel;
        private UpdateManagerPanel updatePanel;
        private ModuleListFilterPanel filterPanel;
        private VideoConfig videoPanel;
        /// <summary>
        /// Set by SetParent; passed to the updater's initialisation and to every filter-page save,
        /// including the saves done by LoadingVisible and Shutdown.
        /// </summary>
        private Frontend2 portal;
        // The camera detection thread that a load waits for; another load or Shutdown clears it.
        private Thread detection;
        /// <summary>
        /// Horizontal pixel offset of the seam between the two bar gradients; it grows by 8 per
        /// tick and wraps to 0 once it passes the strip's client width.
        /// </summary>
        private int updateBarIterator;
        /// <summary>
        /// Flipped at each wrap of the offset so the gradient colours swap, making the band appear
        /// to keep moving.
        /// </summary>
        private bool updateBarColourSwap;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel loadStrip;
		private TextElement loading;
		private TextElement error;

        public void SetParent(Frontend2 portal)
        {
            this.portal = portal;
        }

		public SetupMenu()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();


            // Ties the animation timer to the strip's visibility, so the bar animates only while
            // LoadingVisible is true.
            loadStrip.VisibleChanged += new EventHandler(loadStrip_VisibleChanged);
            timer = new System.Windows.Forms.Timer();
            timer.Interval = 40;

            timer.Tick += new EventHandler(AnimateLoadingBar);

            loading.TextValue = Language.Translate("Loading");

            cameraPanel = new CameraSelectPanel();
            updatePanel = new UpdateManagerPanel();
            videoPanel = new VideoConfig();
            filterPanel = new ModuleListFilterPanel();

            // Pages start hidden; LoadingVisible removes them again, and each Load method adds
            // back only the page it initialised.
            Controls.Add(updatePanel);
            updatePanel.Visible = false;

            Controls.Add(cameraPanel);
            cameraPanel.Visible = false;

            Controls.Add(videoPanel);
            videoPanel.Visible = false;

            Controls.Add(filterPanel);
            filterPanel.Visible = false;

            // Runs after the pages are added, so their texts are translated along with the
            // designer controls.
            Translate(this);
		}

		/// <summary>
		/// Children are translated before the control itself, depth first. A null result from
		/// Language.Translate leaves the current text, check boxes are left untouched, and a
		/// NotSupportedException from reading or writing a text is swallowed so one control cannot
		/// stop the walk.
		/// </summary>
		private void Translate(Control control)
		{
			foreach(Control c in control.Controls)
			{
				Translate(c);
			}

			try
			{
				if(control is SkinnedCheckBox)
				{}
				else if(control is TextElement)
				{
					string str = Language.Translate(((TextElement)control).TextValue);

					if(str != null)
						((TextElement)control).TextValue = str;
				}
				else if(control is SkinnedButton)
				{
					string str = Language.Translate(((SkinnedButton)control).ButtonText);

					if(str != null)
						((SkinnedButton)control).ButtonText = str;
				}
				else
				{
					string str = Language.Translate(control.Text);

					if(str != null)
						control.Text = str;
				}

			}
			catch (NotSupportedException){}
		}

        /// <summary>
        /// Waits for any detection thread before shutting down the camera, so the camera is not
        /// closed while it is still starting; then releases every page, saves the filter settings
        /// and detaches all four pages.
        /// </summary>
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
        }

        /// <summary>
        /// Keeps the strip a quarter of the control's width, 12 pixels tall and centred; at the
        /// designer size of 535 by 300 it becomes 133 wide at (201, 144).
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            loadStrip.Width = Width / 4;
            loadStrip.Height = 12;

            loadStrip.Location = new Point(
                Width / 2 - loadStrip.Width / 2,
                Height / 2 - 6);
            base.OnResize(e);
        }

        private void loadStrip_VisibleChanged(object sender, EventArgs e)
        {
            if (loadStrip.Visible)
            {
                timer.Start();
            }
            else
            {
                timer.Stop();
            }
        }

        /// <summary>
        /// Returns true only when a camera was found and the page is shown; returns false when no
        /// device was found or when the load was superseded.
        /// </summary>
        public bool LoadCameraPanel()
        {
            LoadingVisible = true;

            bool loaded = false;

            // The delegate writes the captured flag, which is read only after Join reports that
            // the thread finished.
            Thread t = detection = new Thread(delegate()
            {
                Thread.Sleep(100);
                loaded = cameraPanel.InitaliseCamera();
            });

            t.Priority = ThreadPriority.BelowNormal;
            // The UI thread then waits in 25 ms slices and pumps messages between them so the
            // loading bar keeps animating; those messages may start another load or Shutdown,
            // which joins this thread and replaces or clears the detection field.
            t.Start();

            while (!t.Join(25)) System.Windows.Forms.Application.DoEvents();

            // Another page, or leaving the tab, took over while the messages were pumped.
            if (detection != t)
                return false;

            // SetError hides the loading indicator first, so the message appears alone.
            if (!loaded)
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

        /// <summary>
        /// Always returns true.
        /// </summary>
        public bool LoadVideoPanel()
        {
            LoadingVisible = true;
            videoPanel.Initalise();

            Controls.Add(videoPanel);
            videoPanel.Visible = true;

            LoadingVisible = false;

            return true;
        }

        /// <summary>
        /// The updater reports failure through its out string, which SetError then shows
        /// translated.
        /// </summary>
        public bool LoadUpdatePanel()
        {
            LoadingVisible = true;
            string errorString;

            if (!updatePanel.InitaliseUpdater(portal, out errorString))
            {
                SetError(errorString);
                return false;
            }

            LoadingVisible = false;

            Controls.Add(updatePanel);
            updatePanel.Visible = true;

            return true;
        }

        /// <summary>
        /// Always returns true; unlike the other loads, this page is made visible only after the
        /// indicator is hidden.
        /// </summary>
        public bool LoadModuleFilterPanel()
        {
            LoadingVisible = true;

            filterPanel.Initialise();
            Controls.Add(filterPanel);

            LoadingVisible = false;
            filterPanel.Visible = true;

            return true;
        }

        /// <summary>
        /// Setting true waits for detection, then shuts down and removes every page and saves the
        /// filter settings, so a page is torn down before the next one loads. Both values hide the
        /// error line and set the strip and label visibility, and the strip change starts or stops
        /// the timer.
        /// </summary>
        public bool LoadingVisible
        {
            set
            {
                if (value)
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
                }
                error.Visible = false;
                loadStrip.Visible = value;
                loading.Visible = value;
            }
        }

        /// <summary>
        /// Waits for a running camera detection, so the camera is not shut down while it starts.
        /// </summary>
        private void StopDetection()
        {
            // Join blocks until detection finishes; clearing the field afterwards is what tells a
            // pending LoadCameraPanel that it was superseded.
            if (detection != null)
                detection.Join();
            detection = null;
        }

        /// <summary>
        /// Hiding the indicator also hides the error line, so the message is set first and made
        /// visible last.
        /// </summary>
        private void SetError(string error)
        {
            LoadingVisible = false;

            this.error.TextValue = error;
            
            //Translate the string now, so the panels can access untranslated text
            error = Language.Translate(error);

            if (error != null)
            {
                this.error.TextValue = error;
            }

            this.error.Visible = true;
        }

        /// <summary>
        /// Draws into an offscreen bitmap the size of the strip and copies it onto the strip's
        /// window in one call. Two horizontal gradients meet at the offset. With a client width of
        /// 168 and an offset of 40, the first fills x 40 to 168; the second, whose brush is shifted
        /// one strip width left, fills x 0 to 40, so the colours line up across the seam.
        /// </summary>
        private void AnimateLoadingBar(object sender, EventArgs args)
        {
            lock (this)
            {
                Graphics gr = Graphics.FromHwnd(loadStrip.Handle);

                Bitmap bmp = new Bitmap(loadStrip.Width, loadStrip.Height);
                Graphics gr2 = Graphics.FromImage(bmp);

                Rectangle loadDest = loadStrip.ClientRectangle;
                loadDest.X += updateBarIterator;

                Color c1 = this.BackColor;
                Color c2 = System.Drawing.Color.Silver;

                if (updateBarColourSwap)
                {
                    Color temp = c1;
                    c1 = c2;
                    c2 = temp;
                }

                // The brush is built on the rectangle before its width is trimmed, so the gradient
                // spans a full strip width starting at the offset.
                Brush b = new System.Drawing.Drawing2D.LinearGradientBrush(loadDest, c1, c2,
                    System.Drawing.Drawing2D.LinearGradientMode.Horizontal);
                loadDest.Width = loadDest.Width - updateBarIterator + 1;

                if (loadDest.Width > 0)
                    gr2.FillRectangle(b, loadDest);

                b.Dispose();

                loadDest.Width = loadStrip.ClientSize.Width + 1;
                loadDest.X -= loadStrip.ClientSize.Width;

                b = new System.Drawing.Drawing2D.LinearGradientBrush(loadDest, c2, c1,
                    System.Drawing.Drawing2D.LinearGradientMode.Horizontal);
                loadDest.Width = updateBarIterator + 1;
                loadDest.X = 0;

                if (loadDest.Width > 0)
                    gr2.FillRectangle(b, loadDest);

                b.Dispose();

                // The next two fills fade the top and bottom halves from the background colour at
                // the edge to transparent at the middle, so the bar blends into the control
                // vertically.
                loadDest = new Rectangle(0, 0, loadStrip.ClientSize.Width, loadStrip.ClientSize.Height / 2);

                b = new System.Drawing.Drawing2D.LinearGradientBrush(loadDest, this.BackColor,
                    Color.FromArgb(0, this.BackColor), System.Drawing.Drawing2D.LinearGradientMode.Vertical);
                gr2.FillRectangle(b, loadDest);

                b.Dispose();

                loadDest = new Rectangle(0, loadStrip.ClientSize.Height / 2, loadStrip.ClientSize.Width, loadStrip.ClientSize.Height / 2);

                b = new System.Drawing.Drawing2D.LinearGradientBrush(loadDest, Color.FromArgb(0, this.BackColor),
                    this.BackColor, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
                gr2.FillRectangle(b, loadDest);

                b.Dispose();


                // The outer quarters fade horizontally in the same way, softening the left and
                // right ends.
                b = new System.Drawing.Drawing2D.LinearGradientBrush(new Rectangle(0, 0, loadStrip.ClientSize.Width / 4, loadStrip.ClientSize.Height),
                    this.BackColor, Color.FromArgb(0, this.BackColor), System.Drawing.Drawing2D.LinearGradientMode.Horizontal);
                gr2.FillRectangle(b, new Rectangle(0, 0, loadStrip.ClientSize.Width / 4, loadStrip.ClientSize.Height));
                b.Dispose();

                b = new System.Drawing.Drawing2D.LinearGradientBrush(new Rectangle(loadStrip.ClientSize.Width * 3 / 4 - 1, 0, loadStrip.ClientSize.Width / 4 + 3,
                    loadStrip.ClientSize.Height), Color.FromArgb(0, this.BackColor),
                    this.BackColor, System.Drawing.Drawing2D.LinearGradientMode.Horizontal);
                gr2.FillRectangle(b, new Rectangle(loadStrip.ClientSize.Width * 3 / 4, 0, loadStrip.ClientSize.Width / 4 + 1, loadStrip.ClientSize.Height));
                b.Dispose();

                gr2.Dispose();

                gr.DrawImage(bmp, 0, 0);
                gr.Dispose();
                bmp.Dispose();

                // At 8 pixels every 40 ms, the seam moves roughly 200 pixels a second.
                updateBarIterator += 8;

                if (updateBarIterator > loadStrip.ClientSize.Width)
                {
                    updateBarIterator = 0;
                    updateBarColourSwap = !updateBarColourSwap;
                }
            }
        }

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Designer layout: OnResize replaces loadStrip's size and place, and both text elements
        /// start hidden until LoadingVisible or SetError shows them.
        /// </summary>
        private void InitializeComponent()
        {
            this.loadStrip = new System.Windows.Forms.Panel();
            this.loading = new Zalralix.UI.TextElement();
            this.error = new Zalralix.UI.TextElement();
            this.SuspendLayout();
            // 
            // loadStrip
            // 
            this.loadStrip.Location = new System.Drawing.Point(183, 146);
            this.loadStrip.Name = "loadStrip";
            this.loadStrip.Size = new System.Drawing.Size(168, 12);
            this.loadStrip.TabIndex = 1;
            this.loadStrip.Tag = "";
            this.loadStrip.Visible = false;
            // 
            // loading
            // 
            this.loading.BackColor = System.Drawing.Color.Transparent;
            this.loading.DisableFade = false;
            this.loading.Highlight = false;
            this.loading.Location = new System.Drawing.Point(180, 111);
            this.loading.Name = "loading";
            this.loading.Size = new System.Drawing.Size(177, 16);
            this.loading.TabIndex = 2;
            this.loading.Tag = "177, 16";
            this.loading.Tag2 = null;
            this.loading.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.loading.TextColour = System.Drawing.Color.White;
            this.loading.TextColour2 = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
            this.loading.TextFont = new System.Drawing.Font("Verdana", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.loading.TextValue = "Loading";
            this.loading.Visible = false;
            // 
            // error
            // 
            this.error.BackColor = System.Drawing.Color.Transparent;
            this.error.DisableFade = false;
            this.error.Highlight = false;
            this.error.Location = new System.Drawing.Point(0, 128);
            this.error.Name = "error";
            this.error.Size = new System.Drawing.Size(535, 17);
            this.error.TabIndex = 3;
            this.error.Tag = "535, 17";
            this.error.Tag2 = null;
            this.error.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.error.TextColour = System.Drawing.Color.WhiteSmoke;
            this.error.TextColour2 = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
            this.error.TextFont = new System.Drawing.Font("Verdana", 14.25F);
            this.error.TextValue = "error";
            this.error.Visible = false;
            // 
            // SetupMenu
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
            this.Controls.Add(this.error);
            this.Controls.Add(this.loading);
            this.Controls.Add(this.loadStrip);
            this.Name = "SetupMenu";
            this.Size = new System.Drawing.Size(535, 300);
            this.Tag = "!535, 300";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
