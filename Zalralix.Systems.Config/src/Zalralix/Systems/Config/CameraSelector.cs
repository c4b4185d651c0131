/*
 * Selects a camera device through the toolkit, opens it, hands out its frames and keeps the choice
 * in an XML settings file, pub_cameras.xcam, stored through ImgPersistance. The constructor checks
 * the toolkit assembly's strong-name key and then loads or creates the settings document.
 * CheckDeviceCount must run next, because it builds the cameras, reindex and ignored arrays that
 * the selection, frame and resolution members index into. Callers see selection positions, which
 * reindex maps to toolkit device indexes, and the document's "device" attribute holds the toolkit
 * index. Changes stay in memory until Save rewrites the file, and Dispose shuts down open cameras
 * and the toolkit.
 */
using Zalralix.Toolkit;
using System.IO;
using System.Xml;
using System;
using Zalralix.Data;
using System.Threading;
using System.Drawing;
using System.Drawing.Imaging;
using System.Security.Permissions;
using Zalralix.UI;
using System.Security.Policy;
using System.Reflection;
using System.Windows.Forms;
using Zalralix.Languages;

namespace Zalralix.Systems.Config
{
    /// <summary>
    /// Class to use the configured Camera
    /// </summary>
    public class CameraSelector : IDisposable
    {
        #region Attributes

        /// <summary>
        /// Toolkit for recognise the camera
        /// </summary>
        private Toolkit.Toolkit toolkit;

        /// <summary>
        /// Indica si la configuracion ha sido creada
        /// </summary>
        private bool configCreated;

        /// <summary>
        /// Indica el indice del dispositivo de la camara
        /// usado
        /// </summary>
        int cameraDeviceIndex = -1;

        /// <summary>
        /// Cameras in the Toolkit
        /// </summary>
        Camera[] cameras;

        /// <summary>
        /// Calibration configuration for the used camera
        /// </summary>
        CameraConfigurator cameraConfig = null;

        /// <summary>
        /// Document with the configuration
        /// </summary>
        XmlDocument config;

        /// <summary>
        /// Indicates if configuration was changed
        /// </summary>
        bool changed = false;

        /// <summary>
        /// Indicates if camera high resolution configuration
        /// is used
        /// </summary>
        bool highRes = false;

        /// <summary>
        /// Indicates the used configuration when the
        /// selected camera device wasn't found in the
        /// configuration
        /// </summary>
        int configuration = -1;

        /// <summary>
        /// Indica el número de dispositivos enumerados
        /// </summary>
        int deviceCount;

        /// <summary>
        /// Maps a visible selection position to a toolkit device index: entry n holds the index of
        /// the n-th device whose name does not end in " (VFW)", and trailing entries stay -1.
        /// CheckDeviceCount rebuilds it with one entry per toolkit device.
        /// </summary>
        int[] reindex;

        /// <summary>
        /// Marks, by toolkit index, the devices left out of the visible list because their name
        /// ends in " (VFW)"; rebuilt on each CheckDeviceCount.
        /// </summary>
        private bool[] ignored;

        /// <summary>
        /// Mirrors the root "cameraEnabled" attribute; stays true until CheckDeviceCount finds that
        /// attribute or the CameraEnabled setter runs.
        /// </summary>
        private bool cameraEnabled = true;

        /// <summary>
        /// Value exposed through UsedDistortion; starts at 0 and is stored without any range check.
        /// </summary>
        private float userFov;

        /// <summary>
        /// Flag exposed through PreviewUserDistortion; starts false.
        /// </summary>
        private bool previewUserFov;

        /// <summary>
        /// When true, the CameraDeviceSelection setter records a new selection without opening the
        /// camera.
        /// </summary>
        private bool disablePreview;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates the MXR toolkit and keeps it only if it reports Complete and every strong name
        /// in its assembly evidence carries the public key embedded as the resource
        /// "Zalralix.Systems.Config.toolkit.pub". A mismatch, or no strong name at all, shows a
        /// translated warning and throws BadImageFormatException; when Complete is false the field
        /// stays null and the constructor throws instead.
        /// </summary>
        private void InitaliseToolkit()
        {
            Zalralix.Toolkit.Toolkit tmp = new Zalralix.Toolkit.MXRToolKit.MXR();

            if (tmp != null && tmp.Complete)
            {
                // The embedded key is read into a byte array of the stream's length and wrapped as
                // a StrongNamePublicKeyBlob so it can be compared with each StrongName's
                // PublicKey.
                Stream pubKeyTk = Assembly.GetExecutingAssembly().GetManifestResourceStream("Zalralix.Systems.Config.toolkit.pub");
     
                byte[] data = new byte[pubKeyTk.Length];
                pubKeyTk.Read(data, 0, data.Length);
                pubKeyTk.Close();
                StrongNamePublicKeyBlob pubKey = new StrongNamePublicKeyBlob(data);

                bool found = false;

                if (tmp != null)
                {
                    // A single mismatching strong name aborts at once; found only records that at
                    // least one matching strong name was seen.
                    foreach (object ev in tmp.GetType().Assembly.Evidence)
                    {
                        if (ev is StrongName)
                        {
                            StrongName sn = (StrongName)ev;

                            if (!sn.PublicKey.Equals(pubKey))
                            {
                                MessageBox.Show(ResourceLanguage.Translate("Toolkit") + " " + tmp.GetType().Name + " " + ResourceLanguage.Translate("is not correctly signed"),
                                        ResourceLanguage.Translate("Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                throw new BadImageFormatException();
                            }
                            else
                                found = true;
                        }
                    }

                    if (!found)
                    {
                        MessageBox.Show(ResourceLanguage.Translate("Toolkit") + " " + tmp.GetType().Name + " " + ResourceLanguage.Translate("is not correctly signed")
                                   , ResourceLanguage.Translate("Error"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        throw new BadImageFormatException();
                    }
                }

                // Reached only after the signature check has passed, so the field never holds an
                // unchecked toolkit.
                this.toolkit = tmp;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public CameraSelector()
        {
            // InitaliseToolkit must run first; a toolkit that is not Complete leaves the field
            // null and construction fails with a plain Exception, so no selector exists without a
            // checked toolkit.
            InitaliseToolkit();
            
            if (toolkit == null)
            {
                throw new Exception();
            }  

            ImgPersistance persistence = ImgPersistance.Instance;

            string fileName = "pub_cameras.xcam";
        
            this.config = new XmlDocument();

          
            // A missing settings file is seeded with a root "cameras" element whose device and
            // config are "-1" and whose deviceName is empty, plus one "Generic Camera Calibration"
            // entry with priority 1, which GetConfiguration falls back to for devices with no
            // entry of their own. The seed is written to disk at once and changed is set.
            if (!persistence.PublicMachineFileExists(fileName))
            {
                configCreated = true; 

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

                using (Stream stream = persistence.CreateMachinePublicFile(fileName))
                {
                    this.config.Save(stream);
                }
                changed = true;
            }
            else
            {
                // An existing file is loaded as is; its "device" and "config" attributes must
                // parse as integers with the invariant culture, or int.Parse throws below.
                using (Stream stream = persistence.OpenMachinePublicFile(fileName))
                {
                    this.config.Load(stream);
                }
            }

            // A file that was just seeded, or one saved with no device or no configuration chosen,
            // sets configCreated so RequiresSaving reports true. Example: device "2" with config
            // "-1" still sets it.
            if ((int.Parse(this.config["cameras"].Attributes["device"].Value,System.Globalization.CultureInfo.InvariantCulture) == -1) || (int.Parse(this.config["cameras"].Attributes["config"].Value, System.Globalization.CultureInfo.InvariantCulture) == -1))
            {
                configCreated = true;
            }
        }

        #endregion

        #region Properties        

        /// <summary>
        /// Get or sets if the camera configuration is in
        /// High-resolution
        /// </summary>
        public bool HighResolution
        {
            // highRes is reset to false whenever the CameraDeviceSelection setter switches to
            // another device, since that setter reopens in low resolution.
            get
            {
                return highRes;
            }

            // Does nothing when no camera is selected, when the selection lies outside the cameras
            // array, or when the value is unchanged.
            set
            {
                if (cameraDeviceIndex == -1 || cameraDeviceIndex >= cameras.Length)
                {
                    return;
                }

                if (value != highRes)
                {
                    // A running configurator is finished with no output stream and dropped before
                    // the camera it reads from is closed.
                    if (cameraConfig != null)
                    {
                        cameraConfig.Finish(null);
                        cameraConfig = null;
                    }

                    // With no open camera the switch is abandoned and highRes keeps its old value.
                    if (cameras[cameraDeviceIndex] == null)
                    {
                        return;
                    }

                    // The open camera is stopped and its slot cleared, then a 100 ms pause passes
                    // before the same device is reopened with another profile.
                    cameras[cameraDeviceIndex].TrackingEnabled = false;
                    cameras[cameraDeviceIndex].Shutdown();
                    cameras[cameraDeviceIndex] = null;
                    Thread.Sleep(100);

                    // Switching up tries the high-resolution profile first, with the "32" file
                    // when toolkit.RGBA is set. If that fails, or when switching down, the
                    // matching low-resolution profile opens the device.
                    if (value)
                    {
                        if (toolkit.RGBA)
                        {
                            cameras[cameraDeviceIndex] = toolkit.AddCamera(toolkit.Devices[cameraDeviceIndex],
                               null, File.ReadAllText("Cameras/cameraHigh32.xcam"), true);
                        }
                        else
                        {
                            cameras[cameraDeviceIndex] = toolkit.AddCamera(toolkit.Devices[cameraDeviceIndex],
                                null, File.ReadAllText("Cameras/cameraHigh.xcam"), true);
                        }
                    }

                    if (cameras[cameraDeviceIndex] == null)
                    {
                        if (toolkit.RGBA)
                        {
                            cameras[cameraDeviceIndex] = toolkit.AddCamera(toolkit.Devices[cameraDeviceIndex],
                            null, File.ReadAllText("Cameras/cameraLow32.xcam"), true);
                        }
                        else
                        {
                            cameras[cameraDeviceIndex] = toolkit.AddCamera(toolkit.Devices[cameraDeviceIndex],
                            null, File.ReadAllText("Cameras/cameraLow.xcam"), true);
                        }
                    }

                    // A configurator is created only when switching up, so it may wrap a camera
                    // that fell back to the low profile. highRes records the requested mode even
                    // when neither profile opened.
                    if (cameras[cameraDeviceIndex] != null && cameraConfig == null)
                    {                      
                        if (value)
                        {
                            cameraConfig = cameras[cameraDeviceIndex].GetConfigurator();
                        }                        
                    }
 
                    this.highRes = value;
                }
            }
        }

        /// <summary>
        /// Get or sets if the distortion of the camera is preview
        /// </summary>
        public bool PreviewUserDistortion
        {
            get
            {
                return previewUserFov;
            }

            set
            {
                previewUserFov = value;
            }
        }

        /// <summary>
        /// Get or sets the camera is configured to work in 640x480
        /// </summary>
        public bool CameraLowRes
        {
            get
            {
                XmlNodeList nodes = config["cameras"].GetElementsByTagName("camera");
                                
                // Reads the camera node of the selected configuration. Returns false when there
                // is no such node, no selection, or no "lowres" attribute.
                if (nodes == null || nodes.Count <= Configuration || Configuration == -1)
                {
                    return false;
                }

                XmlNode nodo = nodes[Configuration];

                if (nodo.Attributes["lowres"] == null)
                {
                    return false;
                }
                else
                    return bool.Parse(nodo.Attributes["lowres"].Value);
            }
            // Writes "True" or "False" to the "lowres" attribute of the selected configuration's
            // camera node and creates the attribute when it is missing. With no valid
            // configuration the setter does nothing. The edit stays in memory until Save and does
            // not set changed.
            set
            {
                XmlNodeList nodes = config["cameras"].GetElementsByTagName("camera");

                if (nodes == null || nodes.Count <= Configuration || Configuration == -1)
                {
                    return;
                }

                XmlNode nodo = nodes[Configuration];

                if (nodo.Attributes["lowres"] == null)
                {
                    XmlAttribute attr = config.CreateAttribute("lowres");
                    attr.Value = value.ToString();
                    nodo.Attributes.Append(attr);
                    return;
                }

                nodo.Attributes["lowres"].Value = value.ToString();
            }
        }

        /// <summary>
        /// Get or sets if the camera is used.
        /// </summary>
        public bool CameraEnabled
        {
            get
            {
                return cameraEnabled;
            }
            // The value goes to the root's "cameraEnabled" attribute, created on first use, and to
            // the field. It reaches disk only through Save and does not set changed.
            set
            {
                if (config["cameras"].Attributes["cameraEnabled"] == null)
                {
                    XmlAttribute attr = config.CreateAttribute("cameraEnabled");
                    attr.Value = value.ToString();
                    config["cameras"].Attributes.Append(attr);
                }
                else
                    config["cameras"].Attributes["cameraEnabled"].Value = value.ToString();

                cameraEnabled = value;
            }
        }

        /// <summary>
        /// Get or sets the used distortion of the camera
        /// </summary>
        public float UsedDistortion
        {
            get
            {
               return userFov;
            }
            set
            {
                userFov = value;
            }
        }
        
        /// <summary>
        /// Checks and updates the camera device count
        /// 
        /// This should be called when the hardware is attached or
        /// detached
        /// </summary>
        public bool CheckDeviceCount()
        {
            // With no devices the configuration and selection are cleared, the document is saved,
            // every open camera is shut down, and the toolkit is shut down and released; false is
            // returned. Clearing the selection does not touch the document, so the saved file
            // holds config "-1" next to the old device index.
            if (toolkit.Devices.Length == 0)
            {
                this.Configuration = -1;
                this.CameraDeviceSelection = -1;
                Save();

                if (this.cameras != null)
                {
                    foreach (Camera cam in cameras)
                    {
                        if (cam != null)
                        {
                            cam.Shutdown();
                        }
                    }

                    for (int i = 0; i < cameras.Length; i++)
                    {
                        cameras[i] = null;
                    }

                    cameras = null;
                }

                Thread.Sleep(100);

                toolkit.Shutdown();
                toolkit = null;

                GC.Collect();
                return false;
            }
            else
            {
                var devices = toolkit.Devices;

                // A camera opened by an earlier count is closed before its array is replaced.
                this.CameraDeviceSelection = -1;
                // Both arrays are sized by the toolkit's full device list, so cameras and ignored
                // are indexed by toolkit index while reindex is indexed by visible position.
                this.cameras = new Camera[devices.Length];

                this.ignored = new bool[devices.Length];
                this.reindex = new int[devices.Length];

                int cnt = 0;
                deviceCount = 0;

                #region Detect Devices

                // Visible devices are packed to the front of reindex. Example: devices A, "B
                // (VFW)", C give reindex [0, 2, -1], ignored [false, true, false] and deviceCount
                // 2, so visible position 1 means toolkit device 2. The -1 written at i is
                // overwritten only once cnt reaches i, so unused trailing slots stay -1.
                for (int i = 0; i < devices.Length; i++)
                {
                    this.reindex[i] = -1;

                    if (devices[i].Name.EndsWith(" (VFW)"))
                    {
                        this.ignored[i] = true;
                    }
                    else
                    {
                        deviceCount++;
                        this.reindex[cnt++] = i;
                    }
                }

                #endregion

                // Restores the saved selection through the CameraDeviceSelection setter, which may
                // open the camera unless preview is disabled. The saved toolkit index is turned
                // back into its visible position; a hidden or missing device restores none.
                this.CameraDeviceSelection = Array.IndexOf(this.reindex, int.Parse(this.config["cameras"].Attributes["device"].Value, System.Globalization.CultureInfo.InvariantCulture));
                // The saved configuration index is applied after the selection, so it replaces any
                // index the selection setter derived through GetConfiguration.
                this.Configuration = int.Parse(this.config["cameras"].Attributes["config"].Value, System.Globalization.CultureInfo.InvariantCulture);

                // cameraEnabled keeps its current value when the attribute is absent.
                if (this.config["cameras"].Attributes["cameraEnabled"] != null)
                {
                    this.cameraEnabled = bool.Parse(this.config["cameras"].Attributes["cameraEnabled"].Value);
                }

                // Devices were found but every one is " (VFW)": the cameras and the toolkit are
                // shut down as in the no-device case, but without saving, and false is returned.
                if (deviceCount == 0)
                {
                    foreach (Camera cam in cameras)
                    {
                        if (cam != null)
                        {
                            cam.Shutdown();
                        }
                    }

                    for (int i = 0; i < cameras.Length; i++)
                    {
                        cameras[i] = null;
                    }

                    Thread.Sleep(100);

                    toolkit.Shutdown();
                    toolkit = null;

                    GC.Collect();
                    return false;
                }

                // True means at least one visible device exists and the arrays are ready for
                // selection.
                return true;
            }
        }

        /// <summary>
        /// Get an array with the selectable configurations
        /// </summary>
        public String[] Configurations
        {
            // Lists the names of the "camera" entries in document order. A position in this array
            // is the configuration index used by Configuration, CameraLowRes and GetConfiguration.
            get
            {
                var nodes = config["cameras"].GetElementsByTagName("camera");
                String[] cfgs = new String[nodes.Count];
                int count = 0;

                foreach (XmlNode node in nodes)
                {
                    cfgs[count++] = node.Attributes["name"].Value;
                }

                return cfgs;
            }
        }

        /// <summary>
        /// Get an array with the priorities of each configuration
        /// </summary>
        private int[] Priorities
        {
            // Priorities in the same order as Configurations, parsed with the invariant culture.
            // An entry with priority 1 is a fallback for GetConfiguration.
            get
            {
                var nodes = config["cameras"].GetElementsByTagName("camera");
                int[] priorities = new int[nodes.Count];
                int count = 0;

                foreach (XmlNode node in nodes)
                {
                    priorities[count++] = int.Parse(node.Attributes["priority"].Value, System.Globalization.CultureInfo.InvariantCulture);
                }

                return priorities;
            }
        }

        /// <summary>
        /// Gets or sets the used configuration
        /// </summary>
        public int Configuration
        {
            get
            {
                return this.configuration;
            }
            // The field and the "config" attribute are updated together. No range check is made,
            // so -1 or any index can be stored, and changed is not set.
            set
            {
                this.config["cameras"].Attributes["config"].Value = value.ToString();
                this.configuration = value;
            }
        }

        /// <summary>
        /// Gets the configuration index for the specific camera device.
        /// </summary>
        /// <param name="deviceId">Id of the camera device</param>
        /// <returns>The index of the configuration selected for the specific device</returns>
        private int GetConfiguration(int deviceId)
        {
            // deviceId is a toolkit index. With -1 the name stays null, matches no entry, and only
            // the priority-1 fallback can be returned.
            String deviceName = null;

            if (deviceId != -1)
            {
                deviceName = toolkit.Devices[deviceId].Name;
            }
            
            int def = -1;
            var cfgs = this.Configurations;
            var pris = this.Priorities;
            
             // Returns the first entry whose name equals the device name; otherwise the last entry
             // with priority 1, or -1 when there is none. Example: entries "Generic Camera
             // Calibration" (priority 1) and "USB Cam" (priority 0) give 1 for device "USB Cam"
             // and 0 for any other name.
             for (int i = 0; i < cfgs.Length; i++)
            {
                if (cfgs[i] == deviceName)
                {
                    return i;
                }

                if (pris[i] == 1)
                {
                    def = i;
                }
            }

            return def;
        }

        /// <summary>
        /// Get an array with the names of the detected camera devices
        /// </summary>
        public String[] CameraDevices
        {
            get
            {
                // Gives one name per visible device in visible order, so index n is selection
                // position n. A slot whose reindex entry is out of range stays null.
                // CheckDeviceCount must have run first.
                var devices = toolkit.Devices;
                String[] devs = new String[this.deviceCount];

                for (int i = 0; i < this.deviceCount; i++)
                {
                    if (i < this.reindex.Length && this.reindex[i] < devices.Length && this.reindex[i] >= 0)
                    {
                        devs[i] = devices[this.reindex[i]].Name;
                    }
                }

                return devs;
            }
        }

        /// <summary>
        /// Gets or sets the selected camera device
        /// </summary>
        public int CameraDeviceSelection
        {
            get
            {
                // Turns the stored toolkit index back into its visible position. Example: with
                // reindex [0, 2, -1], toolkit index 2 reads as 1.
                return this.cameraDeviceIndex == -1 ? -1 : Array.IndexOf(this.reindex, this.cameraDeviceIndex);
            }
            set
            {
                // The incoming value is a visible position and is translated through reindex to a
                // toolkit index, which is what cameras and "device" hold; the getter turns it back
                // into the visible position. A position past the table becomes -1.
                if (value != -1)
                {
                    if (value >= this.reindex.Length)
                    {
                        value = -1;
                    }
                    else
                    {
                        value = this.reindex[value];
                    }
                }

                // Setting the current selection again does nothing, so the camera is not reopened.
                if (value != this.cameraDeviceIndex)
                {
                    if (value >= this.reindex.Length)
                    {
                        this.cameraDeviceIndex = -1;
                        return; 
                    }

                    // The previous camera is closed and its slot cleared before switching. highRes
                    // drops to false because the new camera opens in low resolution.
                    if (this.cameraDeviceIndex != -1 && this.cameras[this.cameraDeviceIndex] != null)
                    {
                        this.cameras[this.cameraDeviceIndex].TrackingEnabled = false;
                        this.cameras[this.cameraDeviceIndex].Shutdown();
                        this.cameras[this.cameraDeviceIndex] = null;
                    }

                    this.highRes = false;
                    this.cameraDeviceIndex = value;

                    // Clearing the selection only closes the camera; the settings file entries are
                    // left unchanged.
                    if (value == -1)
                    {
                        return;
                    }

                    // With preview disabled the camera is not opened, but device, deviceName and
                    // the configuration below are still recorded.
                    if (!this.disablePreview)
                    {
                        // An empty slot gets the low-resolution profile that matches toolkit.RGBA,
                        // and the non-RGBA path waits 100 ms before opening. A camera already held
                        // in the slot only has tracking turned back on.
                        if (this.cameras[this.cameraDeviceIndex] == null)
                        {
                            var devs = toolkit.Devices;

                            if (this.cameraDeviceIndex >= devs.Length || this.cameraDeviceIndex < 0)
                            {
                                return;
                            }

                            if (toolkit.RGBA)
                            {
                                cameras[this.cameraDeviceIndex] = toolkit.AddCamera(devs[this.cameraDeviceIndex],
                                     null, File.ReadAllText("Cameras/cameraLow32.xcam"), true);
                            }
                            else
                            {
                                Thread.Sleep(100);

                                cameras[this.cameraDeviceIndex] = toolkit.AddCamera(devs[this.cameraDeviceIndex],
                                    null, File.ReadAllText("Cameras/cameraLow.xcam"), true);
                            }
                        }
                        else
                        {
                            this.cameras[this.cameraDeviceIndex].TrackingEnabled = true;
                        }

                        // If the device fails to open, the selection is cleared and the document
                        // is left untouched, so CameraDeviceSelection then reads -1.
                        if (this.cameras[this.cameraDeviceIndex] == null)
                        {
                            this.cameraDeviceIndex = -1;
                            return;
                        }

                        if (toolkit == null)
                        {
                            return;
                        }

                        // Each time a camera is opened or re-enabled, the toolkit's thread
                        // priority is set to BelowNormal.
                        toolkit.ThreadPriority = ThreadPriority.BelowNormal;
                    }

                    // The document stores the toolkit index, not the visible position, together
                    // with the device name. The configuration follows the device through
                    // GetConfiguration, and changed is set so a later Save is due.
                    this.config["cameras"].Attributes["device"].Value = value.ToString();
                    this.changed = true;

                    this.Configuration = this.GetConfiguration(cameraDeviceIndex);
                    this.config["cameras"].Attributes["deviceName"].Value = toolkit.Devices[value].Name;
                }
            }
        }

        /// <summary>
        /// Get if there is a frame avaliable
        /// </summary>
        public bool NewFrameAvaliable
        {
            get
            {
                // False while nothing is selected or the selected camera is not open, for example
                // with preview disabled. Otherwise the camera's own flag is returned.
                if (this.cameraDeviceIndex == -1 || this.cameras[this.cameraDeviceIndex] == null)
                {
                    return false;
                }

                return cameras[this.cameraDeviceIndex].NewFrameAvaliable;
            }
        }

        /// <summary>
        /// Gets the last frame
        /// </summary>
        public Bitmap GetFrame(int width, int height, bool preview)
        {
            // Returns null when no camera is selected or open. Otherwise the raw frame is copied
            // into a new bitmap of the camera's size: four bytes per pixel into 32bppRgb when
            // toolkit.RGBA is set, else the whole Frame buffer into 24bppRgb.
            if (this.cameraDeviceIndex == -1)
            {
                return null;
            }

            if (cameras[this.cameraDeviceIndex] == null)
            {
                return null;
            }

            Camera camera = cameras[this.cameraDeviceIndex];
            
            System.Drawing.Bitmap frame = new System.Drawing.Bitmap(camera.Width, camera.Height);
            BitmapData bmpData;

            if (camera != null && toolkit != null)
            {
                if (toolkit.RGBA)
                {
                    bmpData = frame.LockBits(new Rectangle(0, 0, camera.Width, camera.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppRgb);
                    // Example: a 640x480 RGBA frame copies 640 * 480 * 4 = 1,228,800 bytes.
                    System.Runtime.InteropServices.Marshal.Copy(camera.Frame, 0, bmpData.Scan0, camera.Width * camera.Height * 4);
                }
                else
                {
                    bmpData = frame.LockBits(new Rectangle(0, 0, camera.Width, camera.Height), ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
                    System.Runtime.InteropServices.Marshal.Copy(camera.Frame, 0, bmpData.Scan0, camera.Frame.Length);
                }

                frame.UnlockBits(bmpData);
            }

            // The configurator sees the frame at camera size, before it is rotated or scaled.
            if (cameraConfig != null)
            {
                cameraConfig.ProcessFrame(frame);
            }

            // Rotate180FlipX equals a vertical flip, so the preview image is the left-right mirror
            // of the non-preview image, which is turned by 180 degrees.
            if (preview)
            {
                frame.RotateFlip(RotateFlipType.Rotate180FlipX);
            }
            else
            {
                frame.RotateFlip(RotateFlipType.Rotate180FlipNone);
            }

            // A matching size returns the frame itself. Any other size is drawn scaled into a new
            // bitmap and the full-size frame is disposed, so in both cases the caller owns the
            // result. Example: a 640x480 frame requested at 320x240 is halved on each axis.
            if (width == frame.Width && height == frame.Height)
            {
                return frame;
            }
            else
            {
                Bitmap bmp = new Bitmap(width, height);
                Graphics graphics = Graphics.FromImage(bmp);

                graphics.DrawImage(frame, 0, 0, width, height);
                graphics.Dispose();

                frame.Dispose();

                return bmp;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Indica si la configuracion ha sido creada y se debe de hacer un Save
        /// </summary>
        public bool RequiresSaving
        {
            // Only the constructor sets this flag, and Save does not clear it.
            get
            {
                return this.configCreated;
            }
        }

        /// <summary>
        /// Configures the selected camera device
        /// </summary>
        public void ConfigureCamera()
        {
            // Passes the toolkit index, not the visible position, to
            // CameraCalib.Camera.CalibrateCamera. Nothing happens when no device is selected.
            if (this.cameraDeviceIndex != -1)
            {
                CameraCalib.Camera.CalibrateCamera(this.cameraDeviceIndex);
            }
        }

        /// <summary>
        /// Saves changes to the camera selection
        /// </summary>
        public void Save()
        {
            // The existing file is deleted before a new one is created and the whole document is
            // written. changed is cleared afterwards; configCreated is not.
            ImgPersistance persistence = ImgPersistance.Instance;

            if (persistence.PublicMachineFileExists("pub_cameras.xcam"))
            {
                persistence.DeleteMachinePublicFile("pub_cameras.xcam");
            }

            using (Stream file = persistence.CreateMachinePublicFile("pub_cameras.xcam"))
            {
                this.config.Save(file);
            }

            this.changed = false;
        }

        /// <summary>
        /// Indica si se ha cambiado la configuracion
        /// </summary>
        public bool Changed
        {
            // Set when the file is seeded or a device is selected, and cleared by Save. Edits
            // through Configuration, CameraLowRes, CameraEnabled and SaveCustomDistortion do not
            // set it.
            get { return this.changed; }
        }

        /// <summary>
        /// Cleans and disposes this object
        /// </summary>
        public void Dispose()
        {
            // Acts only while a toolkit is held, so a second call, or a call after
            // CheckDeviceCount released the toolkit, does nothing. Cameras are shut down and their
            // slots cleared; after 100 ms the toolkit is shut down and GC.Collect runs.
            if (toolkit != null)
            {
                foreach (Camera cam in cameras)
                {
                    if (cam != null)
                    {
                        cam.Shutdown();
                    }
                }

                for (int i = 0; i < cameras.Length; i++)
                {
                    cameras[i] = null;
                }

                Thread.Sleep(100);

                toolkit.Shutdown();
                toolkit = null;

                GC.Collect();
            }
        }

        /// <summary>
        /// Guarda la distorsion que ha precisado el usuario creando un archivo cpara
        /// Este método se utilizará cuando se trabaja con camaras que no estan calibradas, utilizando este archivo cpara
        /// personalizado se puede conseguir que superposición de las imagenes virtuales a las reales sea más exacta.
        /// </summary>
        public void SaveCustomDistortion()
        {
            // Delegates to the ARToolKit variant, which requires a selected device.
            SaveCustomDistortionARToolKit();
        }

        /// <summary>
        /// Save the distortion for AR Toolkit
        /// </summary>
        private void SaveCustomDistortionARToolKit()
        {
            // The visible selection indexes CameraDevices, so a device must be selected, and -1
            // throws. camName keeps the raw device name for the XML entry, while safeName is used
            // for the file.
            String camName = this.CameraDevices[this.CameraDeviceSelection];

            // Check name of the camera for a valid path
            String safeName = this.CameraDevices[this.CameraDeviceSelection];
            // Each of the 11 listed characters becomes '_'. Example: "Cam: HD/USB" becomes "Cam_
            // HD_USB", stored as "pub_Cam_ HD_USB.dat".
            char[] invalidPathChars = new char[11] { '<', '>', '"', '*', '/', '\\', '|', '?', ':', '%', '&' };
           
            foreach (char rep in invalidPathChars)
            {
                safeName = safeName.Replace(rep, '_');
            }

            // Output is written only while a configurator is running, which is after
            // HighResolution was turned on. Finish receives the new file stream and the
            // configurator is then dropped.
            if (this.cameraConfig != null)
            {
                using (Stream saveFile = ImgPersistance.Instance.CreateMachinePublicFile("pub_" + safeName + ".dat"))
                {
                    this.cameraConfig.Finish(saveFile);
                    this.cameraConfig = null;
                }
            }


            // An existing entry named after the device is selected and no new entry is added, so
            // repeated saves reuse one entry.
            for (int i = 0; i < this.Configurations.Length; i++)
            {
                if (this.Configurations[i] == camName)
                {
                    this.Configuration = i;
                    return;
                }
            }


            // Otherwise a new entry is appended with priority 0, so GetConfiguration picks it only
            // on a name match, never as a fallback. Its "file" attribute holds safeName + ".dat".
            // It becomes the current configuration, but reaches disk only through Save.
            XmlNode cameras = this.config["cameras"];

            XmlNode camera = this.config.CreateNode(XmlNodeType.Element, "camera", "");
            XmlAttribute attr = this.config.CreateAttribute("priority");
            attr.Value = "0";
            camera.Attributes.Append(attr);

            attr = this.config.CreateAttribute("name");
            attr.Value = camName;
            camera.Attributes.Append(attr);

            attr = this.config.CreateAttribute("file");
            attr.Value = safeName + ".dat";
            camera.Attributes.Append(attr);

            attr = this.config.CreateAttribute("device");
            attr.Value = camName;
            camera.Attributes.Append(attr);

            cameras.AppendChild(camera);

            this.Configuration = this.Configurations.Length - 1;
        }

        /// <summary>
        /// Scales the first two rows of a 3x4 camera matrix by xsize / x and copies the third row
        /// unchanged into newparam, which the caller allocates with three rows of at least four
        /// values. Example: x 320 and xsize 640 double every value in rows 0 and 1. It returns 0 on
        /// every call.
        /// </summary>
        private int arParamChangeSize(double[][] source, double xsize, double ysize, double[][] newparam, double x, double y)
        {
            double s_factor;

            s_factor = xsize / x;
            for (int i = 0; i < 4; i++)
            {
                newparam[0][i] = source[0][i] * s_factor;
                newparam[1][i] = source[1][i] * s_factor;
                newparam[2][i] = source[2][i];
            }

            return 0;
        }

        /// <summary>
        /// Splits a 3x4 projection into intrinsics (cpara) and a rotation plus translation (trans).
        /// The caller allocates both with three rows of four values; source is only read. It
        /// returns 0 on every call.
        /// </summary>
        private int arParamDecompMat(double[][] source, double[][] cpara, double[][] trans)
        {
            int r, c;

            double[][] sourceCopy = new double[3][];

            for (int i = 0; i < 3; i++)
            {
                sourceCopy[i] = new double[4];
            }

            // Splits a 3x4 projection into upper-triangular intrinsics (cpara) and a rotation and
            // translation (trans), working row by row from the bottom. The sign is flipped first
            // so that sourceCopy[2][3] is not negative.
            if (source[2][3] >= 0)
            {
                for (r = 0; r < 3; r++)
                {
                    for (c = 0; c < 4; c++)
                    {
                        sourceCopy[r][c] = source[r][c];
                    }
                }
            }
            else
            {
                for (r = 0; r < 3; r++)
                {
                    for (c = 0; c < 4; c++)
                    {
                        sourceCopy[r][c] = -source[r][c];
                    }
                }
            }

            for (r = 0; r < 3; r++)
            {
                for (c = 0; c < 4; c++)
                {
                    cpara[r][c] = 0.0;
                }
            }

            // The length of row 2's first three values is the scale cpara[2][2]; dividing row 2 by
            // it gives the third rotation row and the z translation. Example: row (0, 0, 2, 10)
            // gives cpara[2][2] = 2 and trans row (0, 0, 1, 5). A zero-length row divides by zero
            // and yields NaN or infinity, not an exception.
            cpara[2][2] = norm(sourceCopy[2][0], sourceCopy[2][1], sourceCopy[2][2]);
            trans[2][0] = sourceCopy[2][0] / cpara[2][2];
            trans[2][1] = sourceCopy[2][1] / cpara[2][2];
            trans[2][2] = sourceCopy[2][2] / cpara[2][2];
            trans[2][3] = sourceCopy[2][3] / cpara[2][2];

            // Row 1 splits into its component along the third rotation row, cpara[1][2], and an
            // orthogonal remainder. The remainder's length is cpara[1][1] and its direction is the
            // second rotation row.
            cpara[1][2] = dot(trans[2][0], trans[2][1], trans[2][2], sourceCopy[1][0], sourceCopy[1][1], sourceCopy[1][2]);

            double remX = sourceCopy[1][0] - cpara[1][2] * trans[2][0];
            double remY = sourceCopy[1][1] - cpara[1][2] * trans[2][1];
            double remZ = sourceCopy[1][2] - cpara[1][2] * trans[2][2];

            cpara[1][1] = norm(remX, remY, remZ);

            trans[1][0] = remX / cpara[1][1];
            trans[1][1] = remY / cpara[1][1];
            trans[1][2] = remZ / cpara[1][1];

            // Row 0 loses its components along the second and third rotation rows in the same way,
            // leaving cpara[0][0] and the first rotation row.
            cpara[0][2] = dot(trans[2][0], trans[2][1], trans[2][2], sourceCopy[0][0], sourceCopy[0][1], sourceCopy[0][2]);
            cpara[0][1] = dot(trans[1][0], trans[1][1], trans[1][2], sourceCopy[0][0], sourceCopy[0][1], sourceCopy[0][2]);
            remX = sourceCopy[0][0] - cpara[0][1] * trans[1][0] - cpara[0][2] * trans[2][0];
            remY = sourceCopy[0][1] - cpara[0][1] * trans[1][1] - cpara[0][2] * trans[2][1];
            remZ = sourceCopy[0][2] - cpara[0][1] * trans[1][2] - cpara[0][2] * trans[2][2];
            cpara[0][0] = norm(remX, remY, remZ);

            trans[0][0] = remX / cpara[0][0];
            trans[0][1] = remY / cpara[0][0];
            trans[0][2] = remZ / cpara[0][0];

            // Translations are solved from the bottom row up, since each uses the translations of
            // the rows below it.
            trans[1][3] = (sourceCopy[1][3] - cpara[1][2] * trans[2][3]) / cpara[1][1];
            trans[0][3] = (sourceCopy[0][3] - cpara[0][1] * trans[1][3] - cpara[0][2] * trans[2][3]) / cpara[0][0];

            // Normalises the 3x3 intrinsic part so cpara[2][2] becomes 1. Row 2 is divided last,
            // so rows 0 and 1 still use the original scale; dividing row 2 first would leave them
            // unscaled. Column 3 of cpara stays 0.
            for (r = 0; r < 3; r++)
            {
                for (c = 0; c < 3; c++)
                {
                    cpara[r][c] /= cpara[2][2];
                }
            }

            return 0;
        }

        /// <summary>
        /// Euclidean length of the vector (a, b, c).
        /// </summary>
        private double norm(double a, double b, double c)
        {
            return (Math.Sqrt(a * a + b * b + c * c));
        }

        /// <summary>
        /// Dot product of (a1, a2, a3) and (b1, b2, b3).
        /// </summary>
        private double dot(double a1, double a2, double a3, double b1, double b2, double b3)
        {
            return (a1 * b1 + a2 * b2 + a3 * b3);
        }

        /// <summary>
        /// Builds a 4x4 matrix from fov and aspect and writes it for the selected device. It uses
        /// the same name cleaning, and so the same "pub_&lt;name&gt;.dat" file, as
        /// SaveCustomDistortionARToolKit. A device must be selected.
        /// </summary>
        private void WriteCustomFile(float fov, float aspect)
        {

            double[][] proj_mat = new double[4][];

            for (int i = 0; i < 4; i++)
            {
                proj_mat[i] = new double[4];
            }

            int magic_word = 4;
            int struct_ver = 3;

            // proj_mat[0][0] simplifies to proj_mat[1][1] * 1.3333333333333333 / aspect, so an
            // aspect of 1.3333333333333333 makes both diagonal entries equal. Entries not set here
            // stay 0.
            proj_mat[1][1] = 0.5 / Math.Tan(fov * 0.5000368240384727) * 3;
            proj_mat[0][0] = 0.5 / ((aspect * 0.5) / (proj_mat[1][1] * 1.3333333333333333));
            proj_mat[0][2] = 2;
            proj_mat[1][2] = 1.5;
            proj_mat[2][2] = 1;
            proj_mat[3][0] = 2;
            proj_mat[3][1] = 1.6;
            proj_mat[3][2] = 0.325;
            proj_mat[3][3] = 1.01;

            string camName = this.CameraDevices[this.CameraDeviceSelection];

            char[] invalidPathChars = new char[11] { '<', '>', '"', '*', '/', '\\', '|', '?', ':', '%', '&' };
           
            foreach (char rep in invalidPathChars)
            {
                camName = camName.Replace(rep, '_');
            }

            using (Stream file = ImgPersistance.Instance.CreateMachinePublicFile("pub_" + camName + ".dat"))
            {
                using (BinaryWriter writer = new BinaryWriter(file))
                {
                    // Each int is written as 4 bytes and each double as 8 bytes, in the reverse of
                    // BitConverter's order, so on a little-endian machine the file holds
                    // big-endian values. The file is 4 + 4 + 16 * 8 = 136 bytes long.
                    byte[] currentInt = BitConverter.GetBytes(magic_word);

                    for (int i = currentInt.Length - 1; i >= 0; i--)
                    {
                        writer.Write(currentInt[i]);
                    }

                    currentInt = BitConverter.GetBytes(struct_ver);

                    for (int i = currentInt.Length - 1; i >= 0; i--)
                    {
                        writer.Write(currentInt[i]);
                    }

                    // The matrix is written row by row, all four columns of row 0 first.
                    for (int i = 0; i < 4; i++)
                    {
                        for (int j = 0; j < 4; j++)
                        {
                            byte[] currentDouble = BitConverter.GetBytes(proj_mat[i][j]);
                            for (int k = currentDouble.Length - 1; k >= 0; k--)
                            {
                                writer.Write(currentDouble[k]);
                            }
                        }
                    }

                    writer.Flush();
                }
            }
        }

        /// <summary>
        /// Only the CameraDeviceSelection setter reads this flag, so changing it neither opens nor
        /// closes the current camera.
        /// </summary>
        public bool DisablePreview
        {
            get
            {
                return this.disablePreview;
            }
            set
            {
                this.disablePreview = value;
            }
        }
        #endregion
    }
}
