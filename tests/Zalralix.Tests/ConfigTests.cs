/*
 * Drives the configuration screens end to end: camera selection and its saved file, display
 * settings and their saved file, and the help and loading dialogs. Controls are hosted in a shown
 * Form and found by name. The message loop is pumped for a set time so timers and preview frames
 * can run. Saved state lives in machine public files through ImgPersistance; each fact deletes its
 * file first so an earlier run can't decide the outcome, and the camera and display facts read the
 * file back after the panel is shut down.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Xunit;
using Zalralix.Data;
using Zalralix.Languages;
using Zalralix.Systems.Config;
using Zalralix.UI;
using Zalralix.Video;
using Help = Zalralix.Systems.HelpSystem.Help;

namespace Zalralix.Tests
{
    public class ConfigTests
    {
        /// <summary>
        /// xUnit builds a new instance for each fact, so the language resources are initialised
        /// before every fact.
        /// </summary>
        public ConfigTests()
        {
            ResourceLanguage.Initalise();
        }

        /// <summary>
        /// Searches all descendants and requires exactly one match, so a missing or duplicated name
        /// fails the fact at the lookup.
        /// </summary>
        static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Keeps the UI thread handling messages for about ms milliseconds in 5 ms sleeps, so
        /// timers and repaints run while the fact waits; a plain Sleep would block them.
        /// </summary>
        static void Pump(int ms)
        {
            for (DateTime end = DateTime.Now.AddMilliseconds(ms); DateTime.Now < end; Thread.Sleep(5))
                Application.DoEvents();
        }

        /// <summary>
        /// Deletes a saved file only when it is present, so the fact starts from defaults whatever
        /// an earlier run left.
        /// </summary>
        static void Forget(string file)
        {
            if (ImgPersistance.Instance.PublicMachineFileExists(file))
                ImgPersistance.Instance.DeleteMachinePublicFile(file);
        }

        /// <summary>
        /// Callers dispose the returned form with using, which also disposes the hosted control.
        /// </summary>
        static Form Host(Control control)
        {
            Form form = new Form();
            form.Controls.Add(control);
            form.Show();
            return form;
        }

        static Bitmap Snapshot(Control control)
        {
            Bitmap shot = new Bitmap(control.Width, control.Height);
            control.DrawToBitmap(shot, new Rectangle(Point.Empty, control.Size));
            return shot;
        }

        [Fact]
        public void CameraSetupListsTheDevicePreviewsItAndSavesTheChoice()
        {
            Forget("pub_cameras.xcam");
            CameraSelectPanel panel = new CameraSelectPanel();
            using (Host(panel))
            {
                // InitaliseCamera has to succeed before InitaliseComponents fills the device and
                // configuration lists.
                Assert.True(panel.InitaliseCamera());
                panel.InitaliseComponents();
                Assert.Equal(new object[] { "MXR Stand-in Camera" }, Find<ComboBox>(panel, "CameraDevices").Items.Cast<object>());
                Assert.Equal(0, Find<ComboBox>(panel, "Configurations").SelectedIndex);

                Control preview = Find<Control>(panel, "PreviewWindow");
                // Two snapshots taken 300 ms apart must differ at one or more of 20 points along
                // the middle row, which shows the preview is live. For a preview 200 pixels wide
                // those points are x = 0, 10, up to 190.
                Pump(300);
                Bitmap first = Snapshot(preview);
                Pump(300);
                Bitmap second = Snapshot(preview);
                Assert.Contains(Enumerable.Range(0, 20), i => first.GetPixel(i * preview.Width / 20, preview.Height / 2) != second.GetPixel(i * preview.Width / 20, preview.Height / 2));
                // The camera is shut down inside the form's lifetime. The choice is then read from
                // the file, whose cameras root element holds the device index, device name and
                // configuration index as attributes.
                panel.ShutdownCamera();
            }
            XmlDocument saved = new XmlDocument();
            using (Stream file = ImgPersistance.Instance.OpenMachinePublicFile("pub_cameras.xcam"))
                saved.Load(file);
            Assert.Equal("0", saved["cameras"].GetAttribute("device"));
            Assert.Equal("MXR Stand-in Camera", saved["cameras"].GetAttribute("deviceName"));
            Assert.Equal("0", saved["cameras"].GetAttribute("config"));
        }

        [Fact]
        public void CameraSelectorClosesTheCameraWhenTheSelectionIsClearedAndReopensItWhenDevicesAreCountedAgain()
        {
            Forget("pub_cameras.xcam");
            using (CameraSelector selector = new CameraSelector())
            {
                // CheckDeviceCount is expected to find a device.
                Assert.True(selector.CheckDeviceCount());
                selector.CameraDeviceSelection = 0;
                // Setting -1 clears the selection, and no new frame may then be reported.
                selector.CameraDeviceSelection = -1;
                Assert.Equal(-1, selector.CameraDeviceSelection);
                Assert.False(selector.NewFrameAvaliable);

                selector.CameraDeviceSelection = 0;
                // Counting devices again keeps selection 0 and brings frames back within the 300
                // ms pump.
                Assert.True(selector.CheckDeviceCount());
                Assert.Equal(0, selector.CameraDeviceSelection);
                Pump(300);
                Assert.True(selector.NewFrameAvaliable);
            }
        }

        [Fact]
        public void DisplaySettingsAreRebuiltFromTheDefaultsWhenTheFileIsDamaged()
        {
            Forget("pub_VideoConfig.xvid");
            // The file holds a complete element followed by stray text, so it is not well-formed
            // XML. Reading it must fall back to the defaults, 32 bits and full screen, rather than
            // the 16 and false in the element.
            using (StreamWriter file = new StreamWriter(ImgPersistance.Instance.CreateMachinePublicFile("pub_VideoConfig.xvid")))
                file.Write("<VideoConfig fullScreen=\"false\" videoWidth=\"640\" videoHeight=\"480\" BPP=\"16\" />ityMode=\"true\" />");
            // A new ConfigurationManager for each assertion makes both values come from a fresh
            // read.
            Assert.Equal(32, new ConfigurationManager().BPP);
            Assert.True(new ConfigurationManager().FullScreen);
        }

        [Fact]
        public void DisplaySetupListsTheModesAndSavesTheChosenOne()
        {
            Forget("pub_VideoConfig.xvid");
            VideoConfig config = new VideoConfig();
            using (Host(config))
            {
                config.Initalise();
                ComboBox modes = Find<ComboBox>(config, "modes");
                VideoMode[] listed = modes.Items.Cast<VideoMode>().ToArray();
                // With no saved file, the list offers only modes that the device has at 32 bits
                // per pixel.
                Assert.NotEmpty(listed);
                Assert.All(listed, m => Assert.Contains(VideoMode.Modes, n => n.Width == m.Width && n.Height == m.Height && n.Bpp == 32));
                modes.SelectedItem = listed.First(m => m.Width == 800 && m.Height == 600);
                // Shutdown stores the selection, which a new ConfigurationManager must read back
                // as windowed 800 by 600 at 32 bits.
                config.Shutdown();
            }
            ConfigurationManager read = new ConfigurationManager();
            Assert.False(read.FullScreen);
            Assert.Equal(new[] { 800, 600, 32 }, new[] { read.VideoWidth, read.VideoHeight, read.BPP });
        }

        [Fact]
        public void DisplaySetupShowsTheSavedDepthAndModeWhenReopened()
        {
            Forget("pub_VideoConfig.xvid");
            // Two passes, 640 by 480 at 16 bits and then 800 by 600 at 32, so the second save
            // overwrites the first and both depths are seen on reopening.
            foreach (int[] saved in new[] { new[] { 640, 480, 16 }, new[] { 800, 600, 32 } })
            {
                VideoConfig config = new VideoConfig();
                using (Host(config))
                {
                    config.Initalise();
                    // ColorCheck checked stands for 32 bits and unchecked for 16, as the reopened
                    // dialog's assertions compare.
                    Find<SkinnedCheckBox>(config, "ColorCheck").Checked = saved[2] == 32;
                    ComboBox modes = Find<ComboBox>(config, "modes");
                    modes.SelectedItem = modes.Items.Cast<VideoMode>().First(m => m.Width == saved[0] && m.Height == saved[1]);
                    config.Shutdown();
                }
                config = new VideoConfig();
                using (Host(config))
                {
                    config.Initalise();
                    Assert.Equal(saved[2] == 32, Find<SkinnedCheckBox>(config, "ColorCheck").Checked);
                    VideoMode shown = (VideoMode)Find<ComboBox>(config, "modes").SelectedItem;
                    Assert.Equal(saved, new[] { shown.Width, shown.Height, shown.Bpp });
                }
            }
        }

        [Fact]
        public void HelpDialogPagesThroughTheFileAndRemembersDoNotShowAgain()
        {
            // A unique help file name under the temp folder; its English text sits beside it with
            // an .eng suffix and holds a help element with two pages.
            string help = Path.Combine(Path.GetTempPath(), "1 camera " + Guid.NewGuid().ToString("N") + ".png");
            File.WriteAllText(help + ".eng", "<help name=\"Camera Setup\"><page text=\"First page\"/><page text=\"Second page\"/></help>");
            // Finds the visible dialog by its caption and returns null once it has closed or was
            // never shown.
            Func<Form> open = () => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Text == "Help System");

            Help.Show(help);
            Form dialog = open();
            Assert.Equal("First page", Find<Label>(dialog, "HelpText").Text);
            Find<Button>(dialog, "Next").PerformClick();
            Assert.Equal("Second page", Find<Label>(dialog, "HelpText").Text);
            // Next is disabled on the last page.
            Assert.False(Find<Button>(dialog, "Next").Enabled);
            Find<CheckBox>(dialog, "NoShowAgain").Checked = true;
            Find<Button>(dialog, "CloseButton").PerformClick();
            // A short pump lets the close finish before the dialog is looked for again.
            Pump(50);
            Assert.Null(open());

            // Once do-not-show-again is remembered, Show opens nothing, while ForceShow opens the
            // dialog anyway and hides that check box.
            Help.Show(help);
            Assert.Null(open());
            Help.ForceShow(help);
            dialog = open();
            Assert.False(Find<CheckBox>(dialog, "NoShowAgain").Visible);
            dialog.Close();
            File.Delete(help + ".eng");
        }

        [Fact]
        public void LoadingDialogShowsAndHides()
        {
            // True shows a form named Loading and turns on the wait cursor. False may hide or
            // close it, so the null-conditional treats a closed form as not visible.
            Func<Form> loading = () => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Name == "Loading");
            Help.LoadingDialog = true;
            Assert.True(loading().Visible);
            Assert.True(Application.UseWaitCursor);
            Help.LoadingDialog = false;
            Assert.False(loading()?.Visible ?? false);
            Assert.False(Application.UseWaitCursor);
        }
    }
}
