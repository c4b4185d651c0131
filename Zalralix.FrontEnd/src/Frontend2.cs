using System;
using System.Windows.Forms;
using Zalralix.Data;
using Zalralix.UI;
using Zalralix.Languages;
using Zalralix.Resources;
using System.Drawing.Drawing2D;
using System.Threading;
using Zalralix.Unleashed.Core.Logic;
using System.Drawing;
using Microsoft.VisualBasic.Devices;



namespace Zalralix.FrontEnd
{
	/// <summary>
	/// Provides frontend to all stand alone modules
	/// </summary>
	internal partial class Frontend2 : Form
	{
		#region Public Properties
		/// <summary>
		/// The index comes from the first tab button that is forward, checked in the order Modules,
		/// Setup, Help, so the result is 0, 1 or 2. It is -1 when no tab is forward.
		/// </summary>
		public int SelectedTab
		{
			get
			{
				if (ModulesTabButton.IsForward) return 0;
				else if (SetupTabButton.IsForward) return 1;
				else if (HelpTabButton.IsForward) return 2;
				else return -1;
			}
			// Each case sets the three edge images first and then the IsForward flags. The
			// selected tab gets button_edge_forward, and the tab just before it gets
			// button_edge_next. Any value other than -1 to 2 throws.
			set
			{
				switch (value)
				{
					case 0:
						ModulesButtonEdge.BackgroundImage = Frontend2_res.button_edge_forward;
						SetupButtonEdge.BackgroundImage = Frontend2_res.button_edge;
                        HelpButtonEdge.BackgroundImage = Frontend2_res.button_edge;
                        // DoEvents processes the queued window messages, so the new edge images
                        // can repaint before the tab buttons change state.
                        Application.DoEvents();
						this.ModulesTabButton.IsForward = true;
						this.SetupTabButton.IsForward = false;
                        this.HelpTabButton.IsForward = false;
						break;
					case 1:
						ModulesButtonEdge.BackgroundImage = Frontend2_res.button_edge_next;
						SetupButtonEdge.BackgroundImage = Frontend2_res.button_edge_forward;
                        HelpButtonEdge.BackgroundImage = Frontend2_res.button_edge;
                        Application.DoEvents();
						this.ModulesTabButton.IsForward = false; 
						this.SetupTabButton.IsForward = true;
                        this.HelpTabButton.IsForward = false;
						break;
                    case 2:
                        ModulesButtonEdge.BackgroundImage = Frontend2_res.button_edge;
                        SetupButtonEdge.BackgroundImage = Frontend2_res.button_edge_next;
                        HelpButtonEdge.BackgroundImage = Frontend2_res.button_edge_forward;
                        Application.DoEvents();
                        this.ModulesTabButton.IsForward = false;
                        this.SetupTabButton.IsForward = false;
                        this.HelpTabButton.IsForward = true;
                        break;
					// Clearing every tab is the only path that raises EndFrontend. The event fires
					// after all tabs are reset, and only if it has a subscriber.
					case -1:
						ModulesButtonEdge.BackgroundImage = Frontend2_res.button_edge;
						SetupButtonEdge.BackgroundImage = Frontend2_res.button_edge;
                        HelpButtonEdge.BackgroundImage = Frontend2_res.button_edge;
                        Application.DoEvents();
						this.ModulesTabButton.IsForward = false;
						this.SetupTabButton.IsForward = false;
                        this.HelpTabButton.IsForward = false;
                        if (EndFrontend != null) EndFrontend(this, EventArgs.Empty);
						break;
					default:
						throw new ArgumentException();
				}
			}
		}
		/// <summary>
		/// The form's control box follows the panel, so disabling the main panel also removes the
		/// title bar buttons.
		/// </summary>
		public bool MainPanelEnabled
		{
			get { return MainPanel.Enabled; }
			set
			{
				MainPanel.Enabled = value;
				this.ControlBox = value;
			}
		}
		#endregion

		#region Public Functions

		/// <summary>
		/// A null post body makes the two-argument overload do a plain navigation.
		/// </summary>
		public void SetModulesWebBrowserAddress(string url)
		{
			SetModulesWebBrowserAddress(url, null);
		}

		/// <summary>
		/// Nothing happens if the browser is already disposed. With a body, the text is sent as
		/// UTF-8 with a form-urlencoded header and no target frame.
		/// </summary>
		public void SetModulesWebBrowserAddress(string url, string post)
		{
			if (!ModulesWebBrowser.IsDisposed)
			{
				try
				{
					if (post != null)
                        ModulesWebBrowser.Navigate(url, null, System.Text.Encoding.UTF8.GetBytes(post), "Content-Type: application/x-www-form-urlencoded\r\n");
					else
						ModulesWebBrowser.Navigate(url);
				}
				catch (UriFormatException)
				{
					// A malformed URL is replaced by an inline about: page that shows the
					// translated connection error, centred on a dark background.
					ModulesWebBrowser.Navigate("about:" +
						"<HTML><BODY bgcolor=#444444>" +
						"<table width=100% height=100%><tr><td align=center valign=middle>" +
						"<font color=#BBBBBB face=\"Verdana\" size=2>" + ResourceLanguage.Translate("Error") + "<br>" +
							ResourceLanguage.Translate("Unable to connect to application server") + ".</font>" +
						"</td></tr></table>" +
						"</BODY></HTML>");
				}
			}
		}

		#endregion

		#region Private Functions
		/// <summary>
		/// Each tick builds a new frame only while the logo is visible. The previous BlendImage is
		/// disposed before it is replaced, so the control holds one generated bitmap at a time.
		/// </summary>
		private void loadSpinner_Tick(object sender, EventArgs e)
		{
			if (!LoadingSpinLogo.Visible) return;
			if (LoadingSpinLogo.BlendImage!=null) LoadingSpinLogo.BlendImage.Dispose();

			// Create image
			int width = LoadingSpinLogo.Image.Width;
			int height = LoadingSpinLogo.Image.Height;
			Bitmap finalImage = new Bitmap(width, height);
			Graphics finalGfx = Graphics.FromImage(finalImage);
			finalGfx.Clear(Color.White);

			// progress runs from -1 to 1 over a period of 2π/0.0025, about 2513 ms.
			float progress = (float)Math.Sin(Environment.TickCount * 0.0025);			
			// The frame index is 3 when progress is 0 and falls to 0 as |progress| nears 1. For
			// example, |progress| 0.5 gives 3 - 1.5 = 1.5, which truncates to 1. When the cosine
			// is negative, 4 is added, so indexes run from 0 to 7 and each picks a strip of width
			// pixels in load_logo.
			int logo = (int)(3f - Math.Abs(progress) * 3f);
			if (Math.Cos(Environment.TickCount * 0.0025)<0)
				logo = logo + 4;

			finalGfx.InterpolationMode = InterpolationMode.HighQualityBicubic;
			// The destination is centred on the image's middle. For width 100 and progress 0.6, x
			// = 50 - 30 = 20 and the drawn width is (int)30 * 2 = 60. When progress is negative, x
			// lies right of centre and the width is negative.
			finalGfx.DrawImage(Frontend2_res.load_logo, new Rectangle(LoadingSpinLogo.Image.Width/2-(int)(LoadingSpinLogo.Image.Width*progress*0.5f), 0, (int)(LoadingSpinLogo.Image.Width*progress/2f)*2, height), new Rectangle(logo * width, 0, width, height), GraphicsUnit.Pixel);

			finalGfx.Dispose();
			LoadingSpinLogo.BlendImage = finalImage;
		}
		#endregion

		#region Global Signal Handlers

		/// <summary>
		/// In the code shown, logOut is set only by the confirmed keyboard log-off path.
		/// </summary>
		public bool UserLoggedOut
		{
			get
            {
                return logOut;
            }
		}

        public bool ModulesDetailsPanelVisible
        {
            set
            {
                ModulesRightPanel.Visible = value;
            }
        }

        /// <summary>
        /// Resetting the buttons before anything else means a product with no connection keeps its
        /// video, lessons and worksheet buttons disabled, with the text "Checking".
        /// </summary>
        public void SetModulesDetailProduct(Product p)
        {
            // Set control statuses for default showing
            SetControlEnabled(ModuleVideoDemoButton, false);
            SetControlEnabled(moduleLessonsButton, false);
            SetControlEnabled(btnWorkSheet, false);
            SetControlText(ModuleVideoDemoButton, "Checking");
            SetControlText(moduleLessonsButton, "Checking");
            SetControlText(btnWorkSheet, "Checking");
            SetControlEnabled(ModuleWebsiteButton, false);
            ModuleInfoCopyright.TextValue = "";
            ModuleInfoCopyright.Tag2 = null;
            // A null result means the image is not ready yet. The placeholder is shown and
            // p_ImageDownloaded later swaps in displayProduct.Image.
            System.Drawing.Image image = p.BeginGetImage();
            // This is set before the thread starts, because the thread, the image callback and the
            // install callback all compare against it.
            displayProduct = p;
            if (image == null)
            {
                image = ResourceManager.GetModulePlaceholder();
                p.ImageDownloaded += new EventHandler(p_ImageDownloaded);
            }
            // Run is enabled only for an owned, installed module, and Install takes the opposite
            // state.
            ModuleRunButton.Enabled = p.Owned && p.ModuleInstalled;
			ModuleInstallButton.Enabled = !ModuleRunButton.Enabled;
            // For hardware priced above zero, Run is enabled and Install disabled whatever the
            // ownership. For other hardware, Run shows a blank label and Install is relabelled
            // Download, keeping the state set above.
            if (p.ProductIsHardware)
            {
                ModuleRunButton.ButtonText = " ";
                if (p.Price > 0)
                {
                    ModuleRunButton.ButtonText = ResourceLanguage.Translate("Run");
                    ModuleRunButton.Enabled = true;
                    ModuleInstallButton.Enabled = false;
                }
                else
                {
                    ModuleInstallButton.ButtonText = ResourceLanguage.Translate("Download");
                }
            }
            else
            {
                ModuleInstallButton.ButtonText = ResourceLanguage.Translate("Install");
                ModuleRunButton.ButtonText = ResourceLanguage.Translate("Run");
            }
			// Only an owned module that is not installed listens for install progress. The handler
			// unsubscribes itself once the package completes.
			if (p.Owned && !p.ModuleInstalled) 
				p.InstallModule.ProgressUpdated += new EventHandler(InstallModule_ProgressUpdated);

            ModuleInfoImage.BackgroundImage = image;
            ModuleInfoTextName.TextValue = p.Name;
            ModuleInfoTextDescription.Text = p.Description;

			// Every child of ModulesLeftPanel is cast to ModuleItemContainer, and only the item
			// holding p ends up selected.
			foreach (ModuleItemContainer item in ModulesLeftPanel.Controls)
				item.IsSelected = item.Product == p;

            //Set browser to hidden
            videoControl.SetBrowserHidden();

            // A running check thread is aborted before its replacement is created, so at most one
            // is started per call.
            if (isCheckServerThreadActive)
                CheckServerThread.Abort();
            CheckServerThread = new Thread(new ThreadStart(() =>
                {
                    isCheckServerThreadActive = true;
                    string authorUrl = string.Empty;
                    if (Connection.InternetConnectionAvaliable)
                    {
                        // Update enabled status of control buttons
                        SetControlEnabled(ModuleVideoDemoButton, p.VideoAvaliable);
                        SetControlEnabled(moduleLessonsButton, p.LessonAvaliable);
                        SetControlEnabled(btnWorkSheet, p.WorksheetAvaliable);
                        SetControlText(ModuleVideoDemoButton, "Video");
                        SetControlText(moduleLessonsButton, "Teacher Guide");
                        SetControlText(btnWorkSheet, "Worksheet");
                        authorUrl = p.GetAuthorUrl();
                        // The website button is enabled only when the author URL is not null.
                        SetControlEnabled(ModuleWebsiteButton, !(authorUrl == null));
                        // The line is the translated prefix, the product date's year and the
                        // author name, separated by single spaces.
                        string copyright = ResourceLanguage.Translate("Copyright (C)") + " " + p.Date.Year.ToString() + " " + p.GetAuthorName();
                        // The copyright line is set on the UI thread, and only while p is still shown.
                        try // Failsafe, as in SetControlText: the form may close meanwhile
                        {
                            BeginInvoke(new EventHandler(delegate
                            {
                                if (displayProduct != p)
                                    return;
                                ModuleInfoCopyright.TextValue = copyright;
                                ModuleInfoCopyright.Tag2 = authorUrl;
                            }));
                        }
                        catch (Exception)
                        { }
                    }
                    // A thread that a newer one replaced leaves the newer one's flag alone.
                    if (CheckServerThread == Thread.CurrentThread)
                        isCheckServerThreadActive = false;
                }));
            CheckServerThread.Start();
            // Invoke from the worker can only complete once the UI thread pumps messages, so the
            // thread's later website-button update lands after this line.
            ModuleWebsiteButton.Enabled = false;

            // Handles the case when user is logged out and selects create to view information
            if (!ImgPersistance.UserLoggedIn && p.Name.Equals("Zalralix Create"))
                ModuleInstallButton.Enabled = false;
        }
        /// <summary>
        /// If called off the control's thread, the method re-enters itself through Invoke with the
        /// same arguments. Any exception, such as a non-Control sender, is swallowed and leaves the
        /// state unchanged.
        /// </summary>
        private void SetControlEnabled(Object sender, bool value)
        {
            try // Failsafe
            {
                Control ctl = (Control)sender;
                if (ctl.InvokeRequired)
                {
                    ctl.Invoke(new SetControlEnabledHandler(SetControlEnabled), sender, value);
                }
                else
                {
                    ctl.Enabled = value;
                }
            }
            catch (Exception)
            { }
        }
        /// <summary>
        /// The sender must be a SkinnedButton. Any other type throws at the cast, the exception is
        /// swallowed, and nothing changes.
        /// </summary>
        private void SetControlText(Object sender, string value)
        {
            try // Failsafe
            {
                SkinnedButton skbtn = (SkinnedButton)sender;
                Control ctl = (Control)sender;
                if (ctl.InvokeRequired)
                {
                    skbtn.Invoke(new SetControlTextHandler(SetControlText), sender, value);
                }
                else
                {
                    skbtn.ButtonText = value;
                }
            }
            catch (Exception)
            { }        
        }
        /// <summary>
        /// The handler acts only on the completion update and unsubscribes at that point. It then
        /// rebuilds the detail panel if the finished package matches the shown product and the form
        /// is still alive. Run and Install therefore reflect the new install state.
        /// </summary>
        void InstallModule_ProgressUpdated(object sender, EventArgs e)
		{
			ModulePackage package = ((ModulePackage)sender);
			if (package.Completed)
			{
				package.ProgressUpdated -= new EventHandler(InstallModule_ProgressUpdated);
				// Products are matched by UID rather than by reference.
				if (displayProduct != null && package.Product.UID == displayProduct.UID)
				{
					if (!this.Disposing && !this.IsDisposed)
					{
                        // Invoke blocks the package's thread until SetModulesDetailProduct has run
                        // on the UI thread.
                        this.Invoke(new EventHandler((sender2, e2) =>
                            {
                                SetModulesDetailProduct(displayProduct);
                            })
                        );
					}
				}
			}
		}
        /// <summary>
        /// The handler acts only when raised off the UI thread. It shows whatever product is
        /// displayed when the posted call runs, which may not be the sender.
        /// </summary>
        private void p_ImageDownloaded(object sender, EventArgs e)
        {
            if (this.InvokeRequired && !this.IsDisposed)
				this.BeginInvoke(new EventHandler((sender2, e2) =>
                        {
                            if (displayProduct != null) ModuleInfoImage.BackgroundImage = displayProduct.Image;
                        }
                    )
                );
        }
		#endregion

		#region Extensions
		/// <summary>
		/// The order is: hide the splash, run the first-run check, fade in once, force full
		/// opacity, call the base Shown handling, then process command-line arguments.
		/// </summary>
		protected override void OnShown(EventArgs e)
		{
			Splash.HideSplash();

            this.CheckIfFirstRun();

			if (fadeIn)
			{
                Application.DoEvents();
				fadeIn = false;
				int tick = Environment.TickCount;
				while (true)
				{
					// fade reaches 1 after 120 ms. With 5 ms sleeps that is roughly 24 steps, all
					// on the UI thread, which is blocked meanwhile.
					double fade = ((double)(Environment.TickCount - tick) / 120d);
					if (fade > 1) break;
					try
					{
						Opacity = fade;
					}
                    catch { }
					Thread.Sleep(5);
				}
			}
			try
			{		
				// This sets full opacity whether or not the fade ran or was cut short.
				Opacity = 1;
			}
            catch { }
			base.OnShown(e);
            
            ProcessCommandLineArguments();
		}
		/* LeftPanelItem_GotFocus() moves the left hand panel scroll target
		   to the point that the sender is visible (called when left panel child gets focus) */
		private void LeftPanelItem_GotFocus(object sender, EventArgs e)
		{
			Control sC = (Control)sender;
			if (sC == null) return;
			if (LeftScrollTarget == null) return;
			if (LeftMainContentPanel == null) return;
			if (LeftScrollTarget == null) return;

			// The child's position is converted to panel coordinates by adding the target's
			// negative offset. For example, child Y 400 and target Y -300 give top 100.
			int top = sC.Location.Y + LeftScrollTarget.Location.Y;
			int bottom = top + sC.Height;

			if (top < 0)
			{
				// Shifting by -top puts the child flush with the panel top. For example, top -20
				// moves the target from -300 to -280.
				LeftScrollTarget.Location = new Point(0, LeftScrollTarget.Location.Y - top);
                SetScrollRange();
				return;
			}
			if (bottom > LeftMainContentPanel.Height)
			{
				// The target moves up by the overflow. For example, a 300-high panel with bottom
				// 350 moves the target up 50.
				LeftScrollTarget.Location = new Point(0, LeftScrollTarget.Location.Y - (bottom - LeftMainContentPanel.Height));
				SetScrollRange();
				return;
			}
        }

		/* RightPanelItem_GotFocus() works like LeftPanelItem_GotFocus()
		   only for the right panel */
		private void RightPanelItem_GotFocus(object sender, EventArgs e)
		{
			Control sC = (Control)sender;
			if (sC == null) return;
			if (RightScrollTarget == null ) return;
			if (RightMainContentPanel == null) return;

			// The same arithmetic as the left panel applies, using the right scroll target and
			// content panel.
			int top = sC.Location.Y + RightScrollTarget.Location.Y;
			int bottom = top + sC.Height;
			
			if (top < 0)
			{
				RightScrollTarget.Location = new Point(0, RightScrollTarget.Location.Y - top);
                SetScrollRange();
				return;
			}
			if (bottom > RightMainContentPanel.Height)
			{
				RightScrollTarget.Location = new Point(0, RightScrollTarget.Location.Y - (bottom - RightMainContentPanel.Height));
                SetScrollRange();
				return;
			}
        }



        /// <summary>
        /// Scroll Positioning of left hand panel
        /// </summary>
        private void LeftPanelScrollBar_ScrollClick(object sender, MouseEventArgs e)
        {
            // scroll clicked on the bar
            ScrollLeftContentPanel(e.Delta * 2500, true);
            // Normalising divides by 10 and scales by width, so a click moves delta × 250 ×
            // (width/800) pixels. That is 250 pixels per unit at 800 wide.
            Application.DoEvents();
        }

        private void LeftPanelScrollBar_Drag(object sender, MouseEventArgs e)
        {
            //scroll by dragging the bar
            ScrollLeftContentPanel(e.Delta, false/*the dragbar is supposed to be a drag and drop bar - don't normalise it*/);
            // Drag deltas bypass normalising and move the content by exactly that many pixels.
            Application.DoEvents();
        }

        private void LeftPanel_MouseWheel(object sender, MouseEventArgs e)
        {
            // Do scrolling
            ScrollLeftContentPanel(e.Delta, true);
            // A wheel delta of 120 moves 12 pixels at a client width of 800 and 24 at 1600.
            Application.DoEvents();
        }

        /// <summary>
        /// Scroll posititoning of right hand panel
        /// </summary>
        private void RightPanelScrollBar_ScrollClick(object sender, MouseEventArgs e)
        {
            //scroll clicked on the bar
            ScrollRightContentPanel(e.Delta * 2500, true);
            Application.DoEvents();
        }

        private void RightPanelScrollBar_Drag(object sender, MouseEventArgs e)
        {
            //scroll by dragging the bar
            ScrollRightContentPanel(e.Delta, false);
            Application.DoEvents();
        }

        private void RightPanel_MouseWheel(object sender, MouseEventArgs e)
        {
            // Do Scrolling
            ScrollRightContentPanel(e.Delta, true);
            Application.DoEvents();
        }

        /// <summary>
        /// Function that handles scrolling of the panel
        /// </summary>
        /// <param name="delta">the amount to scroll by, let normalise = false to bypass normalisation, with value in pixels</param>
        /// <param name="normalise">amount of scroll to scroll by</param>
        private void ScrollLeftContentPanel(int delta, bool normalise)
        {
            if (normalise)
            {
                // The scale factor is the client width over 800, so wider windows scroll further
                // per input.
                float scalingFactor = (float)ClientSize.Width / 800f;
                delta = (int)(delta * scalingFactor / 10);
            }

            // The offset is clamped to [panel height - target height, 0]. For example, a 400-high
            // panel with 1000 of content allows -600 to 0. Content shorter than the panel makes
            // the lower bound positive, such as 100 for 300 of content.
            int newScroll = LeftScrollTarget.Location.Y + delta;
            if (newScroll > 0) newScroll = 0;
            if (newScroll < LeftMainContentPanel.Height - LeftScrollTarget.Height)
                newScroll = LeftMainContentPanel.Height - LeftScrollTarget.Height;

            int bottom = -newScroll + LeftMainContentPanel.Height;
            int top = -newScroll;
            int barsize = LeftScrollTarget.Height;

            // Content shorter than the panel is pinned back to offset 0. For example, a clamped
            // offset of 100 gives top -100, and adding that restores 0.
            if (top < 0) newScroll += top;
            else if (bottom > barsize && top > 0) newScroll = newScroll - bottom + barsize;

            LeftScrollTarget.Location = new Point(0, newScroll);
            // SetScrollRange then corrects any leftover offset and redraws the scroll bar.
            SetScrollRange();
        }

        private void ScrollRightContentPanel(int delta, bool normalise)
        {
            if (normalise)
            {
                float scalingFactor = (float)ClientSize.Width / 800f;
                delta = (int)(delta * scalingFactor / 10);
            }

            // The same clamping as ScrollLeftContentPanel applies, for the right panel.
            int newScroll = RightScrollTarget.Location.Y + delta;
            if (newScroll > 0) newScroll = 0;
            if (newScroll < RightMainContentPanel.Height - RightScrollTarget.Height)
                newScroll = RightMainContentPanel.Height - RightScrollTarget.Height;

            int bottom = -newScroll + RightMainContentPanel.Height;
            int top = -newScroll;
            int barsize = RightScrollTarget.Height;

            if (top < 0) newScroll += top;
            else if (bottom > barsize && top > 0) newScroll = newScroll - bottom + barsize;

            RightScrollTarget.Location = new Point(0, newScroll);
            SetScrollRange();
        }

        /// <summary>
        /// Nothing happens while disableScrollLogic is set. Each panel's offset is corrected by a
        /// recursive call, and the returns after recursion keep the right panel from being
        /// processed twice.
        /// </summary>
        private void SetScrollRange()
        {
            if (disableScrollLogic) return;

            if (LeftScrollTarget != null)
            {
                int bottom = -LeftScrollTarget.Location.Y + LeftMainContentPanel.Height;
                int top = -LeftScrollTarget.Location.Y;
                int barsize = LeftScrollTarget.Height;

                // A positive target offset is moved back to 0, and the method starts over with the
                // corrected position.
                if (top < 0)
                {
                    LeftScrollTarget.Location = new Point(0, LeftScrollTarget.Location.Y + top);
                    SetScrollRange();
                    return;
                }
                else if (bottom > barsize && top > 0)
                {
                    // Scrolling past the end is undone by the overflow. For example, Y -700, panel
                    // 400 and target 1000 give bottom 1100, so Y becomes -600. The top > 0 check
                    // stops endless recursion when content is shorter than the panel and top is 0.
                    LeftScrollTarget.Location = new Point(0, LeftScrollTarget.Location.Y + bottom - barsize);
                    SetScrollRange();
                    return;
                }

                // Range is the content height, and Start and End are the visible span. For
                // example, Y -200, panel 400 and target 1000 give 1000, 200 and 600.
                LeftPanelScrollBar.Range = barsize;
                LeftPanelScrollBar.Start = top;
                LeftPanelScrollBar.End = bottom;
                LeftPanelScrollBar.Invalidate();
            }

            if (RightScrollTarget != null)
            {
                int bottomR = -RightScrollTarget.Location.Y + RightMainContentPanel.Height;
                int topR = -RightScrollTarget.Location.Y;
                int barsizeR = RightScrollTarget.Height;

                if (topR < 0)
                {
                    RightScrollTarget.Location = new Point(0, RightScrollTarget.Location.Y + topR);
                    SetScrollRange();
                    return;
                }
                else if (bottomR > barsizeR && topR > 0)
                {
                    RightScrollTarget.Location = new Point(0, RightScrollTarget.Location.Y + bottomR - barsizeR);
                    SetScrollRange();
                    return;
                }

                RightPanelScrollBar.Range = barsizeR;
                RightPanelScrollBar.Start = topR;
                RightPanelScrollBar.End = bottomR;
                RightPanelScrollBar.Invalidate();
            }
        }

        /// <summary>
        /// The idle handler resets disableScrollLogic. When WindowState differs from the stored
        /// state, it resizes, rescrolls and refreshes all items, and records the width so
        /// OnResizeEnd compares against it.
        /// </summary>
        private void Application_Idle(object sender, EventArgs e)
        {
            disableScrollLogic = false;
            if (state != WindowState)
            {
                state = WindowState;
                SizeContents();
                SetScrollRange();
                RefreshContents();
                previousWidth = this.Width;
            }
        }

        #endregion

        #region Top bar Handlers
        /// <summary>
        /// A user who is not logged in is sent to Login. Otherwise a Yes/No prompt with No as the
        /// default guards the log-off. Only Yes sets logOut before closing, which UserLoggedOut
        /// then reports.
        /// </summary>
        private void LogOffButton_Click_key(object sender, EventArgs e)
        {
            if (!ImgPersistance.UserLoggedIn)
            {
                Login();
                return;
            }
            if (MessageBox.Show(this, ResourceLanguage.Translate("Logoff Zalralix Frontend?"), ResourceLanguage.Translate("Confirm Logoff"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.No) return;
            logOut = true;
            Close();
        }

		private void LogOffButton_Click(object sender, EventArgs e)
		{
            // Both a passwordless session and no session lead to Login. Only a full login reaches
            // Close, and it does so without setting logOut.
            if (ImgPersistance.UserLoggedInWithoutPassword)
            {
                Login();
                return;
            }

			if (!ImgPersistance.UserLoggedIn)
			{
				Login();
				return;
			}
			Close();
        }

        /// <summary>
        /// A passwordless account that fails validation ends the method with no refresh. Every
        /// other path reloads the welcome text and the product list, whether or not the login
        /// succeeded.
        /// </summary>
        private void Login()
        {
            if (ImgPersistance.UserLoggedInWithoutPassword)
            {
                if (!ImgPersistance.Instance.ValidateAccount()) return;
            }
            else
            {
                ImgPersistance.Instance.UserLogin();
            }

			if (ImgPersistance.UserLoggedIn)
			{
				HideLogOffButton();
                ImgPersistance.Instance.WriteChangesToFile();
                // Inside this branch UserLoggedIn is true, so the sign-up panel is always hidden
                // here.
                pnlSignUp.Visible = !ImgPersistance.UserLoggedIn;
			}
            logic.SetWelcomeText();
			AddProducts(ImgPersistance.Instance.AllProducts);
        }

		/// <summary>
		/// logOffButtonHover, kept by the enter and leave handlers, decides whether release shows
		/// the hover look or the normal look.
		/// </summary>
		private void LogOffButton_MouseUp(object sender, MouseEventArgs e)
		{
			if (logOffButtonHover)
			{
				LogOffButton.TextColour = Color.Red;
                LogOffPopButton.BackgroundImage = Frontend2_res.log_out_button_hover;
			}
			else
			{
				LogOffButton.TextColour = Color.FromArgb(0, 84, 227);
                LogOffPopButton.BackgroundImage = Frontend2_res.log_out_button;
			}
		}

		private void LogOffButton_MouseDown(object sender, MouseEventArgs e)
		{
			LogOffButton.TextColour = Color.DarkRed;
            LogOffPopButton.BackgroundImage = Frontend2_res.log_out_button_press;
        }

		private void LogOffButton_MouseLeave(object sender, EventArgs e)
		{
			logOffButtonHover = false;
			LogOffButton.TextColour = Color.FromArgb(0, 84, 227);
            LogOffPopButton.BackgroundImage = Frontend2_res.log_out_button; 
		}

		private void LogOffButton_MouseEnter(object sender, EventArgs e)
		{
			logOffButtonHover = true;
			LogOffButton.TextColour = Color.Red;
            LogOffPopButton.BackgroundImage = Frontend2_res.log_out_button_hover;
		}
		#endregion

		#region Tab Handlers

        /// <summary>
        /// The edge images and flags match SelectedTab = 2, but the tab click skips DoEvents and
        /// adds a log entry.
        /// </summary>
        private void HelpTabButton_Click(object sender, EventArgs e)
        {
            ModulesButtonEdge.BackgroundImage = Frontend2_res.button_edge;
            SetupButtonEdge.BackgroundImage = Frontend2_res.button_edge_next;
            HelpButtonEdge.BackgroundImage = Frontend2_res.button_edge_forward;
            this.ModulesTabButton.IsForward = false;
            this.SetupTabButton.IsForward = false;
            this.HelpTabButton.IsForward = true;

            // Logs the button pressed
            ZalralixLog.getInstance().writeToLogFile("help", "tab", "", "");
        }
		
		/// <summary>
		/// Same pattern as SelectedTab = 1, plus a log entry.
		/// </summary>
		private void SetupTabButton_Click(object sender, EventArgs e)
		{
			ModulesButtonEdge.BackgroundImage = Frontend2_res.button_edge_next;
			SetupButtonEdge.BackgroundImage = Frontend2_res.button_edge_forward;
            HelpButtonEdge.BackgroundImage = Frontend2_res.button_edge;
            this.ModulesTabButton.IsForward = false;
            this.HelpTabButton.IsForward = false;
			this.SetupTabButton.IsForward = true;
			
			ZalralixLog.getInstance().writeToLogFile ("settings", "tab", "", "");
		}
		
		/// <summary>
		/// Same pattern as SelectedTab = 0, plus a log entry.
		/// </summary>
		private void ModulesTabButton_Click(object sender, EventArgs e)
		{
			ModulesButtonEdge.BackgroundImage = Frontend2_res.button_edge_forward;
			SetupButtonEdge.BackgroundImage = Frontend2_res.button_edge;
            HelpButtonEdge.BackgroundImage = Frontend2_res.button_edge;
            this.SetupTabButton.IsForward = false;
            this.HelpTabButton.IsForward = false;
			this.ModulesTabButton.IsForward = true;
			
			ZalralixLog.getInstance().writeToLogFile ("modules", "tab", "", "");
        }
		#endregion

		#region Helper Methods
		/// <summary>
		/// The title bar and StatusPanel share this handler. StatusPanel gets its gradient colours
		/// swapped and its one-pixel line on the top row instead of the bottom row.
		/// </summary>
		private void TitlePanel_Paint(object sender, PaintEventArgs e)
		{
			Color top = DesaturateColour(Color.FromArgb(236, 233, 216), 0.5f);
			Color bottom = DesaturateColour(Color.White, 0.5f);
			// The line colour lies halfway between the desaturated white and pure white.
			Color line = LerpColours(bottom, Color.White, 0.5f);
			
			if (sender == StatusPanel)
			{
				Color temp = top;
				top = bottom;
				bottom = temp;
			}
			
			// A vertical gradient starts with the first colour at the top edge. Only the area
			// inside both the clip and the client rectangle is filled.
			Brush b = new LinearGradientBrush((sender as Control).ClientRectangle, bottom, top, LinearGradientMode.Vertical);
			e.Graphics.FillRectangle(b, Rectangle.Intersect(e.ClipRectangle, (sender as Control).ClientRectangle));
			b.Dispose();
			
			b = new SolidBrush(line);
			Rectangle rectangle = (sender as Control).ClientRectangle;
			// For a height of 30, the line sits at Y 29.
			if (sender != StatusPanel) rectangle.Y += rectangle.Height - 1;
			rectangle.Height = 1;
			e.Graphics.FillRectangle(b, Rectangle.Intersect(e.ClipRectangle, rectangle));
			b.Dispose();
		}
		
		/// <summary>
		/// The method recurses through the control tree and records font sizes, locations and the
		/// full control list. It also replaces display text with its translation.
		/// </summary>
		private void CollectSizeData(Control c)
		{
            // Do label stuff
			if (c is Label || c is ListBox || c is ComboBox || c is CheckBox)
			{
				// AutoSize is turned off so the stored size stays in effect when the font changes.
				if (c is Label) (c as Label).AutoSize = false;
                if (c is CheckBox) (c as CheckBox).AutoSize = false;

                // The font details replace Tag before the location step reads it. Font-tracked
                // controls therefore never match the '!' exclusion check below.
                c.Tag = CollectFont(c.Font);
				fontControls.Add(c, c.Size);
			}

			// Do Parenting
            if (c != ModulesWebBrowser) // Web borwser control does not like being unparented and reparented.
            {
                // A control's location is recorded only if it is undocked, is not a Form or
                // ModulesLeftPanel, and has no string Tag starting with '!'.
                if (c.Dock == DockStyle.None && !(c is Form) && c != ModulesLeftPanel)
                {
                    if (!(c.Tag is string && ((string)c.Tag).Length > 0 && ((string)c.Tag)[0] == '!'))
                        controlLocations.Add(c, c.Location);
                }
                // Docked controls are still listed and their children still visited. Only the web
                // browser's subtree is skipped.
                allControls.Add(c);
                foreach (Control sc in c.Controls)
                {
                    CollectSizeData(sc);
                }
            }

			// Do translation stuff here
			if (c is TextElement)
			{
				// When the translation is null, the original text is kept and added to
				// mistranslations.
				String ts = ResourceLanguage.Translate((c as TextElement).TextValue);
				if (ts != null)
				{
					(c as TextElement).TextValue = ts;
				}
				else
				{
					mistranslations.Add((c as TextElement).TextValue);
				}
			}
			// A button with null ButtonText is neither translated nor recorded.
			if (c is SkinnedButton && (c as SkinnedButton).ButtonText != null)
			{
				String ts = ResourceLanguage.Translate((c as SkinnedButton).ButtonText);
				if (ts != null)
				{
					(c as SkinnedButton).ButtonText = ts;
				}
				else
				{
					mistranslations.Add((c as SkinnedButton).ButtonText);
				}
			}
			if (c is TabButton)
			{
				String ts = ResourceLanguage.Translate((c as TabButton).Title);
				if (ts != null)
				{
					(c as TabButton).Title = ts;
				}
				else
				{
					mistranslations.Add((c as TabButton).Title);
				}
			}
		}
		/// <summary>
		/// A FontDetails is created once per Font key and returned from the cache after that, so
		/// controls sharing a font share one entry.
		/// </summary>
		FontDetails CollectFont(Font f)
		{
			FontDetails fd;
			if (fonts.TryGetValue(f, out fd))
			{
				return fd;
			}
			else
			{
				fd = new FontDetails();
				fd.family = f.FontFamily;
				fd.style = f.Style;
				fd.size = f.Size;
				fd.currentFont = f;
				fonts.Add(f, fd);
				return fd;
			}
		}

		private void RefreshContents()
		{
			// DoEvents after each item keeps the window responsive through long lists.
			foreach (ModuleItemContainer mic in ModulesLeftPanel.Controls)
			{
				mic.RefreshContent();
				Application.DoEvents();
			}
		}

		/// <summary>
		/// A refresh is posted through BeginInvoke for each item whose product matches, so this can
		/// be called from any thread.
		/// </summary>
		public void RefreshProduct(Product p)
		{
			foreach (ModuleItemContainer mic in ModulesLeftPanel.Controls)
			{
				if (mic.Product == p)
				{
					// The copy gives each posted lambda its own item to refresh.
					ModuleItemContainer c = mic; // this for some reason breaks if mic is used
                    this.BeginInvoke(new EventHandler((sender, e) =>
                    {
                        c.RefreshContent();
                        Application.DoEvents();
                    })
                    );
				}
			}
		}

		/* Refresh all content cells when the form is unmaximised, if the scroll bar
		became visible/hidden in the meantime */
		protected override void OnResizeEnd(EventArgs e)
		{
			// resume scroll buttons logic after resizing
			disableScrollLogic = false;
			// Scroll logic is re-enabled and the offsets corrected before SizeContents runs.
			SetScrollRange();

			SizeContents();
			// A width change refreshes every item. Otherwise items refresh only if the module
			// scroller's visibility differs from what OnResizeBegin saved.
			if (previousWidth != this.Width)
			{
				RefreshContents();
				previousWidth = this.Width;
			}
			else if (ModuleItemContainer.scrollVisible != showingModulesScroller)
			{
				foreach (ModuleItemContainer c in ModulesLeftPanel.Controls)
				{
					c.RefreshContent();
					Application.DoEvents();
				}
				showingModulesScroller = ModuleItemContainer.scrollVisible;
			}

			HelpLeftPanel.Invalidate(true);
			base.OnResizeEnd(e);
		}

		protected override void OnResizeBegin(EventArgs e)
		{
			// This snapshot is compared in OnResizeEnd to spot a scroller that appeared or
			// vanished during the resize.
			showingModulesScroller = ModuleItemContainer.scrollVisible;
			base.OnResizeBegin(e);
		}
		#endregion
	}
}
