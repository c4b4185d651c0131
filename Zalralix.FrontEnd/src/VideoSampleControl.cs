/*
 * Drives a WebBrowser that plays a product's video sample inside its parent. Showing makes it
 * visible and navigates to the server's video page for the product's UID; hiding moves it
 * off-screen and loads a blank page. A pending show finishes in the progress handler once loading
 * completes, by moving the browser to the origin. Resizing the parent hides the browser and
 * matches its size.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using Zalralix.Data;

namespace Zalralix.FrontEnd
{
    class VideoSampleControl
    {
        WebBrowser web;
        bool visChange = false;
        /// <summary>
        /// Starts true so the constructor's SetBrowserHidden passes its guard and actually hides.
        /// </summary>
        bool visible = true;

        public VideoSampleControl(WebBrowser web)
        {
            this.web = web;
            web.Dock = DockStyle.None;
            web.ProgressChanged += new WebBrowserProgressChangedEventHandler(web_ProgressChanged);
            // The browser must already have a parent when passed in.
            web.Parent.Resize += new EventHandler(Parent_Resize);
            SetBrowserHidden();
        }

        void Parent_Resize(object sender, EventArgs e)
        {
            SetBrowserHidden();
            web.Size = web.Parent.Size;
        }

        void web_ProgressChanged(object sender, WebBrowserProgressChangedEventArgs e)
        {
            // Loading is complete when current progress equals maximum; only then is a pending
            // show applied.
            if (e.MaximumProgress == e.CurrentProgress)
            {
                if (visible && visChange)
                {
                    if (visible)
                        web.Location = new Point(0, 0);
                    else
                        web.Visible = false;


                    visChange = false;
                }
            }
        }

        public void SetBrowserVisible(Product p)
        {
            web.Visible = true;
            visible = true;
            visChange = true;

            web.Navigate(ImgPersistance.Instance.Server + "product/video/Video.html?target=" + p.UID);

        }

        public void SetBrowserHidden()
        {
            if (visible)
            {
                web.Location = new Point(-1024, -1024);
                visible = false;
                visChange = true;
                web.Navigate("about:<html><body bgcolor=#444444></body></html>");
            }
        }

        public bool VideoAvailable(Product p)
        {
            // A password-less login never gets video; otherwise both a connection and a product
            // video are needed.
            if (ImgPersistance.UserLoggedInWithoutPassword) return false;
            return Connection.InternetConnectionAvaliable && p.VideoAvaliable;
        }

    }
}
