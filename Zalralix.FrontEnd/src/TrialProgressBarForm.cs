/*
 * Waits on a trial module's download on a worker thread, mirrors its percentage in a progress bar,
 * and on success stores the loaded assembly in the caller's dictionary under the trial guid. The
 * constructor configures and starts the shared ZalralixLog; runTrial then launches the worker,
 * which routes every UI change through Invoke in Progress and Finished. The working and cancel
 * flags link the Cancel button on the UI thread to the worker, which learns of a cancel from
 * Progress's return value. GetCommandLineArgumentsFromStringArray extracts the guid from launch
 * arguments.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Reflection;
using Zalralix.Data;
using Zalralix.Languages;

namespace Zalralix.FrontEnd
{
    public class TrialProgressBarForm : Form
    {
        /// <summary>
        /// True from runTrial until Finished; Cancel_Click uses it to choose between asking the
        /// worker to stop and closing the form.
        /// </summary>
        private bool working = false;
        private bool cancel = false;
        private string guid;
        /// <summary>
        /// Caller-owned map that receives the loaded assembly.
        /// </summary>
        private Dictionary<string, System.Reflection.Assembly> dict;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox pictureBox1;
        private Zalralix.UI.TextElement textElement1;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel ControlsPanel;
        private Zalralix.UI.SkinnedButton Cancel;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Label ErrorMessage;

        public TrialProgressBarForm(Dictionary<string, Assembly> dictionary)
        {
            this.BringToFront();
            this.setUpZalralixLogger();
            this.InitializeComponent();
            // Replaces the icon InitializeComponent loaded from the form's resources.
            this.Icon = Zalralix.Resources.ResourceManager.GetFormIcon();

            dict = dictionary;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
        }

        public void runTrial(string guid)
        {
            working = true;
            this.guid = guid;
            new System.Threading.Thread(() =>
            {
                // The trial is the catalogue's product whose UID, without dashes, is the guid; its
                // module comes down from the server and loads only with the user's module key.
                Product trial = null;
                // The match ignores case and is made against the UID with dashes stripped, so a
                // 32-character guid matches a dashed UID; if several products match, the last one
                // wins.
                foreach (Product p in ImgPersistance.Instance.AllProducts)
                    if (string.Equals(p.UID.Replace("-", ""), guid, StringComparison.OrdinalIgnoreCase))
                        trial = p;
                if (trial == null)
                {
                    Finished(false, ResourceLanguage.Translate("Trial not found"));
                    return;
                }
                ModulePackage package = trial.InstallModule;
                // Polls every 100 ms until the package completes or fails. A null package skips
                // the wait, and a failed one still reaches GetAssembly, whose null result reports
                // the load error.
                while (package != null && !package.Completed && !package.Failed)
                {
                    if (!Progress((int)package.DownloadPercent))
                    {
                        ModulePackage.TerminateDownload = true;
                        Finished(false, ResourceLanguage.Translate("Cancelled"));
                        return;
                    }
                    System.Threading.Thread.Sleep(100);
                }
                Assembly assembly = trial.GetAssembly(ImgPersistance.Instance.UserID);
                AssemblyDone(assembly);
                Finished(assembly != null, ResourceLanguage.Translate("The module could not be loaded, it may be corrupt."));
            }).Start();
        }

        private bool Progress(int p)
        {
            // p is a percentage
            this.Invoke((EventHandler)((object c, EventArgs e) =>
            {
                // p comes from truncating DownloadPercent (45.7 gives 45) and must lie in the
                // bar's range, 0 to 100 by default, or setting Value throws.
                progressBar.Value = p;
                Cancel.Enabled = true;
            }));
            // Invoke blocks the worker until the UI update has run, and cancel is read after it,
            // so a click handled meanwhile stops the wait on this tick.
            return !cancel;
        }
        private void Finished(bool finished, string error)
        {
            this.Invoke((EventHandler)((object c, EventArgs e) =>
            {
                if (!finished)
                {
                    // DoEvents lets the message paint before the 1500 ms sleep holds the UI
                    // thread.
                    this.ErrorMessage.Text = "Error: " + error;
                    this.ErrorMessage.Visible = true;
                    this.progressBar.Visible = false;
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(1500);

                    //log the problem
                    string paramValue = Zalralix.Data.ZalralixLog.getInstance().Config.Parameter;
                    string fileSize = Zalralix.Data.ZalralixLog.getInstance().Config.FilesizeMB;
                    Zalralix.Data.ZalralixLog.getInstance().writeToLogFile("download", "failed", paramValue, fileSize);
                }
                else
                {
                    // Success only hides the form; it is not closed.
                    this.Hide();
                }
            }));

            // Cleared on the worker once Invoke returns, after which the Cancel button closes the
            // form.
            cancel = false;
            working = false;
        }
        private void Done(bool finished, string error)
        {
            if (!this.IsDisposed)
                this.Invoke((EventHandler)((object c, EventArgs e) =>
                {
                    this.Close();
                }));
        }
        private void AssemblyDone(System.Reflection.Assembly ass)
        {
            if (ass != null)
            {
                // The indexer overwrites an earlier assembly for the same guid rather than
                // throwing; a null assembly leaves the map unchanged.
                dict[this.guid] = ass;
            }
        }
        private void Cancel_Click(object sender, EventArgs e)
        {
            if (working)
            {
                // The worker sees the flag at its next Progress call, within about 100 ms, and
                // finishes with Cancelled.
                cancel = true;
                Cancel.Enabled = false;
            }
            else
            {
                this.Close();
            }
        }

        private void TrialForm_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Logs "stop" and disposes the shared logger, pairing with the "start" written in
        /// setUpZalralixLogger.
        /// </summary>
        private void TrialForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            Zalralix.Data.ZalralixLog.getInstance().writeToLogFile("stop", "app", "", "");
            Zalralix.Data.ZalralixLog.getInstance().Dispose();
        }

        private void setUpZalralixLogger()
        {
            string category = "Trial";
            string parameterValue = "";
            string proxyName = "";
            // Finished reads Parameter and FilesizeMB back from this config when logging a
            // failure.
            ZalralixLogConfig startLog = new ZalralixLogConfig(category, parameterValue, proxyName);

            Zalralix.Data.ZalralixLog.getInstance().Config = startLog;
            Zalralix.Data.ZalralixLog.getInstance().writeToLogFile("start", "app", "", "");
        }

        public struct CommandLineArguments
        {
            public string guid { get; set; }
        };
        internal CommandLineArguments GetCommandLineArgumentsFromStringArray(string[] args)
        {
            List<string> pieces = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                string s = args[i];
                if (args[i].StartsWith("zalralix://"))
                {
                    s = args[i].Substring("zalralix://".Length);
                }
                string[] split = s.Split(new string[]{"--"}, StringSplitOptions.RemoveEmptyEntries);
                foreach (string piece in split)
                {
                    pieces.Add(piece);
                }
            }
            {
                CommandLineArguments cla = new CommandLineArguments();
                cla.guid = "";
                foreach (string piece in pieces)
                {
                    // Only pieces starting with GUID= count, and the match is case-sensitive; a
                    // later one overrides an earlier one, and a longer value is cut to its first
                    // 32 characters.
                    if (piece.StartsWith("GUID="))
                    {
                        string value = piece.Substring(5);
                        if (value.Length >= 32)
                        {
                            cla.guid = value.Substring(0, 32);
                        }
                        else
                        {
                            // A value under 32 characters shows the error and closes the form, yet
                            // parsing continues and the result keeps an empty or earlier guid.
                            ParameterProblemDiscovered();
                        }
                    }
                }
                return cla;
            }
        }

        private void ParameterProblemDiscovered()
        {
            MessageBox.Show(ResourceLanguage.Translate("One of the parameters was invalid. We must now exit"));
            this.Close();
            return;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TrialProgressBarForm));
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.textElement1 = new Zalralix.UI.TextElement();
            this.panel4 = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.ControlsPanel = new System.Windows.Forms.Panel();
            this.Cancel = new Zalralix.UI.SkinnedButton();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.ErrorMessage = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel1.SuspendLayout();
            this.ControlsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBox1.BackgroundImage")));
            this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pictureBox1.Location = new System.Drawing.Point(259, 5);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(30, 30);
            this.pictureBox1.TabIndex = 19;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Visible = false;
            // 
            // textElement1
            // 
            this.textElement1.BackColor = System.Drawing.Color.FromArgb(250, 250, 240);
            this.textElement1.DisableFade = true;
            this.textElement1.Highlight = false;
            this.textElement1.Location = new System.Drawing.Point(3, 7);
            this.textElement1.Name = "textElement1";
            this.textElement1.Size = new System.Drawing.Size(250, 30);
            this.textElement1.TabIndex = 0;
            this.textElement1.TabStop = false;
            this.textElement1.Tag2 = null;
            this.textElement1.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.textElement1.TextColour = System.Drawing.Color.FromArgb(20, 20, 20);
            this.textElement1.TextColour2 = null;
            this.textElement1.TextFont = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textElement1.TextValue = "Trial Loading";
            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.Color.FromArgb(120, 120, 120);
            this.panel4.Location = new System.Drawing.Point(0, 110);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(294, 1);
            this.panel4.TabIndex = 54;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(250, 250, 240);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.textElement1);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(294, 38);
            this.panel1.TabIndex = 0;
            // 
            // ControlsPanel
            // 
            this.ControlsPanel.BackColor = System.Drawing.Color.FromArgb(88, 88, 88);
            this.ControlsPanel.Controls.Add(this.Cancel);
            this.ControlsPanel.Location = new System.Drawing.Point(0, 88);
            this.ControlsPanel.Name = "ControlsPanel";
            this.ControlsPanel.Size = new System.Drawing.Size(294, 36);
            this.ControlsPanel.TabIndex = 52;
            // 
            // Cancel
            // 
            this.Cancel.BrightnessBias = 20;
            this.Cancel.ButtonFont = new System.Drawing.Font("Verdana", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Cancel.ButtonText = "Cancel";
            this.Cancel.DisableFade = true;
            this.Cancel.Location = new System.Drawing.Point(107, 6);
            this.Cancel.Name = "Cancel";
            this.Cancel.Size = new System.Drawing.Size(80, 24);
            this.Cancel.TabIndex = 1;
            this.Cancel.Underlined = false;
            this.Cancel.Click += new System.EventHandler(this.Cancel_Click);
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Black;
            this.panel2.Location = new System.Drawing.Point(0, 109);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(294, 1);
            this.panel2.TabIndex = 55;
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.White;
            this.panel3.Location = new System.Drawing.Point(0, 38);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(294, 1);
            this.panel3.TabIndex = 57;
            // 
            // panel5
            // 
            this.panel5.BackColor = System.Drawing.Color.Black;
            this.panel5.Location = new System.Drawing.Point(0, 39);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(294, 1);
            this.panel5.TabIndex = 56;
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(12, 57);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(273, 16);
            this.progressBar.TabIndex = 58;
            // 
            // ErrorMessage
            // 
            this.ErrorMessage.AutoSize = true;
            this.ErrorMessage.ForeColor = System.Drawing.SystemColors.ControlLight;
            this.ErrorMessage.Location = new System.Drawing.Point(42, 43);
            this.ErrorMessage.Name = "ErrorMessage";
            this.ErrorMessage.Size = new System.Drawing.Size(29, 13);
            this.ErrorMessage.TabIndex = 59;
            this.ErrorMessage.Text = "Error";
            this.ErrorMessage.Visible = false;
            // 
            // TrialForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(68, 68, 68);
            this.ClientSize = new System.Drawing.Size(293, 122);
            this.Controls.Add(this.ErrorMessage);
            this.Controls.Add(this.ControlsPanel);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel5);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TrialForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Zalralix Trial";
            this.Load += new System.EventHandler(this.TrialForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TrialForm_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ControlsPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
