/*
 * Describes one display adapter attached to the desktop, as built by Win32.VideoDevices, which
 * gives each one a zero-based index that counts only attached adapters. The static Devices and
 * PrimaryDevice properties re-read that shared list, which is cached for about a second. Equality
 * and hashing between instances rest on that index alone.
 */
using System;

namespace Zalralix.Video {
    [Serializable]
    public sealed class VideoDevice {
        internal object userItem;

        bool fullscreenActive;
        string deviceName, deviceId;
        int deviceIndex;
        bool primary;

        internal VideoDevice(string name, string id, int index, bool primary, object userItem) {
            deviceName = name;
            deviceId = id;
            deviceIndex = index;
            this.primary = primary;
            this.userItem = userItem;
        }
        /// <summary>
        /// Asks Windows for the adapter's active settings on every read, so a mode change made
        /// elsewhere shows up the next time this is read.
        /// </summary>
        public VideoMode CurrentVideoMode {
            get {
                return Win32.Instance.CurrentVideoMode(this);
            }
        }
        /// <summary>
        /// Two devices are equal when their indices match, even if they come from separate
        /// enumerations. Any object that is not a VideoDevice falls back to the base Equals
        /// comparison.
        /// </summary>
        public override bool Equals(object obj) {
            if (obj is VideoDevice) {
                if (obj == this) return true;
                return deviceIndex == ((VideoDevice)obj).deviceIndex;
            } else return base.Equals(obj);
        }
        /// <summary>
        /// Matches Equals, since the index is the only thing compared: a device at index 2 hashes
        /// to 2.
        /// </summary>
        public override int GetHashCode() {
            return deviceIndex;
        }
        public static VideoDevice[] Devices {
            get {
                return GetDevices();
            }
        }
        static VideoDevice[] GetDevices() {
            return Win32.Instance.VideoDevices;
        }
        /// <summary>
        /// Returns the first device in the current list whose primary flag is set, or null when no
        /// device has it.
        /// </summary>
        public static VideoDevice PrimaryDevice {
            get {
                foreach (VideoDevice dev in Devices) {
                    if (dev.primary) {
                        return dev;
                    }
                }
                return null;
            }
        }
        public int DeviceIndex {
            get {
                return deviceIndex;
            }
        }
        public string DeviceName {
            get {
                return deviceName;
            }
        }
        public string DeviceID {
            get {
                return deviceId;
            }
        }
        public bool IsPrimaryDevice {
            get {
                return primary;
            }
        }
        internal bool FullScreenActive {
            get {
                return fullscreenActive;
            }
            set {
                fullscreenActive = value;
            }
        }
    }
}
