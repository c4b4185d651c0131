/*
 * Scales a layout designed for an 800-pixel-wide client area to the form's current width, and
 * handles clicks in the module browser. OnResize derives one scale factor, then ResizeControls
 * walks the control tree reading "w,h" design sizes from string Tags, shared fonts are rebuilt
 * from FontDetails, recorded locations are scaled, and SizeContents stacks module rows and decides
 * scroll bar visibility. Static helpers blend and desaturate colours, pad images with replicated
 * 4-pixel edges that DisplayEdgeFixedImage later crops off, and format colours as hex. Handlers
 * open external pages, re-sort or filter the product list, and write start and stop entries to the
 * shared log singleton.
 */
namespace Zalralix.FrontEnd
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;
    using Zalralix.Data;
    using Zalralix.Languages;
    using Zalralix.Systems.Config;
    using Zalralix.UI;
    using Zalralix.Unleashed.Core.Logic;
    using Zalralix.Platform;
    using Zalralix;

    internal partial class Frontend2 : Form
    {
        protected override void OnResize(EventArgs e)
        {

            // A minimized window keeps its previous layout; rescaling waits until it is restored.
            if (this.WindowState == FormWindowState.Minimized)
            {
                return;
            }


            // While this flag is set, SizeContents hides both scroll bars whatever the content
            // height; this method never clears it.
            disableScrollLogic = true;

            // Layout is suspended on every registered control so the many size changes below do
            // not each trigger a relayout; it is resumed after SetScrollRange.
            foreach (Control c in allControls)
                c.SuspendLayout();
            // Every design size and position is multiplied by this factor; for example, a client
            // width of 1200 gives 1.5, so a Tag of "200,40" becomes 300 by 60.
            float scaleFactor = (float)ClientSize.Width / 800f;
            // A zero-width client area would produce zero sizes and zero-point fonts, so scaling
            // stops here.
            if (scaleFactor == 0) return;
            ResizeControls(this, scaleFactor);
            // Fonts are detached before the shared fonts are rebuilt, so no control still holds
            // the previous Font while the new ones are assigned.
            foreach (Control c in fontControls.Keys)
                c.Font = null;
            // Each FontDetails is shared by all controls that use it, so one new font per entry is
            // enough; 10pt at scale 1.5 becomes 15pt.
            foreach (FontDetails fd in fonts.Values)
                fd.currentFont = new Font(fd.family, fd.size * scaleFactor, fd.style);
            foreach (KeyValuePair<Control, Size> p in fontControls)
            {
                // A font control's Tag must be a FontDetails or this cast throws; because that Tag
                // is not a string, ResizeControls skips these controls, and their size comes from
                // the stored design size on the next line.
                p.Key.Font = ((FontDetails)p.Key.Tag).currentFont;
                p.Key.Size = new Size((int)(p.Value.Width * scaleFactor), (int)(p.Value.Height * scaleFactor));
            }
            foreach (KeyValuePair<Control, Point> p in controlLocations)
            {
                // Stored locations are in design pixels; the result is truncated, so (101, 33) at
                // scale 1.5 becomes (151, 49).
                p.Key.Location = new Point((int)(p.Value.X * scaleFactor), (int)(p.Value.Y * scaleFactor));
            }

            // The three tab buttons sit side by side on the bottom edge of the title panel, each
            // offset by the scaled widths of the buttons to its left, so they stay flush whatever
            // the rounding.
            ModulesTabButton.Location = new Point(0, TitlePanel.Height - ModulesTabButton.Height);
            SetupTabButton.Location = new Point(ModulesTabButton.Width, TitlePanel.Height - SetupTabButton.Height);
            HelpTabButton.Location = new Point(ModulesTabButton.Width + SetupTabButton.Width, TitlePanel.Height - HelpTabButton.Height);




            // Row sizing and the scroll range depend on the final scaled panel sizes, so they run
            // only after all scaling above.
            SizeContents();
            SetScrollRange();
            if (HelpControlsEnabled)
            {
                SizeHelpLeftPanel();
                // The help panel keeps a fixed 485 design-pixel width, so it is 485 at scale 1 and
                // 727 at scale 1.5.
                HelpLeftPanel.Width = (int)(485f * scaleFactor);
            }


            foreach (Control c in allControls)
                c.ResumeLayout();

            // The base call raises the Resize event only after layout is final, so subscribers see
            // scaled sizes.
            base.OnResize(e);
        }

        /// <summary>
        /// A row spans the client width less 300 and 2 scaled design pixels, truncated separately,
        /// and is one tenth as tall as it is wide; a width of 800 gives 498 by 49, and a width of
        /// 1000 gives 1000 - 375 - 2 = 623 by 62.
        /// </summary>
        private Size GetModuleItemSize()
        {
            float scaleFactor = ClientSize.Width / 800f;
            int panelWidth = ClientSize.Width - (int)(300 * scaleFactor) - (int)(2 * scaleFactor);
            int itemWidth = panelWidth;
            int itemHeight = panelWidth / 10;
            return new Size(itemWidth, itemHeight);
        }

        /// <summary>
        /// On the left, module content height is the row count times the row height, while any
        /// other target reports its own height; the right side only toggles its scroll bar.
        /// </summary>
        private void SizeContents()
        {
            if (LeftScrollTarget != null)
            {
                int subIndex = 0;

                Size itemSize = GetModuleItemSize();
                // A zero row size returns before any scroll bar is touched, so their visibility
                // stays as it was.
                if (itemSize.Height == 0 || itemSize.Width == 0)
                    return;

                int contentHeight;
                if (LeftScrollTarget == ModulesLeftPanel)
                    contentHeight = ModulesLeftPanel.Controls.Count * itemSize.Height;
                else
                    contentHeight = LeftScrollTarget.Height;

                // For example, 12 rows of 49 pixels give 588, which exceeds a 500-pixel viewport
                // and shows the scroll bar, unless scroll logic is disabled.
                if (contentHeight > LeftMainContentPanel.Height && !disableScrollLogic)//Scroll for module panel
                {
                    LeftPanelScrollBar.Visible = true;
                    // scrollVisible is set through the type name, so it is one static value shared
                    // by every row.
                    ModuleItemContainer.scrollVisible = true;
                }
                else
                {
                    LeftPanelScrollBar.Visible = false;
                    ModuleItemContainer.scrollVisible = false;
                }

                if (LeftScrollTarget == ModulesLeftPanel)
                {
                    ModulesLeftPanel.Size = new Size(itemSize.Width, contentHeight);

                    // Every control in ModulesLeftPanel must be a ModuleItemContainer or the cast
                    // throws; rows are stacked at 0, 49, 98 and so on for a 49-pixel row height.
                    foreach (ModuleItemContainer c in ModulesLeftPanel.Controls)
                    {
                        c.Size = itemSize;
                        c.Location = new Point(0, itemSize.Height * subIndex++);
                    }
                }
            }

            if (RightScrollTarget != null)
            {
                int contentHeight = RightScrollTarget.Height;
                if (contentHeight > RightMainContentPanel.Height && !disableScrollLogic)
                {
                    RightPanelScrollBar.Visible = true;
                }
                else
                {
                    RightPanelScrollBar.Visible = false;
                }
            }
        }

        /// <summary>
        /// A string Tag holds a design size as "w,h", with an optional leading '!' that is stripped
        /// and otherwise ignored here; Tags that do not parse leave the control unchanged, and
        /// children are always visited.
        /// </summary>
        private void ResizeControls(Control control, float scale)
        {
            if (control.Tag is string)
            {
                string s = control.Tag as string;
                if (s.Length > 0 && s[0] == '!')
                    s = s.Substring(1);
                string[] bits = s.Split(',');
                int x, y;
                if (bits.Length == 2 && int.TryParse(bits[0], out x) && int.TryParse(bits[1], out y))
                {
                    // A TransPanel always takes both dimensions; other controls take only what
                    // their dock style leaves free, and Fill controls get nothing because docking
                    // sizes them.
                    if (control is TransPanel)
                        control.Size = new Size((int)(x * scale), (int)(y * scale));
                    else
                    {
                        switch (control.Dock)
                        {
                            case DockStyle.Fill:
                                break;
                            case DockStyle.Left:
                            case DockStyle.Right:
                                control.Width = (int)(x * scale);
                                break;
                            case DockStyle.Top:
                            case DockStyle.Bottom:
                                control.Height = (int)(y * scale);
                                break;
                            default:
                                control.Size = new System.Drawing.Size((int)(x * scale), (int)(y * scale));
                                break;
                        }
                    }
                }
            }

            foreach (Control c in control.Controls)
                ResizeControls(c, scale);
        }

        /// <summary>
        /// A lerp of 0 returns c1 and 1 returns c2; the result is opaque, and channels are
        /// truncated, so halfway between black and white gives 127.
        /// </summary>
        internal static Color LerpColours(Color c1, Color c2, float lerp)
        {
            float r = c1.R;
            float g = c1.G;
            float b = c1.B;

            float r2 = c2.R;
            float g2 = c2.G;
            float b2 = c2.B;

            r = r2 * lerp + r * (1f - lerp);
            g = g2 * lerp + g * (1f - lerp);
            b = b2 * lerp + b * (1f - lerp);

            // Clamping keeps lerp values outside 0 to 1 from producing channels beyond 0 to 255,
            // which FromArgb would reject.
            r = Math.Max(Math.Min(r, 255f), 0f);
            g = Math.Max(Math.Min(g, 255f), 0f);
            b = Math.Max(Math.Min(b, 255f), 0f);
            return Color.FromArgb((int)r, (int)g, (int)b);
        }

        /// <summary>
        /// Each channel moves toward a grey level that counts green twice, (r + 2g + b) / 4; (200,
        /// 100, 0) at saturation 0.5 has a grey level of 100 and becomes (150, 100, 50).
        /// </summary>
        internal static Color DesaturateColour(Color c, float saturation)
        {
            float r = c.R;
            float g = c.G;
            float b = c.B;

            float median = (r + g * 2 + b) / 4;

            r = r * saturation + median * (1 - saturation);
            g = g * saturation + median * (1 - saturation);
            b = b * saturation + median * (1 - saturation);

            r = Math.Max(Math.Min(r, 255f), 0f);
            g = Math.Max(Math.Min(g, 255f), 0f);
            b = Math.Max(Math.Min(b, 255f), 0f);
            return Color.FromArgb((int)r, (int)g, (int)b);
        }

        /// <summary>
        /// The source rectangle crops the 4-pixel border that FixImageEdges adds, so resampling at
        /// the edges reads replicated pixels instead of the bitmap's blank outside; fonts use
        /// bicubic filtering and other images use bilinear filtering.
        /// </summary>
        internal static void DisplayEdgeFixedImage(Image i, Graphics g, int x, int y, int w, int h, bool isFont)
        {
            if (isFont)
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            else
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
            if (i != null)
                g.DrawImage(i, new Rectangle(x, y, w, h), new Rectangle(4, 4, i.Width - 8, i.Height - 8), GraphicsUnit.Pixel);
        }

        /// <summary>
        /// Starting from null means the ref overload has nothing to dispose.
        /// </summary>
        internal static Image FixImageEdges(Image baseImage)
        {
            Image i = null;
            FixImageEdges(baseImage, ref i);
            return i;
        }

        /// <summary>
        /// Any previous display image is disposed before it is replaced, so callers must not keep
        /// using the old reference.
        /// </summary>
        internal static void FixImageEdges(Image baseImage, ref Image displayImage)
        {
            if (displayImage != null)
                displayImage.Dispose();
            // The padded copy is 8 pixels larger in each dimension, so a 32 by 32 base becomes 40
            // by 40, with the original drawn at (4, 4).
            displayImage = new Bitmap(baseImage.Width + 8, baseImage.Height + 8);
            Graphics g = Graphics.FromImage(displayImage);
            // Nearest-neighbour filtering makes each stretched 1-pixel strip below copy exact edge
            // pixels into the border.
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;

            //Centre
            g.DrawImage(baseImage, new Rectangle(4, 4, baseImage.Width, baseImage.Height), new Rectangle(0, 0, baseImage.Width, baseImage.Height), GraphicsUnit.Pixel);
            //Top
            g.DrawImage(baseImage, new Rectangle(0, 0, baseImage.Width + 8, 4), new Rectangle(-4, 0, baseImage.Width + 8, 1), GraphicsUnit.Pixel);
            //Bottom
            g.DrawImage(baseImage, new Rectangle(0, baseImage.Height + 4, baseImage.Width + 8, 8), new Rectangle(-4, baseImage.Height - 1, baseImage.Width + 8, 1), GraphicsUnit.Pixel);
            //Left
            g.DrawImage(baseImage, new Rectangle(0, 0, 4, baseImage.Height + 8), new Rectangle(0, -4, 1, baseImage.Height + 8), GraphicsUnit.Pixel);
            //Right
            g.DrawImage(baseImage, new Rectangle(baseImage.Width + 4, 0, 8, baseImage.Height + 8), new Rectangle(baseImage.Width - 1, -4, 1, baseImage.Height + 8), GraphicsUnit.Pixel);
            //Top Left
            g.DrawImage(baseImage, new Rectangle(0, 0, 4, 4), new Rectangle(0, 0, 1, 1), GraphicsUnit.Pixel);
            //Top Right
            g.DrawImage(baseImage, new Rectangle(baseImage.Width + 4, 0, 4, 4), new Rectangle(baseImage.Width - 1, 0, 1, 1), GraphicsUnit.Pixel);
            //Bot Left
            g.DrawImage(baseImage, new Rectangle(0, baseImage.Height + 4, 4, 4), new Rectangle(0, baseImage.Height - 1, 1, 1), GraphicsUnit.Pixel);
            //Bot Right
            g.DrawImage(baseImage, new Rectangle(baseImage.Width + 4, baseImage.Height + 4, 4, 4), new Rectangle(baseImage.Width - 1, baseImage.Height - 1, 1, 1), GraphicsUnit.Pixel);

            // The Graphics is disposed here, but the bitmap is not, because it belongs to the
            // caller through displayImage.
            g.Dispose();
        }

        /// <summary>
        /// The result is six uppercase hex digits, RRGGBB, with no prefix and no alpha; (255, 128,
        /// 0) gives "FF8000".
        /// </summary>
        public static string ColourToHex(Color c)
        {
            return IntToHex(c.R) + IntToHex(c.G) + IntToHex(c.B);
        }

        /// <summary>
        /// This gives two digits only for values 0 to 255; digits below 10 are offset from '0' and
        /// the rest from 'A', so 171 splits into 10 and 11 and gives "AB".
        /// </summary>
        private static string IntToHex(int i)
        {
            int j = i / 16;
            int k = i - j * 16;
            char left = (char)(j < 10 ? (char)48 + j : (char)65 + j - (char)10);
            char right = (char)(k < 10 ? (char)48 + k : (char)65 + k - (char)10);
            return left.ToString() + right.ToString();
        }

        /// <summary>
        /// Process.Start hands the address to the system's default handler; a Win32Exception means
        /// none could be started and is shown as a translated error, while other exceptions
        /// propagate.
        /// </summary>
        private void websiteLogo_Click(object sender, EventArgs e)
        {
            string dest = logic.GetSupportPage();
            try
            {
                Process.Start(dest);
            }
            catch (System.ComponentModel.Win32Exception)
            {
                System.Windows.Forms.MessageBox.Show(ResourceLanguage.Translate("Failed to initalise WebBrowser"), ResourceLanguage.Translate("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void ModuleInfoCopyright_Click(object sender, EventArgs e)
        {
            // Only a non-empty string in Tag2 is treated as a link; anything else makes the click
            // do nothing.
            if (ModuleInfoCopyright.Tag2 is string && (((string)ModuleInfoCopyright.Tag2).Length > 0))
                try
                {
                    Process.Start((string)ModuleInfoCopyright.Tag2);
                }
                catch (System.ComponentModel.Win32Exception)
                {
                    System.Windows.Forms.MessageBox.Show(ResourceLanguage.Translate("Failed to initalise WebBrowser"), ResourceLanguage.Translate("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
        }

        /// <summary>
        /// This raises the same productDoubleClicked handler as the install button, with the
        /// displayed product as sender.
        /// </summary>
        private void ModuleRunButton_Click(object sender, EventArgs e)
        {
            // Does nothing until a product is shown and productDoubleClicked is assigned.
            if (productDoubleClicked != null && displayProduct != null)
                productDoubleClicked(displayProduct, EventArgs.Empty);
        }

        private void ModuleInstallButton_Click(object sender, EventArgs e)
        {
            // Any failure from productDoubleClicked is shown to the user, not thrown.
            try { if (productDoubleClicked != null && displayProduct != null)productDoubleClicked(displayProduct, EventArgs.Empty); }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }

        private void ModuleWebsiteButton_Click(object sender, EventArgs e)
        {
            // A product with no author URL makes the click do nothing.
            if (displayProduct != null)
            {
                string website = displayProduct.GetAuthorUrl();
                if (website != null)
                {
                    try
                    {
                        Process.Start(website);
                    }
                    catch (System.ComponentModel.Win32Exception)
                    {
                        System.Windows.Forms.MessageBox.Show(ResourceLanguage.Translate("Failed to initalise WebBrowser"), ResourceLanguage.Translate("Error"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Rows are matched by UID, so p must not be null; every matching row is focused and shown,
        /// and each call is marshalled to the UI thread, so this can be called from another thread.
        /// </summary>
        public void FocusProduct(Product p)
        {
            if (this.ModulesLeftPanel != null)
            {
                System.Collections.IEnumerator rowEnumerator = this.ModulesLeftPanel.Controls.GetEnumerator();
                try
                {
                    EventHandler eh = null;
                    ModuleItemContainer mic;
                    while (rowEnumerator.MoveNext())
                    {
                        mic = (ModuleItemContainer)rowEnumerator.Current;
                        if (mic != null && mic.Product.UID == p.UID)
                        {
                            if ((!this.IsDisposed || !this.Disposing) && this.Visible)
                            {
                                // The delegate is built once and captures mic, which is declared
                                // outside the loop; it still sees the matching row, because Invoke
                                // runs it synchronously before the loop advances.
                                if (eh == null) eh = (c, e) =>
                                {
                                    LeftPanelItem_GotFocus(mic, EventArgs.Empty);
                                    this.SetModulesDetailProduct(mic.Product);
                                };
                                this.Invoke(eh);
                            }
                        }
                    }
                }
                finally
                {
                    // This disposes the enumerator as foreach would, in case the collection's
                    // enumerator holds resources.
                    IDisposable disposable = rowEnumerator as IDisposable;
                    if (disposable != null)
                        disposable.Dispose();
                }
            }
        }

        /// <summary>
        /// The event args are cast to MouseEventArgs, so this handler expects a mouse-raised click;
        /// a left click flips the description ordering and re-sorts, and any other button opens the
        /// filter popup.
        /// </summary>
        private void descriptionSort_Click(object sender, EventArgs e)
        {
            if (((MouseEventArgs)e).Button == MouseButtons.Left)
            {
                productSorter.ToggleDescription();
                this.ResortProducts();
            }
            else
            {
                ShowFilterDialog(((MouseEventArgs)e));
            }
        }

        /// <summary>
        /// This follows the same left-click and other-button split as descriptionSort_Click, for
        /// price.
        /// </summary>
        private void priceSort_Click(object sender, EventArgs e)
        {
            if (((MouseEventArgs)e).Button == MouseButtons.Left)
            {
                productSorter.TogglePrice();
                this.ResortProducts();
            }
            else
            {
                ShowFilterDialog(((MouseEventArgs)e));
            }
        }

        private void categorySort_Click(object sender, EventArgs e)
        {
            if (((MouseEventArgs)e).Button == MouseButtons.Left)
            {
                productSorter.ToggleCategory();
                this.ResortProducts();
            }
            else
            {
                ShowFilterDialog(((MouseEventArgs)e));
            }

        }

        private void dateSort_Click(object sender, EventArgs e)
        {
            if (((MouseEventArgs)e).Button == MouseButtons.Left)
            {
                productSorter.ToggleDate();

                this.ResortProducts();
            }
            else
            {
                ShowFilterDialog(((MouseEventArgs)e));
            }
        }

        /// <summary>
        /// The filter panel is scaled with the form's width / 800 factor and hosted in a borderless
        /// owned form at the cursor, which closes itself as soon as it loses activation.
        /// </summary>
        private void ShowFilterDialog(MouseEventArgs e)
        {
            ModuleListFilterPanel filter = new ModuleListFilterPanel();
            filter.Initialise();
            filter.AlignForPopup(this, ClientSize.Width / 800f);
            Form popup = new Form();
            popup.FormBorderStyle = FormBorderStyle.None;
            popup.ShowInTaskbar = false;
            popup.StartPosition = FormStartPosition.Manual;
            popup.Location = Control.MousePosition;
            popup.ClientSize = filter.Size;
            filter.Location = new Point(0, 0);
            popup.Controls.Add(filter);
            popup.Deactivate += delegate { popup.Close(); };
            popup.Show(this);
        }

        /// <summary>
        /// Network-deployed builds append the installed version to the title; if reading it fails,
        /// the message is shown and the title is left as it was.
        /// </summary>
        private void Frontend2_Load(object sender, EventArgs e)
        {
            if (ZalralixPlatformManager.Installer.IsNetworkDeployed)
            {
                try
                {
                    this.Text = Zalralix.Resources.ResourceManager.GetPlayerTitle() + " - (" + ZalralixPlatformManager.Installer.CurrentVersion + ")";
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
            }
            else
            {
                this.Text = Zalralix.Resources.ResourceManager.GetPlayerTitle();

            }
        }

        /// <summary>
        /// This configures the shared log singleton with the "Player" source and then writes the
        /// start entry, so the configuration is in place before the first write.
        /// </summary>
        private void setUpZalralixLogger()
        {
            string dataSource = "Player";
            string username = string.Empty;
            string password = string.Empty;
            
            ZalralixLogConfig oconfig = new ZalralixLogConfig(dataSource, username, password);
            ZalralixLog.getInstance().Config = oconfig;
            ZalralixLog.getInstance().writeToLogFile("start", "app", "", "");
        }

        /// <summary>
        /// The Tags are rewritten along with the widths so that the next OnResize scales from the
        /// new design sizes instead of restoring the old ones.
        /// </summary>
        public void HideLogOffButton()
        {
            LogOffButton.Visible = false;
            LogOffPopButton.Visible = false;
            LogOffLeftEdgePanel.Width = 300;
            LogOffLeftEdgePanel.Tag = "300,25";

            UserWelcomeText.Width = 275;
            UserWelcomeText.Tag = "275,14";
            UserWelcomeText.Redraw();
        }

        /// <summary>
        /// The stop entry must be written before the shared logger is disposed.
        /// </summary>
        private void Frontend2_FormClosing(object sender, FormClosingEventArgs e)
        {
            ZalralixLog.getInstance().writeToLogFile("stop", "app", "", "");
            ZalralixLog.getInstance().Dispose();
        }

        private void ModuleVideoDemoButton_Click(object sender, EventArgs e)
        {
            if (displayProduct != null)
            {
                videoControl.SetBrowserVisible(displayProduct);
            }
        }

        /// <summary>
        /// A user logged in without a password must confirm and then pass ValidateAccount;
        /// cancelling or failing validation stops before any page opens.
        /// </summary>
        private void moduleLessonsButton_Click(object sender, EventArgs e)
        {
            if (ImgPersistance.UserLoggedInWithoutPassword)
            {
                DialogResult result = System.Windows.Forms.MessageBox.Show(ResourceLanguage.Translate("The Teacher Guide includes worksheet answers, so is only available to the teacher.") + Environment.NewLine +
                ResourceLanguage.Translate("This will require the Administrator Password.") + Environment.NewLine + Environment.NewLine +
                ResourceLanguage.Translate("Press OK to continue."), ResourceLanguage.Translate("Administator Password Required"), MessageBoxButtons.OKCancel);

                if (result != DialogResult.OK) return;
                if (!ImgPersistance.Instance.ValidateAccount()) return;
            }
            if (displayProduct != null)
            {
                // The address is the server root plus a fixed path, with the product UID as the
                // target parameter.
                Process.Start(ImgPersistance.Instance.Server + "product/lesson/Lesson.php5?target=" + displayProduct.UID);
            }
        }

        private void btnSocialModules_Click(object sender, EventArgs e)
        {
            Process.Start("https://twitter.com/ExampleSocial");
        }

        private void Frontend2_Resize(object sender, EventArgs e)
        {
            SetSocialModulesButton();
        }

        /// <summary>
        /// The button fills the modules tab to the right of its own x position; its font size grows
        /// linearly with width, so a width of 100 gives 0.06 * 100 - 0.8 = 5.2pt.
        /// </summary>
        private void SetSocialModulesButton()
        {
            btnSocialModules.FlatStyle = FlatStyle.Flat;
            btnSocialModules.FlatAppearance.BorderSize = 0;
            btnSocialModules.Width = this.ModulesTabButton.Width - btnSocialModules.Location.X;
            btnSocialModules.Height = this.ModulesTabButton.Height - 15;

            float size = 0.06f * btnSocialModules.Width - 0.8f;
            btnSocialModules.ImageAlign = ContentAlignment.MiddleCenter;
            btnSocialModules.Font = new Font(btnSocialModules.Font.FontFamily, size);
            // A new bitmap, scaled to the tab size less fixed margins, is created on every call.
            btnSocialModules.Image = new Bitmap(Frontend2_res.Zalralix_Play_Button, this.ModulesTabButton.Width - 4, this.ModulesTabButton.Height - 10);
        }

        private void btnLogin_Click(object sender, EventArgs e)
        {
            // After the log-off handler runs, the sign-up panel is shown only if no login of
            // either kind remains.
            LogOffButton_Click(sender, e);
            pnlSignUp.Visible = !ImgPersistance.UserLoggedInWithoutPassword && !ImgPersistance.UserLoggedIn;
            // The product list is re-sorted after the login state changes; because this is a
            // toggle, each call flips the price ordering.
            productSorter.TogglePrice();
            this.ResortProducts();
        }

        private void btnSignUp_Click(object sender, EventArgs e)
        {

            // Log-off controls, the welcome text and the product list change only if SignUp left a
            // user logged in.
            ImgPersistance.Instance.SignUp();
            if (ImgPersistance.UserLoggedIn)
            {
                this.HideLogOffButton();
                this.logic.SetWelcomeText();
                AddProducts(ImgPersistance.Instance.AllProducts);
            }
            pnlSignUp.Visible = !ImgPersistance.UserLoggedIn;
            productSorter.TogglePrice();
            this.ResortProducts();


        }

        private void pnlSignUp_Resize(object sender, EventArgs e)
        {
            // The background is rebuilt at the panel's current size on every resize, so the image
            // is never stretched by the panel.
            pnlSignUp.BackgroundImage = new Bitmap(Frontend2_res.SignUpForFreeModules, pnlSignUp.Width, pnlSignUp.Height);
        }

        private void btnWorkSheet_Click(object sender, EventArgs e)
        {
            if (displayProduct != null)
            {
                // As with lessons, the address is the server root plus a fixed path and the
                // displayed product's UID; nothing opens when no product is shown.
                Process.Start(ImgPersistance.Instance.Server + "product/worksheet/worksheet.php5?target=" + displayProduct.UID);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // components is the designer-created container; disposing it releases the components
            // it holds before the base form is disposed.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
