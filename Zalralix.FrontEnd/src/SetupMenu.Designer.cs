namespace Zalralix.FrontEnd
{
	partial class SetupMenu
	{
		/// <summary>
		/// Designer variable used to keep track of non-visual components.
		/// </summary>
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.Panel loadStrip;
		private Zalralix.UI.TextElement loading;
		private Zalralix.UI.TextElement error;

		/// <summary>
		/// Disposes resources used by the control.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// </summary>
		private void InitializeComponent()
		{
			this.loadStrip = new System.Windows.Forms.Panel();
			this.loading = new Zalralix.UI.TextElement();
			this.error = new Zalralix.UI.TextElement();
			this.SuspendLayout();
			// 
			// loadStrip
			// 
			this.loadStrip.Location = new System.Drawing.Point(183, 146);
			this.loadStrip.Name = "loadStrip";
			this.loadStrip.Size = new System.Drawing.Size(168, 12);
			this.loadStrip.TabIndex = 1;
			this.loadStrip.Tag = "";
			this.loadStrip.Visible = false;
			// 
			// loading
			// 
			this.loading.BackColor = System.Drawing.Color.Transparent;
			this.loading.DisableFade = false;
			this.loading.Highlight = false;
			this.loading.Location = new System.Drawing.Point(180, 111);
			this.loading.Name = "loading";
			this.loading.Size = new System.Drawing.Size(177, 16);
			this.loading.TabIndex = 2;
			this.loading.Tag = "177, 16";
			this.loading.Tag2 = null;
			this.loading.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.loading.TextColour = System.Drawing.Color.White;
			this.loading.TextColour2 = System.Drawing.Color.Gray;
			this.loading.TextFont = new System.Drawing.Font("Verdana", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.loading.TextValue = "Loading";
			this.loading.Visible = false;
			// 
			// error
			// 
			this.error.BackColor = System.Drawing.Color.Transparent;
			this.error.DisableFade = false;
			this.error.Highlight = false;
			this.error.Location = new System.Drawing.Point(0, 128);
			this.error.Name = "error";
			this.error.Size = new System.Drawing.Size(535, 17);
			this.error.TabIndex = 3;
			this.error.Tag = "535, 17";
			this.error.Tag2 = null;
			this.error.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.error.TextColour = System.Drawing.Color.WhiteSmoke;
			this.error.TextColour2 = System.Drawing.Color.Gray;
			this.error.TextFont = new System.Drawing.Font("Verdana", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.error.TextValue = "error";
			this.error.Visible = false;
			// 
			// SetupMenu
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.FromArgb(68, 68, 68);
			this.Controls.Add(this.error);
			this.Controls.Add(this.loading);
			this.Controls.Add(this.loadStrip);
			this.Name = "SetupMenu";
			this.Size = new System.Drawing.Size(535, 300);
			this.Tag = "!535, 300";
			this.ResumeLayout(false);
		}
	}
}
