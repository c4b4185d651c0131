using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

using Zalralix.Systems.CameraSelect;
using Zalralix.UI;
using Zalralix.Toolkit;
using Zalralix.Systems.HelpSystem;

namespace CameraSelect
{
	/// <summary>
	///	User should use this panel to control the camera
	/// </summary>
	public class CameraSelectPanel : System.Windows.Forms.UserControl
	{
		private CameraSelectLogic logic = null;

		/// <summary>
		/// The timer that triggers to requests new frames from the camera
		/// </summary>
		private System.Windows.Forms.Timer timer;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private FadedComboBox Configurations;
		private FadedComboBox VideoDevices;
		private Zalralix.Systems.CameraSelect.PreviewWindow PreviewWindow;
		private Zalralix.UI.FancyLabel TitleLabel;
		private Zalralix.UI.SkinnedButton ConfigCamera;
		private Zalralix.UI.SkinnedButton Help1;
		private Zalralix.UI.SkinnedButton Help2;
		private Zalralix.UI.SkinnedButton ConfigManual;
		private Zalralix.UI.FancyLabel DeviceLabel;
		private Zalralix.UI.FancyLabel CalibrationLabel;
		private Zalralix.UI.SkinnedCheckBox CameraOpCheck;
		private Zalralix.UI.TextElement CamOpText;
		private Zalralix.UI.TextElement LowResCheckTxt;
		private Zalralix.UI.SkinnedCheckBox LowResCheck;


		/// <summary>
		/// constructor
		/// </summary>
		public CameraSelectPanel()
		{
			// Required designer support.
			InitializeComponent();

			// start the timer for the camera update
			timer = new System.Windows.Forms.Timer();
			// set to 25ms
			timer.Interval = 25;
			// The timer is not started here. VideoDevices_SelectedIndexChanged starts it once a
			// device is selected. At 25 ms it ticks at most 40 times a second.
			timer.Tick += new EventHandler(timer_Tick);

			// Enable double buffering
			DoubleBuffered = true;

			// Attach event handlers
			VideoDevices.SelectedIndexChanged += new EventHandler(VideoDevices_SelectedIndexChanged);
			this.ConfigCamera.Click += new EventHandler(ConfigCamera_Click);
			this.Configurations.SelectedIndexChanged += new EventHandler(Configurations_SelectedIndexChanged);
			this.ConfigManual.Click += new EventHandler(ConfigManual_Click);
			this.Help1.Click += new EventHandler(this.HelpButton_Click);
			this.Help2.Click += new EventHandler(this.HelpButton2_Click);
			this.CameraOpCheck.CheckedChanged += new EventHandler(EnableCamera_CheckedChanged);
			this.LowResCheck.CheckedChanged += new System.EventHandler(this.CameraLowRes_CheckedChanged);
		}

		public bool InitaliseCamera()
		{
			if (logic != null)
				return true; //Camera aready initalised.

			logic = new CameraSelectLogic();
			//check for video devices
			if(!logic.CheckDeviceCount())
			{
				logic = null;
				return false;
			}
			return true;
		}

		/// <summary>
		/// Must be called before exiting this control
		/// </summary>
		public void ShutdownCamera()
		{
			// Guarded so that repeated calls do nothing. The timer is stopped in the same
			// UI-thread call that clears logic, so no tick runs against a null logic.
			if(logic != null)
			{
				// save logic state
				logic.Save();
				// dispose of logic
				logic.Dispose();
				logic = null;
				//stop the timer
				timer.Stop();
				// Clear the combo boxes
				VideoDevices.Items.Clear();
				Configurations.Items.Clear();
			}
		}

		/// <summary>
		/// Called after this control is loaded and visible
		/// </summary>
		public void InitaliseComponents()
		{
			if(logic == null)
				InitaliseCamera();

			// update combo box lists
			foreach( string device in logic.Devices)
				VideoDevices.Items.Add(device);

			foreach( string configuration in logic.Configurations)
				Configurations.Items.Add(configuration);

			// initalize combo box selections
			Configurations.SelectedIndex = logic.Configuration;
			// Configurations is selected before VideoDevices because the device handler overwrites
			// the configuration selection with logic.Configuration. Setting a SelectedIndex fires
			// its handler, which writes back to logic and, for devices, starts the timer.
			VideoDevices.SelectedIndex = logic.DeviceSelection;

			// With no stored device, the first entry is chosen. This change from -1 to 0 fires the
			// handler. With no devices the timer never starts.
			if(logic.DeviceSelection == -1 && logic.Devices.Length > 0)
				VideoDevices.SelectedIndex = 0;

			if(logic.Configuration == -1 && logic.Configurations.Length > 0)
				Configurations.SelectedIndex = 0; // if no configs available


			// initalize checkboxes
			this.CameraOpCheck.Checked = logic.CameraEnabled;
			this.LowResCheck.Checked = logic.CameraLowRes;

			// Reset loadingdialog flag.
			Zalralix.Systems.HelpSystem.Help.LoadingDialog = false;
		}

		/// <summary>
		/// Event handler for video device selection that triggers the new video devices to be sent to logic
		/// </summary>
		private void VideoDevices_SelectedIndexChanged(object sender, EventArgs e)
		{
			logic.DeviceSelection = VideoDevices.SelectedIndex;

			// if error that the new device did not initalise then reset back to the old device
			if(logic.DeviceSelection != VideoDevices.SelectedIndex)
				MessageBox.Show( Language.Translate("Unable to initalize camera"), Language.Translate("Error"),  MessageBoxButtons.OK, MessageBoxIcon.Warning );

			// Restart the timer
			timer.Start();

			// config selection will have changed
			// This fires Configurations_SelectedIndexChanged, which writes the same value back to
			// logic.
			Configurations.SelectedIndex = logic.Configuration;

			// Checkbox stay the same
			LowResCheck.Checked = logic.CameraLowRes;
		}

		/// <summary>
		/// timer tick callback -> requests a new frame from the camera
		/// </summary>
		private void timer_Tick(object sender, EventArgs e)
		{
			// The timer keeps ticking while the camera is disabled. Ticks just return early.
			if(! logic.CameraEnabled)
				return;

			//check if a new frame is avaliable
			if(logic.NewFrameAvaliable)
			{
				lock(PreviewWindow)
				{
					// get frame and show to user in preview window
					PreviewWindow.Map = logic.GetFrame(PreviewWindow.Width, PreviewWindow.Height, true);
					PreviewWindow.Invalidate();
				}
			}
		}

		/// <summary>
		/// Event handler for 'ConfigCamera' button
		/// </summary>
		private void ConfigCamera_Click(object sender, System.EventArgs e)
		{
			// prevent the small render window updating whilst the dialog is shown
			PreviewWindow.configurationShowing = true;
			// prevent the parent form from being active
			this.ParentForm.Enabled = false;
			// get logic to show the camera configuration dialog produced for the device (if one was avaliable)
			logic.ConfigureCamera();
			// allow the parent form to be active again
			this.ParentForm.Enabled = true;
			// allow the preview window to update
			PreviewWindow.configurationShowing = false;
		}

		/// <summary>
		/// Event handler for configuration combox box - changes distortion calibration values
		/// </summary>
		private void Configurations_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// This also runs when code sets SelectedIndex during initialisation, device change and
			// after manual calibration.
			logic.Configuration = Configurations.SelectedIndex;
			LowResCheck.Checked = logic.CameraLowRes;
		}

		/// <summary>
		/// Event handler for 'ConfigManual' button
		/// </summary>
		private void ConfigManual_Click(object sender, System.EventArgs arg)
		{
			// pause camera updating
			timer.Stop();
			// The control is disabled because DoEvents below pumps messages, and a second click
			// here would otherwise re-enter this handler.
			this.Enabled = false; // prevent access to interface

			Zalralix.Systems.HelpSystem.Help.LoadingDialog = true;
			Zalralix.Systems.HelpSystem.Help.SetLoadingDialogPosition(this);

			// The dialog is created on the UI thread. Only its camera initialisation runs on the
			// worker.
			var de = new DistortionEdit(logic);
			Exception throwex = null;

			var worker = new Thread(() =>
				{
					try
					{
						de.InitaliseCamera();
					}
					catch (Exception ex)
					{
						throwex = ex;
					}
				});

			worker.Start();

			// This waits in 25 ms slices and pumps messages between them, so the UI keeps painting
			// while the worker runs.
			while (!worker.Join(25))
				Application.DoEvents();

			// An exception left unhandled on the worker thread would end the process. It is
			// captured there and rethrown here on the UI thread instead, once the panel is usable
			// again.
			if (throwex != null)
			{
				Zalralix.Systems.HelpSystem.Help.LoadingDialog = false;
				this.Enabled = true;
				timer.Start();
				throw new Exception("Inner exception", throwex);
			}

			Zalralix.Systems.HelpSystem.Help.LoadingDialog = false;

			// show the manual window in a modal dialog
			de.ShowDialog();
			this.Enabled = true; // allow access to interface
			this.BringToFront();
			// start updating camera
			timer.Start();
			// The list is rebuilt from logic after the dialog closes, so it matches logic's
			// current configurations and selection.
			Configurations.Items.Clear();
			foreach(string configuration in logic.Configurations)
				Configurations.Items.Add(configuration);
			Configurations.SelectedIndex = logic.Configuration;
		}

		private void HelpButton_Click(object sender, System.EventArgs e)
		{
		}

		private void HelpButton2_Click(object sender, System.EventArgs e)
		{
		}

		private void EnableCamera_CheckedChanged(object sender, System.EventArgs e)
		{
			// Enable elements
			this.DeviceLabel.Enabled = this.CameraOpCheck.Checked;
			// Every device-dependent control follows the enable checkbox, except ConfigManual,
			// which the designer keeps disabled like Help1 and Help2.
			this.VideoDevices.Enabled = this.CameraOpCheck.Checked;
			this.ConfigCamera.Enabled = this.CameraOpCheck.Checked;
			this.LowResCheck.Enabled = this.CameraOpCheck.Checked;
			this.LowResCheckTxt.Enabled = this.CameraOpCheck.Checked;
			this.CalibrationLabel.Enabled = this.CameraOpCheck.Checked;
			this.Configurations.Enabled = this.CameraOpCheck.Checked;
			PreviewWindow.Enabled = this.CameraOpCheck.Checked;

			// Update logic
			this.logic.CameraEnabled = this.CameraOpCheck.Checked;
			// Refresh control to prevent odd artefacts
			this.Invalidate(true);
		}

		private void CameraLowRes_CheckedChanged(object sender, System.EventArgs e)
		{
			logic.CameraLowRes = LowResCheck.Checked;
		}

		#region Windows Form Designer generated code
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null)
				components.Dispose();
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			Configurations = new FadedComboBox();
			VideoDevices = new FadedComboBox();
			LowResCheckTxt = new Zalralix.UI.TextElement();
			LowResCheck = new Zalralix.UI.SkinnedCheckBox();
			CamOpText = new Zalralix.UI.TextElement();
			CameraOpCheck = new Zalralix.UI.SkinnedCheckBox();
			CalibrationLabel = new Zalralix.UI.FancyLabel();
			DeviceLabel = new Zalralix.UI.FancyLabel();
			Help2 = new Zalralix.UI.SkinnedButton();
			ConfigManual = new Zalralix.UI.SkinnedButton();
			Help1 = new Zalralix.UI.SkinnedButton();
			ConfigCamera = new Zalralix.UI.SkinnedButton();
			TitleLabel = new Zalralix.UI.FancyLabel();
			PreviewWindow = new Zalralix.Systems.CameraSelect.PreviewWindow();
			((System.ComponentModel.ISupportInitialize)(this.PreviewWindow)).BeginInit();
			this.SuspendLayout();
			// 
			// Configurations
			// 
			Configurations.BackColor = System.Drawing.Color.FromArgb(48, 48, 48);
			Configurations.Cursor = Cursors.Default;
			Configurations.Location = new System.Drawing.Point(11, 221);
			Configurations.DropDownStyle = ComboBoxStyle.DropDownList;
			Configurations.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			Configurations.ForeColor = System.Drawing.Color.Gainsboro;
			Configurations.Name = "Configurations";
			Configurations.Size = new System.Drawing.Size(240, 21);
			Configurations.TabIndex = 8;
			Configurations.Tag = "264, 21";
			// 
			// VideoDevices
			// 
			VideoDevices.BackColor = System.Drawing.Color.FromArgb(48, 48, 48);
			VideoDevices.Cursor = Cursors.Default;
			VideoDevices.Location = new System.Drawing.Point(11, 81);
			VideoDevices.DropDownStyle = ComboBoxStyle.DropDownList;
			VideoDevices.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			VideoDevices.ForeColor = System.Drawing.Color.Gainsboro;
			VideoDevices.Name = "VideoDevices";
			VideoDevices.Size = new System.Drawing.Size(240, 21);
			VideoDevices.TabIndex = 9;
			VideoDevices.Tag = "264, 21";
			// 
			// LowResCheckTxt
			// 
			this.LowResCheckTxt.BackColor = System.Drawing.Color.FromArgb(68, 68, 68);
			this.LowResCheckTxt.DisableFade = true;
			this.LowResCheckTxt.Highlight = false;
			this.LowResCheckTxt.Location = new System.Drawing.Point(33, 144);
			this.LowResCheckTxt.Name = "LowResCheckTxt";
			this.LowResCheckTxt.Size = new System.Drawing.Size(216, 15);
			this.LowResCheckTxt.TabIndex = 34;
			this.LowResCheckTxt.Tag = "216, 15";
			this.LowResCheckTxt.Tag2 = null;
			this.LowResCheckTxt.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.LowResCheckTxt.TextColour = System.Drawing.Color.Gainsboro;
			this.LowResCheckTxt.TextColour2 = null;
			this.LowResCheckTxt.TextFont = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.LowResCheckTxt.TextValue = "Run Camera at lower resolution";
			// 
			// LowResCheck
			// 
			this.LowResCheck.BrightnessBias = 0;
			this.LowResCheck.ButtonFont = null;
			this.LowResCheck.ButtonText = null;
			this.LowResCheck.Checked = false;
			this.LowResCheck.CheckText = this.LowResCheckTxt;
			this.LowResCheck.Cursor = Cursors.Hand;
			this.LowResCheck.DisableFade = true;
			this.LowResCheck.Location = new System.Drawing.Point(10, 140);
			this.LowResCheck.Name = "LowResCheck";
			this.LowResCheck.Size = new System.Drawing.Size(23, 22);
			this.LowResCheck.TabIndex = 33;
			this.LowResCheck.Tag = "23, 22";
			// 
			// CamOpText
			// 
			this.CamOpText.BackColor = System.Drawing.Color.FromArgb(68, 68, 68);
			this.CamOpText.DisableFade = false;
			this.CamOpText.Highlight = false;
			this.CamOpText.Location = new System.Drawing.Point(284, 58);
			this.CamOpText.Name = "CamOpText";
			this.CamOpText.Size = new System.Drawing.Size(188, 15);
			this.CamOpText.TabIndex = 32;
			this.CamOpText.Tag = "188, 15";
			this.CamOpText.Tag2 = null;
			this.CamOpText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.CamOpText.TextColour = System.Drawing.Color.Gainsboro;
			this.CamOpText.TextColour2 = null;
			this.CamOpText.TextFont = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.CamOpText.TextValue = "Enable Camera Operation";
			// 
			// CameraOpCheck
			// 
			this.CameraOpCheck.BrightnessBias = 0;
			this.CameraOpCheck.ButtonFont = null;
			this.CameraOpCheck.ButtonText = null;
			this.CameraOpCheck.Checked = true;
			this.CameraOpCheck.CheckText = this.CamOpText;
			this.CameraOpCheck.Cursor = Cursors.Hand;
			this.CameraOpCheck.DisableFade = false;
			this.CameraOpCheck.Location = new System.Drawing.Point(261, 54);
			this.CameraOpCheck.Name = "CameraOpCheck";
			this.CameraOpCheck.Size = new System.Drawing.Size(23, 22);
			this.CameraOpCheck.TabIndex = 31;
			this.CameraOpCheck.Tag = "23, 22";
			// 
			// CalibrationLabel
			// 
			this.CalibrationLabel.DisableFade = true;
			this.CalibrationLabel.Font = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.CalibrationLabel.ForeColor = System.Drawing.Color.Gainsboro;
			this.CalibrationLabel.Location = new System.Drawing.Point(11, 186);
			this.CalibrationLabel.Name = "CalibrationLabel";
			this.CalibrationLabel.Size = new System.Drawing.Size(240, 32);
			this.CalibrationLabel.TabIndex = 30;
			this.CalibrationLabel.Tag = "264, 32";
			this.CalibrationLabel.Text = "Please select the Calibration File that is the closest match to your Video Device";
			// 
			// DeviceLabel
			// 
			this.DeviceLabel.DisableFade = true;
			this.DeviceLabel.Font = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.DeviceLabel.ForeColor = System.Drawing.Color.Gainsboro;
			this.DeviceLabel.Location = new System.Drawing.Point(11, 59);
			this.DeviceLabel.Name = "DeviceLabel";
			this.DeviceLabel.Size = new System.Drawing.Size(240, 19);
			this.DeviceLabel.TabIndex = 29;
			this.DeviceLabel.Tag = "264, 19";
			this.DeviceLabel.Text = "Please select a Video Capture Device:";
			// 
			// Help2
			// 
			this.Help2.BrightnessBias = 0;
			this.Help2.ButtonFont = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Help2.ButtonText = "Help_alt";
			this.Help2.Cursor = Cursors.Hand;
			this.Help2.DisableFade = true;
			this.Help2.Enabled = false;
			this.Help2.Location = new System.Drawing.Point(137, 248);
			this.Help2.Name = "Help2";
			this.Help2.Size = new System.Drawing.Size(73, 30);
			this.Help2.TabIndex = 28;
			this.Help2.Tag = "73, 30";
			// 
			// ConfigManual
			// 
			this.ConfigManual.BrightnessBias = 0;
			this.ConfigManual.ButtonFont = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ConfigManual.ButtonText = "Calibrate Manually";
			this.ConfigManual.Cursor = Cursors.Hand;
			this.ConfigManual.DisableFade = true;
			this.ConfigManual.Enabled = false;
			this.ConfigManual.Location = new System.Drawing.Point(9, 248);
			this.ConfigManual.Name = "ConfigManual";
			this.ConfigManual.Size = new System.Drawing.Size(128, 30);
			this.ConfigManual.TabIndex = 27;
			this.ConfigManual.Tag = "128, 30";
			// 
			// Help1
			// 
			this.Help1.BrightnessBias = 0;
			this.Help1.ButtonFont = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Help1.ButtonText = "Help";
			this.Help1.Cursor = Cursors.Hand;
			this.Help1.DisableFade = true;
			this.Help1.Enabled = false;
			this.Help1.Location = new System.Drawing.Point(137, 108);
			this.Help1.Name = "Help1";
			this.Help1.Size = new System.Drawing.Size(73, 30);
			this.Help1.TabIndex = 26;
			this.Help1.Tag = "73, 30";
			// 
			// ConfigCamera
			// 
			this.ConfigCamera.BrightnessBias = 0;
			this.ConfigCamera.ButtonFont = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ConfigCamera.ButtonText = "Configure Camera";
			this.ConfigCamera.Cursor = Cursors.Hand;
			this.ConfigCamera.DisableFade = true;
			this.ConfigCamera.Location = new System.Drawing.Point(9, 108);
			this.ConfigCamera.Name = "ConfigCamera";
			this.ConfigCamera.Size = new System.Drawing.Size(128, 30);
			this.ConfigCamera.TabIndex = 25;
			this.ConfigCamera.Tag = "128, 30";
			// 
			// TitleLabel
			// 
			this.TitleLabel.DisableFade = false;
			this.TitleLabel.Font = new System.Drawing.Font("Verdana", 36F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.TitleLabel.ForeColor = System.Drawing.Color.Gainsboro;
			this.TitleLabel.Location = new System.Drawing.Point(3, 6);
			this.TitleLabel.Name = "TitleLabel";
			this.TitleLabel.Size = new System.Drawing.Size(522, 44);
			this.TitleLabel.TabIndex = 22;
			this.TitleLabel.Tag = "522, 44";
			this.TitleLabel.Text = "Camera Setup";
			// 
			// PreviewWindow
			// 
			this.PreviewWindow.BackColor = System.Drawing.Color.FromArgb(48, 48, 48);
			this.PreviewWindow.BorderStyle = BorderStyle.FixedSingle;
			this.PreviewWindow.Location = new System.Drawing.Point(265, 80);
			this.PreviewWindow.Name = "PreviewWindow";
			this.PreviewWindow.Size = new System.Drawing.Size(260, 195);
			this.PreviewWindow.TabIndex = 10;
			this.PreviewWindow.TabStop = false;
			this.PreviewWindow.Tag = "260, 195";
			// 
			// CameraSelectPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.FromArgb(68, 68, 68);
			this.Controls.Add(this.LowResCheckTxt);
			this.Controls.Add(this.LowResCheck);
			this.Controls.Add(this.CamOpText);
			this.Controls.Add(this.CameraOpCheck);
			this.Controls.Add(this.CalibrationLabel);
			this.Controls.Add(this.DeviceLabel);
			this.Controls.Add(this.Help2);
			this.Controls.Add(this.ConfigManual);
			this.Controls.Add(this.Help1);
			this.Controls.Add(this.ConfigCamera);
			this.Controls.Add(this.TitleLabel);
			this.Controls.Add(Configurations);
			this.Controls.Add(VideoDevices);
			this.Controls.Add(this.PreviewWindow);
			this.Name = "CameraSelectPanel";
			this.Size = new System.Drawing.Size(535, 300);
			this.Tag = "535, 300";
			((System.ComponentModel.ISupportInitialize)(this.PreviewWindow)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion


	}
}
