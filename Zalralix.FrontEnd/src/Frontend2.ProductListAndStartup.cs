/*
 * Keeps the module list in step with a product array. AddProducts and SetProducts store the array
 * and call ResortProducts, which filters and orders it with productSorter. ResortProducts reuses
 * one row per shown product, disposes the other rows and makes rows for new products. It then sets
 * the order of ModulesLeftPanel's children, which SizeContents follows when it stacks the rows.
 * The rest runs help text, the first-run dialog, trial links given on the command line, and the
 * order of steps on closing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Zalralix.Data;
using Zalralix.Languages;

namespace Zalralix.FrontEnd
{
    partial class Frontend2
    {
        /// <summary>
        /// Shows these products, keeping the rows of those already listed.
        /// </summary>
        public void AddProducts(Product[] products)
        {
            // A null array becomes an empty one, so ResortProducts can loop over products without
            // a null check.
            this.products = products ?? new Product[0];
            ResortProducts();
        }

        /// <summary>
        /// Shows these products in fresh rows, as after a visit to the store.
        /// </summary>
        public void SetProducts(Product[] products)
        {
            // The loop works on a copy because disposing a WinForms control removes it from its
            // parent's Controls collection.
            foreach (Control row in new List<Control>(ModulesLeftPanel.Controls.Cast<Control>()))
                row.Dispose();
            AddProducts(products);
        }

        /// <summary>
        /// Filters and sorts the products by productSorter and lays the list out in that order.
        /// </summary>
        public void ResortProducts()
        {
            List<Product> shown = new List<Product>();
            foreach (Product p in products)
                if (productSorter.FilterItem(p))
                    shown.Add(p);
            // productSorter is the comparer, so its toggled sort keys set the order.
            shown.Sort(productSorter);

            Dictionary<Product, ModuleItemContainer> rows = new Dictionary<Product, ModuleItemContainer>();
            // The loop also works on a copy here because rows are disposed inside it. Only the
            // first row found for each shown product is kept. Rows for products that are filtered
            // out, and any further row for the same product, are disposed.
            foreach (ModuleItemContainer row in new List<Control>(ModulesLeftPanel.Controls.Cast<Control>()))
            {
                if (shown.Contains(row.Product) && !rows.ContainsKey(row.Product))
                    rows.Add(row.Product, row);
                else
                    row.Dispose();
            }

            ModulesLeftPanel.SuspendLayout();
            for (int i = 0; i < shown.Count; i++)
            {
                ModuleItemContainer row;
                // A new row, with its event handlers, is made only when no existing row could be
                // reused.
                if (!rows.TryGetValue(shown[i], out row))
                {
                    row = new ModuleItemContainer(shown[i]);
                    row.Click += delegate(object s, EventArgs e) { if (ProductClicked != null) ProductClicked(((ModuleItemContainer)s).Product, e); };
                    row.DoubleClick += delegate(object s, EventArgs e) { if (productDoubleClicked != null) productDoubleClicked(((ModuleItemContainer)s).Product, e); };
                    row.KeyClick += delegate(object s, EventArgs e) { if (productDoubleClicked != null) productDoubleClicked(s, e); };
                    row.GotFocus += LeftPanelItem_GotFocus;
                    row.MouseWheel += LeftPanel_MouseWheel;
                    ModulesLeftPanel.Controls.Add(row);
                }
                // The child index sets the stacking order, so the row at index i ends up at i
                // times the item height. With an item height of 74, index 2 sits at y 148.
                ModulesLeftPanel.Controls.SetChildIndex(row, i);
                // Only the row of displayProduct is marked selected; every other row is cleared.
                row.IsSelected = shown[i] == displayProduct;
            }
            ModulesLeftPanel.ResumeLayout();
            // Layout resumes first, and SizeContents then sizes and places the rows and sets the
            // scroll bars from the new row count.
            SizeContents();
            SetScrollRange();
            foreach (ModuleItemContainer row in ModulesLeftPanel.Controls)
                row.RefreshContent();
        }

        /// <summary>
        /// The help page fills the height of the main panel; OnResize sets its width.
        /// </summary>
        private void SizeHelpLeftPanel()
        {
            HelpLeftPanel.Location = new System.Drawing.Point(0, 0);
            HelpLeftPanel.Height = MainPanel.ClientSize.Height;
            HelpLeftPanel.Width = (int)(485f * ClientSize.Width / 800f);
        }

        /// <summary>
        /// Shows the pages of the help file that Resources gives, each translated.
        /// </summary>
        private void ShowHelpFile()
        {
            // The text is built only once. Later calls return here while helpText is not empty.
            if (helpText.Text.Length > 0)
                return;
            XmlDocument doc = new XmlDocument();
            // With a null resolver, no external entities or DTDs are fetched while the resource
            // loads.
            doc.XmlResolver = null;
            doc.Load(new MemoryStream(Zalralix.Resources.ResourceManager.GetHelpFile()));
            // The root's name attribute is the title, and each page's text follows it after a
            // blank line.
            string text = ResourceLanguage.Translate(doc.DocumentElement.GetAttribute("name"));
            foreach (XmlElement page in doc.DocumentElement.GetElementsByTagName("page"))
                text += Environment.NewLine + Environment.NewLine + ResourceLanguage.Translate(page.GetAttribute("text"));
            helpText.Text = text;
        }

        /// <summary>
        /// On the first run the paddle panel comes up over the main window.
        /// </summary>
        private void CheckIfFirstRun()
        {
            if (!Properties.Settings.Default.FirstRun)
                return;
            // The flag is cleared and saved before the dialog is built, so it shows at most once
            // even if showing it fails.
            Properties.Settings.Default.FirstRun = false;
            Properties.Settings.Default.Save();

            Form form = new Form();
            SetupMenuPaddle paddles = new SetupMenuPaddle(form, this, true);
            form.Text = Text;
            form.Icon = Icon;
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.MaximizeBox = false;
            form.MinimizeBox = false;
            form.StartPosition = FormStartPosition.CenterParent;
            form.ClientSize = paddles.Size;
            form.Controls.Add(paddles);
            form.Show(this);
        }

        public void ShowPaddlePanel()
        {
            SelectedTab = 1;
            setupMenu.LoadPaddlePanel();
        }

        private void ProcessCommandLineArguments()
        {
            ProcessCommandLineArguments(Environment.GetCommandLineArgs());
        }

        /// <summary>
        /// A zalralix:// argument opens the trial dialog, which loads the trial its GUID= names.
        /// </summary>
        internal TrialProgressBarForm ProcessCommandLineArguments(string[] args)
        {
            foreach (string arg in args)
            {
                if (!arg.StartsWith("zalralix://"))
                    continue;
                TrialProgressBarForm trial = new TrialProgressBarForm(trials);
                trial.Show(this);
                string guid = trial.GetCommandLineArgumentsFromStringArray(args).guid;
                // An empty GUID leaves the dialog open with no trial run.
                if (guid.Length > 0)
                    trial.runTrial(guid);
                return trial;
            }
            return null;
        }

        private void TabButton_OnForward(object sender, EventArgs e)
        {
            if (SelectedTabChanged != null)
                SelectedTabChanged(this, e);
        }

        private void ModulesWebBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            // The URL is stored before subscribers are told, so they can read lastModulesURL.
            lastModulesURL = e.Url.ToString();
            if (BrowserNavigating != null)
                BrowserNavigating(lastModulesURL, e);
        }

        private void updateSetupButton_Click(object sender, EventArgs e)
        {
            // Online Update sits behind the "Administrator Login" that the engine-update notice names
            // (Frontend2Logic); its password is asked as the Teacher Guide asks it.
            if (ImgPersistance.UserLoggedInWithoutPassword && !ImgPersistance.Instance.ValidateAccount())
                return;
            setupMenu.LoadUpdatePanel();
        }

        private void Frontend2_Closing(object sender, FormClosingEventArgs e)
        {
            if (OnWindowClosed != null)
                OnWindowClosed(this, e);
            // An OnWindowClosed subscriber can cancel the close. When it does, setupMenu and the
            // logger keep running.
            if (e.Cancel)
                return;
            setupMenu.Shutdown();
            // This call goes last because it writes the stop entry and disposes the logger.
            Frontend2_FormClosing(sender, e);
        }
    }
}
