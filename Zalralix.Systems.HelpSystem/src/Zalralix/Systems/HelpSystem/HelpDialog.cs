/*
 * Shows a paged help dialog for one help file. The constructor loads '<helpFile>.<language>' as
 * XML, or '<helpFile>.eng' if that is missing. The title comes from the 'name' attribute of the
 * root 'help' element, and each 'page' element supplies its page's 'text' attribute. The browser
 * area shows the help file itself, the same for every page, while Previous and Next step the text
 * through SetPage. A process-wide hide list, loaded or created once by the static constructor,
 * records per file name whether to show the dialog, and each write through AbortDialog saves it
 * back to the machine file.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.IO;

using Zalralix.Languages;
using Zalralix.UI;
using Zalralix.Data;

using HelpSystem.Properties;

namespace Zalralix.Systems.HelpSystem
{
	/// <summary>
	/// The paged help dialog.
	/// </summary>
	internal class HelpDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.WebBrowser HelpImage;

		private XmlDocument doc;
		private XmlElement help;
		private XmlNodeList pages;
		
		/// <summary>
		/// Index of the page last shown by SetPage; Next and Previous step from it.
		/// </summary>
		private int page;
		/// <summary>
		/// Directory and bare name of helpFile; file also keys the hide list, so every language
		/// version shares one entry.
		/// </summary>
		private string dir;
		private string file;
		private string filename;
		private System.Windows.Forms.Label Title;
		private System.Windows.Forms.Label HelpText;
		private System.Windows.Forms.Button Previous;
		private System.Windows.Forms.Button Next;
		private System.Windows.Forms.Button CloseButton;
		private System.Windows.Forms.GroupBox PageGroup;
		private System.Windows.Forms.CheckBox NoShowAgain;
		private System.Windows.Forms.PictureBox HelpImageFrame;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Machine-wide hide list: a root 'hideHelp' with one attribute per help file name (XML-encoded,
		/// so 'my help.png' is 'my_x0020_help.png'). 'True' means show, and 'False' means the user
		/// chose not to see that help again.
		/// </summary>
		private static string helpHideFile = "pub_help.xml";

		/// <summary>
		/// Root of the hide-list document, shared by every dialog in the process.
		/// </summary>
		private static XmlElement helpHideList;

		static HelpDialog()
		{
			if (!ImgPersistance.Instance.PublicMachineFileExists(helpHideFile))
			{
				XmlDocument doc = new XmlDocument();
				helpHideList = doc.CreateElement("hideHelp");
				doc.AppendChild(helpHideList);
				using (System.IO.Stream s = ImgPersistance.Instance.CreateMachinePublicFile(helpHideFile))
				{
					doc.Save(s);
				}
			}
			else
			{
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				using (System.IO.Stream s = ImgPersistance.Instance.OpenMachinePublicFile(helpHideFile))
				{
					doc.Load(s);
				}
                
				helpHideList = doc["hideHelp"];
			}
		}

		public bool AbortDialog
		{
			get
			{
				// A missing attribute means show. A stored 'False' means abort; text that
				// Boolean.Parse rejects throws, which Help.Show reports as a failure.
				if (helpHideList.Attributes[XmlConvert.EncodeLocalName(file)] == null)
				{
					return false;
				}
				else
				{
					return !System.Boolean.Parse(helpHideList.Attributes[XmlConvert.EncodeLocalName(file)].Value);
				}
			}
			set
			{
				if (helpHideList.Attributes[XmlConvert.EncodeLocalName(file)] != null)
				{
					// Stored inverted: AbortDialog = true writes 'False'. The whole document is
					// then rewritten, keeping the other files' entries.
					helpHideList.Attributes[XmlConvert.EncodeLocalName(file)].Value = (!value).ToString();
				}
				else
				{
					XmlAttribute attribute = helpHideList.OwnerDocument.CreateAttribute(XmlConvert.EncodeLocalName(file));
					attribute.Value = (!value).ToString();
					helpHideList.Attributes.Append(attribute);
				}
                
				using (System.IO.Stream s = ImgPersistance.Instance.CreateMachinePublicFile(helpHideFile))
				{
					helpHideList.OwnerDocument.Save(s);
				}
			}
		}

        
		public bool ShowAgainCheckbox
		{
			set
			{
				NoShowAgain.Visible = value;
				if (!value)
				{
					// With the check box hidden, the buttons drop from y=168 to 190 into its band;
					// setting true later does not move them back.
					CloseButton.Location = new Point(CloseButton.Location.X, 190);
					Next.Location = new Point(Next.Location.X, 190);
					Previous.Location = new Point(Previous.Location.X, 190);
				}
			}
		}

		public HelpDialog(string helpFile)
		{
			InitializeComponent();
            
			// For helpFile 'help/intro.png' the XML tried first is 'help/intro.png.<language>',
			// then 'help/intro.png.eng'.
			filename = helpFile + "." + ResourceLanguage.CurrentLanguage;
			if (!File.Exists(filename))
			{
				filename = helpFile + ".eng";
			}

			doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.Load(filename);
			help = doc["help"];
			pages = help.GetElementsByTagName("page");
			Title.Text = help.Attributes.GetNamedItem("name").Value;
            
			dir = new System.IO.FileInfo(helpFile).Directory.FullName;
			file = new System.IO.FileInfo(helpFile).Name;
			// With no 'page' elements SetPage returns at once, leaving the designer text and both
			// buttons enabled.
			SetPage(0);
            
			// Runs after the title and page text are set, so those are also passed through
			// ResourceLanguage.Translate.
			Translate(this);
		}

		/// <summary>
		/// Depth-first: children are translated before their parent. A null translation keeps the
		/// text, and controls that throw NotSupportedException are skipped.
		/// </summary>
		private void Translate(Control control)
		{
			foreach (Control c in control.Controls)
				Translate(c);
			try
			{
				string tran = ResourceLanguage.Translate(control.Text);
				if (tran != null)
					control.Text = tran;
			}
			catch (NotSupportedException) {}
			
		}

		private void SetPage(int index)
		{
			if (index >= pages.Count || index < 0)
				return;

			string html = null;

			switch (new System.IO.FileInfo(file).Extension.ToLower())
			{
				case ".jpg":
				case ".jpeg":
				case ".png":
				case ".bmp":
					html = "<html><body topmargin=0 leftmargin=0 bottommargin=0 rightmargin=0>"
						+ "<img border=0 src=\"" + dir + "/" + file + "\"/></body></html>";
					break;
				case ".swf":
					html = "<html><body topmargin=0 leftmargin=0 bottommargin=0 rightmargin=0>"
						+ "<object type=\"application/x-shockwave-flash\" data=\"" + dir+"/" + file + "\"width=\"320\" height=\"240\">"
						+ "<param name=\"movie\" value=\"" + dir+"/" + file + "\" />"
						+ "<img src=\"" + dir+"/" + file + ".png\" width=\"320\" height=\"240\" alt=\"\" />"
						+ "</object>"
						+ "</body></html>";
					break;
			}

			if (html == null)
			{
				HelpImage.Navigate(dir+"\\"+file);
			}

			if (html != null)
			{
				// The 'about:' prefix makes the browser render the string as the page.
				HelpImage.Navigate("about:" + html);
			}

			HelpText.Text = pages[index].Attributes.GetNamedItem("text").Value;

			page = index;
			// On a single-page help both buttons end up disabled.
			Next.Enabled = (index != (pages.Count - 1));
			Previous.Enabled = (index != 0);
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HelpDialog));
            this.HelpImage = new System.Windows.Forms.WebBrowser();
            this.Title = new System.Windows.Forms.Label();
            this.PageGroup = new System.Windows.Forms.GroupBox();
            this.NoShowAgain = new System.Windows.Forms.CheckBox();
            this.CloseButton = new System.Windows.Forms.Button();
            this.Next = new System.Windows.Forms.Button();
            this.Previous = new System.Windows.Forms.Button();
            this.HelpText = new System.Windows.Forms.Label();
            this.HelpImageFrame = new System.Windows.Forms.PictureBox();
            this.PageGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.HelpImageFrame)).BeginInit();
            this.SuspendLayout();
            // 
            // HelpImage
            // 
            this.Icon = Zalralix.Resources.ResourceManager.GetFormIcon();
            this.HelpImage.AllowWebBrowserDrop = false;
            this.HelpImage.IsWebBrowserContextMenuEnabled = false;
            this.HelpImage.Location = new System.Drawing.Point(8, 32);
            this.HelpImage.Name = "HelpImage";
            this.HelpImage.ScriptErrorsSuppressed = true;
            this.HelpImage.ScrollBarsEnabled = false;
            this.HelpImage.Size = new System.Drawing.Size(320, 240);
            this.HelpImage.TabIndex = 0;
            this.HelpImage.TabStop = false;
            this.HelpImage.WebBrowserShortcutsEnabled = false;
            // 
            // Title
            // 
            this.Title.BackColor = System.Drawing.Color.Transparent;
            this.Title.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Title.ForeColor = System.Drawing.Color.Navy;
            this.Title.Location = new System.Drawing.Point(8, 0);
            this.Title.Name = "Title";
            this.Title.Size = new System.Drawing.Size(320, 30);
            this.Title.TabIndex = 1;
            this.Title.Text = "Title";
            // 
            // PageGroup
            // 
            this.PageGroup.BackColor = System.Drawing.Color.Transparent;
            this.PageGroup.Controls.Add(this.NoShowAgain);
            this.PageGroup.Controls.Add(this.CloseButton);
            this.PageGroup.Controls.Add(this.Next);
            this.PageGroup.Controls.Add(this.Previous);
            this.PageGroup.Controls.Add(this.HelpText);
            this.PageGroup.Location = new System.Drawing.Point(8, 274);
            this.PageGroup.Name = "PageGroup";
            this.PageGroup.Size = new System.Drawing.Size(320, 222);
            this.PageGroup.TabIndex = 2;
            this.PageGroup.TabStop = false;

            // 
            // NoShowAgain
            // 
            this.NoShowAgain.Location = new System.Drawing.Point(8, 200);
            this.NoShowAgain.Name = "NoShowAgain";
            this.NoShowAgain.Size = new System.Drawing.Size(208, 16);
            this.NoShowAgain.TabIndex = 4;
            this.NoShowAgain.Text = "Do not show this help dialog again";
            // 
            // CloseButton
            // 
            this.CloseButton.Location = new System.Drawing.Point(232, 168);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new System.Drawing.Size(75, 23);
            this.CloseButton.TabIndex = 3;
            this.CloseButton.Text = "Close";
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // Next
            // 
            this.Next.Location = new System.Drawing.Point(96, 168);
            this.Next.Name = "Next";
            this.Next.Size = new System.Drawing.Size(75, 23);
            this.Next.TabIndex = 2;
            this.Next.Text = ">> Next";
            this.Next.Click += new System.EventHandler(this.Next_Click);
            // 
            // Previous
            // 
            this.Previous.Location = new System.Drawing.Point(8, 168);
            this.Previous.Name = "Previous";
            this.Previous.Size = new System.Drawing.Size(75, 23);
            this.Previous.TabIndex = 1;
            this.Previous.Text = "Previous <<";
            this.Previous.Click += new System.EventHandler(this.Previous_Click);
            // 
            // HelpText
            // 
            this.HelpText.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.HelpText.ForeColor = System.Drawing.Color.Navy;
            this.HelpText.Location = new System.Drawing.Point(8, 16);
            this.HelpText.Name = "HelpText";
            this.HelpText.Size = new System.Drawing.Size(304, 144);
            this.HelpText.TabIndex = 0;
            this.HelpText.Text = "HelpText";
            // 
            // HelpImageFrame
            // 
            this.HelpImageFrame.BackColor = System.Drawing.Color.Navy;
            this.HelpImageFrame.Location = new System.Drawing.Point(6, 30);
            this.HelpImageFrame.Name = "HelpImageFrame";
            this.HelpImageFrame.Size = new System.Drawing.Size(324, 244);
            this.HelpImageFrame.TabIndex = 3;
            this.HelpImageFrame.TabStop = false;
            // 
            // HelpDialog
            // 
            this.ClientSize = new System.Drawing.Size(336, 506);
            this.Controls.Add(this.PageGroup);
            this.Controls.Add(this.Title);
            this.Controls.Add(this.HelpImage);
            this.Controls.Add(this.HelpImageFrame);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "HelpDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Help System";
            this.TopMost = true;
            this.PageGroup.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.HelpImageFrame)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion

		private void CloseButton_Click(object sender, System.EventArgs e)
		{
			// The opt-out is saved before closing, so it applies from the next Help.Show.
			if (NoShowAgain.Checked)
				AbortDialog = true;

			Close();
		}

		private void Next_Click(object sender, System.EventArgs e)
		{
			SetPage(++page);
		}

		private void Previous_Click(object sender, System.EventArgs e)
		{
			SetPage(--page);		
		}
		

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaintBackground(e);
			Brush brush = new System.Drawing.Drawing2D.LinearGradientBrush(this.ClientRectangle, SystemColors.ControlLightLight, SystemColors.Control, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
			// The brush spans the whole client area, so repainting only the clip rectangle still
			// matches the rest of the gradient.
			e.Graphics.FillRectangle(brush, e.ClipRectangle);
			brush.Dispose();
		}
	}
}
