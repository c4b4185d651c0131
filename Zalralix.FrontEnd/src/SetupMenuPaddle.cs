using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Zalralix.Data;
using Zalralix.Languages;
using Zalralix.UI;
using Zalralix.FrontEnd.Properties;

namespace Zalralix.FrontEnd
{
    internal class SetupMenuPaddle : UserControl
    {
        Frontend2 myFrontEnd;
        Form myForm;
        public SetupMenuPaddle()
        {
            InitializeComponent();
            SetupTranslation();
            lblGettingPDF.Text = "";
            Translate(this);
        }
        /// <summary>
        /// The startup-only controls are shown only when isStartupScreen is set, and form and
        /// frontend are kept for their handlers.
        /// </summary>
        public SetupMenuPaddle(Form form, Frontend2 frontend, Boolean isStartupScreen)
            : this()
        {
            btnContinue.Visible = isStartupScreen;
            textElement3.Visible = isStartupScreen;
            linkLabel1.Visible = isStartupScreen;
            myFrontEnd = frontend;
            myForm = form;



        }


        private void SetupTranslation()
        {
            textElement1.TextValue = Trans("Handheld paddles enable you to get the") + Environment.NewLine + Trans("best experience with Zalralix.") + Environment.NewLine + Environment.NewLine + Trans("If you do not already have 12 paddles") + Environment.NewLine + Trans("you can print the following PDF.") + Environment.NewLine + Environment.NewLine + Trans("This PDF also includes instructions and") + Environment.NewLine + Trans("tips on how to best use them.");
            textElement2.TextValue = Trans("To print the Paddles you need a pdf reader") + Environment.NewLine + Trans("installed.");
            btnPaddles.ButtonText = Trans("View PDF");
            btnAdobe.ButtonText = Trans("Install PDF Viewer");



        }

        /// <summary>
        /// The Tags are rewritten along with the sizes so that ResizeControls scales from the popup
        /// size and not the designer size.
        /// </summary>
        public void AlignForPopup(Frontend2 portal, float scale)
        {
            fancyLabel1.Visible = false;
            this.groupPanel.Location = new Point(1, 1);

            this.Size = new System.Drawing.Size(354, 125);
            this.Tag = "354, 125";

            this.groupPanel.Size = new System.Drawing.Size(352, 123);
            this.groupPanel.Tag = "352, 123";
            this.groupPanel.BorderStyle = BorderStyle.FixedSingle;
            ResizeControls(this, scale);
        }

        /// <summary>
        /// Children are translated first, so a SkinnedCheckBox's children are still handled even
        /// though the box itself is skipped.
        /// </summary>
        void Translate(Control control)
        {
            foreach (Control c2 in control.Controls)
                Translate(c2);

            if (control is SkinnedCheckBox)
                return;

            string newText;

            try
            {


                if (control is TextElement)
                {
                    newText = ResourceLanguage.Translate(((TextElement)control).TextValue);
                    // A null result means no translation, so the current text is kept.
                    if (newText != null)
                        ((TextElement)control).TextValue = newText;
                }
                else if (control is SkinnedButton)
                {
                    newText = ResourceLanguage.Translate(((SkinnedButton)control).ButtonText);
                    if (newText != null)
                        ((SkinnedButton)control).ButtonText = newText;
                }
                else
                {
                    newText = ResourceLanguage.Translate(control.Text);
                    if (newText != null)
                        control.Text = newText;
                }
            }
            catch (NotSupportedException)
            {

            }
        }

        /// <summary>
        /// Falls back to the source text when no translation exists.
        /// </summary>
        private static string Trans(string t)
        {
            return ResourceLanguage.Translate(t) ?? t;
        }


        public void Initialise()
        {

            //uniquely find all category minors
            Dictionary<string, bool> CategoryMinors = new Dictionary<string, bool>();
            foreach (Product p in ImgPersistance.Instance.AllProducts)
                if (p.CategoryMinor.Length > 0 && !CategoryMinors.ContainsKey(p.CategoryMinor))
                    CategoryMinors.Add(p.CategoryMinor, true);

            //are any of these categoryminors hidden by default?
            try
            {
                // The filter is a NUL-separated list, and empty entries are dropped.
                string[] majors = Settings.Default.CategoryFilter.Split(new char[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string s in majors)
                    if (CategoryMinors.ContainsKey(s))
                        CategoryMinors[s] = false;
            }
            catch
            {
                Settings.Default.CategoryFilter = "";
            }
        }





        /// <summary>
        /// Scales a control tree from each control's Tag, which holds the design size as "w, h" and
        /// may start with '!'. Tag "352, 123" at scale 1.5 gives 528 x 184. Controls without a
        /// parsable tag keep their size but still move.
        /// </summary>
        private void ResizeControls(Control control, float scale)
        {
            if (control.Tag is string)
            {
                string tag = control.Tag as string;
                if (tag.Length > 0 && tag[0] == '!')
                    tag = tag.Substring(1);
                string[] sizes = tag.Split(new char[] { ',' });
                int w, h;
                if (sizes.Length == 2 && int.TryParse(sizes[0], out w) && int.TryParse(sizes[1], out h))
                {
                    // TransPanel ignores docking and always takes both scaled dimensions.
                    if (control is TransPanel)
                        control.Size = new Size((int)((float)w * scale), (int)((float)h * scale));
                    else
                    {
                        switch (control.Dock)
                        {
                            // A filled control is sized by its parent, so its tag is ignored.
                            case DockStyle.Fill:
                                break;
                            case DockStyle.Left:
                            case DockStyle.Right:
                                control.Width = (int)((float)w * scale);

                                break;
                            case DockStyle.Top:
                            case DockStyle.Bottom:
                                control.Height = (int)((float)h * scale);
                                break;
                            default:
                                control.Size = new Size((int)((float)w * scale), (int)((float)h * scale));
                                break;
                        }
                    }

                }
            }
            foreach (Control c2 in control.Controls)
                ResizeControls(c2, scale);

            // Every control's position is scaled after its children are handled, so (1, 1) at
            // scale 2 becomes (2, 2).
            control.Location = new Point((int)((float)control.Location.X * scale), (int)((float)control.Location.Y * scale));
        }

        private void btnAdobe_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("http://get.adobe.com/uk/reader/");
        }

        private void btnPaddles_Click(object sender, EventArgs e)
        {

            //download file
            btnPaddles.Enabled=false;
            string pdfUrl = Zalralix.Resources.ResourceManager.GetDbServerSchool() + @"product/markers.pdf";
            // Uses the app's documents subfolder if it exists, otherwise the user's Personal
            // folder.
            string documentsLoc = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), Zalralix.Resources.ResourceManager.GetDocumentsFolder());
            string loc = null;
            if (Directory.Exists(documentsLoc))
                loc = documentsLoc;
            else
                loc = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            // Kept in a field because the download-completed handler opens the same path.
            saveDownloadedPDFAs = Path.Combine(loc, "Printable Paddles.pdf");

            // An existing copy is opened without downloading it again.
            if (File.Exists(saveDownloadedPDFAs) == false)
            {
                System.Net.WebClient myWebClient = new System.Net.WebClient();
                myWebClient.DownloadProgressChanged += new System.Net.DownloadProgressChangedEventHandler(client_DownloadProgressChanged);
                myWebClient.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(client_DownloadFileCompleted);
                myWebClient.DownloadFileAsync(new Uri(pdfUrl), saveDownloadedPDFAs);
            }
            else
            {
                btnPaddles.Enabled = true;
                try
                {
                    System.Diagnostics.Process.Start(saveDownloadedPDFAs);
                }
                catch (System.ComponentModel.Win32Exception ex) // nothing here opens a PDF
                {
                    lblGettingPDF.Text = ex.Message;
                }
            }

        }

        string saveDownloadedPDFAs;
        private void client_DownloadProgressChanged(object sender, System.Net.DownloadProgressChangedEventArgs e)
        {
            int num = e.ProgressPercentage;
            // Shows 0 when the server reports no total size.
            if (e.TotalBytesToReceive == 0L)
                num = 0;
            // The percentage is scaled to a fraction for the P format, so 45 is shown as 45
            // percent with no decimals.
            lblGettingPDF.Text = "Getting PDF :" + string.Format("{0:P00}", (float)num * 0.01f);
        }
        private void client_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            lblGettingPDF.Text = "";
            btnPaddles.Enabled = true;
            // A failed download leaves no file or a partial one, which would be opened from then on.
            if (e.Error != null || e.Cancelled)
            {
                File.Delete(saveDownloadedPDFAs);
                lblGettingPDF.Text = e.Error != null ? e.Error.Message : "";
                return;
            }
            try
            {
                System.Diagnostics.Process.Start(saveDownloadedPDFAs);
            }
            catch (System.ComponentModel.Win32Exception ex) // nothing here opens a PDF
            {
                lblGettingPDF.Text = ex.Message;
            }
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The frontend is shown before the hosting form is disposed.
            myFrontEnd.ShowPaddlePanel();
            myFrontEnd.Show();
            myForm.Dispose();
        }

        private void btnContinue_Click(object sender, EventArgs e)
        {
            myFrontEnd.Show();
            myForm.Dispose();
        }

        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SetupMenuPaddle));
            this.groupPanel = new System.Windows.Forms.Panel();
            this.pictureBox1 = new PictureBox();
            this.linkLabel1 = new LinkLabel();
            this.btnContinue = new SkinnedButton();
            this.textElement3 = new TextElement();
            this.textElement2 = new TextElement();
            this.textElement1 = new TextElement();
            this.btnAdobe = new SkinnedButton();
            this.btnPaddles = new SkinnedButton();
            this.lblGettingPDF = new FancyLabel();
            this.fancyLabel1 = new FancyLabel();
            this.groupPanel.SuspendLayout();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // groupPanel
            // 
            this.groupPanel.Controls.Add(this.textElement2);
            this.groupPanel.Controls.Add(this.textElement1);
            this.groupPanel.Controls.Add(this.pictureBox1);
            this.groupPanel.Controls.Add(this.btnAdobe);
            this.groupPanel.Controls.Add(this.btnPaddles);
            this.groupPanel.Controls.Add(this.lblGettingPDF);
            this.groupPanel.Location = new Point(3, 53);
            this.groupPanel.Name = "groupPanel";
            this.groupPanel.Size = new Size(529, 239);
            this.groupPanel.TabIndex = 57;
            this.groupPanel.Tag = "529, 239";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new Point(264, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(257, 239);
            this.pictureBox1.TabIndex = 70;
            this.pictureBox1.TabStop = false;
            // 
            // linkLabel1
            // 
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Location = new Point(3, 317);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new Size(74, 13);
            this.linkLabel1.TabIndex = 74;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "Go there now.";
            this.linkLabel1.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // btnContinue
            // 
            this.btnContinue.BrightnessBias = 0;
            this.btnContinue.ButtonFont = new Font("Verdana", 36F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.btnContinue.ButtonText = "Continue";
            this.btnContinue.DisableFade = false;
            this.btnContinue.Location = new Point(430, 320);
            this.btnContinue.Margin = new Padding(0);
            this.btnContinue.Name = "btnContinue";
            this.btnContinue.Size = new Size(98, 37);
            this.btnContinue.TabIndex = 73;
            this.btnContinue.Tag = "";
            this.btnContinue.Underlined = false;
            this.btnContinue.Click += new EventHandler(this.btnContinue_Click);
            // 
            // textElement3
            // 
            this.textElement3.BackColor = Color.Transparent;
            this.textElement3.DisableFade = false;
            this.textElement3.Highlight = false;
            this.textElement3.Location = new Point(3, 300);
            this.textElement3.Name = "textElement3";
            this.textElement3.Size = new Size(475, 30);
            this.textElement3.TabIndex = 72;
            this.textElement3.Tag2 = null;
            this.textElement3.TextAlign = ContentAlignment.TopLeft;
            this.textElement3.TextColour = Color.WhiteSmoke;
            this.textElement3.TextColour2 = null;
            this.textElement3.TextFont = new Font("Verdana", 15.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.textElement3.TextValue = "NOTE: You can do this any time by clicking the 'Setup' tab and choosing 'Download Paddles'.";
            // 
            // textElement2
            // 
            this.textElement2.BackColor = Color.Transparent;
            this.textElement2.DisableFade = false;
            this.textElement2.Highlight = false;
            this.textElement2.Location = new Point(0, 163);
            this.textElement2.Name = "textElement2";
            this.textElement2.Size = new Size(262, 30);
            this.textElement2.TabIndex = 71;
            this.textElement2.Tag2 = null;
            this.textElement2.TextAlign = ContentAlignment.TopLeft;
            this.textElement2.TextColour = Color.WhiteSmoke;
            this.textElement2.TextColour2 = null;
            this.textElement2.TextFont = new Font("Verdana", 15.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.textElement2.TextValue = "To print the Paddles you need a pdf reader installed. ";
            // 
            // textElement1
            // 
            this.textElement1.BackColor = Color.Transparent;
            this.textElement1.DisableFade = false;
            this.textElement1.Highlight = false;
            this.textElement1.Location = new Point(0, 3);
            this.textElement1.Name = "textElement1";
            this.textElement1.Size = new Size(262, 113);
            this.textElement1.TabIndex = 58;
            this.textElement1.Tag2 = null;
            this.textElement1.TextAlign = ContentAlignment.TopLeft;
            this.textElement1.TextColour = Color.WhiteSmoke;
            this.textElement1.TextColour2 = null;
            this.textElement1.TextFont = new Font("Verdana", 15.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.textElement1.TextValue = resources.GetString("textElement1.TextValue");
            // 
            // btnAdobe
            // 
            this.btnAdobe.BrightnessBias = 0;
            this.btnAdobe.ButtonFont = new Font("Verdana", 36F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.btnAdobe.ButtonText = "Install PDF Viewer";
            this.btnAdobe.DisableFade = false;
            this.btnAdobe.Location = new Point(-1, 199);
            this.btnAdobe.Margin = new Padding(0);
            this.btnAdobe.Name = "btnAdobe";
            this.btnAdobe.Size = new Size(170, 37);
            this.btnAdobe.TabIndex = 56;
            this.btnAdobe.Tag = "";
            this.btnAdobe.Underlined = false;
            this.btnAdobe.Click += new EventHandler(this.btnAdobe_Click);
            // 
            // btnPaddles
            // 
            this.btnPaddles.BrightnessBias = 0;
            this.btnPaddles.ButtonFont = new Font("Verdana", 36F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.btnPaddles.ButtonText = "View PDF";
            this.btnPaddles.DisableFade = false;
            this.btnPaddles.Location = new Point(-1, 116);
            this.btnPaddles.Margin = new Padding(0);
            this.btnPaddles.Name = "btnPaddles";
            this.btnPaddles.Size = new Size(98, 37);
            this.btnPaddles.TabIndex = 57;
            this.btnPaddles.Tag = "";
            this.btnPaddles.Underlined = false;
            this.btnPaddles.Click += new EventHandler(this.btnPaddles_Click);
            // 
            // lblGettingPDF
            // 
            this.lblGettingPDF.AutoSize = true;
            this.lblGettingPDF.DisableFade = false;
            this.lblGettingPDF.Font = new Font("Verdana", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.lblGettingPDF.ForeColor = Color.Gainsboro;
            this.lblGettingPDF.Location = new Point(101, 127);
            this.lblGettingPDF.Name = "lblGettingPDF";
            this.lblGettingPDF.Size = new Size(99, 18);
            this.lblGettingPDF.TabIndex = 63;
            this.lblGettingPDF.Text = "getting pdf";
            // 
            // fancyLabel1
            // 
            this.fancyLabel1.BackColor = Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
            this.fancyLabel1.DisableFade = false;
            this.fancyLabel1.Font = new Font("Verdana", 36F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.fancyLabel1.ForeColor = Color.Gainsboro;
            this.fancyLabel1.Location = new Point(3, 6);
            this.fancyLabel1.Name = "fancyLabel1";
            this.fancyLabel1.Size = new Size(228, 44);
            this.fancyLabel1.TabIndex = 25;
            this.fancyLabel1.Tag = "";
            this.fancyLabel1.Text = "Paddles";
            // 
            // SetupMenuPaddle
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
            this.Controls.Add(this.linkLabel1);
            this.Controls.Add(this.btnContinue);
            this.Controls.Add(this.textElement3);
            this.Controls.Add(this.groupPanel);
            this.Controls.Add(this.fancyLabel1);
            this.Name = "SetupMenuPaddle";
            this.Size = new Size(535, 365);
            this.Tag = "535, 300";
            this.groupPanel.ResumeLayout(false);
            this.groupPanel.PerformLayout();
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private FancyLabel fancyLabel1;
        private System.Windows.Forms.Panel groupPanel;
        private SkinnedButton btnAdobe;
        private SkinnedButton btnPaddles;
        private FancyLabel lblGettingPDF;
        private PictureBox pictureBox1;
        private TextElement textElement1;
        private TextElement textElement2;
        private TextElement textElement3;
        private SkinnedButton btnContinue;
        private LinkLabel linkLabel1;




    }



}
