/*
 * Picks a capture device and a calibration configuration for it, and keeps both in a machine-wide
 * XML file that survives restarts. The constructor loads the toolkit, checking its assembly's
 * strong-name key against an embedded key, and then loads the config file or writes a default one.
 * CheckDeviceCount must run before the device members, because it builds the cameras, reindex and
 * ignored arrays and then restores the saved device and configuration. DeviceSelection opens the
 * chosen camera with a low-resolution profile and picks a configuration for it; HighResolution
 * reopens that camera with a high profile and attaches a configurator, which GetFrame feeds each
 * frame. SaveCustomDistortion writes the configurator's result to a per-device data file and
 * selects or adds a matching camera element; Save writes the XML, and Dispose shuts down the
 * cameras and the toolkit.
 */
using System;
using System.Text;
using Zalralix.Toolkit;
using System.Xml;
using System.IO;
using System.Windows.Forms;
using Zalralix.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Reflection;
using System.Security.Policy;
using System.Threading;
using System.Globalization;

namespace Zalralix.Systems.CameraSelect
{
    /// <summary>
    /// This is the main logic/control class for the camera select 
    /// system, controlling everything from loading in a config 
    /// file to camera configuration
    /// </summary>
    public class CameraSelectLogic : IDisposable
    {
        #region Locals
        // toolkit class used to access the cameras
        private Toolkit.Toolkit toolkit = null;
        // indicates whether the config has been created
        private bool configCreated = false;
        // provides data about the avialable cameras
        private Camera[] cameras;
        // device configurator (when used with a device)
        private Zalralix.Toolkit.CameraConfigurator cameraConfig = null;
        // XML config document with the device list
        private XmlDocument config;
        // indicates whether the config has changed
        private bool changed = false;
        // high resolution use
        private bool highRes = false;
        // number of cameras connected
        private int deviceCount = 0;
        // indexing array, which is used to select a paritcular camera 
        // (to make sure that the VFW cameras aren't used)
        private int[] reindex;
        // ignored devices, as a mask
        private bool[] ignored;
        // user fov
        private float userFov = 0;
        // flag to ignore the ovveride because we are previewing the camera
        private bool previewUserFov = false;
        // disable the preview
        private bool disablePreview;
        #endregion

        /// <summary>
        /// When true, the DeviceSelection setter opens no camera but still records the device, its
        /// name and a configuration in the document; set it before choosing a device so it takes
        /// effect.
        /// </summary>
        public bool DisablePreview
        {
            get { return disablePreview; }
            set 
            { 
                this.disablePreview = value;
            }
        }
        /// <summary>
        /// Creates the toolkit and keeps it only if it reports Complete and its assembly's
        /// StrongName evidence matches the embedded public key. Otherwise the field stays null and
        /// the constructor throws.
        /// </summary>
        private void InitaliseToolkit()
        {
            Toolkit.Toolkit toolkit = new Zalralix.Toolkit.MXRToolKit.MXR();
            if (toolkit != null && toolkit.Complete)
            {
                // The embedded key blob is read into a buffer sized from the stream length, in a
                // single Read call.
                Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("CameraSelect.toolkit.pub");
                byte[] pubkeybytes = new byte[s.Length];
                s.Read(pubkeybytes, 0, pubkeybytes.Length);
                s.Close();
                StrongNamePublicKeyBlob pubkey = new StrongNamePublicKeyBlob(pubkeybytes);
                bool ok = false;
                if (toolkit != null)
                {
                    // Every StrongName in the assembly evidence must match the key. The first
                    // mismatch shows a warning and throws BadImageFormatException, which leaves
                    // the constructor without a toolkit.
                    foreach (object o in toolkit.GetType().Assembly.Evidence)
                    {
                        if (o is StrongName)
                        {
                            StrongName sn = (StrongName)o;
                            if (!sn.PublicKey.Equals(pubkey))
                            {
                                MessageBox.Show(Language.Translate("Toolkit") + " " + toolkit.GetType().Name + " " + Language.Translate("is not correctly signed"), Language.Translate("Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                throw new BadImageFormatException();
                            }
                            ok = true;
                        }
                    }
                    // An assembly that carries no StrongName evidence at all is treated like a
                    // mismatch.
                    if (!ok)
                    {
                        MessageBox.Show(Language.Translate("Toolkit") + " " + toolkit.GetType().Name + " " + Language.Translate("is not correctly signed"), Language.Translate("Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        throw new BadImageFormatException();
                    }
                }
                // Assigned only after every check passes, so a toolkit that is not Complete leaves
                // the field null.
                this.toolkit = toolkit;
            }

        }
        #region Creation
        /// <summary>
        /// This enables or disables the camera (not the preview)
        /// </summary>
        public bool CameraEnabled
        {
            get
            {
                return cameraEnabled;
            }
            // Writes the flag to the root element, adding the attribute if absent. It reaches disk
            // only through Save, and CheckDeviceCount reads it back.
            set
            {
                if ( this.config["cameras"].Attributes["cameraEnabled"] == null )
                {
                    XmlAttribute enabled = this.config.CreateAttribute("cameraEnabled");
                    enabled.Value = value.ToString();
                    this.config["cameras"].Attributes.Append(enabled);
                }
                else
                    this.config["cameras"].Attributes["cameraEnabled"].Value = value.ToString();
                cameraEnabled = value;
            }
        }
        /// <summary>
        /// Raw index into toolkit.Devices, not a position in the filtered Devices list; -1 means no
        /// device. It also indexes the cameras array.
        /// </summary>
        private int device = -1;
        /// <summary>
        /// Index into the camera elements in document order, as listed by Configurations; -1 means
        /// none.
        /// </summary>
        private int configuration = -1;
        private bool cameraEnabled = true;
        /// <summary>
        /// This class contains the camera select login, and automatically
        /// initialises it self with the config file (or creates one)
        /// </summary>
        public CameraSelectLogic()
        {
            // InitaliseToolkit can leave toolkit null without throwing, when the toolkit is not
            // Complete. This check turns that case into a failed construction.
            InitaliseToolkit();
            if (this.toolkit == null)
                throw new Exception();
            this.config = new XmlDocument();
            // With no saved file, a default document is built: a root with device and config set
            // to -1 and an empty deviceName, plus one priority-1 camera element. GetConfiguration
            // falls back to that element when no name matches. The document is saved at once, and
            // changed is still set.
            if (!ImgPersistance.Instance.PublicMachineFileExists("pub_cameras.xcam"))
            {
                this.configCreated = true;

                this.config.AppendChild(this.config.CreateNode(XmlNodeType.Element, "cameras", ""));
                XmlAttribute attr = this.config.CreateAttribute("device");
                attr.Value = "-1";
                this.config["cameras"].Attributes.Append(attr);

                attr = this.config.CreateAttribute("deviceName");
                attr.Value = "";
                this.config["cameras"].Attributes.Append(attr);

                attr = this.config.CreateAttribute("config");
                attr.Value = "-1";
                this.config["cameras"].Attributes.Append(attr);

                XmlNode camera = this.config.CreateNode(XmlNodeType.Element, "camera", "");
                attr = this.config.CreateAttribute("priority");
                attr.Value = "1";
                camera.Attributes.Append(attr);
                attr = this.config.CreateAttribute("name");
                attr.Value = "Generic Camera Calibration";
                camera.Attributes.Append(attr);
                attr = this.config.CreateAttribute("file");
                attr.Value = "";
                camera.Attributes.Append(attr);
                attr = this.config.CreateAttribute("device");
                attr.Value = "";
                camera.Attributes.Append(attr);
                this.config["cameras"].AppendChild(camera);

                using (Stream fs = ImgPersistance.Instance.CreateMachinePublicFile("pub_cameras.xcam"))
                {
                    this.config.Save(fs);
                }
                this.changed = true;
            }
            else
            {
                using (Stream fs = ImgPersistance.Instance.OpenMachinePublicFile("pub_cameras.xcam"))
                {
                    this.config.Load(fs);
                }
            }

            // A loaded file must carry device and config as invariant-culture integers; if either
            // attribute is missing or malformed, this lookup or Parse throws.
            int device_id = int.Parse(this.config["cameras"].Attributes["device"].Value, CultureInfo.InvariantCulture);
            int cfg_id = int.Parse(this.config["cameras"].Attributes["config"].Value, CultureInfo.InvariantCulture);
            // Either value being -1 marks the setup as incomplete, which RequiresSaving reports.
            if (device_id == -1 || cfg_id == -1)
            {
                this.configCreated = true;
            }
        }
        #endregion 
        #region Basic Functions
        /// <summary>
        /// Use high supported resolution
        /// </summary>
        public bool HighResolution
        {
            get
            {
                return this.highRes;
            }
            // No-op with no selection or with a device outside the cameras array. On a real change
            // it drops the configurator via Finish(null), shuts the camera, waits, and reopens the
            // device with a high profile (the 32-bit file when toolkit.RGBA). It falls back to the
            // low profile when value is false or the high open fails.
            set
            {
                if (this.device == -1)
                    return;
                if (device >= cameras.Length)
                    return;
                if (value != this.highRes)
                {
                    if (this.cameraConfig != null)
                    {
                        this.cameraConfig.Finish(null);
                        this.cameraConfig = null;
                    }

                    // With no open camera, the setter returns here and highRes keeps its old
                    // value.
                    if (this.cameras[this.device] == null)
                        return;
                    this.cameras[this.device].TrackingEnabled = false;
                    this.cameras[this.device].Shutdown();
                    this.cameras[this.device] = null;

                    // A one-second pause between shutting the device and reopening it.
                    System.Threading.Thread.Sleep(1000);
                    if (value)
                    {
                        if (toolkit.RGBA)
                            this.cameras[this.device] = this.toolkit.AddCamera(this.toolkit.Devices[this.device],
                                        null, System.IO.File.ReadAllText("Cameras/cameraHigh32.xcam"), true);
                        else
                            this.cameras[this.device] = this.toolkit.AddCamera(this.toolkit.Devices[this.device],
                                        null, System.IO.File.ReadAllText("Cameras/cameraHigh.xcam"), true);
                    }
                    // Reached with a null camera when value is false, or when the high-profile
                    // open returned null.
                    if (this.cameras[this.device] == null)
                    {
                        if (toolkit.RGBA)
                            this.cameras[this.device] = this.toolkit.AddCamera(this.toolkit.Devices[this.device],
                                        null, System.IO.File.ReadAllText("Cameras/cameraLow32.xcam"), true);
                        else
                            this.cameras[this.device] = this.toolkit.AddCamera(this.toolkit.Devices[this.device],
                                        null, System.IO.File.ReadAllText("Cameras/cameraLow.xcam"), true);
                    }
                    // A configurator is attached only in high-resolution mode, so switching back
                    // to low leaves it null and GetFrame stops feeding it.
                    if (this.cameras[this.device] != null && this.cameraConfig == null)
                    {
                        if (value)
                        {
                            this.cameraConfig = this.cameras[this.device].GetConfigurator();
                        }
                    }
                    // Recorded even when both opens returned null, leaving the flag set with no
                    // open camera.
                    this.highRes = value;
                }
            }
        }

        /// <summary>
        /// This indicates whether the camera should be using a previewing state.
        /// In this state it will ignore the distortion given to it, as the preview
        /// code is already doing this.
        /// </summary>
        public bool PreviewUserDistortion
        {
            // Only stores the flag; the getter returns it unchanged.
            get
            {
                return this.previewUserFov;
            }
            set
            {
                this.previewUserFov = value;
            }
        }

        public bool CameraLowRes
        {
            get
            {
                XmlNodeList nodelist = this.config["cameras"].GetElementsByTagName("camera");

                // The flag belongs to the selected configuration's camera element. At -1 or past
                // the end, the getter reads false and the setter ignores writes.
                if (nodelist == null || nodelist.Count <= this.Configuration || this.Configuration == -1)
                    return false;

                XmlNode node = nodelist[this.Configuration];
                if ( node.Attributes["lowres"] == null )
                    return false;

                // Parses the "True" or "False" text that the setter writes with bool.ToString.
                return bool.Parse(node.Attributes["lowres"].Value);
            }
            set
            {
                XmlNodeList nodelist = this.config["cameras"].GetElementsByTagName("camera");

                if (nodelist == null || nodelist.Count <= this.Configuration || this.Configuration == -1)
                    return;

                XmlNode node = nodelist[this.Configuration];
                // The attribute is created on the first write and overwritten on later ones; the
                // change stays in memory until Save.
                if (node.Attributes["lowres"] == null)
                {
                    XmlAttribute lowres_attr = this.config.CreateAttribute("lowres");
                    lowres_attr.Value = value.ToString();
                    node.Attributes.Append(lowres_attr);
                }
                else
                    node.Attributes["lowres"].Value = value.ToString();
            }
        }

        /// <summary>
        /// The user distortion. This is an easy way to alter and set the user
        /// distortion, to save in the file (via Save)
        /// </summary>
        public float UsedDistortion
        {
            // Plain stored value; neither accessor touches the XML document.
            get
            {
                return this.userFov;
            }
            set
            {
                this.userFov = value;
            }
        }

        /// <summary>
        /// This checks to see if there are any new devices added, and if there are 
        /// it reindexes the device list
        /// </summary>
        public bool CheckDeviceCount()
        {
            // With no devices at all, the selection is cleared and the config saved before every
            // camera and the toolkit are shut down. After a false result the toolkit field is
            // null.
            if (toolkit.Devices.Length == 0)
            {
                // The Configuration setter writes config=-1 into the document before Save.
                // Clearing DeviceSelection returns before touching the document, so the saved
                // device attribute keeps its old value.
                this.Configuration = -1;
                this.DeviceSelection = -1;
                this.Save();
                if (cameras != null)
                {
                    foreach (Zalralix.Toolkit.Camera cam in cameras)
                        if (cam != null)
                            cam.Shutdown();
                    for (int loop = 0; loop < cameras.Length; loop++)
                        cameras[loop] = null;
                    cameras = null;
                }
                // Cameras are shut down and released before a short pause, the toolkit shutdown
                // and a forced collection.
                System.Threading.Thread.Sleep(100);
                toolkit.Shutdown();
                toolkit = null;
                System.GC.Collect();
                return false;
            }
            Device[] devices = this.toolkit.Devices;

            // A camera opened by an earlier check is closed before its array is replaced.
            this.DeviceSelection = -1;
            this.cameras = new Camera[devices.Length];
            this.ignored = new bool[devices.Length];
            this.reindex = new int[devices.Length];
            int count = 0;
            int x;
            this.deviceCount = 0;
            // Devices whose name ends in " (VFW)" are marked in ignored and skipped; the raw
            // indices of the others are packed at the front of reindex, and the rest stay -1.
            // Example: devices [A, "B (VFW)", C] give reindex [0, 2, -1], ignored [false, true,
            // false] and deviceCount 2.
            for (x = 0; x < devices.Length; x++)
            {
                this.reindex[x] = -1;
                if (devices[x].Name.EndsWith(" (VFW)"))
                    this.ignored[x] = true;
                else
                {
                    this.deviceCount++;
                    this.reindex[count++] = x;
                }
            }
            // The saved selection is applied only after cameras and reindex are rebuilt, because
            // the DeviceSelection setter indexes both. The saved raw index is turned back into its
            // position in Devices; a VFW or missing device restores none.
            this.DeviceSelection = Array.IndexOf(this.reindex, int.Parse(this.config["cameras"].Attributes["device"].Value, CultureInfo.InvariantCulture));
            // Restored after DeviceSelection because opening a device overwrites Configuration
            // through GetConfiguration. Doing it in this order keeps the saved choice.
            this.Configuration = int.Parse(this.config["cameras"].Attributes["config"].Value, CultureInfo.InvariantCulture);
            if (this.config["cameras"].Attributes["cameraEnabled"] != null)
                this.cameraEnabled = bool.Parse(this.config["cameras"].Attributes["cameraEnabled"].Value);

            // When every device is VFW, the cameras and the toolkit are shut down as above, but
            // the config is not saved and the cameras array is kept.
            if (deviceCount == 0)
            {
                if (cameras != null)
                {
                    foreach (Zalralix.Toolkit.Camera cam in cameras)
                        if (cam != null)
                            cam.Shutdown();
                    for (x = 0; x < cameras.Length; x++)
                        cameras[x] = null;
                }
                System.Threading.Thread.Sleep(100);
                toolkit.Shutdown();
                toolkit = null;
                System.GC.Collect();
                return false;
            }
            return true;
        }
        #endregion
        #region Configurations
        /// <summary>
        /// This returns the available configurations list
        /// </summary>
        public string[] Configurations
        {
            // Each entry's position is its configuration number. GetElementsByTagName matches
            // camera elements at any depth, and each one must carry a name attribute.
            get
            {
                XmlNodeList nodelist = this.config["cameras"].GetElementsByTagName("camera");
                string[] configurations = new string[nodelist.Count];
                int x = 0;
                foreach (XmlNode node in nodelist)
                    configurations[x++] = node.Attributes["name"].Value;
                return configurations;
            }
        }

        /// <summary>
        /// Parallel to Configurations; each camera element needs an integer priority attribute.
        /// </summary>
        private int[] Priorities
        {
            get
            {
                XmlNodeList nodelist = this.config["cameras"].GetElementsByTagName("camera");
                int[] priorities = new int[nodelist.Count];
                int x = 0;
                foreach (XmlNode node in nodelist)
                    priorities[x++] = int.Parse(node.Attributes["priority"].Value, CultureInfo.InvariantCulture);
                return priorities;
            }
        }
        /// <summary>
        /// This returns the current configuration selection
        /// </summary>
        public int Configuration
        {
            get
            {
                return this.configuration;
            }
            set
            {
                // No range check; the value is written to the document as text and reaches disk
                // only through Save.
                this.config["cameras"].Attributes["config"].Value = value.ToString();
                this.configuration = value;
            }
        }

        /// <summary>
        /// Returns the first element whose name equals the device name. Otherwise it returns the
        /// last element with priority 1, or -1 if there is none. Example: elements [Generic
        /// (priority 1), "Cam X" (priority 0)] give 1 for "Cam X" and 0 for any other name. A
        /// deviceId of -1 gives a null name, which matches nothing, so the priority fallback
        /// applies.
        /// </summary>
        private int GetConfiguration(int deviceId)
        {
            string device = null;
            if (deviceId != -1)
                device = toolkit.Devices[deviceId].Name;
            int found = -1;
            string[] cfgs = this.Configurations;
            int[] priorities = this.Priorities;
            for (int loop = 0; loop < cfgs.Length; loop++)
            {
                if (cfgs[loop] == device)
                    return loop;
                if (priorities[loop] == 1)
                    found = loop;
            }
            return found;
        }
        #endregion
        #region Device Functions
        /// <summary>
        /// This returns the available devices
        /// </summary>
        public string[] Devices
        {
            get
            {
                // Lists only non-VFW devices, in reindex order, so a position here is what
                // DeviceSelection takes. The bounds test leaves a null entry for any reindex slot
                // that does not point into the current toolkit list.
                Device[] devices = toolkit.Devices;
                string[] deviceNames = new string[deviceCount];

                for (int x = 0; x < this.deviceCount; x++)
                {
                    if (x < reindex.Length && reindex[x] < devices.Length && reindex[x] >= 0)
                        deviceNames[x] = devices[reindex[x]].Name;
                }

                return deviceNames;
            }
        }

        /// <summary>
        /// This control the active device selection
        /// </summary>
        public int DeviceSelection
        {
            get
            {
                // Maps the raw index back to its position in Devices; for example, raw 2 with
                // reindex [0, 2, -1] reads as 1.
                return this.device == -1 ? -1 : Array.IndexOf(this.reindex, this.device);
            }
            set
            {
                // The setter takes a position in Devices and maps it through reindex to the
                // toolkit's raw index, which is what device holds; the getter maps it back to the
                // position in Devices. A position past reindex becomes -1.
                if (value != -1)
                {
                    if (value >= this.reindex.Length)
                        value = -1;
                    else
                        value = this.reindex[value];
                }
                // Choosing the device that is already selected does nothing, so the camera is not
                // reopened.
                if (value != this.device)
                {
                    if (value >= this.reindex.Length)
                    {
                        this.device = -1;
                        return;
                    }
                    // The previous camera is shut down and released before the new one is opened.
                    if (this.device != -1 && this.cameras[this.device] != null)
                    {
                        this.cameras[this.device].TrackingEnabled = false;
                        this.cameras[this.device].Shutdown();
                        this.cameras[this.device] = null;
                    }
                    // A new device always opens with a low-resolution profile, so the flag is
                    // reset to match.
                    this.highRes = false;
                    this.device = value;
                    // Clearing the selection only closes the camera; the config is left unchanged.
                    if (value == -1)
                        return;
                    
                    // With preview disabled, no camera is opened, but the device is still stored
                    // and a configuration chosen below.
                    if (!this.disablePreview)
                    {
                        // A device without a camera is opened with the low profile (the 32-bit
                        // file when toolkit.RGBA); a camera already in the array only has tracking
                        // turned back on.
                        if (this.cameras[this.device] == null)
                        {
                            Device[] devices = toolkit.Devices;
                            if (device >= devices.Length || device < 0)
                                return;

                            if (toolkit.RGBA)
                                this.cameras[this.device] = this.toolkit.AddCamera(devices[this.device],
                                            null, System.IO.File.ReadAllText("Cameras/cameraLow32.xcam"), true);
                            else
                                this.cameras[this.device] = this.toolkit.AddCamera(devices[this.device],
                                            null, System.IO.File.ReadAllText("Cameras/cameraLow.xcam"), true);
                        }
                        else
                            this.cameras[this.device].TrackingEnabled = true;

                        // If the open failed, the selection falls back to -1 and the document is
                        // left as it was.
                        if (cameras[device] == null)
                        {
                            device = -1;
                            return;
                        }

                        if (toolkit == null)
                            return;
                        toolkit.ThreadPriority = ThreadPriority.BelowNormal;
                    }
                    // The raw toolkit index is what gets stored; CheckDeviceCount turns it back
                    // into a position through reindex.
                    this.config["cameras"].Attributes["device"].Value = value.ToString();
                    this.changed = true;

                    // Picks the configuration named after the device, or the priority-1 fallback.
                    // This replaces any configuration chosen before the device change.
                    this.Configuration = this.GetConfiguration(this.device);

                    this.config["cameras"].Attributes["deviceName"].Value = this.toolkit.Devices[value].Name;
                }
            }
        }
        #endregion
        /// <summary>
        /// This returns whether there is a new frame avaliable from
        /// the camera.
        /// <seealso cref="GetFrame"/>
        /// </summary>
        public bool NewFrameAvaliable
        {
            get
            {
                // False with no selection or no open camera, such as when preview is disabled.
                if (this.device == -1)
                    return false;
                if (cameras[device] == null)
                    return false;
                return this.cameras[this.device].NewFrameAvaliable;
            }
        }
        /// <summary>
        /// This returns the current frame from the camera
        /// <seealso cref="NewFrameAvaliable"/>
        /// </summary>
        public Bitmap GetFrame(int width, int height, bool preview)
        {
            // Returns null with no selection or no open camera. The caller owns the returned
            // bitmap.
            if (this.device == -1)
                return null;
            if (cameras[device] == null)
                return null;

            Camera camera = this.cameras[this.device];
            // Pixels are copied straight from camera.Frame, at 4 bytes per pixel when toolkit.RGBA
            // and 3 otherwise. Example: 640×480 copies 1,228,800 or 921,600 bytes.
            Bitmap image = new Bitmap(camera.Width, camera.Height);
            if (camera != null && this.toolkit != null)
            {
                BitmapData bitmapData;
                if (toolkit.RGBA)
                {
                    bitmapData = image.LockBits(new Rectangle(0, 0, camera.Width, camera.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppRgb);
                    Marshal.Copy(camera.Frame, 0, bitmapData.Scan0, camera.Width * camera.Height * 4);
                }
                else
                {
                    bitmapData = image.LockBits(new Rectangle(0, 0, camera.Width, camera.Height), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
                    Marshal.Copy(camera.Frame, 0, bitmapData.Scan0, camera.Width * camera.Height * 3);
                }
                image.UnlockBits(bitmapData);
            }

            // The configurator sees the frame at full size, before it is flipped and resized.
            if (this.cameraConfig != null)
                this.cameraConfig.ProcessFrame(image);
            // Rotate180FlipX amounts to a vertical flip only, for preview; otherwise the image is
            // turned through 180 degrees.
            if (preview)
                image.RotateFlip(RotateFlipType.Rotate180FlipX);
            else
                image.RotateFlip(RotateFlipType.Rotate180FlipNone);

            // At the camera's own size the image itself is returned. Otherwise a scaled copy is
            // drawn and the original disposed; for example, 640×480 requested as 320×240 gives a
            // new bitmap.
            if (width == image.Width && height == image.Height)
                return image;
            Bitmap resized = new Bitmap(width, height);
            Graphics graphics = Graphics.FromImage(resized);
            graphics.DrawImage(image, 0, 0, width, height);
            graphics.Dispose();
            image.Dispose();
            return resized;
        }


        /// <summary>
        /// This indicates whether the cam config has been created
        /// </summary>
        public bool RequiresSaving
        {
            // Set by the constructor when it creates the file or finds device or config at -1.
            get
            {
                return this.configCreated;
            }
        }

        /// <summary>
        /// This runs the configure camera routine
        /// </summary>
        public void ConfigureCamera()
        {
            // Passes the raw toolkit index, not the position in Devices.
            if (this.device == -1)
                return;
            CameraCalib.Camera.CalibrateCamera(this.device);
        }

        /// <summary>
        /// This saves the configuration file
        /// </summary>
        public void Save()
        {
            // Any existing file is deleted before a new one is created, so the saved file holds
            // only the current document. The changed flag is cleared.
            ImgPersistance persistance = ImgPersistance.Instance;
            if (persistance.PublicMachineFileExists("pub_cameras.xcam"))
                persistance.DeleteMachinePublicFile("pub_cameras.xcam");
            using (Stream fs = persistance.CreateMachinePublicFile("pub_cameras.xcam"))
            {
                this.config.Save(fs);
            }
            this.changed = false;
        }

        /// <summary>
        /// Returns whether the config has changed
        /// </summary>
        public bool Changed
        {
            get
            {
                return this.changed;
            }
        }

        #region -IDisposable-
        /// <summary>
        /// This shutsdown the toolkit 
        /// </summary>
        public void Dispose()
        {
            // Does nothing once the toolkit is null, for example after CheckDeviceCount returned
            // false. Otherwise it shuts every camera, pauses briefly, and shuts the toolkit.
            if (toolkit != null)
            {
                foreach (Zalralix.Toolkit.Camera cam in cameras)
                    if (cam != null)
                        cam.Shutdown();
                for (int loop = 0; loop < cameras.Length; loop++)
                    cameras[loop] = null;
                System.Threading.Thread.Sleep(100);
                toolkit.Shutdown();
                toolkit = null;
                System.GC.Collect();
            }
        }
        #endregion

        public void SaveCustomDistortion()
        {
            // Needs a device selected, because the device name is read through DeviceSelection.
            SaveCustomDistortionARToolKit();
        }
        private void SaveCustomDistortionARToolKit()
        {
            // The display name becomes the configuration's name. Each character listed below is
            // replaced by '_' for the file name, so "Cam: 1/2" becomes "Cam_ 1_2".
            string name = this.Devices[this.DeviceSelection];
            string safeName = this.Devices[this.DeviceSelection];
            char[] illegal = new char[] { '<', '>', '"', '*', '/', '\\', '|', '?', ':', '%', '&' };
            foreach (char c in illegal)
                safeName = safeName.Replace(c, '_');
            
            // A configurator exists only in high-resolution mode. Finish writes into "pub_<safe
            // name>.dat", and the configurator is then dropped.
            if (this.cameraConfig != null)
            {
                using (Stream distortion = ImgPersistance.Instance.CreateMachinePublicFile("pub_" + safeName + ".dat"))
                {
                    this.cameraConfig.Finish(distortion);
                    this.cameraConfig = null;
                }
            }
            // A camera element already named after the device is just selected, so calibrating the
            // same device twice adds no duplicate.
            for (int loop = 0; loop < this.Configurations.Length; loop++)
                if (this.Configurations[loop] == name)
                {
                    this.Configuration = loop;
                    return;
                }

            // The new element gets priority 0, so GetConfiguration finds it only by an exact name
            // match. Its file attribute omits the "pub_" prefix used when writing. The document
            // changes only in memory until Save.
            XmlNode configs = this.config["cameras"];
            XmlNode node = this.config.CreateNode(XmlNodeType.Element, "camera", "");
            XmlAttribute attr = this.config.CreateAttribute("priority");
            attr.Value = "0";
            node.Attributes.Append(attr);
            attr = this.config.CreateAttribute("name");
            attr.Value = name;
            node.Attributes.Append(attr);
            attr = this.config.CreateAttribute("file");
            attr.Value = safeName + ".dat";
            node.Attributes.Append(attr);
            attr = this.config.CreateAttribute("device");
            attr.Value = name;
            node.Attributes.Append(attr);
            configs.AppendChild(node);
            // The new element is the last camera element, so its index is the count minus one.
            this.Configuration = this.Configurations.Length - 1;
        }

        /// <summary>
        /// Builds a 4×4 parameter table from fov and aspect and writes it to the same per-device
        /// file that SaveCustomDistortion uses. The file holds version 4 and size 3 as 32-bit
        /// integers, then 16 doubles row by row.
        /// </summary>
        private void WriteCustomFile(float fov, float aspect)
        {
            // Set up matricies used for internal camera params.

            double[][] newparam = new double[4][];
            for (int loop = 0; loop < 4; loop++)
                newparam[loop] = new double[4];

            int version = 4;
            int size = 3;

            // P_1_1 is derived from fov through the tangent of a scaled half-angle.
            double P_1_1 = 0.5 / Math.Tan(fov * 0.5000368240384727) * 3;
            // Simplifies to P_1_1 × 1.3333333333333333 / aspect; when aspect equals that factor,
            // param0 equals P_1_1. Entry [0][1] is never assigned and is written as 0.
            double param0 = 0.5 / (aspect * 0.5 / (P_1_1 * 1.3333333333333333));

            newparam[0][2] = 2;
            newparam[0][3] = 0;
            newparam[1][0] = 0;
            newparam[1][1] = P_1_1;
            newparam[1][2] = 1.5;
            newparam[1][3] = 0;
            newparam[2][0] = 0;
            newparam[2][1] = 0;
            newparam[2][2] = 1;
            newparam[2][3] = 0;
            newparam[3][0] = 2;
            newparam[3][1] = 1.6;
            newparam[3][2] = .325;
            newparam[3][3] = 1.01;
            newparam[0][0] = param0;

            // The same character replacement as SaveCustomDistortionARToolKit is used, so both
            // write to the same file name for a device.
            string name = this.Devices [ this.DeviceSelection ];
            char[] illegal = new char[] { '<', '>', '"', '*', '/', '\\', '|', '?', ':', '%', '&' };
            foreach (char c in illegal)
                name = name.Replace(c, '_');
            using (Stream fs = ImgPersistance.Instance.CreateMachinePublicFile("pub_" + name + ".dat"))
            using (BinaryWriter writer = new BinaryWriter(fs))
            {
                // Each value's BitConverter bytes are written in reverse order, so on a
                // little-endian machine the file is big-endian. Example: version 4 is written as
                // 00 00 00 04.
                byte[] ver = BitConverter.GetBytes(version);
                for (int loop = ver.Length - 1; loop >= 0; loop--)
                    writer.Write(ver[loop]);
                byte[] siz = BitConverter.GetBytes(size);
                for (int loop = siz.Length - 1; loop >= 0; loop--)
                    writer.Write(siz[loop]);
                // Row-major order: all of row 0, then row 1, and so on, giving 8 + 16 × 8 = 136
                // bytes.
                for (int y1 = 0; y1 < 4; y1++)
                    for (int x1 = 0; x1 < 4; x1++)
                    {
                        byte[] value = BitConverter.GetBytes(newparam[y1][x1]);
                        for (int loop = value.Length - 1; loop >= 0; loop--)
                            writer.Write(value[loop]);
                    }
                writer.Flush();
            }
        }
        /// <summary>
        /// This takes base camera params as input and
        /// generates new params scaled to the new size
        /// </summary>
        /// <param name="source">[3][4]</param>
        /// <param name="xsize">source size x</param>
        /// <param name="ysize">source size y</param>
        /// <param name="newparam">[3][4]</param>
        /// <param name="x">new size x</param>
        /// <param name="y">new size y</param>
        /// <returns>0</returns>
        private int arParamChangeSize(double[][] source, double xsize, double ysize, double[][] newparam, double x, double y)
        {
            // Only the x ratio is used, and ysize and y are ignored. Rows 0 and 1 are multiplied
            // by xsize / x and row 2 is copied; for example, xsize 640 and x 320 double rows 0 and
            // 1. Both arrays need at least three rows of four.
            double ratio = xsize / x;
            for (int i = 0; i < 4; i++)
            {
                newparam[0][i] = source[0][i] * ratio;
                newparam[1][i] = source[1][i] * ratio;
                newparam[2][i] = source[2][i];
            }
            return 0;
        }

        /// <summary>
        /// This code is from the ARToolkit, in the util.c utility program
        /// </summary>
        private int arParamDecompMat(double[][] source, double[][] cpara, double[][] trans)
        {
            // Splits a 3×4 projection matrix into an upper-triangular cpara and rows of trans. It
            // works from the third row upward, taking out the parts along rows already found and
            // normalising what is left.
            int r, c;
            double[][] sourceCopy = new double[3][];

            for (int loop = 0; loop < 3; loop++)
                sourceCopy[loop] = new double[4];

            // When source[2][3] is negative the whole matrix is negated, so the translation in the
            // third row comes out non-negative.
            if (source[2][3] >= 0)
            {
                for (r = 0; r < 3; r++)
                    for (c = 0; c < 4; c++)
                        sourceCopy[r][c] = source[r][c];
            }
            else
            {
                for (r = 0; r < 3; r++)
                    for (c = 0; c < 4; c++)
                        sourceCopy[r][c] = -source[r][c];
            }

            // Column 3 of cpara stays 0.
            for (r = 0; r < 3; r++)
            {
                for (c = 0; c < 4; c++)
                {
                    cpara[r][c] = 0.0;
                }
            }
            // The length of the third row becomes the scale, and trans row 2 is that row made unit
            // length. A zero length leads to divisions giving infinity or NaN rather than an
            // exception.
            cpara[2][2] = norm(sourceCopy[2][0], sourceCopy[2][1], sourceCopy[2][2]);
            trans[2][0] = sourceCopy[2][0] / cpara[2][2];
            trans[2][1] = sourceCopy[2][1] / cpara[2][2];
            trans[2][2] = sourceCopy[2][2] / cpara[2][2];
            trans[2][3] = sourceCopy[2][3] / cpara[2][2];

            // The component of row 1 along trans row 2 goes into cpara[1][2]; the remainder's
            // length is cpara[1][1], and its direction is trans row 1.
            cpara[1][2] = dot(trans[2][0], trans[2][1], trans[2][2],
                            sourceCopy[1][0], sourceCopy[1][1], sourceCopy[1][2]);
            double rem1X = sourceCopy[1][0] - cpara[1][2] * trans[2][0];
            double rem1Y = sourceCopy[1][1] - cpara[1][2] * trans[2][1];
            double rem1Z = sourceCopy[1][2] - cpara[1][2] * trans[2][2];
            cpara[1][1] = norm(rem1X, rem1Y, rem1Z);
            trans[1][0] = rem1X / cpara[1][1];
            trans[1][1] = rem1Y / cpara[1][1];
            trans[1][2] = rem1Z / cpara[1][1];

            // Row 0 loses its components along trans rows 2 and 1, and what remains gives
            // cpara[0][0] and trans row 0.
            cpara[0][2] = dot(trans[2][0], trans[2][1], trans[2][2],
                            sourceCopy[0][0], sourceCopy[0][1], sourceCopy[0][2]);
            cpara[0][1] = dot(trans[1][0], trans[1][1], trans[1][2],
                            sourceCopy[0][0], sourceCopy[0][1], sourceCopy[0][2]);
            double rem0X = sourceCopy[0][0] - cpara[0][1] * trans[1][0]
            - cpara[0][2] * trans[2][0];
            double rem0Y = sourceCopy[0][1] - cpara[0][1] * trans[1][1]
            - cpara[0][2] * trans[2][1];
            double rem0Z = sourceCopy[0][2] - cpara[0][1] * trans[1][2]
            - cpara[0][2] * trans[2][2];
            cpara[0][0] = norm(rem0X, rem0Y, rem0Z);
            trans[0][0] = rem0X / cpara[0][0];
            trans[0][1] = rem0Y / cpara[0][0];
            trans[0][2] = rem0Z / cpara[0][0];
            // Translations are solved by back-substitution: row 1 uses the already-known
            // trans[2][3], then row 0 uses both.
            trans[1][3] = (sourceCopy[1][3] - cpara[1][2] * trans[2][3]) / cpara[1][1];
            trans[0][3] = (sourceCopy[0][3] - cpara[0][1] * trans[1][3] - cpara[0][2] * trans[2][3])
            / cpara[0][0];
            // Divides by cpara[2][2] so that entry becomes 1. It is the last element visited, so
            // every other entry is divided by the original value first.
            for (r = 0; r < 3; r++)
                for (c = 0; c < 3; c++)
                    cpara[r][c] /= cpara[2][2];
            return 0;
        }
        /// <summary>
        /// Euclidean length of a 3-vector, used as the scale for each row.
        /// </summary>
        private double norm(double a, double b, double c)
        {
            return Math.Sqrt(a * a + b * b + c * c);
        }
        /// <summary>
        /// Dot product of two 3-vectors, used to take out the component along a row already found.
        /// </summary>
        private double dot(double a1, double a2, double a3,
                        double b1, double b2, double b3)
        {
            return (a1 * b1 + a2 * b2 + a3 * b3);
        }
    }
}
