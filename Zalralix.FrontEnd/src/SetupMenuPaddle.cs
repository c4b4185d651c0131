/*
 * Shows a panel offering a printable paddle PDF. On request it downloads the PDF into the user's
 * documents folder and opens it with the viewer the system associates, and a label reports
 * progress and errors. The same control is embedded in the setup menu and also used on a startup
 * screen, where the continue button and the link show the frontend and dispose the hosting form.
 * AlignForPopup shrinks the panel and rescales the whole control tree from the size strings kept
 * in each control's Tag. The button click and the download-completed handler share the saved file
 * path through a field.
 */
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
        /// <summary>
        /// Both stay null when built with the parameterless constructor or with the (null, null,
        /// false) arguments the setup menu passes. The handlers that use them belong to controls
        /// that are hidden unless isStartupScreen is true.
        /// </summary>
        Frontend2 myFrontEnd;
        Form myForm;
        public SetupMenuPaddle()
        {
            InitializeComponent();
            // SetupTranslation runs before Translate, so the intro texts go through the translator
            // a second time. A null result there keeps the text SetupTranslation produced.
            SetupTranslation();
            // Clears the designer placeholder so the label stays empty until a download reports
            // progress or an error.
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
            // These three controls are the only ones whose handlers use form and frontend, so they
            // are shown only when both are expected to be supplied.
            btnContinue.Visible = isStartupScreen;
            startupNote.Visible = isStartupScreen;
            goThereNowLink.Visible = isStartupScreen;
            myFrontEnd = frontend;
            myForm = form;



        }


        private void SetupTranslation()
        {
            // Each fragment is translated on its own and joined with line breaks. A fragment with
            // no translation stays in the source language while the others change.
            introText.TextValue = Trans("Handheld paddles enable you to get the") + Environment.NewLine + Trans("best experience with Zalralix.") + Environment.NewLine + Environment.NewLine + Trans("If you do not already have 12 paddles") + Environment.NewLine + Trans("you can print the following PDF.") + Environment.NewLine + Environment.NewLine + Trans("This PDF also includes instructions and") + Environment.NewLine + Trans("tips on how to best use them.");
            pdfReaderText.TextValue = Trans("To print the Paddles you need a pdf reader") + Environment.NewLine + Trans("installed.");
            btnPaddles.ButtonText = Trans("View PDF");
            btnAdobe.ButtonText = Trans("Install PDF Viewer");



        }

        /// <summary>
        /// The Tags are rewritten along with the sizes so that ResizeControls scales from the popup
        /// size and not the designer size.
        /// </summary>
        public void AlignForPopup(Frontend2 portal, float scale)
        {
            // The heading is hidden and the group panel moves to the top-left, leaving a one-pixel
            // margin inside the 354 x 125 control.
            headingLabel.Visible = false;
            this.groupPanel.Location = new Point(1, 1);

            // At scale 2 ResizeControls turns this into 708 x 250, and groupPanel becomes 704 x
            // 246 at (2, 2).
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

            // Any other control has its Text passed through. A NotSupportedException from a
            // control that rejects the new text is swallowed, and that control keeps its old text.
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
            // Each distinct non-empty CategoryMinor is entered once as true. Products with an
            // empty CategoryMinor are skipped.
            foreach (Product p in ImgPersistance.Instance.AllProducts)
                if (p.CategoryMinor.Length > 0 && !CategoryMinors.ContainsKey(p.CategoryMinor))
                    CategoryMinors.Add(p.CategoryMinor, true);

            //are any of these categoryminors hidden by default?
            try
            {
                // The filter is a NUL-separated list, and empty entries are dropped.
                string[] hiddenMinors = Settings.Default.CategoryFilter.Split(new char[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);
                // Names in the filter that no product uses are ignored. Only existing keys are
                // flipped to false.
                foreach (string s in hiddenMinors)
                    if (CategoryMinors.ContainsKey(s))
                        CategoryMinors[s] = false;
            }
            catch
            {
                // If reading or splitting the setting throws, the filter is reset to empty, which
                // splits into no hidden entries next time.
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
                // A leading '!' is stripped before parsing, so "!352, 123" scales the same as
                // "352, 123".
                if (tag.Length > 0 && tag[0] == '!')
                    tag = tag.Substring(1);
                // int.TryParse allows the space in " 123". An empty tag, like the buttons' "",
                // splits into one part and is skipped.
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
                                // A control docked left or right takes only the scaled width, and
                                // the parent supplies its height. Top and bottom docking work the
                                // other way round.
                                control.Width = (int)((float)w * scale);

                                break;
                            case DockStyle.Top:
                            case DockStyle.Bottom:
                                control.Height = (int)((float)h * scale);
                                break;
                            default:
                                // The cast truncates, so 125 at scale 1.5 gives 187.5 and becomes
                                // 187.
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
            // Process.Start hands the link to the shell, which opens it in the default browser.
            System.Diagnostics.Process.Start("http://get.adobe.com/uk/reader/");
        }

        private void btnPaddles_Click(object sender, EventArgs e)
        {

            //download file
            btnPaddles.Enabled=false;
            // The relative path is appended with no separator, so the server base must end with a
            // slash.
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
                // The download runs asynchronously. The button stays disabled until the completed
                // handler re-enables it, so a second click cannot start another download to the
                // same file. WebClient raises its events on the UI thread's context, which lets
                // the handlers update the label directly.
                System.Net.WebClient myWebClient = new System.Net.WebClient();
                myWebClient.DownloadProgressChanged += new System.Net.DownloadProgressChangedEventHandler(client_DownloadProgressChanged);
                myWebClient.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(client_DownloadFileCompleted);
                myWebClient.DownloadFileAsync(new Uri(pdfUrl), saveDownloadedPDFAs);
            }
            else
            {
                // Nothing is pending in this branch, so the button is re-enabled at once.
                btnPaddles.Enabled = true;
                try
                {
                    // Opens the file with whatever application the system associates with PDFs.
                    System.Diagnostics.Process.Start(saveDownloadedPDFAs);
                }
                catch (System.ComponentModel.Win32Exception ex) // nothing here opens a PDF
                {
                    lblGettingPDF.Text = ex.Message;
                }
            }

        }

        /// <summary>
        /// Set on each click before any download starts and read by the completed handler, so it
        /// always names the file of the latest request.
        /// </summary>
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
                // File.Delete does nothing if the file was never created.
                File.Delete(saveDownloadedPDFAs);
                // A cancelled download that has no error just clears the label.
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

        private void goThereNowLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The frontend is shown before the hosting form is disposed.
            myFrontEnd.ShowPaddlePanel();
            myFrontEnd.Show();
            myForm.Dispose();
        }

        private void btnContinue_Click(object sender, EventArgs e)
        {
            // Unlike the link, Continue shows the frontend without switching it to the paddle
            // panel.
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

        /// <summary>
        /// This is designer-generated layout. The Tag strings set here are the design sizes that
        /// ResizeControls scales from. The buttons carry empty tags, so only their positions scale.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SetupMenuPaddle));
            this.groupPanel = new System.Windows.Forms.Panel();
            this.paddlesPicture = new PictureBox();
            this.goThereNowLink = new LinkLabel();
            this.btnContinue = new SkinnedButton();
            this.startupNote = new TextElement();
            this.pdfReaderText = new TextElement();
            this.introText = new TextElement();
            this.btnAdobe = new SkinnedButton();
            this.btnPaddles = new SkinnedButton();
            this.lblGettingPDF = new FancyLabel();
            this.headingLabel = new FancyLabel();
            this.groupPanel.SuspendLayout();
            ((ISupportInitialize)(this.paddlesPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // groupPanel
            // 
            this.groupPanel.Controls.Add(this.pdfReaderText);
            this.groupPanel.Controls.Add(this.introText);
            this.groupPanel.Controls.Add(this.paddlesPicture);
            this.groupPanel.Controls.Add(this.btnAdobe);
            this.groupPanel.Controls.Add(this.btnPaddles);
            this.groupPanel.Controls.Add(this.lblGettingPDF);
            this.groupPanel.Location = new Point(3, 53);
            this.groupPanel.Name = "groupPanel";
            this.groupPanel.Size = new Size(529, 239);
            this.groupPanel.TabIndex = 57;
            this.groupPanel.Tag = "529, 239";
            // 
            // paddlesPicture
            // 
            this.paddlesPicture.Image = ((Image)(resources.GetObject("paddlesPicture.Image")));
            this.paddlesPicture.Location = new Point(264, 0);
            this.paddlesPicture.Name = "paddlesPicture";
            this.paddlesPicture.Size = new Size(257, 239);
            this.paddlesPicture.TabIndex = 70;
            this.paddlesPicture.TabStop = false;
            // 
            // goThereNowLink
            // 
            this.goThereNowLink.AutoSize = true;
            this.goThereNowLink.Location = new Point(3, 317);
            this.goThereNowLink.Name = "goThereNowLink";
            this.goThereNowLink.Size = new Size(74, 13);
            this.goThereNowLink.TabIndex = 74;
            this.goThereNowLink.TabStop = true;
            this.goThereNowLink.Text = "Go there now.";
            this.goThereNowLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.goThereNowLink_LinkClicked);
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
            // startupNote
            // 
            this.startupNote.BackColor = Color.Transparent;
            this.startupNote.DisableFade = false;
            this.startupNote.Highlight = false;
            this.startupNote.Location = new Point(3, 300);
            this.startupNote.Name = "startupNote";
            this.startupNote.Size = new Size(475, 30);
            this.startupNote.TabIndex = 72;
            this.startupNote.Tag2 = null;
            this.startupNote.TextAlign = ContentAlignment.TopLeft;
            this.startupNote.TextColour = Color.WhiteSmoke;
            this.startupNote.TextColour2 = null;
            this.startupNote.TextFont = new Font("Verdana", 15.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.startupNote.TextValue = "NOTE: You can do this any time by clicking the 'Setup' tab and choosing 'Download Paddles'.";
            // 
            // pdfReaderText
            // 
            this.pdfReaderText.BackColor = Color.Transparent;
            this.pdfReaderText.DisableFade = false;
            this.pdfReaderText.Highlight = false;
            this.pdfReaderText.Location = new Point(0, 163);
            this.pdfReaderText.Name = "pdfReaderText";
            this.pdfReaderText.Size = new Size(262, 30);
            this.pdfReaderText.TabIndex = 71;
            this.pdfReaderText.Tag2 = null;
            this.pdfReaderText.TextAlign = ContentAlignment.TopLeft;
            this.pdfReaderText.TextColour = Color.WhiteSmoke;
            this.pdfReaderText.TextColour2 = null;
            this.pdfReaderText.TextFont = new Font("Verdana", 15.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.pdfReaderText.TextValue = "To print the Paddles you need a pdf reader installed. ";
            // 
            // introText
            // 
            this.introText.BackColor = Color.Transparent;
            this.introText.DisableFade = false;
            this.introText.Highlight = false;
            this.introText.Location = new Point(0, 3);
            this.introText.Name = "introText";
            this.introText.Size = new Size(262, 113);
            this.introText.TabIndex = 58;
            this.introText.Tag2 = null;
            this.introText.TextAlign = ContentAlignment.TopLeft;
            this.introText.TextColour = Color.WhiteSmoke;
            this.introText.TextColour2 = null;
            this.introText.TextFont = new Font("Verdana", 15.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.introText.TextValue = resources.GetString("introText.TextValue");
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
            // headingLabel
            // 
            this.headingLabel.BackColor = Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
            this.headingLabel.DisableFade = false;
            this.headingLabel.Font = new Font("Verdana", 36F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.headingLabel.ForeColor = Color.Gainsboro;
            this.headingLabel.Location = new Point(3, 6);
            this.headingLabel.Name = "headingLabel";
            this.headingLabel.Size = new Size(228, 44);
            this.headingLabel.TabIndex = 25;
            this.headingLabel.Tag = "";
            this.headingLabel.Text = "Paddles";
            // 
            // SetupMenuPaddle
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
            this.Controls.Add(this.goThereNowLink);
            this.Controls.Add(this.btnContinue);
            this.Controls.Add(this.startupNote);
            this.Controls.Add(this.groupPanel);
            this.Controls.Add(this.headingLabel);
            this.Name = "SetupMenuPaddle";
            this.Size = new Size(535, 365);
            this.Tag = "535, 300";
            this.groupPanel.ResumeLayout(false);
            this.groupPanel.PerformLayout();
            ((ISupportInitialize)(this.paddlesPicture)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private FancyLabel headingLabel;
        private System.Windows.Forms.Panel groupPanel;
        private SkinnedButton btnAdobe;
        private SkinnedButton btnPaddles;
        private FancyLabel lblGettingPDF;
        private PictureBox paddlesPicture;
        private TextElement introText;
        private TextElement pdfReaderText;
        private TextElement startupNote;
        private SkinnedButton btnContinue;
        private LinkLabel goThereNowLink;




    }



}
