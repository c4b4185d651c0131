/*
 * Lets the user pick a display device, a resolution and color depth, fullscreen, mirroring,
 * particle and compatibility options, and keeps them in a ConfigurationManager. Initalise reads
 * the saved settings into the controls, and Shutdown writes them back. Choosing a device or color
 * depth rebuilds the mode list and resets to fullscreen. The handlers share displayDevices,
 * videoModes and selectedMode, and return early while displayDevices is null, which is before
 * Initalise and after Shutdown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Zalralix.Video;
using Zalralix.UI;

namespace Zalralix.Systems.Config {
	public partial class VideoConfig : System.Windows.Forms.UserControl {
		VideoDevice[] displayDevices;
		/// <summary>
		/// Every deduplicated mode of the selected device, including modes left out of the list for
		/// size or depth; it is used only as a bound in the guards.
		/// </summary>
		VideoMode[] videoModes;
		/// <summary>
		/// The mode Shutdown saves; when it is null, Shutdown saves the 640x480 windowed default
		/// instead.
		/// </summary>
		VideoMode selectedMode;
		/// <summary>
		/// Set by Initalise and cleared after a save, so Shutdown writes the configuration at most
		/// once per Initalise.
		/// </summary>
		bool canSaveData = false;

		/// <summary>
		/// Reports the stored setting, not the check box, until Shutdown saves.
		/// </summary>
		public bool Fullscreen {
			get { return m_Config.FullScreen; }
		}

		ConfigurationManager m_Config;

		public VideoConfig() {
			InitializeComponent();
			Translate(this);
			m_Config = new ConfigurationManager();
		}

		/// <summary>
		/// Children are translated before their parent. A null translation keeps the existing text,
		/// check boxes are skipped, and a NotSupportedException from a control is ignored.
		/// </summary>
		void Translate(Control control) {
			foreach (Control child in control.Controls) Translate(child);

			try {
				if (control is Zalralix.UI.SkinnedCheckBox) {
					return;
				} else if (control is UI.TextElement) {
					UI.TextElement txt = (UI.TextElement)control;
					
					string newText = Languages.ResourceLanguage.Translate(txt.TextValue);
					if (newText != null)
						txt.TextValue = newText;
				} else if (control is Zalralix.UI.SkinnedButton) {
					Zalralix.UI.SkinnedButton btn = (Zalralix.UI.SkinnedButton)control;

					string newText = Languages.ResourceLanguage.Translate(btn.ButtonText);
					if (newText != null)
						btn.ButtonText = newText;
				} else {
					string newText = Languages.ResourceLanguage.Translate(control.Text);
					if (newText != null)
						control.Text = newText;
				}
			} catch (System.NotSupportedException) {
			}
		}

		public void Shutdown() {
			modes.Items.Clear();
			cboDisplayDevices.Items.Clear();
			displayDevices = null;
			if (canSaveData) {
				if (selectedMode != null) {
					m_Config.VideoWidth = selectedMode.Width;
					m_Config.VideoHeight = selectedMode.Height;
					m_Config.BPP = selectedMode.Bpp;
					m_Config.FullScreen = FullscreenCheck.Checked;
				} else { //default resolution
					m_Config.VideoWidth = 640;
					m_Config.VideoHeight = 480;
					m_Config.BPP = 32;
					m_Config.FullScreen = false;
				}

				m_Config.Mirrored = FlipHorizontal.Checked;
				m_Config.DisableParticleEffects = DisableParticles.Checked;
				m_Config.CompatibilityMode = CompatibilityModeCheck.Checked;
				m_Config.SaveConfiguration();
				canSaveData = false;
			}
		}

		public void Initalise() {
			canSaveData = true;
			// Set while displayDevices is null, so the list below is built once, at the saved depth.
			ColorCheck.Checked = m_Config.BPP == 32;
			// Must be assigned before a device is selected below. Selecting raises
			// displayDevices_SelectedIndexChanged, which fills the mode list for the loop further
			// down and returns early while this is null.
			displayDevices = VideoDevice.Devices;
			int currentId = m_Config.DisplayDevice;

			int index = 0;
			foreach (VideoDevice vd in displayDevices) {
				cboDisplayDevices.Items.Add(vd.DeviceName + " Display " + (vd.DeviceIndex + 1));
				// The selection is made inside the loop, as soon as the item at currentId exists,
				// and it raises displayDevices_SelectedIndexChanged, which fills modes. For a
				// saved id of 2 with three devices, the third Add is followed by SelectedIndex =
				// 2.
				if (currentId == index++)
					cboDisplayDevices.SelectedIndex = currentId;
			}

			// A saved id past the last device falls back to the first device.
			if (currentId >= cboDisplayDevices.Items.Count)
				cboDisplayDevices.SelectedIndex = 0;

			if (!m_Config.FullScreen) {
				// A mode that matches the saved size wins even when it comes after 800x600;
				// 800x600 is taken only while nothing is selected yet.
				foreach (VideoMode mode in modes.Items) {
					if (mode.Height == m_Config.VideoHeight && mode.Width == m_Config.VideoWidth) {
						modes.SelectedItem = mode;
					} else if (mode.Height == 600 && mode.Width == 800 && modes.SelectedItem == null) {
						modes.SelectedItem = mode;
					}
				}
			} else {
				modes.SelectedIndex = modes.Items.Count > 0 ? 0 : -1;
			}

			FullscreenCheck.Checked = m_Config.FullScreen;
			modes.Enabled = !m_Config.FullScreen;
			FlipHorizontal.Checked = m_Config.Mirrored;
			DisableParticles.Checked = m_Config.DisableParticleEffects;
			CompatibilityModeCheck.Checked = m_Config.CompatibilityMode;
		}

		private void videoMode_SelectedIndexChanged(object sender, EventArgs e) {
			if (displayDevices == null || cboDisplayDevices.SelectedIndex >= displayDevices.Length || cboDisplayDevices.SelectedIndex < 0) return;
			if (videoModes == null || modes.SelectedIndex >= videoModes.Length || modes.SelectedIndex < 0) return;
			
			VideoMode mode = (VideoMode)modes.Items[modes.SelectedIndex];
			VideoDevice vd = displayDevices[cboDisplayDevices.SelectedIndex];

			VideoMode current = vd.CurrentVideoMode;
			FullscreenCheck.Enabled = mode.FullscreenCapable;
			FullscreenTxt.Enabled = mode.FullscreenCapable;

			bool fs;
			// A mode at least as large as the desktop, such as 1920x1080 against a 1920x1080
			// desktop, is treated as fullscreen. The desktop mode is stored instead, and the list
			// is locked on its first entry.
			if (mode.Width >= current.Width && mode.Height >= current.Height && mode.FullscreenCapable) {
				fs = true;
				modes.Enabled = false;
			}
			else fs = false;

			if (fs) {
				mode = current;
				modes.SelectedIndex = 0;
			}

			// FullscreenCheck_Click is taken off CheckedChanged for this assignment, so setting
			// the box here does not run it.
			FullscreenCheck.CheckedChanged -= FullscreenCheck_Click;
			FullscreenCheck.Checked = fs;
			FullscreenCheck.CheckedChanged += FullscreenCheck_Click;
			this.selectedMode = mode;
		}

		/// <summary>
		/// Returns the desktop size of the configured device, or of the first device when the
		/// stored index matches none. At least one device must exist.
		/// </summary>
		public static Point getFullScreenResolution(ConfigurationManager config) {
			VideoDevice[] displayDevices = VideoDevice.Devices;
			VideoDevice vd = displayDevices[0];

			int index = 0;
			foreach (VideoDevice dev in displayDevices) {
				if (config.DisplayDevice == index++)
					vd = dev;
			}

			VideoMode current = vd.CurrentVideoMode;
			return new Point(current.Width, current.Height);
		}

		private void displayDevices_SelectedIndexChanged(object sender, EventArgs e) {
			if (displayDevices == null || cboDisplayDevices.SelectedIndex >= displayDevices.Length || cboDisplayDevices.SelectedIndex < 0) return;
			modes.Items.Clear();
			VideoDevice vd = displayDevices[cboDisplayDevices.SelectedIndex];
			VideoMode current = vd.CurrentVideoMode;
			VideoMode last = null;
			List<VideoMode> supportedModes = new List<VideoMode>();

			int index = 0;
			// These hold the saved width and height.
			int savedWidth = m_Config.VideoWidth;
			int savedHeight = m_Config.VideoHeight;

			int bpp = this.ColorCheck.Checked ? 32 : 16;
			selectedMode = null;

			int altbpp = ColorCheck.Checked ? 32 : 16;

			foreach (VideoMode mode in VideoMode.Modes) {
				// Skips a mode that has the same size and depth as the last mode kept for this
				// device.
				if (last == null || last.Width != mode.Width || last.Height != mode.Height || last.BitsPerPixel != mode.BitsPerPixel){
					if (mode.VideoDevice.DeviceID == vd.DeviceID){
						// Only modes no larger than the desktop and at the chosen depth are
						// listed. index is lowered for each skipped mode and raised after every
						// mode, so after an Add it equals the new item's position: listed,
						// skipped, listed gives 0, then 1 for the third mode.
						if (current.Height >= mode.Height && current.Width >= mode.Width && mode.Bpp == altbpp){
							modes.Items.Add(mode);
						}else
							index--;

						last = mode;
						supportedModes.Add(mode);

						if (mode.Width == savedWidth && mode.Height == savedHeight && mode.Bpp == bpp) {
							modes.SelectedIndex = index;
							selectedMode = mode;
						}
						index++;
					}
				}
			}
			
			videoModes = supportedModes.ToArray();
			// FullscreenCheck_Click is called directly, so unless the box is disabled, every
			// rebuild ends in fullscreen with the first mode selected.
			m_Config.DisplayDevice = cboDisplayDevices.SelectedIndex;
			FullscreenCheck.Checked = true;
			FullscreenCheck_Click(new object(), new EventArgs());
		}

		/// <summary>
		/// When checked, this locks the list on its first entry. When unchecked, it selects the
		/// next-to-last entry (index 3 of five) or the only one, and unlocks the list.
		/// </summary>
		private void FullscreenCheck_Click(object sender, EventArgs e) {
			if (displayDevices == null || cboDisplayDevices.SelectedIndex >= displayDevices.Length || cboDisplayDevices.SelectedIndex < 0) return;
			if (videoModes == null) return;
			if (!FullscreenCheck.Enabled) return;
			
			if (FullscreenCheck.Checked) {
				modes.SelectedIndexChanged -= videoMode_SelectedIndexChanged;
				// Detached so this change does not re-run the fullscreen check in
				// videoMode_SelectedIndexChanged. An empty list stays without a selection.
				modes.SelectedIndex = modes.Items.Count > 0 ? 0 : -1;
				selectedMode = (VideoMode)modes.SelectedItem;

				modes.SelectedIndexChanged += videoMode_SelectedIndexChanged;
				modes.Enabled = false; //if fullscreen then disable resolution selector
			} else {
				modes.SelectedIndexChanged -= videoMode_SelectedIndexChanged;
				if (modes.Items.Count > 1)
					modes.SelectedIndex = modes.Items.Count - 2;
				else
					modes.SelectedIndex = modes.Items.Count - 1;
				selectedMode = (VideoMode)modes.SelectedItem;

				modes.SelectedIndexChanged += videoMode_SelectedIndexChanged;
				modes.Enabled = true;
			}
		}

		/// <summary>
		/// A depth change rebuilds the list for the current device, which also resets to
		/// fullscreen.
		/// </summary>
		private void ColorCheck_CheckedChanged(object sender, EventArgs e) {
			displayDevices_SelectedIndexChanged(sender, e);
		}
	}
}
