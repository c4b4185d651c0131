/*
 * Shows one large button per language pack and reports the chosen language code through
 * SelectedLanguage once the dialog closes. The constructor builds the buttons from
 * ResourceLanguage.AllLanguages in array order, and each button's Tag holds its code. A click
 * stores that code in selected and closes the form. With zero packs the constructor warns and
 * closes, and with one pack it picks it and closes, so no click is needed. OnClosing refuses to
 * close while selected is null.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Zalralix.Languages;
using Zalralix.Resources;

namespace Zalralix.Data
{
    class LanguageForm : Form
    {
        private System.ComponentModel.IContainer components;
        private FlowLayoutPanel langsList;

        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only on an explicit Dispose, not when called from
            // a finalizer.
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LanguageForm));
            this.langsList = new System.Windows.Forms.FlowLayoutPanel();
            this.SuspendLayout();
            // 
            // langsList
            // 
            this.langsList.AutoScroll = true;
            this.langsList.BackColor = System.Drawing.Color.Transparent;
            this.langsList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.langsList.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.langsList.Location = new System.Drawing.Point(0, 0);
            this.langsList.Name = "langsList";
            this.langsList.Size = new System.Drawing.Size(300, 200);
            this.langsList.TabIndex = 1;
            this.langsList.WrapContents = false;
            // 
            // LanguageForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(300, 200);
            this.Controls.Add(this.langsList);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = Zalralix.Resources.ResourceManager.GetFormIcon();
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LanguageForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Language Selection";
            this.TopMost = true;
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Starts at the current language, so closing without a click returns it unchanged.
        /// </summary>
        string selected = ResourceManager.GetCurrentLanguageCode();

        public LanguageForm()
        {
            // Visual styles are turned on before InitializeComponent and the buttons are created,
            // so those controls are drawn with them.
            Application.EnableVisualStyles();

            InitializeComponent();

            string[] languageCollection = ResourceLanguage.AllLanguages;

            langsList.Padding = Padding.Empty;
            langsList.Margin = Padding.Empty;

            foreach (string language in languageCollection)
            {
                Button button = new Button();
                button.Text = ResourceLanguage.LanguageFullname(language);
                button.Image = ResourceLanguage.LanguageImage(language);
                button.ImageAlign = ContentAlignment.MiddleRight;
                button.TextAlign = ContentAlignment.MiddleLeft;
                // Each button gets its own Font object at 20.25 points.
                button.Font = new Font("Verdana", 20.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
                // The 20 left margin plus the 256 button width gives 276, which fits the 300-wide
                // client area.
                button.Margin = new Padding(20, 8, 0, 8);
                button.Padding = new Padding(12, 0, 12, 0);
                // At 56 high plus 8 above and 8 below, each row takes 72 pixels, so more than two
                // languages overflow the 200-high panel and AutoScroll adds a scrollbar.
                button.Size = new Size(256, 56);
                button.Click += new EventHandler(LanguageButton_Click);
                // LanguageButton_Click reads the language code back from the tag.
                button.Tag = language;
                langsList.Controls.Add(button);
            }

            // Both checks run in the constructor after the buttons are built, so the message
            // appears before the form is shown.
            if (languageCollection.Length == 0)
            {
                MessageBox.Show("Error: No language packs were found", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Close();
            }

            // Just one language. Just return that.
            if (languageCollection.Length == 1)
            {
                // A single pack replaces the current language.
                selected = languageCollection[0];
                Close();
            }
        }

        /// <summary>
        /// Only the buttons built in the constructor are wired to this handler, so sender is always
        /// a Button whose Tag is a language code string.
        /// </summary>
        void LanguageButton_Click(object sender, EventArgs e)
        {
            Button button = (Button)sender;
            selected = (string)button.Tag;
            Close();
        }
        /// <summary>
        /// This runs for every close, including the Close calls from the constructor and from the
        /// button handler.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            // The close is refused while no language is set.
            if (selected == null)
                e.Cancel = true;
            base.OnClosing(e);
        }

        /// <summary>
        /// Meant to be read after the dialog closes.
        /// </summary>
        public string SelectedLanguage { get { return selected; } }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The brush spans the whole client area, so the gradient lines up however small the
            // clip is.
            Brush backgroundBrush = new System.Drawing.Drawing2D.LinearGradientBrush(ClientRectangle, SystemColors.Control, SystemColors.ControlLight, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
            // The fill is limited to the part of the clip that lies inside the client area.
            e.Graphics.FillRectangle(backgroundBrush, Rectangle.Intersect(e.ClipRectangle, ClientRectangle));
            // The brush is created and disposed on every paint.
            backgroundBrush.Dispose();
        }
    }
}
