/*
 * A fixed dialog previews the camera held by a CameraSelector and saves its custom distortion.
 * InitaliseCamera switches the selector to high resolution before the dialog is shown. Once it is
 * shown, a 25 ms timer copies each new frame into the picture box. Closing stops the timer and
 * switches high resolution off again, whether the user saved or cancelled.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Zalralix.Languages;
using Zalralix.Systems.Config;

namespace Zalralix.Systems.CameraCalib
{
    /// <summary>
    /// The manual calibration dialog: shows the camera in high resolution, where the toolkit's
    /// calibrator sees its frames, and saves the calibration for the camera.
    /// </summary>
    public class DistortionEdit : Form
    {
        /// <summary>
        /// Shared with the panel that opened the dialog, which keeps using it after the dialog
        /// closes.
        /// </summary>
        CameraSelector logic;
        PictureBox preview;
        Button save;
        Button cancel;
        Timer timer;

        public DistortionEdit(CameraSelector logic)
        {
            this.logic = logic;
            preview = new PictureBox { Location = new Point(8, 8), Size = new Size(320, 240) };
            save = new Button { Location = new Point(172, 256), Size = new Size(75, 23), Text = ResourceLanguage.Translate("Save") };
            cancel = new Button { Location = new Point(253, 256), Size = new Size(75, 23), Text = ResourceLanguage.Translate("Cancel") };
            save.Click += new EventHandler(Save_Click);
            cancel.Click += delegate { Close(); };
            Controls.AddRange(new Control[] { preview, save, cancel });
            ClientSize = new Size(336, 287);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = ResourceLanguage.Translate("Calibrate Manually");
            // Started in OnShown rather than here, so no frame is polled before the window is
            // shown.
            timer = new Timer { Interval = 25 };
            timer.Tick += new EventHandler(Timer_Tick);
        }

        /// <summary>Opens the selected camera in high resolution, with its calibrator.</summary>
        public void InitaliseCamera()
        {
            logic.HighResolution = true;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            timer.Start();
        }

        void Timer_Tick(object sender, EventArgs e)
        {
            if (!logic.NewFrameAvaliable)
                return;
            // The old image is disposed only after the new one is assigned, so the picture box
            // never holds a disposed image; ticks without a new frame keep showing the last one.
            Image old = preview.Image;
            preview.Image = logic.GetFrame(preview.Width, preview.Height, true);
            if (old != null)
                old.Dispose();
        }

        void Save_Click(object sender, EventArgs e)
        {
            logic.SaveCustomDistortion();
            Close();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            timer.Stop();
            // Runs on every close path (Save, Cancel or the title bar), so the shared selector
            // always leaves high resolution when the dialog closes.
            logic.HighResolution = false;
            base.OnFormClosed(e);
        }
    }
}
