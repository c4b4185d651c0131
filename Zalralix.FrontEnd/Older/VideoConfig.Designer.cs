namespace Zalralix.FrontEnd
{
    partial class VideoConfig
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
            this.modes = new System.Windows.Forms.ComboBox();
            this.devices = new System.Windows.Forms.ComboBox();
            this.CompatibilityModeCheckText = new Zalralix.UI.TextElement();
            this.CompatibilityModeCheck = new Zalralix.UI.SkinnedCheckBox();
            this.fancyLabel4 = new Zalralix.UI.FancyLabel();
            this.fancyLabel3 = new Zalralix.UI.FancyLabel();
            this.FullscreenTxt = new Zalralix.UI.TextElement();
            this.FullscreenCheck = new Zalralix.UI.SkinnedCheckBox();
            this.FlipHorizontalTxt = new Zalralix.UI.TextElement();
            this.FlipHorizontal = new Zalralix.UI.SkinnedCheckBox();
            this.DisableParticlesTxt = new Zalralix.UI.TextElement();
            this.DisableParticles = new Zalralix.UI.SkinnedCheckBox();
            this.fancyLabel2 = new Zalralix.UI.FancyLabel();
            this.fancyLabel1 = new Zalralix.UI.FancyLabel();
            Zalralix.UI.PictureElement pictureElement4 = new Zalralix.UI.PictureElement();
            this.SuspendLayout();
            // 
            // pictureElement4
            // 
            pictureElement4.BackgroundImage = global::Zalralix.FrontEnd.Frontend2_res.horizontal_split;
            pictureElement4.Location = new System.Drawing.Point(10, 208);
            pictureElement4.Name = "pictureElement4";
            pictureElement4.Size = new System.Drawing.Size(515, 2);
            pictureElement4.TabIndex = 39;
            pictureElement4.Tag = "515, 2";
            // 
            // modes
            // 
            this.modes.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.modes.Cursor = System.Windows.Forms.Cursors.Default;
            this.modes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.modes.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.modes.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.modes.ForeColor = System.Drawing.Color.Gainsboro;
            this.modes.Location = new System.Drawing.Point(10, 138);
            this.modes.Name = "modes";
            this.modes.Size = new System.Drawing.Size(240, 22);
            this.modes.TabIndex = 48;
            this.modes.Tag = "240, 21";
            this.modes.SelectedIndexChanged += new System.EventHandler(this.videoMode_SelectedIndexChanged);
            // 
            // devices
            // 
            this.devices.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.devices.Cursor = System.Windows.Forms.Cursors.Default;
            this.devices.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.devices.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.devices.ForeColor = System.Drawing.Color.Gainsboro;
            this.devices.Location = new System.Drawing.Point(10, 81);
            this.devices.Name = "devices";
            this.devices.Size = new System.Drawing.Size(240, 21);
            this.devices.TabIndex = 50;
            this.devices.Tag = "240, 21";
            this.devices.SelectedIndexChanged += new System.EventHandler(this.devices_SelectedIndexChanged);
            // 
            // CompatibilityModeCheckText
            // 
            this.CompatibilityModeCheckText.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
            this.CompatibilityModeCheckText.DisableFade = false;
            this.CompatibilityModeCheckText.Highlight = false;
            this.CompatibilityModeCheckText.Location = new System.Drawing.Point(40, 267);
            this.CompatibilityModeCheckText.Name = "CompatibilityModeCheckText";
            this.CompatibilityModeCheckText.Size = new System.Drawing.Size(485, 15);
            this.CompatibilityModeCheckText.TabIndex = 53;
            this.CompatibilityModeCheckText.Tag = "485, 15";
            this.CompatibilityModeCheckText.Tag2 = null;
            this.CompatibilityModeCheckText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.CompatibilityModeCheckText.TextColour = System.Drawing.Color.Gainsboro;
            this.CompatibilityModeCheckText.TextColour2 = null;
            this.CompatibilityModeCheckText.TextFont = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CompatibilityModeCheckText.TextValue = "Run in high compatibility mode (slower)";
            // 
            // CompatibilityModeCheck
            // 
            this.CompatibilityModeCheck.BrightnessBias = 0;
            this.CompatibilityModeCheck.ButtonFont = null;
            this.CompatibilityModeCheck.ButtonText = null;
            this.CompatibilityModeCheck.Checked = false;
            this.CompatibilityModeCheck.CheckText = this.CompatibilityModeCheckText;
            this.CompatibilityModeCheck.Cursor = System.Windows.Forms.Cursors.Hand;
            this.CompatibilityModeCheck.DisableFade = false;
            this.CompatibilityModeCheck.Location = new System.Drawing.Point(17, 263);
            this.CompatibilityModeCheck.Name = "CompatibilityModeCheck";
            this.CompatibilityModeCheck.Size = new System.Drawing.Size(23, 22);
            this.CompatibilityModeCheck.TabIndex = 52;
            this.CompatibilityModeCheck.Tag = "23, 22";
            // 
            // fancyLabel4
            // 
            this.fancyLabel4.DisableFade = true;
            this.fancyLabel4.Font = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.fancyLabel4.ForeColor = System.Drawing.Color.Gainsboro;
            this.fancyLabel4.Location = new System.Drawing.Point(10, 116);
            this.fancyLabel4.Name = "fancyLabel4";
            this.fancyLabel4.Size = new System.Drawing.Size(515, 19);
            this.fancyLabel4.TabIndex = 51;
            this.fancyLabel4.Tag = "515, 19";
            this.fancyLabel4.Text = "Select the display size for the application:";
            // 
            // fancyLabel3
            // 
            this.fancyLabel3.DisableFade = true;
            this.fancyLabel3.Font = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.fancyLabel3.ForeColor = System.Drawing.Color.DarkGray;
            this.fancyLabel3.Location = new System.Drawing.Point(15, 173);
            this.fancyLabel3.Name = "fancyLabel3";
            this.fancyLabel3.Size = new System.Drawing.Size(509, 32);
            this.fancyLabel3.TabIndex = 49;
            this.fancyLabel3.Tag = "457, 40";
            this.fancyLabel3.Text = "Higher resolutions are slower";
            // 
            // FullscreenTxt
            // 
            this.FullscreenTxt.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
            this.FullscreenTxt.DisableFade = true;
            this.FullscreenTxt.Highlight = false;
            this.FullscreenTxt.Location = new System.Drawing.Point(284, 142);
            this.FullscreenTxt.Name = "FullscreenTxt";
            this.FullscreenTxt.Size = new System.Drawing.Size(188, 15);
            this.FullscreenTxt.TabIndex = 45;
            this.FullscreenTxt.Tag = "188, 15";
            this.FullscreenTxt.Tag2 = null;
            this.FullscreenTxt.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.FullscreenTxt.TextColour = System.Drawing.Color.Gainsboro;
            this.FullscreenTxt.TextColour2 = null;
            this.FullscreenTxt.TextFont = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FullscreenTxt.TextValue = "Run Fullscreen";
            // 
            // FullscreenCheck
            // 
            this.FullscreenCheck.BrightnessBias = 0;
            this.FullscreenCheck.ButtonFont = null;
            this.FullscreenCheck.ButtonText = null;
            this.FullscreenCheck.Checked = true;
            this.FullscreenCheck.CheckText = this.FullscreenTxt;
            this.FullscreenCheck.Cursor = System.Windows.Forms.Cursors.Hand;
            this.FullscreenCheck.DisableFade = true;
            this.FullscreenCheck.Location = new System.Drawing.Point(261, 138);
            this.FullscreenCheck.Name = "FullscreenCheck";
            this.FullscreenCheck.Size = new System.Drawing.Size(23, 22);
            this.FullscreenCheck.TabIndex = 44;
            this.FullscreenCheck.Tag = "23, 22";
            // 
            // FlipHorizontalTxt
            // 
            this.FlipHorizontalTxt.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
            this.FlipHorizontalTxt.DisableFade = false;
            this.FlipHorizontalTxt.Highlight = false;
            this.FlipHorizontalTxt.Location = new System.Drawing.Point(40, 243);
            this.FlipHorizontalTxt.Name = "FlipHorizontalTxt";
            this.FlipHorizontalTxt.Size = new System.Drawing.Size(485, 15);
            this.FlipHorizontalTxt.TabIndex = 43;
            this.FlipHorizontalTxt.Tag = "485, 15";
            this.FlipHorizontalTxt.Tag2 = null;
            this.FlipHorizontalTxt.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.FlipHorizontalTxt.TextColour = System.Drawing.Color.Gainsboro;
            this.FlipHorizontalTxt.TextColour2 = null;
            this.FlipHorizontalTxt.TextFont = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FlipHorizontalTxt.TextValue = "Flip video output horizontally";
            // 
            // FlipHorizontal
            // 
            this.FlipHorizontal.BrightnessBias = 0;
            this.FlipHorizontal.ButtonFont = null;
            this.FlipHorizontal.ButtonText = null;
            this.FlipHorizontal.Checked = false;
            this.FlipHorizontal.CheckText = this.FlipHorizontalTxt;
            this.FlipHorizontal.Cursor = System.Windows.Forms.Cursors.Hand;
            this.FlipHorizontal.DisableFade = false;
            this.FlipHorizontal.Location = new System.Drawing.Point(17, 239);
            this.FlipHorizontal.Name = "FlipHorizontal";
            this.FlipHorizontal.Size = new System.Drawing.Size(23, 22);
            this.FlipHorizontal.TabIndex = 42;
            this.FlipHorizontal.Tag = "23, 22";
            // 
            // DisableParticlesTxt
            // 
            this.DisableParticlesTxt.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
            this.DisableParticlesTxt.DisableFade = false;
            this.DisableParticlesTxt.Highlight = false;
            this.DisableParticlesTxt.Location = new System.Drawing.Point(40, 219);
            this.DisableParticlesTxt.Name = "DisableParticlesTxt";
            this.DisableParticlesTxt.Size = new System.Drawing.Size(244, 15);
            this.DisableParticlesTxt.TabIndex = 41;
            this.DisableParticlesTxt.Tag = "244, 15";
            this.DisableParticlesTxt.Tag2 = null;
            this.DisableParticlesTxt.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.DisableParticlesTxt.TextColour = System.Drawing.Color.Gainsboro;
            this.DisableParticlesTxt.TextColour2 = null;
            this.DisableParticlesTxt.TextFont = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.DisableParticlesTxt.TextValue = "Disable Particle Effects";
            // 
            // DisableParticles
            // 
            this.DisableParticles.BrightnessBias = 0;
            this.DisableParticles.ButtonFont = null;
            this.DisableParticles.ButtonText = "";
            this.DisableParticles.Checked = false;
            this.DisableParticles.CheckText = this.DisableParticlesTxt;
            this.DisableParticles.Cursor = System.Windows.Forms.Cursors.Hand;
            this.DisableParticles.DisableFade = false;
            this.DisableParticles.Location = new System.Drawing.Point(17, 215);
            this.DisableParticles.Name = "DisableParticles";
            this.DisableParticles.Size = new System.Drawing.Size(23, 22);
            this.DisableParticles.TabIndex = 40;
            this.DisableParticles.Tag = "23, 22";
            // 
            // fancyLabel2
            // 
            this.fancyLabel2.DisableFade = true;
            this.fancyLabel2.Font = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.fancyLabel2.ForeColor = System.Drawing.Color.Gainsboro;
            this.fancyLabel2.Location = new System.Drawing.Point(10, 59);
            this.fancyLabel2.Name = "fancyLabel2";
            this.fancyLabel2.Size = new System.Drawing.Size(514, 19);
            this.fancyLabel2.TabIndex = 36;
            this.fancyLabel2.Tag = "514, 19";
            this.fancyLabel2.Text = "Select the display the application will appear on:";
            // 
            // fancyLabel1
            // 
            this.fancyLabel1.DisableFade = false;
            this.fancyLabel1.Font = new System.Drawing.Font("Verdana", 36F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.fancyLabel1.ForeColor = System.Drawing.Color.Gainsboro;
            this.fancyLabel1.Location = new System.Drawing.Point(3, 6);
            this.fancyLabel1.Name = "fancyLabel1";
            this.fancyLabel1.Size = new System.Drawing.Size(521, 44);
            this.fancyLabel1.TabIndex = 34;
            this.fancyLabel1.Tag = "521, 44";
            this.fancyLabel1.Text = "Display Setup";
            // 
            // VideoConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
            this.Controls.Add(this.CompatibilityModeCheckText);
            this.Controls.Add(this.CompatibilityModeCheck);
            this.Controls.Add(this.fancyLabel4);
            this.Controls.Add(this.devices);
            this.Controls.Add(this.fancyLabel3);
            this.Controls.Add(this.modes);
            this.Controls.Add(this.FullscreenTxt);
            this.Controls.Add(this.FullscreenCheck);
            this.Controls.Add(this.FlipHorizontalTxt);
            this.Controls.Add(this.FlipHorizontal);
            this.Controls.Add(this.DisableParticlesTxt);
            this.Controls.Add(this.DisableParticles);
            this.Controls.Add(pictureElement4);
            this.Controls.Add(this.fancyLabel2);
            this.Controls.Add(this.fancyLabel1);
            this.Name = "VideoConfig";
            this.Size = new System.Drawing.Size(535, 300);
            this.Tag = "535, 300";
            this.ResumeLayout(false);

        }

        #endregion

        private Zalralix.UI.FancyLabel fancyLabel2;
        private Zalralix.UI.FancyLabel fancyLabel1;
        private Zalralix.UI.TextElement DisableParticlesTxt;
        private Zalralix.UI.SkinnedCheckBox DisableParticles;
        private Zalralix.UI.TextElement FlipHorizontalTxt;
        private Zalralix.UI.SkinnedCheckBox FlipHorizontal;
        private Zalralix.UI.TextElement FullscreenTxt;
        private Zalralix.UI.SkinnedCheckBox FullscreenCheck;
        private System.Windows.Forms.ComboBox modes;
        private Zalralix.UI.FancyLabel fancyLabel3;
        private System.Windows.Forms.ComboBox devices;
        private Zalralix.UI.FancyLabel fancyLabel4;
        private Zalralix.UI.TextElement CompatibilityModeCheckText;
        private Zalralix.UI.SkinnedCheckBox CompatibilityModeCheck;
    }
}
