namespace Zalralix.FrontEnd
{
    partial class UpdateManagerPanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ModuleList = new System.Windows.Forms.ListBox();
            this.UpdateAvailable = new Zalralix.UI.FancyLabel();
            this.ModuleUpdateNotice = new Zalralix.UI.FancyLabel();
            this.VersionString = new Zalralix.UI.FancyLabel();
            this.ModulesUpdate = new Zalralix.UI.FancyLabel();
            this.headingLabel = new Zalralix.UI.FancyLabel();
            this.UpdateModules = new Zalralix.UI.SkinnedButton();
            this.UpdateButton = new Zalralix.UI.SkinnedButton();
            Zalralix.UI.PictureElement divider = new Zalralix.UI.PictureElement();
            this.SuspendLayout();

            #region ModuleList

            this.ModuleList.BackColor = System.Drawing.Color.FromArgb(48, 48, 48);
            this.ModuleList.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ModuleList.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,
                ((byte)(0)));
            this.ModuleList.ForeColor = System.Drawing.Color.Gainsboro;
            this.ModuleList.FormattingEnabled = true;
            this.ModuleList.ItemHeight = 15;
            this.ModuleList.Location = new System.Drawing.Point(30, 133);
            this.ModuleList.Name = "ModuleList";
            this.ModuleList.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.ModuleList.Size = new System.Drawing.Size(498, 122);
            this.ModuleList.TabIndex = 1;
            this.ModuleList.Tag = "498, 114";


            #endregion

            #region UpdateAvailable

            this.UpdateAvailable.BackColor = System.Drawing.Color.FromArgb(68, 68, 68);
            this.UpdateAvailable.DisableFade = false;
            this.UpdateAvailable.Font = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,
                ((byte)(0)));
            this.UpdateAvailable.ForeColor = System.Drawing.Color.Gainsboro;
            this.UpdateAvailable.Location = new System.Drawing.Point(23, 80);
            this.UpdateAvailable.Name = "UpdateAvailable";
            this.UpdateAvailable.Size = new System.Drawing.Size(350, 17);
            this.UpdateAvailable.TabIndex = 3;
            this.UpdateAvailable.Tag = "350, 17";
            this.UpdateAvailable.Text = "UpdateAvaliable";

            #endregion

            #region ModuleUpdateNotice

            this.ModuleUpdateNotice.BackColor = System.Drawing.Color.FromArgb(68, 68, 68);
            this.ModuleUpdateNotice.DisableFade = false;
            this.ModuleUpdateNotice.Font = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,
                ((byte)(0)));
            this.ModuleUpdateNotice.ForeColor = System.Drawing.Color.DarkGray;
            this.ModuleUpdateNotice.Location = new System.Drawing.Point(25, 267);
            this.ModuleUpdateNotice.Name = "ModuleUpdateNotice";
            this.ModuleUpdateNotice.Size = new System.Drawing.Size(405, 33);
            this.ModuleUpdateNotice.TabIndex = 5;
            this.ModuleUpdateNotice.Tag = "165, 17";
            this.ModuleUpdateNotice.Text = "Modules may require new version";


            #endregion

            #region VersionString

            this.VersionString.BackColor = System.Drawing.Color.FromArgb(68, 68, 68);
            this.VersionString.DisableFade = false;
            this.VersionString.Font = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,
                ((byte)(0)));
            this.VersionString.ForeColor = System.Drawing.Color.Gainsboro;
            this.VersionString.Location = new System.Drawing.Point(23, 59);
            this.VersionString.Name = "VersionString";
            this.VersionString.Size = new System.Drawing.Size(350, 17);
            this.VersionString.TabIndex = 2;
            this.VersionString.Tag = "350, 17";
            this.VersionString.Text = "Current Version";

            #endregion

            #region divider

            divider.BackgroundImage = global::Zalralix.FrontEnd.Frontend2_res.horizontal_split;
            divider.Location = new System.Drawing.Point(13, 100);
            divider.Name = "divider";
            divider.Size = new System.Drawing.Size(515, 2);
            divider.TabIndex = 24;
            divider.Tag = "515, 2";


            #endregion

            #region ModulesUpdate

            this.ModulesUpdate.BackColor = System.Drawing.Color.FromArgb(68, 68, 68);
            this.ModulesUpdate.DisableFade = false;
            this.ModulesUpdate.Font = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,
                ((byte)(0)));
            this.ModulesUpdate.ForeColor = System.Drawing.Color.Gainsboro;
            this.ModulesUpdate.Location = new System.Drawing.Point(25, 113);
            this.ModulesUpdate.Name = "ModulesUpdate";
            this.ModulesUpdate.Size = new System.Drawing.Size(503, 17);
            this.ModulesUpdate.TabIndex = 4;
            this.ModulesUpdate.Tag = "503, 17";
            this.ModulesUpdate.Text = "ModulesUpdate";

            #endregion

            #region headingLabel

            this.headingLabel.BackColor = System.Drawing.Color.FromArgb(68, 68, 68);
            this.headingLabel.DisableFade = false;
            this.headingLabel.Font = new System.Drawing.Font("Verdana", 36F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,
                ((byte)(0)));
            this.headingLabel.ForeColor = System.Drawing.Color.Gainsboro;
            this.headingLabel.Location = new System.Drawing.Point(3, 6);
            this.headingLabel.Name = "headingLabel";
            this.headingLabel.Size = new System.Drawing.Size(442, 44);
            this.headingLabel.TabIndex = 23;
            this.headingLabel.Tag = "442, 44";
            this.headingLabel.Text = "Update Manager";

            #endregion

            #region UpdateModules

            this.UpdateModules.BackColor = System.Drawing.Color.FromArgb(68, 68, 68);
            this.UpdateModules.BrightnessBias = 0;
            this.UpdateModules.ButtonFont = new System.Drawing.Font("Verdana", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,
                ((byte)(0)));
            this.UpdateModules.ButtonText = "Update";
            this.UpdateModules.Cursor = System.Windows.Forms.Cursors.Hand;
            this.UpdateModules.DisableFade = true;
            this.UpdateModules.Location = new System.Drawing.Point(436, 261);
            this.UpdateModules.Name = "UpdateModules";
            this.UpdateModules.Size = new System.Drawing.Size(96, 30);
            this.UpdateModules.TabIndex = 4;
            this.UpdateModules.Tag = "96, 30";


            #endregion

            #region UpdateButton

            this.UpdateButton.BackColor = System.Drawing.Color.FromArgb(68, 68, 68);
            this.UpdateButton.BrightnessBias = 0;
            this.UpdateButton.ButtonFont = new System.Drawing.Font("Verdana", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,
                ((byte)(0)));
            this.UpdateButton.ButtonText = "Update";
            this.UpdateButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.UpdateButton.DisableFade = true;
            this.UpdateButton.Location = new System.Drawing.Point(436, 67);
            this.UpdateButton.Name = "UpdateButton";
            this.UpdateButton.Size = new System.Drawing.Size(96, 30);
            this.UpdateButton.TabIndex = 3;
            this.UpdateButton.Tag = "96, 30";


            #endregion

            #region Main
            this.BackColor = System.Drawing.Color.FromArgb(68, 68, 68);

            this.Controls.Add(this.UpdateAvailable);
            this.Controls.Add(this.ModuleUpdateNotice);
            this.Controls.Add(this.VersionString);
            this.Controls.Add(divider);
            this.Controls.Add(this.ModulesUpdate);
            this.Controls.Add(this.headingLabel);
            this.Controls.Add(this.ModuleList);
            this.Controls.Add(this.UpdateModules);
            this.Controls.Add(this.UpdateButton);
            this.Name = "UpdateManagerPanel";
            this.Size = new System.Drawing.Size(535, 300);
            this.Tag = "535, 300";
            this.ResumeLayout(false);
            #endregion
        }
        #endregion

        private Zalralix.UI.SkinnedButton UpdateButton;
        private Zalralix.UI.SkinnedButton UpdateModules;
        private System.Windows.Forms.ListBox ModuleList;
        private Zalralix.UI.FancyLabel headingLabel;
        private Zalralix.UI.FancyLabel VersionString;
        private Zalralix.UI.FancyLabel UpdateAvailable;
        private Zalralix.UI.FancyLabel ModulesUpdate;
        private Zalralix.UI.FancyLabel ModuleUpdateNotice;
    }

}
