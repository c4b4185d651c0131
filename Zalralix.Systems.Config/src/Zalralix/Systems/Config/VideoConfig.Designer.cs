namespace Zalralix.Systems.Config {
	partial class VideoConfig {
		private System.ComponentModel.IContainer components;

		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.modes = new System.Windows.Forms.ComboBox();
			this.cboDisplayDevices = new System.Windows.Forms.ComboBox();
			this.ColorCheck = new Zalralix.UI.SkinnedCheckBox();
			this.FullscreenTxt = new Zalralix.UI.TextElement();
			this.ColorCheckTxt = new Zalralix.UI.TextElement();
			this.CompatibilityModeCheckText = new Zalralix.UI.TextElement();
			this.CompatibilityModeCheck = new Zalralix.UI.SkinnedCheckBox();
			this.ResolutionLabel = new Zalralix.UI.FancyLabel();
			this.ResolutionNoteLabel = new Zalralix.UI.FancyLabel();
			this.FullscreenCheck = new Zalralix.UI.SkinnedCheckBox();
			this.FlipHorizontalTxt = new Zalralix.UI.TextElement();
			this.FlipHorizontal = new Zalralix.UI.SkinnedCheckBox();
			this.DisableParticlesTxt = new Zalralix.UI.TextElement();
			this.DisableParticles = new Zalralix.UI.SkinnedCheckBox();
			this.DisplayLabel = new Zalralix.UI.FancyLabel();
			this.TitleLabel = new Zalralix.UI.FancyLabel();
			this.SuspendLayout();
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
			// cboDisplayDevices
			// 
			this.cboDisplayDevices.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
			this.cboDisplayDevices.Cursor = System.Windows.Forms.Cursors.Default;
			this.cboDisplayDevices.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboDisplayDevices.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.cboDisplayDevices.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cboDisplayDevices.ForeColor = System.Drawing.Color.Gainsboro;
			this.cboDisplayDevices.Location = new System.Drawing.Point(10, 81);
			this.cboDisplayDevices.Name = "cboDisplayDevices";
			this.cboDisplayDevices.Size = new System.Drawing.Size(240, 22);
			this.cboDisplayDevices.TabIndex = 50;
			this.cboDisplayDevices.Tag = "240, 21";
			this.cboDisplayDevices.SelectedIndexChanged += new System.EventHandler(this.displayDevices_SelectedIndexChanged);
			// 
			// ColorCheck
			// 
			this.ColorCheck.BrightnessBias = 0;
			this.ColorCheck.ButtonFont = null;
			this.ColorCheck.ButtonText = null;
			this.ColorCheck.Checked = true;
			this.ColorCheck.CheckText = this.ColorCheckTxt;
			this.ColorCheck.Cursor = System.Windows.Forms.Cursors.Hand;
			this.ColorCheck.DisableFade = true;
			this.ColorCheck.Location = new System.Drawing.Point(15, 264);
			this.ColorCheck.Name = "ColorCheck";
			this.ColorCheck.Size = new System.Drawing.Size(23, 22);
			this.ColorCheck.TabIndex = 55;
			this.ColorCheck.TabStop = false;
			this.ColorCheck.Tag = "23, 22";
			this.ColorCheck.Underlined = false;
			this.ColorCheck.CheckedChanged += new System.EventHandler(this.ColorCheck_CheckedChanged);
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
			this.FullscreenTxt.Click += new System.EventHandler(this.FullscreenCheck_Click);
			// 
			// ColorCheckTxt
			// 
			this.ColorCheckTxt.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
			this.ColorCheckTxt.DisableFade = false;
			this.ColorCheckTxt.Highlight = false;
			this.ColorCheckTxt.Location = new System.Drawing.Point(39, 271);
			this.ColorCheckTxt.Name = "ColorCheckTxt";
			this.ColorCheckTxt.Size = new System.Drawing.Size(485, 15);
			this.ColorCheckTxt.TabIndex = 54;
			this.ColorCheckTxt.Tag = "485, 15";
			this.ColorCheckTxt.Tag2 = null;
			this.ColorCheckTxt.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ColorCheckTxt.TextColour = System.Drawing.Color.Gainsboro;
			this.ColorCheckTxt.TextColour2 = null;
			this.ColorCheckTxt.TextFont = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ColorCheckTxt.TextValue = "32bit Color (Richer color but potentially slower)";
			// 
			// CompatibilityModeCheckText
			// 
			this.CompatibilityModeCheckText.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
			this.CompatibilityModeCheckText.DisableFade = false;
			this.CompatibilityModeCheckText.Highlight = false;
			this.CompatibilityModeCheckText.Location = new System.Drawing.Point(39, 250);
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
			this.CompatibilityModeCheck.Location = new System.Drawing.Point(15, 243);
			this.CompatibilityModeCheck.Name = "CompatibilityModeCheck";
			this.CompatibilityModeCheck.Size = new System.Drawing.Size(23, 22);
			this.CompatibilityModeCheck.TabIndex = 52;
			this.CompatibilityModeCheck.TabStop = false;
			this.CompatibilityModeCheck.Tag = "23, 22";
			this.CompatibilityModeCheck.Underlined = false;
			// 
			// ResolutionLabel
			// 
			this.ResolutionLabel.DisableFade = true;
			this.ResolutionLabel.Font = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ResolutionLabel.ForeColor = System.Drawing.Color.Gainsboro;
			this.ResolutionLabel.Location = new System.Drawing.Point(10, 116);
			this.ResolutionLabel.Name = "ResolutionLabel";
			this.ResolutionLabel.Size = new System.Drawing.Size(515, 19);
			this.ResolutionLabel.TabIndex = 51;
			this.ResolutionLabel.Tag = "515, 19";
			this.ResolutionLabel.Text = "Select the display size for the application:";
			// 
			// ResolutionNoteLabel
			// 
			this.ResolutionNoteLabel.DisableFade = true;
			this.ResolutionNoteLabel.Font = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ResolutionNoteLabel.ForeColor = System.Drawing.Color.DarkGray;
			this.ResolutionNoteLabel.Location = new System.Drawing.Point(15, 173);
			this.ResolutionNoteLabel.Name = "ResolutionNoteLabel";
			this.ResolutionNoteLabel.Size = new System.Drawing.Size(509, 32);
			this.ResolutionNoteLabel.TabIndex = 49;
			this.ResolutionNoteLabel.Tag = "515, 35";
			this.ResolutionNoteLabel.Text = "Higher resolutions are slower";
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
			this.FullscreenCheck.TabStop = false;
			this.FullscreenCheck.Tag = "23, 22";
			this.FullscreenCheck.Underlined = false;
			this.FullscreenCheck.Click += new System.EventHandler(this.FullscreenCheck_Click);
			// 
			// FlipHorizontalTxt
			// 
			this.FlipHorizontalTxt.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
			this.FlipHorizontalTxt.DisableFade = false;
			this.FlipHorizontalTxt.Highlight = false;
			this.FlipHorizontalTxt.Location = new System.Drawing.Point(39, 229);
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
			this.FlipHorizontal.Location = new System.Drawing.Point(15, 222);
			this.FlipHorizontal.Name = "FlipHorizontal";
			this.FlipHorizontal.Size = new System.Drawing.Size(23, 22);
			this.FlipHorizontal.TabIndex = 42;
			this.FlipHorizontal.TabStop = false;
			this.FlipHorizontal.Tag = "23, 22";
			this.FlipHorizontal.Underlined = false;
			// 
			// DisableParticlesTxt
			// 
			this.DisableParticlesTxt.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
			this.DisableParticlesTxt.DisableFade = false;
			this.DisableParticlesTxt.Highlight = false;
			this.DisableParticlesTxt.Location = new System.Drawing.Point(40, 208);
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
			this.DisableParticles.Location = new System.Drawing.Point(15, 201);
			this.DisableParticles.Name = "DisableParticles";
			this.DisableParticles.Size = new System.Drawing.Size(23, 22);
			this.DisableParticles.TabIndex = 40;
			this.DisableParticles.TabStop = false;
			this.DisableParticles.Tag = "23, 22";
			this.DisableParticles.Underlined = false;
			// 
			// DisplayLabel
			// 
			this.DisplayLabel.DisableFade = true;
			this.DisplayLabel.Font = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.DisplayLabel.ForeColor = System.Drawing.Color.Gainsboro;
			this.DisplayLabel.Location = new System.Drawing.Point(10, 59);
			this.DisplayLabel.Name = "DisplayLabel";
			this.DisplayLabel.Size = new System.Drawing.Size(514, 19);
			this.DisplayLabel.TabIndex = 36;
			this.DisplayLabel.Tag = "514, 19";
			this.DisplayLabel.Text = "Select the display the application will appear on:";
			// 
			// TitleLabel
			// 
			this.TitleLabel.DisableFade = false;
			this.TitleLabel.Font = new System.Drawing.Font("Verdana", 36F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.TitleLabel.ForeColor = System.Drawing.Color.Gainsboro;
			this.TitleLabel.Location = new System.Drawing.Point(3, 6);
			this.TitleLabel.Name = "TitleLabel";
			this.TitleLabel.Size = new System.Drawing.Size(521, 44);
			this.TitleLabel.TabIndex = 34;
			this.TitleLabel.Tag = "521, 44";
			this.TitleLabel.Text = "Display Setup";
			// 
			// VideoConfig
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
			this.Controls.Add(this.ColorCheck);
			this.Controls.Add(this.ColorCheckTxt);
			this.Controls.Add(this.CompatibilityModeCheckText);
			this.Controls.Add(this.CompatibilityModeCheck);
			this.Controls.Add(this.ResolutionLabel);
			this.Controls.Add(this.cboDisplayDevices);
			this.Controls.Add(this.ResolutionNoteLabel);
			this.Controls.Add(this.modes);
			this.Controls.Add(this.FullscreenTxt);
			this.Controls.Add(this.FullscreenCheck);
			this.Controls.Add(this.FlipHorizontalTxt);
			this.Controls.Add(this.FlipHorizontal);
			this.Controls.Add(this.DisableParticlesTxt);
			this.Controls.Add(this.DisableParticles);
			this.Controls.Add(this.DisplayLabel);
			this.Controls.Add(this.TitleLabel);
			this.Name = "VideoConfig";
			this.Size = new System.Drawing.Size(495, 320);
			this.Tag = "535, 300";
			this.ResumeLayout(false);
		}

		#endregion
		private Zalralix.UI.FancyLabel DisplayLabel;
		private Zalralix.UI.FancyLabel TitleLabel;
		private Zalralix.UI.TextElement DisableParticlesTxt;
		private Zalralix.UI.SkinnedCheckBox DisableParticles;
		private Zalralix.UI.TextElement FlipHorizontalTxt;
		private Zalralix.UI.SkinnedCheckBox FlipHorizontal;
		private Zalralix.UI.TextElement FullscreenTxt;
		private Zalralix.UI.SkinnedCheckBox FullscreenCheck;
		private System.Windows.Forms.ComboBox modes;
		private Zalralix.UI.FancyLabel ResolutionNoteLabel;
		private System.Windows.Forms.ComboBox cboDisplayDevices;
		private Zalralix.UI.FancyLabel ResolutionLabel;
		private Zalralix.UI.TextElement CompatibilityModeCheckText;
		private Zalralix.UI.SkinnedCheckBox CompatibilityModeCheck;
		private Zalralix.UI.TextElement ColorCheckTxt;
		private Zalralix.UI.SkinnedCheckBox ColorCheck;
	}
}
