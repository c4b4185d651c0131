/*
 * Builds one product row: a name panel with thumbnail, name and summary, then price, category and
 * date panels packed against the right edge. The constructor first lays out every child with
 * SetSize for the given size. It then fills the children from the Product, picking the price text
 * by ownership, install state and login, and recolours hardware and unsupported third-party rows.
 * The Highlight setter swaps the row's back colour and later restores it. PriceText lets a caller
 * overwrite the price cell after construction, as a download percentage changes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using Zalralix.Data;
using Zalralix.UI;
using Zalralix.Toolkit;
using System.Threading;

namespace Zalralix.FrontEnd
{
    internal partial class ModuleItem2 : UserControl
    {
        public ModuleItem2(Product p, int width, int height,bool scrollVisible)
        {
            InitializeComponent();
            // Layout runs before any text is filled, so with a null product the row keeps the
            // designer's sample texts at the new size.
            SetSize(width, height,scrollVisible);

            if (p != null)
            {
                NameElement.TextValue = p.Name;
                DescriptionTextElement.TextValue = p.Summary;
                CategoryElementA.TextValue = p.CategoryMajor;
                CategoryElementB.TextValue = p.CategoryMinor;

                string date = p.Date.ToString("d", Thread.CurrentThread.CurrentCulture);
                // Two-digit year: 2006 gives 6, padded to "06", and 2024 gives "24".
                string Year = p.Date.Year - 2000 + "";
                if (p.Date.Year < 2010)
                    Year = "0" + Year;
                // Every occurrence of the four-digit year in the culture's short date is replaced
                // by the two-digit form.
                date = date.Replace(p.Date.Year.ToString(), Year);

                DateTextElement.TextValue = date;

                // Owned products show "Installed" here; for a module still installing, the block
                // further down replaces it with the download percentage.
                if (p.Owned)
                {
                    PriceTextElement.TextValue = Language.Translate("Installed");
                }
                else
                {
                    // For a user logged in without a password, the price of an unowned product is
                    // hidden, though its text is still set.
                    if (ImgPersistance.UserLoggedInWithoutPassword)
                        PriceTextElement.Visible = false;

                    // A price of exactly zero reads as the translated "Free"; any other price uses
                    // currency format with ImgPersistance.NumberFormat.
                    if (p.Price == 0)
                        PriceTextElement.TextValue = Language.Translate("Free");
                    else
                        PriceTextElement.TextValue = p.Price.ToString("C", ImgPersistance.NumberFormat);
                }
                ImageElement.BackgroundImage = p.BeginGetImageThumb();
                // When no thumbnail comes back, a placeholder image fills the slot.
                if (ImageElement.BackgroundImage == null)
                    ImageElement.BackgroundImage = Frontend2_res.image_placeholder2;
                

                
            }

            if (p != null && p.Owned)
            {
                // DownloadPercent is scaled by 0.01 because the P format multiplies by 100: 45
                // becomes 0.45 and prints as 45 percent with no decimals, in the current culture's
                // percent pattern.
                if (!p.ModuleInstalled)
                    PriceTextElement.TextValue = string.Format("{0:P00}",(0.01f * p.InstallModule.DownloadPercent));
            }

            
            // Hardware products get their own background colours on the row and on all four
            // panels.
            if (p != null && p.ProductIsHardware)
            {
                BackColor = Color.FromArgb(82,87,94);
                NamePanel.BackColor = Color.FromArgb(62, 67, 74);
                PricePanel.BackColor = Color.FromArgb(62, 67, 74);
                CategoryPanel.BackColor = Color.FromArgb(62, 67, 74);
                DatePanel.BackColor = Color.FromArgb(62, 67, 74);
            }

            // Unsupported third-party products change only the name and summary text colour.
            if (p != null && p.UnsupportedThirdParty)
            {
                NameElement.TextColour = Color.FromArgb(244, 240, 234);
                DescriptionTextElement.TextColour = Color.FromArgb(244, 240, 234);
            }
        }

        public string PriceText
        {
            set { PriceTextElement.TextValue = value; }
        }

        /// <summary>
        /// Back colour saved when Highlight turns on and written back when it turns off.
        /// </summary>
        Color unhighlighted;

        /// <summary>
        /// NameElement.Highlight serves as the stored state, so repeating the same value does
        /// nothing. Clearing it brings back the colour the row had before.
        /// </summary>
        public bool Highlight
        {
            set
            {
                if (value != NameElement.Highlight)
                {
                    if (value)
                    {
                        NameElement.Highlight = true;
                        unhighlighted = BackColor;
                        BackColor = Color.WhiteSmoke;
                    }
                    else
                    {
                        NameElement.Highlight = false;

                        BackColor = unhighlighted;
                    }
                }
            }
        }

        /// <summary>
        /// Sizes the row and its children from width and height alone, replacing designer
        /// positions. The price, category and date panels each take 13.6 percent of the width and
        /// sit right to left with 2-pixel gaps; the name panel fills what is left. For width 490
        /// and height 48, each panel is 66 wide, the date panel starts at x 423, category at 355,
        /// price at 287, and the name panel is 284 wide.
        /// </summary>
        void SetSize(int width, int height,bool scrollVisible)
        {
            float dWidth = width;

            SuspendLayout();
            Width = width;
            Height = height;
            float panelWidth = 0.136f;
            DatePanel.Width = (int)(dWidth*panelWidth);
            DatePanel.Height = height - 2;
            DatePanel.Location = new Point(width - DatePanel.Width - 1, 1);
            CategoryPanel.Width = (int)(dWidth * panelWidth);
            CategoryPanel.Height = height - 2;
            // Category and price offsets are computed from DatePanel.Width, which holds because
            // all three panels get the same width.
            CategoryPanel.Location = new Point(width - DatePanel.Width*2 - 3, 1);
            PricePanel.Width = (int)(dWidth * panelWidth);
            PricePanel.Height = height - 2;
            PricePanel.Location = new Point(width - DatePanel.Width*3 - 5, 1);

            // Read before NamePanel is resized, so it comes from the designer height of 44: 42 *
            // 48 / 42 - 42 = 6. It widens the image toward the 48 by 42 proportion of
            // ImageElement's designer size and shifts the texts right by the same amount.
            int differenceInHeight = ((NamePanel.Height - 2) * 48 / 42) - (NamePanel.Height - 2);

            NamePanel.Location = new Point(1, 1);
            NamePanel.Width = PricePanel.Location.X - 3;
            NamePanel.Height = height - 2;

            ImageElement.Width = NamePanel.Height - 2 + differenceInHeight;
            ImageElement.Height = NamePanel.Height - 2;

            // With height 48 the image is 50 by 44, the name starts at x 54 and is 230 wide and 23
            // high, and the summary starts at x 57, y 24, 221 wide and 12 high.
            NameElement.Location = new Point(height + differenceInHeight, 1);
            NameElement.Width = NamePanel.Width - height - differenceInHeight;
            NameElement.Height = NamePanel.Height / 2;

            DescriptionTextElement.Location = new Point(height + height / 16+differenceInHeight, height / 2);
            DescriptionTextElement.Width = NamePanel.Width - DescriptionTextElement.Location.X-differenceInHeight;
            DescriptionTextElement.Height = height / 4;

            PriceTextElement.Location = new Point(2, 3 + DatePanel.Height / 5);
            PriceTextElement.Width = DatePanel.Width - 4;
            PriceTextElement.Height = DatePanel.Height / 2;
                 
            DateTextElement.Location = new Point(0,5 + DatePanel.Height / 4);
            // With a scroll bar the date text loses 3 percent of the row width: for width 490, 66
            // - 14 = 52.
            if (scrollVisible)
                DateTextElement.Width = DatePanel.Width - width * 15 / 500;
            else
                DateTextElement.Width = DatePanel.Width;

            DateTextElement.Height = DatePanel.Height / 3;
            
            // Both category lines are placed by fractions of the panel height; for panel height
            // 46, line A sits at y 10 and line B at y 25, each 13 high.
            CategoryElementA.Location = new Point(2, 4 + DatePanel.Height / 10+DatePanel.Height/20);
            CategoryElementA.Width = DatePanel.Width - 4;
            CategoryElementA.Height = DatePanel.Height / 3-2;

            CategoryElementB.Location = new Point(2, 4 + DatePanel.Height / 2 - DatePanel.Height / 10+DatePanel.Height / 20);
            CategoryElementB.Width = DatePanel.Width - 4;
            CategoryElementB.Height = DatePanel.Height / 3 - 2;

            // Pairs with SuspendLayout so the row lays out once, after all sizes are set.
            ResumeLayout();
        }
    }
}
