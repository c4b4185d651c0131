/*
 * Shows a small borderless, topmost form with a translated caption above a thin strip that
 * animates a moving gradient while the form is visible. Showing the form starts a 25 ms timer, and
 * each tick redraws the strip off-screen and moves the gradient seam 5 pixels. Hiding the form
 * stops the timer. Close requests are marked cancelled before the base handler runs.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Threading;

namespace Zalralix.Data {
	internal class Updating : System.Windows.Forms.Form {
		private System.Windows.Forms.Panel LoadStrip;
		private System.Windows.Forms.Timer timer;
		private Zalralix.UI.TextElement UpdatingText;
		private System.ComponentModel.Container components;
		private System.Random random = new System.Random();
		/// <summary>
		/// Pixel offset of the seam between the two gradients. It grows by 5 each tick and resets
		/// to 0 once it passes the strip width.
		/// </summary>
		private int updateBarIterator;
		/// <summary>
		/// Flips on each reset so the two colours trade sides, and the sweep carries on from where
		/// it left off.
		/// </summary>
		private bool updateBarColourSwap;
		public Updating() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			timer = new System.Windows.Forms.Timer();
			timer.Interval = 25;
			timer.Tick += new System.EventHandler(timer_Tick);

			// Replaces the designer's fixed caption with the translated text.
			this.UpdatingText.TextValue = Zalralix.Languages.ResourceLanguage.Translate("Updating");
		}

		private void timer_Tick(object sender, System.EventArgs e) {
			AnimateLoadingBar();
		}
		
		private void AnimateLoadingBar() {
			lock(this) {
				Graphics g = Graphics.FromHwnd(LoadStrip.Handle);
				// Painting into a bitmap and copying it in one DrawImage call keeps half-painted
				// frames off screen.
				Bitmap bitmap = new Bitmap(LoadStrip.Width, LoadStrip.Height);
				Graphics offScreen = Graphics.FromImage(bitmap);

				Rectangle rect = LoadStrip.ClientRectangle;
				// Example with a 108-pixel strip and an offset of 20: this fill covers x from 20
				// to 108 (width 89). The second brush spans -88 to 21 and fills x from 0 to 20, so
				// both gradients meet at 20.
				rect.X += updateBarIterator;

				Color c1 = Color.Silver;
				Color c2 = this.BackColor;

				if(updateBarColourSwap) {
					Color colour = c1;
					c1 = c2;
					c2 = colour;
				}

				Brush brush = new LinearGradientBrush(rect, c1, c2,
					LinearGradientMode.Horizontal);
				
				// rect.Width +1 because of a rounding error, a 1 pixel strip does not fill
				// it would then appear flickering
				rect.Width = rect.Width - updateBarIterator + 1;

				if(rect.Width > 0) {
					offScreen.FillRectangle(brush, rect);
				}

				brush.Dispose();

				rect.Width = LoadStrip.ClientSize.Width + 1;
				rect.X -= LoadStrip.ClientSize.Width;

				brush = new LinearGradientBrush(rect, c2, c1, LinearGradientMode.Horizontal);
				rect.Width = updateBarIterator + 1;
				rect.X = 0;

				if(rect.Width > 0) {
					offScreen.FillRectangle(brush, rect);
				}

				brush.Dispose();

				// The two vertical fades blend the strip's top and bottom halves toward the form
				// colour, leaving a soft centre line.
				rect = new Rectangle(0, 0, LoadStrip.ClientSize.Width, LoadStrip.ClientSize.Height / 2);
				brush = new LinearGradientBrush(rect, this.BackColor, Color.FromArgb(0, this.BackColor),
					LinearGradientMode.Vertical);
				offScreen.FillRectangle(brush, rect);
				brush.Dispose();

				rect = new Rectangle(0, LoadStrip.ClientSize.Height / 2, LoadStrip.ClientSize.Width, LoadStrip.ClientSize.Height / 2);
				brush = new LinearGradientBrush(rect, Color.FromArgb(0, this.BackColor), this.BackColor,
					LinearGradientMode.Vertical);
				offScreen.FillRectangle(brush, rect);
				brush.Dispose();
			
				// The outer quarters fade horizontally into the form colour, so the strip's ends
				// blend into the background.
				brush = new LinearGradientBrush(new Rectangle(0, 0, LoadStrip.ClientSize.Width / 4, LoadStrip.ClientSize.Height),
					this.BackColor, Color.FromArgb(0, this.BackColor),
					LinearGradientMode.Horizontal);
				offScreen.FillRectangle(brush, new Rectangle(0, 0, LoadStrip.ClientSize.Width / 4 - 2, LoadStrip.ClientSize.Height)
					);
				brush.Dispose();

				brush = new LinearGradientBrush(new Rectangle(LoadStrip.ClientSize.Width * 3 / 4, 0, LoadStrip.ClientSize.Width / 4,
					LoadStrip.ClientSize.Height),
					Color.FromArgb(0, this.BackColor), this.BackColor,
					LinearGradientMode.Horizontal);
				offScreen.FillRectangle(brush, new Rectangle(LoadStrip.ClientSize.Width * 3 / 4 + 1, 0, LoadStrip.ClientSize.Width / 4 - 1, LoadStrip.ClientSize.Height));
				brush.Dispose();

				offScreen.Dispose();

				g.DrawImage(bitmap, 0, 0);
				g.Dispose();
				bitmap.Dispose();


				updateBarIterator += 5;

				// With 108 pixels, the offset reaches 110 after 22 ticks, then resets and swaps
				// the colours.
				if(updateBarIterator > LoadStrip.ClientSize.Width) {
					updateBarIterator = 0;
					updateBarColourSwap = !updateBarColourSwap;
				}
			}
		}

		/// <summary>
		/// Ties the timer to visibility, so no repainting happens while the form is hidden.
		/// </summary>
		protected override void OnVisibleChanged(System.EventArgs e) {
			if(this.Visible) {
				timer.Start();
			}
			else {
				timer.Stop();
			}

			base.OnVisibleChanged (e);
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			// The timer is disposed whether or not disposing is true.
			timer.Dispose();
				
			if(disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		protected override void OnClosing(CancelEventArgs e) {
			// Marking the close as cancelled keeps the form alive, so it can be hidden and shown
			// again.
			e.Cancel = true;
			base.OnClosing (e);
		}



		//form design code
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Updating));
			this.LoadStrip = new System.Windows.Forms.Panel();
			this.UpdatingText = new Zalralix.UI.TextElement();
			this.SuspendLayout();
			// 
			// LoadStrip
			// 
			this.LoadStrip.Location = new System.Drawing.Point(10, 37);
			this.LoadStrip.Name = "LoadStrip";
			this.LoadStrip.Size = new System.Drawing.Size(108, 8);
			this.LoadStrip.TabIndex = 1;
			// 
			// UpdatingText
			// 
			this.UpdatingText.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(68)), ((System.Byte)(68)), ((System.Byte)(68)));
			this.UpdatingText.DisableFade = false;
			this.UpdatingText.Highlight = false;
			this.UpdatingText.Location = new System.Drawing.Point(2, 4);
			this.UpdatingText.Name = "UpdatingText";
			this.UpdatingText.Size = new System.Drawing.Size(124, 26);
			this.UpdatingText.TabIndex = 2;
			this.UpdatingText.Tag2 = null;
			this.UpdatingText.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.UpdatingText.TextColour = System.Drawing.Color.WhiteSmoke;
			this.UpdatingText.TextColour2 = System.Drawing.Color.Gainsboro;
			this.UpdatingText.TextFont = new System.Drawing.Font("Verdana", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.UpdatingText.TextValue = "Updating";
			// 
			// Updating
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(78)), ((System.Byte)(78)), ((System.Byte)(78)));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this.ClientSize = new System.Drawing.Size(128, 48);
			this.Controls.Add(this.UpdatingText);
			this.Controls.Add(this.LoadStrip);
			this.DoubleBuffered = true;
			this.ForeColor = System.Drawing.SystemColors.ControlText;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Updating";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Loading";
			this.TopMost = true;
			this.ResumeLayout(false);
		}
		#endregion

		
		
	}
}
