using Zalralix.UI;
using Zalralix.Video;
using System;
using System.Collections.Generic;
using System.Windows.Forms;


namespace Zalralix.FrontEnd
{
    /// <summary>
    /// Config form to get the video settings
    /// </summary>
    internal partial class VideoConfig : UserControl
    {
        bool canSaveData = false;

        VideoDevice[] videoDevices;
        VideoMode[] videoModes;

        VideoMode selectedMode = null;

        bool fullscreen;


        /// <summary>
        /// Run the application in the fullscreen ?
        /// </summary>
        public bool Fullscreen
        {
            // This reads the saved setting, not FullscreenCheck, so the mode handler sees the last
            // saved choice.
            get { return Properties.Settings.Default.Fullscreen ; }
        }


        /// <summary>
        /// Main constructor
        /// </summary>
        public VideoConfig() 
        {
            InitializeComponent();

            Translate(this);
        }



        /// <summary>
        /// Translate the form ready to display it
        /// </summary>
        /// <param name="control">Control to translate</param>
        void Translate(Control control)
        {
            // Children are translated first, so a NotSupportedException below only leaves this
            // control untranslated.
            foreach(Control c in control.Controls)
                Translate(c);

            try
            {
                // The checkbox's text is a separate TextElement in Controls, and that element is
                // translated on its own.
                if (control is SkinnedCheckBox) return;
                if (control is TextElement)
                {
                    string s = Toolkit.Language.Translate(((TextElement)control).TextValue);
                    // A null translation keeps the original text.
                    if (s != null) ((TextElement)control).TextValue = s;
                }
                else if (control is SkinnedButton)
                {
                    string s = Toolkit.Language.Translate(((SkinnedButton)control).ButtonText);
                    if (s != null) ((SkinnedButton)control).ButtonText = s;
                }
                else
                {
                    string s = Toolkit.Language.Translate(control.Text);
                    if (s != null) control.Text = s;
                }
            }
            catch (NotSupportedException)
            {
            }
        }


        /// <summary>
        /// Shutdown the control and save any settings
        /// </summary>
        public void Shutdown()
        {
            // Clear down these datastructures
            modes.Items.Clear();
            // selectedMode is left as it is, so the save below still uses the user's choice after
            // the lists are cleared.
            devices.Items.Clear();
            videoDevices = null;

            // Save data
            if (canSaveData)
            {
                // Easy case
                if (selectedMode != null)
                {
                    Properties.Settings.Default.VideoModeWidth = selectedMode.Width;
                    Properties.Settings.Default.VideoModeHeight = selectedMode.Height;
                    Properties.Settings.Default.VideoModeBpp = selectedMode.Bpp;
                    Properties.Settings.Default.Fullscreen = FullscreenCheck.Checked;
                }
                else
                {
                    // Save general defaults 
                    Properties.Settings.Default.VideoModeWidth = 640;
                    Properties.Settings.Default.VideoModeHeight = 480;
                    Properties.Settings.Default.VideoModeBpp = 32;
                    Properties.Settings.Default.Fullscreen  = false;
                }

                Properties.Settings.Default.VideoMirrored = FlipHorizontal.Checked;
                Properties.Settings.Default.DisableParticleEffects = DisableParticles.Checked;
                Properties.Settings.Default.CompatibilityMode = CompatibilityModeCheck.Checked;

                Properties.Settings.Default.Save();
                // This stops a second Shutdown without Initalise from overwriting the settings
                // with the cleared state.
                canSaveData = false;
            }
        }







        /// <summary>
        /// Initalise the configuration to the last time they chose them
        /// </summary>
        public void Initalise()
        {
            canSaveData = true;

            // Get the video device names.
            videoDevices = VideoDevice.Devices;

            // Add them to the combobox
            int activeDevice = Properties.Settings.Default.VideoDevice;
            int index=0;
            foreach (VideoDevice vd in videoDevices)
            {
                devices.Items.Add(vd.DeviceName);
                // Setting SelectedIndex runs devices_SelectedIndexChanged at once, which reads
                // videoDevices, so the array is assigned before this loop. A saved index outside
                // the list selects no device and leaves the mode list empty.
                if (activeDevice == index++)
                {
                    // Make this device active !
                    devices.SelectedIndex = activeDevice;
                }
            }

            FullscreenCheck.Checked = Properties.Settings.Default.Fullscreen;
            fullscreen = Properties.Settings.Default.Fullscreen;

            FlipHorizontal.Checked = Properties.Settings.Default.VideoMirrored;
            DisableParticles.Checked = Properties.Settings.Default.DisableParticleEffects;
            CompatibilityModeCheck.Checked = Properties.Settings.Default.CompatibilityMode;
        }






        /// <summary>
        /// Change the video mode depending on the devices chosen.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void videoMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Check circumstances.
            if (videoDevices == null) return;
            // This handler can run while the lists are being cleared or refilled, when an index
            // may be -1.
            if (devices.SelectedIndex >= videoDevices.Length || devices.SelectedIndex < 0) return;

            // Check circumstances
            if (videoModes == null) return;
            if (modes.SelectedIndex >= videoModes.Length || modes.SelectedIndex < 0) return;

            // Retrieve the mode
            VideoMode vm = videoModes[modes.SelectedIndex];
            VideoDevice vd = videoDevices[devices.SelectedIndex];

            // The a little fudge just in case we cant actually decide if this is in fullscreen mode
            VideoMode currentMode = vd.CurrentVideoMode;
            FullscreenCheck.Enabled = vm.FullscreenCapable;
            FullscreenTxt.Enabled = vm.FullscreenCapable;
            // Fullscreen is ticked only for a fullscreen-capable mode, and then if the mode
            // reaches the device's current size in either dimension or fullscreen was saved last
            // time. With a current mode of 1920x1080, picking 1920x1200 ticks it because the width
            // matches.
            FullscreenCheck.Checked = 
                ((vm.Width >= currentMode.Width || vm.Height >= currentMode.Height) &&
                    vm.FullscreenCapable) || (vm.FullscreenCapable && Fullscreen);

            selectedMode = vm; 
        }

        /// <summary>
        /// ON change vide dveice re-lis the list off video modes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void devices_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (videoDevices == null) return;
            if (devices.SelectedIndex >= videoDevices.Length || devices.SelectedIndex < 0) return;

            
            // Clear ready to go
            modes.Items.Clear();

            VideoDevice selectedDevice = videoDevices[devices.SelectedIndex];
            
            // Grab the appropriate video modes
            VideoMode previousMode = null;
            List<VideoMode> videoModesList = new List<VideoMode>();
            int modeIndex = 0;

            int width, height, bpp;

            width = Properties.Settings.Default.VideoModeWidth;
            height = Properties.Settings.Default.VideoModeHeight;
            bpp = Properties.Settings.Default.VideoModeBpp;

            // If no listed mode matches the saved one, selectedMode stays null and Shutdown saves
            // the 640x480x32 windowed defaults.
            selectedMode = null;
            // The mode handler, raised below by selecting the saved mode, does nothing until this
            // device's list is complete, and is run then.
            videoModes = null;

            foreach (VideoMode vm in VideoMode.Modes)
            {
                // Only a mode equal in size and depth to the last one added is skipped, so the
                // duplicates removed are those listed next to each other.
                if (previousMode == null ||
                    previousMode.Width != vm.Width ||
                     previousMode.Height != vm.Height ||
                     previousMode.BitsPerPixel != vm.BitsPerPixel)
                    if (vm.VideoDevice.DeviceID == selectedDevice.DeviceID)
                    {
                        // modes.Items and videoModesList must be filled in the same order, because
                        // the mode handler indexes videoModes by modes.SelectedIndex.
                        modes.Items.Add(vm);
                        previousMode = vm;
                        videoModesList.Add(vm);

                        if (vm.Width == width && vm.Height == height && vm.Bpp == bpp)
                        {
                            // selectedMode is also set directly below, so the saved mode is kept
                            // even if the user never touches the list.
                            modes.SelectedIndex = modeIndex;
                            selectedMode = vm;
                        }

                        modeIndex ++;
                    }
            }

            // Convert the video modes to an array
            videoModes = videoModesList.ToArray();
            videoMode_SelectedIndexChanged(modes, EventArgs.Empty);

            // This is only written to disk when Shutdown calls Save.
            Properties.Settings.Default.VideoDevice = devices.SelectedIndex;
        }
    }
}
