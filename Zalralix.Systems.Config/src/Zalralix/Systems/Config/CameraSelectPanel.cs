/*
 * A settings panel lets the user pick a capture device and a calibration configuration, switch the
 * camera and its low resolution mode on or off, and watch a live preview. All state lives in a
 * CameraSelector that InitaliseCamera creates. InitaliseComponents fills the combo boxes from it,
 * and the change handlers write each choice straight back to it. A 25 ms timer polls it for frames
 * while the camera is enabled. Manual calibration hands the same selector to DistortionEdit.
 * ShutdownCamera saves and disposes it, after which InitaliseCamera must run again before any
 * handler fires.
 */
using System;
using System.Windows.Forms;
using Zalralix.Data;
using Zalralix.Video;
using Zalralix.Toolkit;
using System.Drawing;
using Zalralix.Systems.HelpSystem;
using Help = Zalralix.Systems.HelpSystem.Help;
using Zalralix.Systems.CameraCalib;

namespace Zalralix.Systems.Config
{
    /// <summary>
    /// The designer code builds the controls, and the constructor then adds the timer and handlers;
    /// nothing touches the camera until InitaliseCamera runs.
    /// </summary>
    public class CameraSelectPanel : UserControl
    {
        /// <summary>
        /// This is null until InitaliseCamera runs. Every event handler dereferences it.
        /// </summary>
        CameraSelector logic = null;
        /// <summary>
        /// Drives preview polling: it starts when a device is selected and stops around manual
        /// calibration and on shutdown.
        /// </summary>
        Timer timer;

        public CameraSelectPanel()
        {
            InitializeComponent();

            // Created but not started here; CameraDevices_SelectedIndexChanged starts it.
            this.timer = new Timer();
            this.timer.Interval = 25;
            this.timer.Tick += new EventHandler(timer_Tick);
            this.DoubleBuffered = true;

            // Handlers are wired before InitaliseComponents sets SelectedIndex, so filling the
            // lists also pushes the selections into the logic.
            CameraDevices.SelectedIndexChanged += new EventHandler(CameraDevices_SelectedIndexChanged);
            ConfigCamera.Click += new EventHandler(ConfigCamera_Click);
            Configurations.SelectedIndexChanged += new EventHandler(Configurations_SelectedIndexChanged);
            ConfigManual.Click += new EventHandler(ConfigManual_Click);
           
            Help1.Click += new EventHandler(HelpButton_Click);
            Help2.Click += new EventHandler(HelpButton2_Click);
            CameraOpCheck.CheckedChanged += new EventHandler(EnableCamera_CheckedChanged);
            LowResCheck.CheckedChanged += new EventHandler(CameraLowRes_CheckedChanged);
        }

        /// <summary>
        /// Runs the camera selction logic
        /// </summary>
        /// <returns>true on success, false on failure</returns>
        public bool InitaliseCamera()
        {
            // Repeated calls keep the existing selector.
            if (logic != null) //already created
                return true;
            logic = new CameraSelector();

            if (!logic.CheckDeviceCount())
            {
                // The failed selector is dropped, so a later call builds a fresh one.
                logic = null;
                return false;
            }

            return true;
        }
        /// <summary>
        /// Shutdowns the Camera selection logic if it exists.
        /// </summary>
        public void ShutdownCamera()
        {
            // The parameterless form always saves first.
            ShutdownCamera(true);
        }
        /// <summary>
        /// Shutdowns the Camera selection logic if it exists.
        /// </summary>
        public void ShutdownCamera(Boolean save)
        {
            // Save must run before Dispose, because the logic is unusable once it is disposed.
            if (logic != null)
            {
                if(save)
                    logic.Save();
                logic.Dispose();
                logic = null;
                // timer_Tick dereferences logic, so the timer is stopped once logic is gone.
                timer.Stop();
                // Emptied so that a later InitaliseComponents lists each entry once.
                CameraDevices.Items.Clear();
                Configurations.Items.Clear();
            }
        }
        /// <summary>
        /// Optains all the components from the logic
        /// </summary>
        public void InitaliseComponents()
        {
            // The result of InitaliseCamera is ignored here, so the lists fill even when the
            // device check fails.
            if (logic == null)
                InitaliseCamera();
            // Items are appended to whatever the lists already hold, and only ShutdownCamera
            // empties them, so two calls without it list each entry twice.
            foreach(String device in logic.CameraDevices)
                CameraDevices.Items.Add(device);
            foreach (String config in logic.Configurations)
                Configurations.Items.Add(config);
            // The logic reports -1 when nothing is stored. Setting SelectedIndex fires the change
            // handlers, which write the value back to the logic.
            Configurations.SelectedIndex = this.logic.Configuration;
            CameraDevices.SelectedIndex = this.logic.CameraDeviceSelection;
            // With no stored device, the first device is used if any exist. An empty list stays at
            // -1.
            if (logic.CameraDeviceSelection == -1 && logic.CameraDevices.Length > 0)
            {
                CameraDevices.SelectedIndex = 0;
            }
            if (logic.Configuration == -1 && logic.Configurations.Length > 0)
            {
                Configurations.SelectedIndex = 0;
            }
            // The check boxes are set last, after a configuration is chosen, because choosing one
            // also updates LowResCheck; this line then takes its value straight from the logic.
            CameraOpCheck.Checked = this.logic.CameraEnabled;
            LowResCheck.Checked = this.logic.CameraLowRes;
            // Clears the loading flag that ConfigManual_Click also raises and lowers.
            Help.LoadingDialog = false;
        }

        void ConfigManual_Click(object sender, EventArgs arg)
        {
            // With the panel's timer stopped, only the dialog's own timer reads frames from the
            // shared selector, and Enabled = false blocks input to the panel in the meantime.
            timer.Stop();
            Enabled = false;
            Help.LoadingDialog = true;
            Help.SetLoadingDialogPosition(this);
            DistortionEdit de = new DistortionEdit(this.logic);
            System.Exception ex = null;
            // The calibration editor's camera starts on a worker thread so that this thread can
            // keep pumping messages while it starts.
            System.Threading.Thread thr = new System.Threading.Thread(() =>
            {
                try
                {
                    
                    de.InitaliseCamera();
                }
                catch (System.Exception e)
                {
                    // When Join returns true the worker has finished, so the UI thread reads ex
                    // only after its last write.
                    ex = e;
                }
            });
            thr.Start();
            // Waits in 25 ms slices and runs Application.DoEvents between them, so the loading
            // dialog keeps painting during startup.
            while (!thr.Join(25))
                Application.DoEvents();
            // Any exception from the worker is thrown again here on the UI thread, with the
            // original kept as the inner exception, once the panel is usable again.
            if (ex != null)
            {
                Help.LoadingDialog = false;
                Enabled = true;
                timer.Start();
                throw new System.Exception("Inner exception", ex);
            }
            Help.LoadingDialog = false;
            // ShowDialog blocks until the dialog closes; by then its OnFormClosed has switched
            // high resolution off.
            de.ShowDialog();
            Enabled = true;
            BringToFront();
            timer.Start();
            // The editor works on the same logic object, so the list is rebuilt from it after the
            // dialog closes.
            Configurations.Items.Clear();
            foreach (String config in this.logic.Configurations)
                Configurations.Items.Add(config);
            // Setting the index fires Configurations_SelectedIndexChanged, which writes the index
            // back to the logic and refreshes LowResCheck.
            Configurations.SelectedIndex = this.logic.Configuration;
        }

        void Configurations_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Both combo handlers dereference logic, so they must not fire before InitaliseCamera
            // has succeeded.
            logic.Configuration = this.Configurations.SelectedIndex;
            // The low resolution box is read back from the logic after the configuration is
            // written, so it shows what the logic reports for the new choice.
            LowResCheck.Checked = logic.CameraLowRes;
        }

        void CameraDevices_SelectedIndexChanged(object sender, EventArgs e)
        {
            logic.CameraDeviceSelection = this.CameraDevices.SelectedIndex;
            // The logic can refuse a device index. Reading the value back shows whether the chosen
            // device was accepted.
            if (logic.CameraDeviceSelection != CameraDevices.SelectedIndex)
            {
                MessageBox.Show(Zalralix.Languages.ResourceLanguage.Translate("Unable to initalize camera"), Zalralix.Languages.ResourceLanguage.Translate("Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            // Selecting a device is what starts preview polling, including the first selection
            // made by InitaliseComponents.
            timer.Start();
            // Changing the device can change which configuration is selected, so the combo box is
            // synced from the logic.
            Configurations.SelectedIndex = logic.Configuration;
            LowResCheck.Checked = logic.CameraLowRes; //forced 
        }

        void timer_Tick(object sender, EventArgs e)
        {
            // No frames are fetched while the camera is switched off.
            if (!logic.CameraEnabled) //disabled?
                return; //ignore
            if (this.logic.NewFrameAvaliable)
                lock (this.PreviewWindow)
                {
                    // Each frame is requested at the preview's current size. At the designed
                    // 260x195 that is one frame per tick, about every 25 ms.
                    this.PreviewWindow.Map = logic.GetFrame(PreviewWindow.Width, PreviewWindow.Height, true);
                    // Invalidate only queues a repaint, so the new Map is drawn after this handler
                    // returns and the lock is released.
                    this.PreviewWindow.Invalidate();
                }
        }

        void ConfigCamera_Click(object sender, EventArgs e)
        {
            PreviewWindow.configurationShowing = true;
            // The whole form takes no input while the device's own settings dialog is open.
            ParentForm.Enabled = false;
                logic.ConfigureCamera();
                ParentForm.Enabled = true;
            PreviewWindow.configurationShowing = false;
        }

        void HelpButton_Click(object sender, EventArgs e)
        {
        }

        void HelpButton2_Click(object sender, EventArgs e)
        {
        }

        void EnableCamera_CheckedChanged(object sender, EventArgs e)
        {
            // Each control tied to camera use follows the box, while CameraOpCheck and CamOpText
            // stay enabled so the camera can be switched back on.
            DeviceLabel.Enabled = CameraOpCheck.Checked;
            CameraDevices.Enabled = CameraOpCheck.Checked;
            ConfigCamera.Enabled = CameraOpCheck.Checked;
            LowResCheck.Enabled = CameraOpCheck.Checked;
            LowResCheckTxt.Enabled = CameraOpCheck.Checked;
            CalibrationLabel.Enabled = CameraOpCheck.Checked;
            Configurations.Enabled = CameraOpCheck.Checked;
            PreviewWindow.Enabled = CameraOpCheck.Checked;
            // The controls are enabled or disabled first, then the logic is updated.
            // Invalidate(true) repaints the child controls in their new state.
            this.logic.CameraEnabled = this.CameraOpCheck.Checked;
            this.Invalidate(true);
        }

        void CameraLowRes_CheckedChanged(object sender, EventArgs e)
        {
            // Writes the box straight to the logic; like the other handlers, it needs a live
            // logic.
            this.logic.CameraLowRes = this.LowResCheck.Checked;
        }

        #region Designer generated code.

        /// <summary>
        /// Only designer components are disposed here; the camera selector is released through
        /// ShutdownCamera, not Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Both combo boxes use the DropDownList style, so the user can pick only listed entries,
        /// whose indexes map straight onto the logic's arrays.
        /// </summary>
        private FadedComboBox Configurations;
        private FadedComboBox CameraDevices;
        private PreviewWindow PreviewWindow;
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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.LowResCheckTxt = new Zalralix.UI.TextElement();
            this.LowResCheck = new Zalralix.UI.SkinnedCheckBox();
            this.CamOpText = new Zalralix.UI.TextElement();
            this.CameraOpCheck = new Zalralix.UI.SkinnedCheckBox();
            this.CalibrationLabel = new Zalralix.UI.FancyLabel();
            this.DeviceLabel = new Zalralix.UI.FancyLabel();
            this.Help2 = new Zalralix.UI.SkinnedButton();
            this.ConfigManual = new Zalralix.UI.SkinnedButton();
            this.Help1 = new Zalralix.UI.SkinnedButton();
            this.ConfigCamera = new Zalralix.UI.SkinnedButton();
            this.TitleLabel = new Zalralix.UI.FancyLabel();
            this.Configurations = new Zalralix.Systems.Config.FadedComboBox();
            this.CameraDevices = new Zalralix.Systems.Config.FadedComboBox();
            this.PreviewWindow = new PreviewWindow();
            ((System.ComponentModel.ISupportInitialize)(this.PreviewWindow)).BeginInit();
            this.SuspendLayout();
            // 
            // LowResCheckTxt
            // 
            this.LowResCheckTxt.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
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
            this.LowResCheckTxt.TextFont = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.LowResCheckTxt.TextValue = "Run Camera at lower resolution";
            // 
            // LowResCheck
            // 
            this.LowResCheck.BrightnessBias = 0;
            this.LowResCheck.ButtonFont = null;
            this.LowResCheck.ButtonText = null;
            this.LowResCheck.Checked = false;
            this.LowResCheck.CheckText = this.LowResCheckTxt;
            this.LowResCheck.Cursor = System.Windows.Forms.Cursors.Hand;
            this.LowResCheck.DisableFade = true;
            this.LowResCheck.FlatAppearance.BorderSize = 0;
            this.LowResCheck.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.LowResCheck.Location = new System.Drawing.Point(10, 140);
            this.LowResCheck.Name = "LowResCheck";
            this.LowResCheck.Size = new System.Drawing.Size(23, 22);
            this.LowResCheck.TabIndex = 33;
            this.LowResCheck.TabStop = false;
            this.LowResCheck.Tag = "23, 22";
            this.LowResCheck.Underlined = false;
            // 
            // CamOpText
            // 
            this.CamOpText.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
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
            this.CamOpText.TextFont = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.CamOpText.TextValue = "Enable Camera Operation";
            // 
            // CameraOpCheck
            // 
            this.CameraOpCheck.BrightnessBias = 0;
            this.CameraOpCheck.ButtonFont = null;
            this.CameraOpCheck.ButtonText = null;
            this.CameraOpCheck.Checked = true;
            this.CameraOpCheck.CheckText = this.CamOpText;
            this.CameraOpCheck.Cursor = System.Windows.Forms.Cursors.Hand;
            this.CameraOpCheck.DisableFade = false;
            this.CameraOpCheck.FlatAppearance.BorderSize = 0;
            this.CameraOpCheck.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.CameraOpCheck.Location = new System.Drawing.Point(261, 54);
            this.CameraOpCheck.Name = "CameraOpCheck";
            this.CameraOpCheck.Size = new System.Drawing.Size(23, 22);
            this.CameraOpCheck.TabIndex = 31;
            this.CameraOpCheck.TabStop = false;
            this.CameraOpCheck.Tag = "23, 22";
            this.CameraOpCheck.Underlined = false;
            // 
            // CalibrationLabel
            // 
            this.CalibrationLabel.DisableFade = true;
            this.CalibrationLabel.Font = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.CalibrationLabel.ForeColor = System.Drawing.Color.Gainsboro;
            this.CalibrationLabel.Location = new System.Drawing.Point(11, 186);
            this.CalibrationLabel.Name = "CalibrationLabel";
            this.CalibrationLabel.Size = new System.Drawing.Size(240, 32);
            this.CalibrationLabel.TabIndex = 30;
            this.CalibrationLabel.Tag = "240, 32";
            this.CalibrationLabel.Text = "Please select the Calibration File that is the closest match to your Video Device" +
                "";
            // 
            // DeviceLabel
            // 
            this.DeviceLabel.DisableFade = true;
            this.DeviceLabel.Font = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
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
            this.Help2.ButtonFont = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.Help2.ButtonText = "Help_alt";
            this.Help2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.Help2.DisableFade = true;
            this.Help2.Enabled = false;
            this.Help2.FlatAppearance.BorderSize = 0;
            this.Help2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Help2.Location = new System.Drawing.Point(137, 248);
            this.Help2.Name = "Help2";
            this.Help2.Size = new System.Drawing.Size(73, 30);
            this.Help2.TabIndex = 28;
            this.Help2.Tag = "73, 30";
            this.Help2.Underlined = false;
            // 
            // ConfigManual
            // 
            this.ConfigManual.BrightnessBias = 0;
            this.ConfigManual.ButtonFont = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.ConfigManual.ButtonText = "Calibrate Manually";
            this.ConfigManual.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ConfigManual.DisableFade = true;
            this.ConfigManual.Enabled = false;
            this.ConfigManual.FlatAppearance.BorderSize = 0;
            this.ConfigManual.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ConfigManual.Location = new System.Drawing.Point(9, 248);
            this.ConfigManual.Name = "ConfigManual";
            this.ConfigManual.Size = new System.Drawing.Size(128, 30);
            this.ConfigManual.TabIndex = 27;
            this.ConfigManual.Tag = "128, 30";
            this.ConfigManual.Underlined = false;
            // 
            // Help1
            // 
            this.Help1.BrightnessBias = 0;
            this.Help1.ButtonFont = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.Help1.ButtonText = "Help";
            this.Help1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.Help1.DisableFade = true;
            this.Help1.Enabled = false;
            this.Help1.FlatAppearance.BorderSize = 0;
            this.Help1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.Help1.Location = new System.Drawing.Point(137, 108);
            this.Help1.Name = "Help1";
            this.Help1.Size = new System.Drawing.Size(73, 30);
            this.Help1.TabIndex = 26;
            this.Help1.Tag = "73, 30";
            this.Help1.Underlined = false;
            // 
            // ConfigCamera
            // 
            this.ConfigCamera.BrightnessBias = 0;
            this.ConfigCamera.ButtonFont = new System.Drawing.Font("Verdana", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.ConfigCamera.ButtonText = "Configure Camera";
            this.ConfigCamera.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ConfigCamera.DisableFade = true;
            this.ConfigCamera.FlatAppearance.BorderSize = 0;
            this.ConfigCamera.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ConfigCamera.Location = new System.Drawing.Point(9, 108);
            this.ConfigCamera.Name = "ConfigCamera";
            this.ConfigCamera.Size = new System.Drawing.Size(128, 30);
            this.ConfigCamera.TabIndex = 25;
            this.ConfigCamera.Tag = "128, 30";
            this.ConfigCamera.Underlined = false;
            // 
            // TitleLabel
            // 
            this.TitleLabel.DisableFade = false;
            this.TitleLabel.Font = new System.Drawing.Font("Verdana", 36F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.TitleLabel.ForeColor = System.Drawing.Color.Gainsboro;
            this.TitleLabel.Location = new System.Drawing.Point(3, 6);
            this.TitleLabel.Name = "TitleLabel";
            this.TitleLabel.Size = new System.Drawing.Size(522, 44);
            this.TitleLabel.TabIndex = 22;
            this.TitleLabel.Tag = "522, 44";
            this.TitleLabel.Text = "Camera Setup";
            // 
            // Configurations
            // 
            this.Configurations.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.Configurations.Cursor = System.Windows.Forms.Cursors.Default;
            this.Configurations.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.Configurations.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.Configurations.ForeColor = System.Drawing.Color.Gainsboro;
            this.Configurations.Location = new System.Drawing.Point(11, 221);
            this.Configurations.Name = "Configurations";
            this.Configurations.Size = new System.Drawing.Size(240, 21);
            this.Configurations.TabIndex = 8;
            this.Configurations.Tag = "240, 21";
            // 
            // CameraDevices
            // 
            this.CameraDevices.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.CameraDevices.Cursor = System.Windows.Forms.Cursors.Default;
            this.CameraDevices.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.CameraDevices.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.CameraDevices.ForeColor = System.Drawing.Color.Gainsboro;
            this.CameraDevices.Location = new System.Drawing.Point(11, 81);
            this.CameraDevices.Name = "CameraDevices";
            this.CameraDevices.Size = new System.Drawing.Size(240, 21);
            this.CameraDevices.TabIndex = 9;
            this.CameraDevices.Tag = "240, 21";
            // 
            // PreviewWindow
            // 
            this.PreviewWindow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.PreviewWindow.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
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
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(68)))), ((int)(((byte)(68)))), ((int)(((byte)(68)))));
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
            this.Controls.Add(this.Configurations);
            this.Controls.Add(this.CameraDevices);
            this.Controls.Add(this.PreviewWindow);
            this.Name = "CameraSelectPanel";
            this.Size = new System.Drawing.Size(535, 300);
            this.Tag = "535, 300";
            ((System.ComponentModel.ISupportInitialize)(this.PreviewWindow)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        #endregion
    }
}
