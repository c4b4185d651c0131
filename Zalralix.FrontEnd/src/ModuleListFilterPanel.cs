/*
 * Lets the user choose which module categories and kinds of module are listed, and stores those
 * choices in the application settings. Initialise fills the category list from every product's
 * minor category, selects each one not named in the saved CategoryFilter, loads the three
 * checkboxes from settings and sets the save flag. Save acts only while that flag is set, clears
 * it, writes the unselected categories and the checkbox states, and asks the frontend to resort
 * its products when any setting changed. AlignForPopup packs the layout into a compact popup,
 * wires every checkbox and list change to set the flag and call Save, then scales all controls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Text;

using Zalralix.Data;

using Zalralix.UI;
using Zalralix.Languages;
using Zalralix.FrontEnd;
using System.Collections.Generic;
using Zalralix.Systems.HelpSystem;

namespace Zalralix.FrontEnd
{
    partial class ModuleListFilterPanel : UserControl
    {
        /// <summary>
        /// Set by Initialise and by each change handler. Save clears it, so a Save with no set in
        /// between does nothing.
        /// </summary>
        bool save;

        public ModuleListFilterPanel()
        {
            InitializeComponent();
            Translate(this);
        }

        public void AlignForPopup(Frontend2 portal, float scale)
        {
            // Moves the category title and list from below the divider up beside the checkboxes:
            // the title goes from (3, 112) to (192, 0) and the list from (8, 132) to (197, 20).
            int offsetX = 189;
            int offsetY = -112;

            categoryFilterTitle.Location = new System.Drawing.Point(categoryFilterTitle.Location.X + offsetX, categoryFilterTitle.Location.Y + offsetY);
            CategoryList.Location = new System.Drawing.Point(CategoryList.Location.X + offsetX, CategoryList.Location.Y + offsetY);
            div.Visible = false;
            headingLabel.Visible = false;

            groupPanel.Location = new System.Drawing.Point(1, 1);
            CategoryList.Size = new System.Drawing.Size(143, 77);
            CategoryList.Tag = "143, 77";
            Size = new System.Drawing.Size(354, 125);
            Tag = "354, 125";
            groupPanel.Size = new System.Drawing.Size(352, 123);
            groupPanel.Tag = "352, 123";
            // The flag must be set before Save is called, since Save returns at once while it is
            // false, for example right after an earlier Save.
            EventHandler change = (c, e) => { save = true; Save(portal); };
            freeMod_cb.CheckedChanged += change;
            hardware_cb.CheckedChanged += change;
            ownedMod_cb.CheckedChanged += change;
            CategoryList.SelectedIndexChanged += change;
            groupPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle; 
            // Runs after the new sizes and Tags are assigned, because the scaled sizes are read
            // from the Tag strings.
            ResizeControls(this, scale);
        }

        /// <summary>
        /// Children are translated before their parent. Checkboxes keep their text. A null
        /// translation leaves the text as it is, and a NotSupportedException is swallowed, so that
        /// control keeps its text.
        /// </summary>
        void Translate(Control control)
        {
            foreach (Control c in control.Controls)
                Translate(c);
            try
            {
                if (control is SkinnedCheckBox)
                    return;
                else if (control is TextElement)
                {
                    string s = ResourceLanguage.Translate(((TextElement)control).TextValue);
                    if (s != null)
                        ((TextElement)control).TextValue = s;
                }
                else if (control is SkinnedButton)
                {
                    string s = ResourceLanguage.Translate(((SkinnedButton)control).ButtonText);
                    if (s != null)
                        ((SkinnedButton)control).ButtonText = s;
                }
                else
                {
                    string s = ResourceLanguage.Translate(control.Text);
                    if (s != null)
                        control.Text = s;
                }
            }
            catch (NotSupportedException) { }
        }

        /// <summary>
        /// Returns the input unchanged when no translation exists.
        /// </summary>
        static string Trans(string t)
        {
            string s = ResourceLanguage.Translate(t);
            return s == null ? t : s;
        }

        public void Save(Frontend2 frontend)
        {
            if (!save)
                return;
            save = false;

            // Items come only from Initialise's distinct names, so Add meets no duplicate key.
            Dictionary<string, bool> dic = new Dictionary<string, bool>();

            foreach (object s in CategoryList.Items)
                dic.Add(s.ToString(), false);

            foreach (int i in CategoryList.SelectedIndices)
                dic[CategoryList.Items[i].ToString()] = true;

            // With items A, B and C and only B selected, this holds A and C, each followed by
            // '\0'.
            string hiddenCategories = "";
            foreach (KeyValuePair<string, bool> kvp in dic)
                if (!kvp.Value)
                    hiddenCategories += kvp.Key + "\0";

            FrontEnd.Properties.Settings settings = FrontEnd.Properties.Settings.Default;
            bool changed = false;
            if (settings.CategoryFilter != hiddenCategories)
            {
                settings.CategoryFilter = hiddenCategories;
                changed = true;
            }
            if (settings.ModuleFilterFree != freeMod_cb.Checked)
            {
                settings.ModuleFilterFree = freeMod_cb.Checked;
                changed = true;
            }
            if (settings.ModuleFilterHardware != hardware_cb.Checked)
            {
                settings.ModuleFilterHardware = hardware_cb.Checked;
                changed = true;
            }
            if (settings.ModuleFilterInstalled != ownedMod_cb.Checked)
            {
                settings.ModuleFilterInstalled = ownedMod_cb.Checked;
                changed = true;
            }
            // Skipped when no setting differed or frontend is null.
            if (changed && frontend != null)
                frontend.ResortProducts();
        }

        public void Initialise()
        {
            // Lets the next Save write the loaded state even if the user changes nothing.
            save = true;

            Dictionary<string, bool> dic = new Dictionary<string, bool>();
            // Products with an empty minor category are skipped. Each name is added once and
            // starts out shown.
            foreach (Product p in ImgPersistance.Instance.AllProducts)
                if (p.CategoryMinor.Length > 0 && !dic.ContainsKey(p.CategoryMinor))
                    dic.Add(p.CategoryMinor, true);

            string[] split;
            try
            {
                // Saved names that match no current category are ignored. On any exception the
                // stored filter is reset to empty, so every category stays selected.
                split = FrontEnd.Properties.Settings.Default.CategoryFilter.Split(new char[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string category in split)
                    if (dic.ContainsKey(category))
                        dic[category] = false;
            }
            catch
            {
                FrontEnd.Properties.Settings.Default.CategoryFilter = "";
            }



            CategoryList.Items.Clear();
            foreach (KeyValuePair<string, bool> kvp in dic)
            {
                // Selecting Count - 1 selects the item just added.
                CategoryList.Items.Add(kvp.Key);
                if (kvp.Value)
                    CategoryList.SelectedIndices.Add(CategoryList.Items.Count - 1);
            }

            freeMod_cb.Checked = FrontEnd.Properties.Settings.Default.ModuleFilterFree;
            hardware_cb.Checked = FrontEnd.Properties.Settings.Default.ModuleFilterHardware;
            ownedMod_cb.Checked = FrontEnd.Properties.Settings.Default.ModuleFilterInstalled;

        }

        /// <summary>
        /// Tag holds an unscaled "width, height", with any leading '!' stripped. At scale 1.5,
        /// "143, 77" gives 214 x 115 after truncation. A TransPanel gets both dimensions. A control
        /// docked Left or Right gets only its width, Top or Bottom only its height, and Fill is
        /// left alone. A Tag that doesn't parse as two integers leaves the size unchanged. Every
        /// control, the root included, then has its current location multiplied by scale.
        /// </summary>
        void ResizeControls(Control control, float scale)
        {
            // Resize
            if (control.Tag is string)
            {
                string s = (string)control.Tag;
                if (s.Length > 0 && s[0] == '!')
                    s = s.Substring(1);
                string[] parts = s.Split(new char[] { ',' });
                int x, y;
                if (parts.Length == 2 && int.TryParse(parts[0], out x) && int.TryParse(parts[1], out y))
                    if (control is TransPanel)
                        control.Size = new Size((int)((x * scale)), (int)((y * scale)));
                    else
                        switch (control.Dock)
                        {
                            case DockStyle.Fill: break;
                            case DockStyle.Left:
                            case DockStyle.Right:
                                control.Width = (int)((x * scale));
                                break;
                            case DockStyle.Top:
                            case DockStyle.Bottom:
                                control.Height = (int)((y * scale));
                                break;
                            default:
                                control.Size = new Size((int)((x * scale)), (int)((y * scale)));
                                break;
                        }
            }

            // Children
            foreach (Control child in control.Controls)
                ResizeControls(child, scale);

            // Relocate
            control.Location = new System.Drawing.Point((int)(control.Location.X * scale), (int)(control.Location.Y * scale));
        }
    }
}
