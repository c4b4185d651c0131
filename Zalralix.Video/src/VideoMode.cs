using System;

namespace Zalralix.Video {
    /// <summary>
    /// Represents the size and pixel format of the rendering window or device that GDX will use.
    /// </summary>
    [Serializable]
    public sealed class VideoMode : IComparable {
        internal object userItem;

        int width, height, bpp, hz;
        bool windowOnly = false;
        VideoDevice device;

        int devModeId = -1;
        bool usingMode = true;

        internal VideoMode(int width, int height, int bpp, int hz, bool windowOnly, int id, VideoDevice device, bool usingMode, object userItem) {
            this.width = width;
            this.height = height;
            this.bpp = bpp;
            this.hz = hz;
            this.windowOnly = windowOnly;
            devModeId = id;
            this.device = device;
            this.userItem = userItem;
            this.usingMode = usingMode;
        }
        public override bool Equals(object obj) {
            if (obj is VideoMode) {
                if (obj == this) return true;
                VideoMode other = (VideoMode)obj;
                if (!windowOnly && !other.windowOnly)
                    if ((devModeId == other.devModeId) && (devModeId != -1) && (other.devModeId != -1)) return true;
                return ((((other.windowOnly == windowOnly) && (other.width == width)) && ((other.height == height) && (other.hz == hz))) && (other.bpp == bpp));
            } else return base.Equals(obj);
        }
        public override int GetHashCode() {
            return base.GetHashCode();
        }
        public bool SetMode() {
            try {
                if (usingMode)
                    return Win32.Instance.SetVideoMode(this);
            }
            catch { ;}
            return false;
        }
        public bool Reset() {
            try {
                return Win32.Instance.ResetVideoMode(device);
            }
            catch {
                return false;
            }
        }

        public VideoDevice VideoDevice {
            get {
                return device;
            }
        }

        /// <summary>
        ///  Returns if this video mode is capable of going into fullscreen mode.
        /// </summary>
        public bool FullscreenCapable {
            get {
                return !windowOnly;
            }
        }
        /// <summary>
        /// Gets the refresh rate, in hertz, of this display mode.
        /// </summary>
        public int Frequency {
            get {
                return hz;
            }
        }

        /// <summary>
        /// Gets the width of this display mode.
        /// </summary>
        public int Width {
            get {
                return width;
            }
        }
        /// <summary>
        /// Gets the height of this display mode.
        /// </summary>
        public int Height {
            get {
                return height;
            }
        }
        /// <summary>
        /// Gets the format of this display mode.
        /// </summary>
        public PrecisionBits BitsPerPixel {
            get {
                switch (bpp) {
                    case 16:
                        return PrecisionBits.Bits16;
                    case 24:
                        return PrecisionBits.Bits24;
                    case 32:
                        return PrecisionBits.Bits32;
                    default:
                        return PrecisionBits.Bits0;
                }
            }
        }
        
        /// <summary>
        /// Gets the bits per pixel used by this display mode.
        /// </summary>
        public int Bpp {
            get {
                return bpp;
            }
        }
        /// <summary>
        /// Returns all of the supported video modes on the primary device.
        /// </summary>
        public static VideoMode[] Modes {
            get {
                return GetAllModes();
            }
        }
        static int PrecisionBitsToInt(PrecisionBits bits) {
            switch (bits) {
                case PrecisionBits.Bits16:
                    return 16;
                case PrecisionBits.Bits24:
                    return 24;
                case PrecisionBits.Bits32:
                    return 32;
                default:
                    throw new ArgumentException("Invalid precision, must be PrecisionBits.bits16,PrecisionBits.bits24 or PrecisionBits.bits32");
            }
        }
        /// <summary> 
        /// Returns a VideoMode object for the specified arguments if it matches one of the videomodes
        /// supported by the GPU, otherwise returns the closest to the one specifed.
        /// </summary>
        /// <param name="width">Width of the videomode to search.</param>
        /// <param name="height">Height of the videomode to search.</param>
        /// <param name="frequency">Refresh rate, in hertz, of the videomode to search.</param>
        /// <param name="bpp">Bits per pixel of the videomode to search.</param>
        public static VideoMode GetMode(int width, int height, PrecisionBits bpp, int frequency, VideoDevice device) {
            VideoMode[] modes = GetAllModes();
            if (frequency < 50 || frequency > 150) { 
                throw new ArgumentException("Invalid Frequency"); 
            }
            int intBPP = PrecisionBitsToInt(bpp);
            
            for (int i = 0; i < modes.Length; i++) {
                if (!modes[i].windowOnly && modes[i].width == width && modes[i].height == height && modes[i].bpp == intBPP && modes[i].hz == frequency && modes[i].VideoDevice.Equals(device)) {
                      return modes[i];
                }
            }
            for (int i = 0; i < modes.Length; i++) {
                if (modes[i].windowOnly && modes[i].width == width && modes[i].height == height && modes[i].bpp == intBPP && modes[i].hz == frequency && modes[i].VideoDevice.Equals(device)) {
                    return modes[i];
                }
            }
            return new VideoMode(width, height, intBPP, frequency, true, -1, device, false, null);
        }
        public static VideoMode GetMode(int width, int height, PrecisionBits bpp, VideoDevice device) {
            VideoMode[] modes = GetAllModes();
            int intBPP = PrecisionBitsToInt(bpp);

            for (int i = 0; i < modes.Length; i++) {
                if (!modes[i].windowOnly && modes[i].width == width && modes[i].height == height && modes[i].bpp == intBPP && modes[i].VideoDevice.Equals(device)) {
                    return modes[i];
                }
            }
            for (int i = 0; i < modes.Length; i++) {
                if (modes[i].windowOnly && modes[i].width == width && modes[i].height == height && modes[i].bpp == intBPP && modes[i].VideoDevice.Equals(device)) {
                    return modes[i];
                }
            }
            return new VideoMode(width, height, intBPP, 60, true, -1, device, false, null);
        }
        public static VideoMode GetMode(int width, int height, VideoDevice device) {
            VideoMode[] modes = GetAllModes();

            for (int i = 0; i < modes.Length; i++) {
                if (!modes[i].windowOnly && modes[i].width == width && modes[i].height == height && modes[i].VideoDevice.DeviceIndex == device.DeviceIndex) {
                    return modes[i];
                }
            }
            for (int i = 0; i < modes.Length; i++) {
                if (modes[i].windowOnly && modes[i].width == width && modes[i].height == height && modes[i].VideoDevice.DeviceIndex == device.DeviceIndex) {
                    return modes[i];
                }
            }
            return new VideoMode(width, height, 32, 60, true, -1, device, false, null);
        }
        
        public static VideoMode GetMode(int width, int height, PrecisionBits bpp, int frequency) {
            return GetMode(width, height, bpp, frequency, VideoDevice.PrimaryDevice);
        }
        public static VideoMode GetMode(int width, int height, PrecisionBits bpp) {
            return GetMode(width, height, bpp, VideoDevice.PrimaryDevice);
        }
        public static VideoMode GetMode(int width, int height) {
            return GetMode(width, height, VideoDevice.PrimaryDevice);
        }

        /// <summary>
        /// Returns a list of all of the possible video modes that the current renderer supports.
        /// </summary>
        static VideoMode[] GetAllModes() {
            return Win32.Instance.VideoModes;
        }
        public override string ToString() {
            string spaces = "";
            if (width < 1000) spaces = " ";
            if (height < 1000) spaces += " ";
            if (windowOnly) return string.Format("{0}x{1} {2}(window)", width, height, spaces);
            else return string.Format("{0}x{1} {2}({3}bit)", width, height, spaces, bpp);
        }

        public int CompareTo(object obj) {
            if (obj is VideoMode) {
                VideoMode other = obj as VideoMode;
                if (other.VideoDevice.DeviceIndex != VideoDevice.DeviceIndex)
                    return other.VideoDevice.DeviceIndex - VideoDevice.DeviceIndex;
                if (other.windowOnly != windowOnly) {
                    if (windowOnly) return 1;
                    else return -1;
                }
                if (other.bpp != bpp) return other.bpp - bpp;
                if (other.Width != Width) return other.Width - Width;
                if (other.Height != Height) return other.Height - Height;
                if (other.Frequency != Frequency) return other.Frequency - Frequency;
                if (other.FullscreenCapable != FullscreenCapable) {
                    if (FullscreenCapable) return 1;
                    else return -1;
                }
                return 0;
            } else return 0;
        }
    }
    /// <summary>
    /// Specifies the precision of a Surface.
    /// </summary>
    [Serializable]
    public enum PrecisionBits : byte {
        /// <summary>
        /// 0 bits.
        /// </summary>
        Bits0 = 0,
        /// <summary>
        /// 1 bit.
        /// </summary>
        Bits1 = 1,
        /// <summary>
        /// 8 bits.
        /// </summary>
        Bits8 = 2,
        /// <summary>
        /// 16 bits.
        /// </summary>
        Bits16 = 3,
        /// <summary>
        /// 24 bits
        /// </summary>
        Bits24 = 4,
        /// <summary>
        /// 32 bits
        /// </summary>
        Bits32 = 5,
        /// <summary>
        /// 64 bits
        /// </summary>
        Bits64 = 6,
        /// <summary>
        /// 128 bits
        /// </summary>
        Bits128 = 7
    }
}
