/*
 * Shows a product row as a picture rather than as live child controls. Rejig builds a ModuleItem2
 * at this control's size, renders it into a cached bitmap and adds a "new" badge for recent
 * products. UpdateHighlight then sets BackgroundImage to that bitmap or to a composed copy with
 * hover or selection shading. Nothing is drawn until RefreshContent or a product event calls
 * Rejig. Thumbnail and install-progress events reach handlers that queue a rebuild on the
 * control's thread with BeginInvoke; while a module downloads, one ModuleItem2 is kept and reused
 * so only its percentage text changes between rebuilds.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Zalralix.Languages;
using Zalralix.Data;
using System.Drawing.Drawing2D;

namespace Zalralix.FrontEnd
{
    internal partial class ModuleItemContainer : UserControl
    {
        /// <summary>
        /// Hover or focus state, kept apart from selected so either one shades the row.
        /// </summary>
        bool highlight = false;
        bool selected = false;
        /// <summary>
        /// Cached render of the row; BackgroundImage is either this bitmap or a composed copy of
        /// it, and outside Rejig only the copies are disposed.
        /// </summary>
        private Bitmap image;
        /// <summary>
        /// Held only in downloading mode; cleared whenever the row must be rebuilt from a fresh
        /// item.
        /// </summary>
        private ModuleItem2 item;
        private bool downloading;
        /// <summary>
        /// One flag for both product subscriptions: set when the progress handler is hooked,
        /// cleared by either handler when it unhooks.
        /// </summary>
        private bool eventHooked;
        private Product product;
        /// <summary>
        /// Static, so one value applies to every row; passed to ModuleItem2 to narrow the date text
        /// while a scroll bar shows.
        /// </summary>
        internal static bool scrollVisible;

        /// <summary>
        /// Raised with the product as sender, not this control.
        /// </summary>
        public event EventHandler KeyClick;

        /// <summary>
        /// True until the dimming overlay has been painted into the current image, so the overlay
        /// goes on once per rebuilt bitmap.
        /// </summary>
        bool imageRefreshed = true;

        public ModuleItemContainer(Product product)
        {
            this.product = product;
            // Hooked for every product; the handler removes itself on its first call.
            product.ImageDownloadedThumb += new EventHandler(product_ImageDownloaded);
            InitializeComponent();

            this.DoubleBuffered = true;

            this.BackColor = Color.FromArgb(68,68,68);

            // Only an owned module that is not yet installed starts in downloading mode with its
            // progress hooked.
            if (product.Owned)
            {
                if (!product.ModuleInstalled)
                {
                    eventHooked = true;
                    product.InstallModule.ProgressUpdated += new EventHandler(InstallModule_ProgressUpdated);
                    downloading = true;
                }
            }
        }

        void InstallModule_ProgressUpdated(object sender, EventArgs e)
        {
            // Work is queued only when the event is raised off the control's thread and the
            // control is not disposed.
            if (this.InvokeRequired && !this.IsDisposed)
            {
                this.BeginInvoke((EventHandler)delegate(object c, EventArgs h)
                {
                    // On completion or failure downloading mode ends, the reused item is dropped
                    // and the handler unhooks, so the next Rejig draws a fresh item showing the
                    // final state.
                    if (product.InstallModule.Completed || product.InstallModule.Failed)
                    {

                        downloading = false;
                        eventHooked = false;
                        item = null;
                        product.InstallModule.ProgressUpdated -= InstallModule_ProgressUpdated;
                    }
                    Rejig();
                    Invalidate();
                });
            }
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Space, "\n" or "\r" on the focused, highlighted row raises KeyClick.
            if (Focused & Highlight)
                if (e.KeyChar == ' ' || e.KeyChar == '\n' || e.KeyChar == '\r')
                    if (KeyClick != null)
                        KeyClick(product, EventArgs.Empty);
            
        
            base.OnKeyPress(e);
        }

        private void product_ImageDownloaded(object sender, EventArgs e)
        {
            // Unhooking comes before the thread check, so a thumbnail event is handled at most
            // once per container.
            product.ImageDownloadedThumb -= product_ImageDownloaded;
            eventHooked = false;
            if (this.InvokeRequired && !this.IsDisposed)
            {
                this.BeginInvoke((EventHandler)delegate(object c, EventArgs f)
                {
                    // Both caches are dropped so the rebuild draws a new item with the new
                    // thumbnail instead of reusing the old one.
                    item = null;
                    image = null;
                    Rejig();
                    Invalidate();
                });
            }
        }

        public void RefreshContent()
        {
            Rejig();
        }

        public Product Product
        {
            get { return product; }
        }

        public bool IsSelected
        {
            get { return selected; }
            set
            {
                // A rerender happens only when the value actually changes.
                if (selected != value)
                {
                    selected = value;
                    UpdateHighlight();
                }
            }
        }

        bool Highlight
        {
            get { return highlight; }
            set
            {
                if (highlight != value)
                {
                    highlight = value;
                    UpdateHighlight();
                }
            }
        }

        void UpdateHighlight()
        {
            // Rows for unowned products are disabled while the user is logged in without a
            // password, and a disabled row never shows shading.
            if (!product.Owned && ImgPersistance.UserLoggedInWithoutPassword)
                Enabled = false;
            else
                Enabled = true;

            if ((highlight || selected) && Enabled)
            {
                if (image != null)
                {
                    // Shading goes on a fresh copy so the cached image stays plain for when the
                    // highlight clears; with no image, nothing changes.
                    Bitmap highlighted = new Bitmap(image.Width, image.Height);
                    Graphics g = Graphics.FromImage(highlighted);
                    g.DrawImage(image, 0, 0);

                    Brush b = null;
                    if (highlight)
                    {
                        // Hover adds a faint vertical gradient from halfway down, tiled with
                        // flipping over the whole image; selection adds a faint light wash over
                        // the client area, and both can stack.
                        b = new LinearGradientBrush(new Rectangle(0, Height / 2, 1, (int)(Height * 0.75f)), Color.FromArgb(40, Color.FromArgb(177, 195, 215)), Color.Transparent, LinearGradientMode.Vertical);
                        ((LinearGradientBrush)b).WrapMode = WrapMode.TileFlipXY;
                        g.FillRectangle(b, new Rectangle(0, 0, image.Width, image.Height));
                        b.Dispose();
                    }
                    b = new SolidBrush(Color.FromArgb(20, Color.WhiteSmoke));
                    if(selected)
                        g.FillRectangle(b, this.ClientRectangle);
                    b.Dispose();
                    g.Dispose();
                    // The composed copy it replaces is freed, never the cached image itself.
                    if (BackgroundImage != null && BackgroundImage != image)
                        BackgroundImage.Dispose();
                    BackgroundImage = highlighted;
                } 
            }
            else
            {
                if (BackgroundImage != null && BackgroundImage != image)
                    BackgroundImage.Dispose();

                if (!product.Owned && ImgPersistance.UserLoggedInWithoutPassword)
                {
                    // The dim overlay is painted into the cached image itself, so imageRefreshed
                    // stops repeat calls from darkening it further.
                    if (image != null && imageRefreshed)
                    {
                        using (Graphics g = Graphics.FromImage(image))
                        {
                            using (Brush b = new SolidBrush(Color.FromArgb(160, BackColor)))
                            {
                                g.FillRectangle(b, new Rectangle(0, 0, image.Width, image.Height));
                            }
                        }
                        imageRefreshed = false;
                    }

                }

                BackgroundImage = image;
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            // Focus and mouse drive the one highlight flag, so either leaving event clears it even
            // while the other still applies.
            Highlight = true;
            base.OnGotFocus(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            Highlight = true;
            base.OnMouseEnter(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            Highlight = false;
            base.OnLostFocus(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            Highlight = false;
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// Mono's DrawToBitmap draws a control without the controls on it, which .NET's draws too:
        /// draws them, back to front, where they lie on the image.
        /// </summary>
        static void DrawControlsOn(Control parent, Bitmap image, Point offset)
        {
            // Index 0 is the top of the z-order, so walking down from the last index paints the
            // bottom controls first.
            for (int i = parent.Controls.Count - 1; i >= 0; i--)
            {
                Control c = parent.Controls[i];
                if (!c.Visible)
                    continue;
                Rectangle bounds = new Rectangle(offset.X + c.Left, offset.Y + c.Top, c.Width, c.Height);
                c.DrawToBitmap(image, bounds);
                // Recursing with this child's position as the offset places its own children
                // correctly on the image.
                DrawControlsOn(c, image, bounds.Location);
            }
        }

        void Rejig()
        {
            ModuleItem2 drawnItem = item;

            // In downloading mode the kept item is reused unless it is missing or its size differs
            // from this control's, and only its price text is refreshed.
            if (downloading)
            {
                if (drawnItem == null || drawnItem.Width != Width || drawnItem.Height != Height)
                {
                    drawnItem = new ModuleItem2(product, this.Width, this.Height,scrollVisible);
                }
                item = drawnItem;
                item.PriceText = string.Format("{0:P00}",(0.01f * product.InstallModule.DownloadPercent));
            }
            else
            {
                drawnItem = new ModuleItem2(product, this.Width, this.Height, scrollVisible);
            }
            // With no hook recorded, progress is rehooked for an owned, uninstalled module whose
            // install exists and has not failed.
            if (!eventHooked)
            {
                if (product.Owned)
                {
                    if (!product.ModuleInstalled)
                    {
                        if (product.InstallModule != null)
                        {
                            if(!product.InstallModule.Failed)
                            {
                                eventHooked = true;
                                // The thumbnail handler clears eventHooked too, so a hook made before is removed first.
                                product.InstallModule.ProgressUpdated -= InstallModule_ProgressUpdated;
                                product.InstallModule.ProgressUpdated += new EventHandler(InstallModule_ProgressUpdated);
                            }
                        }
                    }
                }
            }
            
            // BackgroundImage is unset before the old bitmap is disposed, so the control never
            // holds a disposed image.
            if (image != null)
            {
                if (BackgroundImage == image)
                    BackgroundImage = null;
                image.Dispose();
            }
            // Sized to the current Width and Height, which must both be positive for the Bitmap to
            // be created.
            image = new Bitmap(Width, Height);
            imageRefreshed = true;
            drawnItem.DrawToBitmap(image, this.ClientRectangle);
            // Only under the Mono runtime are child controls drawn separately, by DrawControlsOn.
            if (Type.GetType("Mono.Runtime") != null)
                DrawControlsOn(drawnItem, image, Point.Empty);
            // Products dated within the last 14 days get a badge, but only language "eng" has one,
            // so other languages show none. With height 48 it is drawn at x 29, y 32, 24 by 16.
            if (DateTime.Now - product.Date < new TimeSpan(14, 0, 0, 0,0))
            {
                Image badge = null;
                if(ResourceLanguage.CurrentLanguage == "eng")
                {
                    badge = global::Zalralix.FrontEnd.Frontend2_res.new_module;
                }

                if (badge != null)
                {
                    Graphics g = Graphics.FromImage(image);
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    g.SmoothingMode = SmoothingMode.HighQuality;
                    g.DrawImage(badge, image.Height - image.Height / 3 - image.Height / 10 + 1, image.Height - (image.Height - 2) / 3 - 1, (image.Height) / 2, (image.Height) / 3);
                    g.Dispose();
                }
            }

            // In downloading mode drawnItem is held as item for reuse, so it is disposed only
            // otherwise.
            if (!downloading)
            {
                drawnItem.Dispose();
            }
            // Applies shading or dimming to the new bitmap and sets it as the background.
            UpdateHighlight();
        }
    }
}
