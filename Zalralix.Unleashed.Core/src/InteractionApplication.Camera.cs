using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using Axiom.Core;
using Zalralix.Data;
using Zalralix.Maths;
using Zalralix.Toolkit;

namespace Zalralix.Unleashed.Core
{
    /// <summary>
    /// The camera and marker tracking: the toolkit's camera on the device that Camera Setup chose,
    /// and a pattern for each marker that the module's models stand on.
    /// </summary>
    public partial class InteractionApplication
    {
        private Toolkit.Toolkit toolkit;
        private Toolkit.Camera camera;
        private readonly Dictionary<string, Pattern> patterns = new Dictionary<string, Pattern>();
        private readonly Dictionary<string, MarkerCache> markerCaches = new Dictionary<string, MarkerCache>();

        /// <summary>
        /// Opens the chosen camera device in the profile that ships beside the program: the low
        /// resolution one when Camera Setup saved "lower resolution" for it, the high one otherwise.
        /// </summary>
        partial void OpenCamera()
        {
            bool lowRes;
            int deviceIndex = CameraDevice(out lowRes);
            if (deviceIndex < 0)
                return;
            toolkit = new Toolkit.MXRToolKit.MXR();
            Device[] devices = toolkit.Devices;
            if (devices.Length == 0)
                return;
            if (deviceIndex >= devices.Length)
                deviceIndex = 0;
            string profile = lowRes ? (toolkit.RGBA ? "Cameras/cameraLow32.xcam" : "Cameras/cameraLow.xcam")
                : (toolkit.RGBA ? "Cameras/cameraHigh32.xcam" : "Cameras/cameraHigh.xcam");
            camera = File.Exists(profile)
                ? toolkit.AddCamera(devices[deviceIndex], null, File.ReadAllText(profile), true)
                : toolkit.AddCamera(devices[deviceIndex], null);
            if (camera != null)
                axiomCamera.FieldOfView = Utility.DegreesToRadians(camera.Fov);
        }

        /// <summary>
        /// Tracks a marker pattern: the image Patterns/&lt;pattern&gt;.xpat of the module's package.
        /// </summary>
        partial void AddPattern(string pattern)
        {
            Stream image = ResourceManager.FindCommonResourceData("Patterns/" + pattern + ".xpat");
            if (toolkit == null || image == null)
            {
                DebugOutput("Pattern " + pattern + " is not tracked");
                return;
            }
            patterns[pattern] = toolkit.AddPattern(image);
            markerCaches[pattern] = new MarkerCache();
        }

        /// <summary>
        /// The pose in which the camera last saw the pattern, or null while it is out of view.
        /// </summary>
        partial void ReadMarkerPose(string pattern, ref float[] pose)
        {
            Pattern p;
            if (camera == null || !patterns.TryGetValue(pattern, out p))
                return;
            MarkerCache cache = markerCaches[pattern];
            cache.visible = camera.PatternVisible(p, ref cache.location);
            if (cache.visible)
                Array.Copy(cache.location.Matrix, cache.matrix, 16);
            pose = cache.visible ? cache.matrix : null;
        }

        /// <summary>
        /// The camera device that Camera Setup saved in pub_cameras.xcam (the first when none was
        /// chosen), or -1 when the camera is switched off there; lowRes is the "lowres" of the chosen
        /// configuration's camera entry, as CameraSelector.CameraLowRes reads it.
        /// </summary>
        private int CameraDevice(out bool lowRes)
        {
            lowRes = false;
            ImgPersistance persistence = ImgPersistance.Instance;
            if (!persistence.PublicMachineFileExists("pub_cameras.xcam"))
                return 0;
            XmlDocument config = new XmlDocument();
            using (Stream stream = persistence.OpenMachinePublicFile("pub_cameras.xcam"))
                config.Load(stream);
            XmlAttribute enabled = config["cameras"].Attributes["cameraEnabled"];
            if (enabled != null && !bool.Parse(enabled.Value))
                return -1;
            int device = int.Parse(config["cameras"].Attributes["device"].Value, CultureInfo.InvariantCulture);
            XmlNode entry = config["cameras"].GetElementsByTagName("camera")[int.Parse(config["cameras"].Attributes["config"].Value, CultureInfo.InvariantCulture)];
            lowRes = entry != null && entry.Attributes["lowres"] != null && bool.Parse(entry.Attributes["lowres"].Value);
            return Math.Max(0, device);
        }

        partial void CloseCamera()
        {
            if (toolkit != null)
                toolkit.Shutdown();
            toolkit = null;
            camera = null;
        }
    }
}
