/*
 * Builds one fixed-layout list row for a product: an icon, title and summary on the left, then
 * price, category and date columns on the right. The constructor creates the child controls, lets
 * SetSize place them from the requested size, and then fills text, picture and colours from the
 * product. ImgPersistance login state can hide the price text or all three columns. Afterwards
 * PriceText rewrites the price column, and Highlight switches a highlight colour, saving and
 * restoring the previous one through the unhighlighted field.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zalralix.Data;
using Zalralix.UI;
using Zalralix.Resources;
using Zalralix.Languages;
namespace Zalralix.FrontEnd
{
	internal class ModuleItem2 : UserControl
	{
		// Image Element - contains the picture/icon element
		private UI.PictureElement ImageElement;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private Panel NamePanel;
		private TextElement DescriptionTextElement;
		private TextElement NameElement;
		private Panel PricePanel;
		private Panel CategoryPanel;
		private Panel DatePanel;
		private TextElement PriceTextElement;
		private TextElement CategoryElementA;
		private TextElement CategoryElementB;
		private TextElement DateTextElement;

		public ModuleItem2(Zalralix.Data.Product p, int width, int height, bool scrollVisible)
		{
			// Must run first, since SetSize and the rest of the constructor size and fill the
			// controls it creates.
			InitializeComponent();

			SetSize(width, height, scrollVisible);

			// Name Element
			if(p != null)
			{
				NameElement.TextValue = p.Name;
				DescriptionTextElement.TextValue = p.Summary;
				
				// Category
				CategoryElementA.TextValue = p.CategoryMajor;
				CategoryElementB.TextValue = p.CategoryMinor;

				string date = " ";

				if (p.Date != null)
					date = Zalralix.Resources.ResourceManager.GetDate(p.Date);

				if (p.Date != null)
				{
					// Shortens the year inside the formatted date: 2006 becomes 6, padded below to
					// 06, and 2015 becomes 15; Replace swaps every occurrence of the full year.
					string Year = (p.Date.Year - 2000).ToString();
					if (p.Date.Year < 2010)
						// Add leading 0 if less than year 2010
						Year = "0" + Year;

					date = date.Replace(p.Date.Year.ToString(), Year);
				}

				DateTextElement.TextValue = date;

				// Price
				if (p.Owned == true || p.Price == 500)
					PriceTextElement.TextValue = ResourceLanguage.Translate("Installed");
				else
				{
					// Reached only for products that are neither owned nor priced at 500, which
					// the branch above labels Installed.
					if (ImgPersistance.UserLoggedInWithoutPassword)
						PriceTextElement.Visible = false;

					// Logged-out users see only the name panel, stretched to the row's full width.
					if(!ImgPersistance.UserLoggedIn )
					{
						PricePanel.Visible = false;
						CategoryPanel.Visible = false;
						DatePanel.Visible = false;
						NamePanel.Width = this.Width;
					}

					if (p.Price == 0)
						PriceTextElement.TextValue = ResourceLanguage.Translate("Included");
					else
					{
						if (p.Price == 500)
						{
							PriceTextElement.TextValue = "Installed";
						}
						else
							PriceTextElement.TextValue = ResourceLanguage.Translate("Available");
					}
				}

				// Picture
				ImageElement.BackgroundImage = p.BeginGetImageThumb();
				// A null thumbnail falls back to the placeholder image.
				if (ImageElement.BackgroundImage == null)
					ImageElement.BackgroundImage = Zalralix.Resources.ResourceManager.GetModulePlaceholder();
			}

			//Get the download percentage
			if (p != null && p.Owned == true && p.ModuleInstalled == false && p.ProductIsHardware == false)
			{
				// Runs after the price block, so for these owned products it replaces Installed: a
				// DownloadPercent of 45 becomes 0.45, which the P format prints with no decimals,
				// as 45%.
				PriceTextElement.TextValue = string.Format("{0:P00}", p.InstallModule.DownloadPercent * 0.01f);
			}

			if (p != null && p.ProductIsHardware == true)
			{
				this.BackColor = Color.FromArgb(82, 87, 94);
				NamePanel.BackColor = Color.FromArgb(62, 67, 74);
				PricePanel.BackColor = Color.FromArgb(62, 67, 74);
				CategoryPanel.BackColor = Color.FromArgb(62, 67, 74);
				DatePanel.BackColor = Color.FromArgb(62, 67, 74);
			}

			if (p != null && p.UnsupportedThirdParty == true)
			{
				NameElement.TextColour = Color.FromArgb(244, 240, 234);
				DescriptionTextElement.TextColour = Color.FromArgb(244, 240, 234);
			}
		}

		public string PriceText
		{
			set
			{
				PriceTextElement.TextValue = value;
			}
		}

		/// <summary>
		/// Saved when highlighting turns on and put back when it turns off; the setter's equality
		/// guard keeps a second true from saving WhiteSmoke as the colour to restore.
		/// </summary>
		Color unhighlighted;

		/// <summary>
		/// Acts only when the value differs from NameElement.Highlight. Clearing it brings back the
		/// colour the row had before.
		/// </summary>
		public bool Highlight
		{
			set
			{
				if (value != NameElement.Highlight)
				{
					if (value == true)
					{
						NameElement.Highlight = true;
						unhighlighted = this.BackColor;
						this.BackColor = System.Drawing.Color.WhiteSmoke;
					}
					else
					{
						NameElement.Highlight = false;
						this.BackColor = unhighlighted;
					}
				}
			}
		}


		private void SetSize(int width, int height, bool scrollVisible)
		{
			// Each right-hand column is 13.6% of the width, with 1-pixel margins and 2-pixel gaps.
			// For width 490 a column is (int)66.64 = 66 wide, so date sits at x 423, category at
			// 355 and price at 287, and the name panel spans 284 pixels from x 1.
			float widthF = (float)width;
			this.SuspendLayout();

			this.Width = width;
			this.Height = height;

			float panelWidth = .136F;

			// Date panel
			DatePanel.Width = (int)(widthF * panelWidth);
			DatePanel.Height = height - 2;
			DatePanel.Location = new Point(width - DatePanel.Width - 1, 1);
			
			// Category panel
			CategoryPanel.Width = (int)(widthF * panelWidth);
			CategoryPanel.Height = height - 2;
			CategoryPanel.Location = new Point(width - DatePanel.Width * 2 - 3, 1);

			// Price panel
			PricePanel.Width = (int)(widthF * panelWidth);
			PricePanel.Height = height - 2;
			PricePanel.Location = new Point(width - DatePanel.Width * 3 - 5, 1);
			
			// Name Panel
			int differenceInHeight = ((NamePanel.Height - 2) * 48 / 42) -
										(NamePanel.Height - 2);
			// differenceInHeight above uses NamePanel's height before this resize, which is the
			// designer's 44 on the first call: 42 * 48 / 42 - 42 = 6 extra pixels of icon width,
			// keeping the 48:42 icon shape.
			NamePanel.Location = new Point(1, 1);
			NamePanel.Width = PricePanel.Location.X - 3;
			NamePanel.Height = height - 2;

			// Image Element
			ImageElement.Width = NamePanel.Height - 2 + differenceInHeight;
			// For a 48-pixel row the name panel is 46 tall, so the icon is 46 - 2 + 6 = 50 wide
			// and 44 tall, and the name text starts at 48 + 6 = 54.
			ImageElement.Height = NamePanel.Height - 2;

			// Name Element
			NameElement.Location = new Point(height + differenceInHeight, 1);
			NameElement.Width = NamePanel.Width - height - differenceInHeight;
			NameElement.Height = NamePanel.Height / 2;
			
			// Description Element
			DescriptionTextElement.Location = new Point(height + height / 16 + differenceInHeight, height / 2);
			DescriptionTextElement.Width = NamePanel.Width - DescriptionTextElement.Location.X - differenceInHeight;
			DescriptionTextElement.Height = height / 4;
			
			// Coin Element
			PriceTextElement.Location = new Point(2, 3 + DatePanel.Height / 5);
			PriceTextElement.Width = DatePanel.Width - 4;
			PriceTextElement.Height = DatePanel.Height / 2;

			// Date Element
			DateTextElement.Location = new Point(0, 5 + DatePanel.Height / 4);
			// With a scroll bar visible the date text narrows by width * 15 / 500 pixels, which is
			// 14 at width 490.
			if (scrollVisible == true)
				DateTextElement.Width = DatePanel.Width - width * 15 / 500;
			else
				DateTextElement.Width = DatePanel.Width;
			DateTextElement.Height = DatePanel.Height / 3;
			
			// Category Element
			CategoryElementA.Location = new Point(2, 4 + DatePanel.Height / 10 + DatePanel.Height / 20);
			// Uses DatePanel's size for a CategoryPanel child, since all three columns share
			// width and height.
			CategoryElementA.Width = DatePanel.Width - 4;
			CategoryElementA.Height = DatePanel.Height / 3 - 2;

			// Category Element
			CategoryElementB.Location = new Point(2, 4 + DatePanel.Height / 2 - DatePanel.Height / 10 + DatePanel.Height / 20);
			CategoryElementB.Width = DatePanel.Width - 4;
			CategoryElementB.Height = DatePanel.Height / 3 - 2;

			this.ResumeLayout();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.NamePanel = new System.Windows.Forms.Panel();
			this.DescriptionTextElement = new TextElement();
			this.NameElement = new TextElement();
			this.ImageElement = new UI.PictureElement();
			this.PricePanel = new System.Windows.Forms.Panel();
			this.PriceTextElement = new TextElement();
			this.CategoryPanel = new System.Windows.Forms.Panel();
			this.CategoryElementB = new Zalralix.UI.TextElement();
			this.CategoryElementA = new Zalralix.UI.TextElement();
			this.DatePanel = new System.Windows.Forms.Panel();
			this.DateTextElement = new TextElement();
			this.NamePanel.SuspendLayout();
			this.PricePanel.SuspendLayout();
			this.CategoryPanel.SuspendLayout();
			this.DatePanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// NamePanel
			// 
			this.NamePanel.BackColor = Color.FromArgb(68, 68, 68);
			this.NamePanel.Controls.Add(this.DescriptionTextElement);
			this.NamePanel.Controls.Add(this.NameElement);
			this.NamePanel.Controls.Add(this.ImageElement);
			this.NamePanel.Location = new System.Drawing.Point(2, 2);
			this.NamePanel.Name = "NamePanel";
			this.NamePanel.Size = new System.Drawing.Size(286, 44);
			this.NamePanel.TabIndex = 1;
			// 
			// DescriptionTextElement
			// 
			this.DescriptionTextElement.BackColor = System.Drawing.Color.Transparent;
			this.DescriptionTextElement.DisableFade = false;
			this.DescriptionTextElement.Highlight = false;
			this.DescriptionTextElement.Location = new System.Drawing.Point(48, 23);
			this.DescriptionTextElement.Name = "DescriptionTextElement";
			this.DescriptionTextElement.Size = new System.Drawing.Size(238, 12);
			this.DescriptionTextElement.TabIndex = 2;
			this.DescriptionTextElement.TabStop = false;
			this.DescriptionTextElement.Tag2 = null;
			this.DescriptionTextElement.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.DescriptionTextElement.TextColour = System.Drawing.Color.LightGray;
			this.DescriptionTextElement.TextColour2 = null;
			this.DescriptionTextElement.TextFont = new System.Drawing.Font("Microsoft Sans Serif", 21.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.DescriptionTextElement.TextValue = "Official zalralix product";
			// 
			// NameElement
			// 
			this.NameElement.BackColor = System.Drawing.Color.Transparent;
			this.NameElement.DisableFade = false;
			this.NameElement.Highlight = false;
			this.NameElement.Location = new System.Drawing.Point(44, 1);
			this.NameElement.Name = "NameElement";
			this.NameElement.Size = new System.Drawing.Size(242, 21);
			this.NameElement.TabIndex = 1;
			this.NameElement.TabStop = false;
			this.NameElement.Tag2 = null;
			this.NameElement.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.NameElement.TextColour = System.Drawing.Color.WhiteSmoke;
			this.NameElement.TextColour2 = null;
			this.NameElement.TextFont = new System.Drawing.Font("Verdana", 20.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.NameElement.TextValue = "Discover the Planets";
			// 
			// ImageElement
			// 
			this.ImageElement.BackgroundImage = Zalralix.Resources.ResourceManager.GetModuleIcon();
			this.ImageElement.Location = new System.Drawing.Point(1, 1);
			this.ImageElement.Name = "ImageElement";
			this.ImageElement.Size = new System.Drawing.Size(48, 42);
			this.ImageElement.TabIndex = 0;
			// 
			// PricePanel
			// 
			this.PricePanel.BackColor = Color.FromArgb(68, 68, 68);
			this.PricePanel.Controls.Add(this.PriceTextElement);
			this.PricePanel.Location = new System.Drawing.Point(290, 2);
			this.PricePanel.Name = "PricePanel";
			this.PricePanel.Size = new System.Drawing.Size(64, 44);
			this.PricePanel.TabIndex = 2;
			// 
			// PriceTextElement
			// 
			this.PriceTextElement.BackColor = System.Drawing.Color.Transparent;
			this.PriceTextElement.DisableFade = false;
			this.PriceTextElement.Highlight = false;
			this.PriceTextElement.Location = new System.Drawing.Point(2, 3);
			this.PriceTextElement.Name = "PriceTextElement";
			this.PriceTextElement.Size = new System.Drawing.Size(61, 23);
			this.PriceTextElement.TabIndex = 0;
			this.PriceTextElement.TabStop = false;
			this.PriceTextElement.Tag = "";
			this.PriceTextElement.Tag2 = null;
			this.PriceTextElement.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.PriceTextElement.TextColour = System.Drawing.Color.LightSlateGray;
			this.PriceTextElement.TextColour2 = null;
			this.PriceTextElement.TextFont = new System.Drawing.Font("Verdana", 24F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.PriceTextElement.TextValue = "$4.00";
			// 
			// CategoryPanel
			// 
			this.CategoryPanel.BackColor = Color.FromArgb(68, 68, 68);
			this.CategoryPanel.Controls.Add(this.CategoryElementB);
			this.CategoryPanel.Controls.Add(this.CategoryElementA);
			this.CategoryPanel.Location = new System.Drawing.Point(356, 2);
			this.CategoryPanel.Name = "CategoryPanel";
			this.CategoryPanel.Size = new System.Drawing.Size(64, 44);
			this.CategoryPanel.TabIndex = 3;
			// 
			// CategoryElementB
			// 
			this.CategoryElementB.BackColor = System.Drawing.Color.Transparent;
			this.CategoryElementB.DisableFade = false;
			this.CategoryElementB.Highlight = false;
			this.CategoryElementB.Location = new System.Drawing.Point(2, 23);
			this.CategoryElementB.Name = "CategoryElementB";
			this.CategoryElementB.Size = new System.Drawing.Size(61, 17);
			this.CategoryElementB.TabIndex = 1;
			this.CategoryElementB.TabStop = false;
			this.CategoryElementB.Tag2 = null;
			this.CategoryElementB.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.CategoryElementB.TextColour = System.Drawing.Color.FromArgb(150, 160, 180);
			this.CategoryElementB.TextColour2 = null;
			this.CategoryElementB.TextFont = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.CategoryElementB.TextValue = "abc";
			// 
			// CategoryElementA
			// 
			this.CategoryElementA.BackColor = System.Drawing.Color.Transparent;
			this.CategoryElementA.DisableFade = false;
			this.CategoryElementA.Highlight = false;
			this.CategoryElementA.Location = new System.Drawing.Point(2, 4);
			this.CategoryElementA.Name = "CategoryElementA";
			this.CategoryElementA.Size = new System.Drawing.Size(62, 17);
			this.CategoryElementA.TabIndex = 0;
			this.CategoryElementA.TabStop = false;
			this.CategoryElementA.Tag2 = null;
			this.CategoryElementA.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.CategoryElementA.TextColour = System.Drawing.Color.FromArgb(150, 160, 180);
			this.CategoryElementA.TextColour2 = null;
			this.CategoryElementA.TextFont = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.CategoryElementA.TextValue = "abc";
			// 
			// DatePanel
			// 
			this.DatePanel.BackColor = Color.FromArgb(68, 68, 68);
			this.DatePanel.Controls.Add(this.DateTextElement);
			this.DatePanel.Location = new System.Drawing.Point(422, 2);
			this.DatePanel.Name = "DatePanel";
			this.DatePanel.Size = new System.Drawing.Size(64, 44);
			this.DatePanel.TabIndex = 4;
			// 
			// DateTextElement
			// 
			this.DateTextElement.BackColor = System.Drawing.Color.Transparent;
			this.DateTextElement.DisableFade = false;
			this.DateTextElement.Highlight = false;
			this.DateTextElement.Location = new System.Drawing.Point(4, 6);
			this.DateTextElement.Name = "DateTextElement";
			this.DateTextElement.Size = new System.Drawing.Size(59, 29);
			this.DateTextElement.TabIndex = 0;
			this.DateTextElement.TabStop = false;
			this.DateTextElement.Tag2 = null;
			this.DateTextElement.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.DateTextElement.TextColour = System.Drawing.Color.Silver;
			this.DateTextElement.TextColour2 = null;
			this.DateTextElement.TextFont = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.DateTextElement.TextValue = "4/04/06";
			// 
			// ModuleItem2
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = Color.FromArgb(72, 72, 72);
			this.Controls.Add(this.DatePanel);
			this.Controls.Add(this.CategoryPanel);
			this.Controls.Add(this.PricePanel);
			this.Controls.Add(this.NamePanel);
			this.Name = "ModuleItem2";
			this.Size = new System.Drawing.Size(490, 48);
			this.NamePanel.ResumeLayout(false);
			this.PricePanel.ResumeLayout(false);
			this.CategoryPanel.ResumeLayout(false);
			this.DatePanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
