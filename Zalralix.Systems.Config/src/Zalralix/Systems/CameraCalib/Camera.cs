using System.Windows.Forms;
using Zalralix.Languages;

namespace Zalralix.Systems.CameraCalib
{
    public static class Camera
    {
        /// <summary>
        /// Shows the settings of the capture device at rawDeviceIndex in the toolkit's list; the
        /// MXR stand-in's device has no driver dialog, so these are its own name and path.
        /// </summary>
        public static void CalibrateCamera(int rawDeviceIndex)
        {
            Zalralix.Toolkit.MXRToolKit.MXR toolkit = new Zalralix.Toolkit.MXRToolKit.MXR();
            Zalralix.Toolkit.Device[] devices = toolkit.Devices;
            if (rawDeviceIndex >= 0 && rawDeviceIndex < devices.Length)
            {
                MessageBox.Show(devices[rawDeviceIndex].Name + "\n" + devices[rawDeviceIndex].SystemInternalName, ResourceLanguage.Translate("Configure Camera"));
            }
        }
    }
}
