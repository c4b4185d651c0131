/*
 * Wraps the Windows display API: EnumDisplayDevices lists adapters attached to the desktop,
 * EnumDisplaySettings lists each adapter's modes, and ChangeDisplaySettingsEx tests, applies or
 * reverts a mode. Results are wrapped as VideoDevice and VideoMode objects. Each mode's raw
 * DEVMODE is boxed in its userItem, so SetVideoMode can pass it back to Windows. Device and mode
 * lists are kept in static fields and rebuilt only after a short TickCount deadline passes, so
 * repeated queries reuse one enumeration. The mode list reads the device list first.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security;
using System.Runtime.InteropServices;
using System.Drawing;

namespace Zalralix.Video {
    sealed class Win32 {
        /// <summary>
        /// Flags and result code for ChangeDisplaySettingsEx: CDS_TEST only checks whether a mode
        /// would be accepted, CDS_FULLSCREEN applies it as a temporary change, and zero means
        /// success.
        /// </summary>
        static readonly int CDS_TEST = 0x00000002;
        static readonly int DISP_CHANGE_SUCCESSFUL = 0;
        static readonly int CDS_FULLSCREEN = 4;
        /// <summary>
        /// TickCount deadlines after which the cached device and mode arrays are rebuilt; starting
        /// at zero forces the first read to enumerate.
        /// </summary>
        static long devicesTick = 0;
        /// <summary>
        /// Single shared instance; the caches and deadlines it uses are static, so this object
        /// mainly serves as the entry point for the instance members.
        /// </summary>
        static Win32 instance = new Win32();
        static long modeTick = 0;
        
        [SuppressUnmanagedCodeSecurity]
        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        private static extern bool PeekMessage(out Message msg, IntPtr hWnd, uint messageFilterMin, uint messageFilterMax, uint flags);
        [SuppressUnmanagedCodeSecurity]
        [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
        private static extern IntPtr GetWindow(IntPtr hWnd, int uCmd);
        [SuppressUnmanagedCodeSecurity]
        [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
        private static extern int GetWindowRect(IntPtr hwnd, ref Rectangle lpRect);
        [SuppressUnmanagedCodeSecurity]
        [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
        private static extern int IsIconic(IntPtr hwnd);
        [SuppressUnmanagedCodeSecurity]
        [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
        private static extern int IsWindowVisible(IntPtr hwnd);
        [DllImport("user32.dll")]
        private static extern int SendNotifyMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

        [SuppressUnmanagedCodeSecurity]
        [DllImport("user32.dll", CharSet = CharSet.Ansi)]
        private static extern int EnumDisplaySettings(string deviceName, int modeNum, ref DEVMODE devMode);
        [SuppressUnmanagedCodeSecurity]
        [DllImport("user32.dll", CharSet = CharSet.Ansi)]
        private static extern int ChangeDisplaySettingsEx(string device, ref DEVMODE devMode, int hwnd, int flags, IntPtr param);
        [SuppressUnmanagedCodeSecurity]
        [DllImport("user32.dll", EntryPoint = "ChangeDisplaySettingsEx", CharSet = CharSet.Ansi)]
        private static extern int ChangeDisplaySettingsReset(string device, IntPtr devMode, int hwnd, int flags, IntPtr param);
        [SuppressUnmanagedCodeSecurity]
        [DllImport("user32.dll", CharSet = CharSet.Ansi)]
        private static extern int EnumDisplayDevices(string lpDevice, int iDevNum, byte[] lpDisplayDevice, int dwFlags);
        
        /// <summary>
        /// Managed mirror of the display DEVMODE, laid out field by field in sequence so it can be
        /// passed by reference to EnumDisplaySettings and ChangeDisplaySettingsEx.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        
        struct DEVMODE {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string dmDeviceName;
            public short dmSpecVersion;
            public short dmDriverVersion;
            public short       dmSize;
            public short dmDriverExtra;
            public int dmFields;
            public short       dmOrientation;
            public short       dmPaperSize;
            public short       dmPaperLength;
            public short       dmPaperWidth;
            public short       dmScale;
            public short       dmCopies;
            public short       dmDefaultSource;
            public short       dmPrintQuality;
            public short       dmColor;
            public short       dmDuplex;
            public short       dmYResolution;
            public short       dmTTOption;
            public short       dmCollate;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string dmFormName;
            public short dmLogPixels;
            public short dmBitsPerPel;
            public int dmPelsWidth;
            public int dmPelsHeight;
            public int dmDisplayFlags;
            public int dmDisplayFrequency;
            public int dmICMMethod;
            public int dmICMIntent;
            public int dmMediaType;
            public int dmDitherType;
            public int dmReserved1;
            public int dmReserved2;
            public int dmPanningWidth;
            public int dmPanningHeight;

            /// <summary>
            /// The bool argument is ignored. The constructor exists to fill in dmSize, which the
            /// API reads to learn the structure's size, and to start every other field at zero.
            /// </summary>
            public DEVMODE(bool b) {
                dmSize = (short)Marshal.SizeOf(typeof(DEVMODE));
                // Strings of 32 chars, matching the declared SizeConst of the by-value string
                // fields.
                dmDeviceName = new string(new char[32]);
                dmFormName = new string(new char[32]);
                dmSpecVersion = 0;
                dmDriverVersion = 0;
                dmDriverExtra = 0;
                dmFields = 0;
                dmOrientation = 0;
                dmPaperSize = 0;
                dmPaperLength = 0;
                dmPaperWidth = 0;
                dmScale = 0;
                dmCopies = 0;
                dmDefaultSource = 0;
                dmPrintQuality = 0;
                dmColor = 0;
                dmDuplex = 0;
                dmYResolution = 0;
                dmTTOption = 0;
                dmCollate = 0;
                dmLogPixels = 0;
                dmBitsPerPel = 0;
                dmPelsWidth = 0;
                dmPelsHeight = 0;
                dmDisplayFlags = 0;
                dmDisplayFrequency = 0;
                dmICMMethod = 0;
                dmICMIntent = 0;
                dmMediaType = 0;
                dmDitherType = 0;
                dmReserved1 = 0;
                dmReserved2 = 0;
                dmPanningWidth = 0;
                dmPanningHeight = 0;
            }
        }
        /// <summary>
        /// Raw byte buffer handed to EnumDisplayDevices. Its properties read fields from fixed byte
        /// offsets instead of from a marshaled struct.
        /// </summary>
        class DisplayDevice {
            byte[] data;
            public byte[] Data {
                get {
                    return data;
                }
            }
            public DisplayDevice() {
                // The buffer length is written into cb right away, because the API reads cb before
                // it fills the buffer.
                data = new byte[840];
                cb = (uint)data.Length;
            }
            public string DeviceName {
                get {
                    // Bytes 4 to 35, cut at the first NUL. VideoDevices stores this as
                    // VideoDevice.DeviceID, which is the name later passed to EnumDisplaySettings
                    // and ChangeDisplaySettingsEx.
                    String s = Encoding.UTF8.GetString(Data, 4, 32);
                    if (s.IndexOf('\0') >= 0) {
                        s = s.Remove(s.IndexOf('\0'));
                    }
                    return s;
                }
            }
            public uint cb {
                get {
                    return BitConverter.ToUInt32(Data, 0);
                }
                set {
                    BitConverter.GetBytes(value).CopyTo(Data, 0);
                }
            }
            public string DeviceString {
                get {
                    // Reads 64 bytes from offset 36, cut at the first NUL. VideoDevices stores
                    // this as VideoDevice.DeviceName.
                    String s = Encoding.UTF8.GetString(Data, 36, 64);
                    if (s.IndexOf('\0') >= 0) {
                        s = s.Remove(s.IndexOf('\0'));
                    }
                    return s; 
                }
            }
            public uint StateFlags {
                get {
                    // Bit flags at offset 164; VideoDevices tests the attached and primary bits
                    // here.
                    return BitConverter.ToUInt32(Data, 164);
                }
            }
            public string DeviceID {
                get {
                    // Reads 256 bytes from offset 168, trims trailing NULs, then cuts at any
                    // earlier NUL.
                    String s = Encoding.UTF8.GetString(Data, 168, 256).TrimEnd(char.MinValue);
                    if (s.IndexOf('\0') >= 0) {
                        s = s.Remove(s.IndexOf('\0'));
                    }
                    return s;
                }
            }
            public string DeviceKey {
                get {
                    // Decodes 16 ASCII bytes from offset 8 and trims them the same way.
                    String s = Encoding.ASCII.GetString(Data, 8, 16).TrimEnd(char.MinValue);
                    if (s.IndexOf('\0') >= 0) {
                        s = s.Remove(s.IndexOf('\0'));
                    }
                    return s;
                }
            }
            public override string ToString() {
                return string.Format("{0}: {1}", DeviceString, DeviceName);
            }
        }
        /// <summary>
        /// StateFlags bits tested in VideoDevices: attached to the desktop, and primary display.
        /// </summary>
        const int DISPLAY_DEVICE_ATTACHED_TO_DESKTOP = 0x00000001;
        const int DISPLAY_DEVICE_PRIMARY_DEVICE = 0x00000004;

        static VideoDevice[] videoDevices;

        struct Message {
            public IntPtr hWnd;
            public int msg;
            public IntPtr wParam;
            public IntPtr lParam;
            public uint time;
            public Point p;
        }

        public static Win32 Instance {
            get {
                return instance;
            }
        }

        public VideoDevice[] VideoDevices {
            get {
                // Returns the cached array while the one-second deadline set at the last
                // enumeration has not passed.
                if (videoDevices != null && devicesTick > Environment.TickCount) return videoDevices;
                devicesTick = Environment.TickCount + 1000;

                List<VideoDevice> tempDevs = new List<VideoDevice>();
                DisplayDevice d = new DisplayDevice();
                int i = 0, pos = 0;
                
                // i walks every adapter index until EnumDisplayDevices returns zero, while pos
                // counts only attached adapters, so DeviceIndex stays contiguous. For example, if
                // adapters 0 and 2 are attached and 1 is not, they get indices 0 and 1.
                while (EnumDisplayDevices(null, i++, d.Data, 0) != 0) {
                    if ((d.StateFlags & DISPLAY_DEVICE_ATTACHED_TO_DESKTOP) == DISPLAY_DEVICE_ATTACHED_TO_DESKTOP) {
                        tempDevs.Add(new VideoDevice(d.DeviceString, d.DeviceName, pos++, (d.StateFlags & DISPLAY_DEVICE_PRIMARY_DEVICE) == DISPLAY_DEVICE_PRIMARY_DEVICE, null));
                    }
                    // A fresh buffer on each pass resets cb and clears the bytes left from the
                    // previous adapter.
                    d = new DisplayDevice();
                }
                videoDevices = tempDevs.ToArray();
                return videoDevices;
            }
        }
        public VideoMode CurrentVideoMode(VideoDevice device) {
            DEVMODE current = new DEVMODE(true);
            // Mode number -1 asks for the current settings. If the call fails, the fields keep the
            // zeros set by DEVMODE(true).
            EnumDisplaySettings(device.DeviceID, -1, ref current);
            // Id -1 means this mode never matches a listed mode by id in VideoMode.Equals. The
            // mode is marked fullscreen-capable and settable, and its DEVMODE goes into userItem.
            return new VideoMode(current.dmPelsWidth, current.dmPelsHeight, (int)current.dmBitsPerPel, current.dmDisplayFrequency, false, -1, device, true, current);
        }

        static VideoMode[] videoModes;

        public VideoMode[] VideoModes {
            get {
                // Uses a 100 ms window, shorter than the device cache. The VideoDevices read
                // inside may still return its own cached list.
                if (videoModes != null && modeTick > Environment.TickCount) return videoModes;
                modeTick = Environment.TickCount + 100;
                List<VideoMode> tempModes = new List<VideoMode>();
                foreach (VideoDevice dev in VideoDevices) {
                    DEVMODE dm = new DEVMODE(true);
                    int i = 0;
                    // First pass only counts: EnumDisplaySettings returns zero past the last
                    // index, so i ends as the number of modes. The second pass reads each mode
                    // into its own array slot.
                    while (EnumDisplaySettings(dev.DeviceID, i, ref dm) != 0) { i++; }
                    DEVMODE[] allResolutions = new DEVMODE[i];
                    for (int j = 0; j < i; j++) {
                        allResolutions[j] = new DEVMODE(true);
                        EnumDisplaySettings(dev.DeviceID, j, ref allResolutions[j]);
                    }
                    for (int j = 0; j < i; j++) {
                        bool WindowOnly = false;
                        // CDS_TEST asks whether the mode would be accepted without switching to
                        // it; any result other than success marks the mode window-only.
                        if (ChangeDisplaySettingsEx(dev.DeviceID, ref allResolutions[j], 0, CDS_TEST, IntPtr.Zero) != DISP_CHANGE_SUCCESSFUL) WindowOnly = true;
                        // j, the enumeration index, becomes the mode id that VideoMode.Equals
                        // compares between fullscreen modes.
                        VideoMode currentMode = new VideoMode(allResolutions[j].dmPelsWidth, allResolutions[j].dmPelsHeight, allResolutions[j].dmBitsPerPel, allResolutions[j].dmDisplayFrequency, WindowOnly, j, dev, true, allResolutions[j]);
                        // A mode is kept only if its orientation is zero, its depth is 16, 24 or
                        // 32 bits, and its refresh rate is 60 to 85 Hz inclusive. For example, 32
                        // bits at 75 Hz passes, while 100 Hz is dropped.
                        if (allResolutions[j].dmOrientation == 0) {
                            if (allResolutions[j].dmBitsPerPel == 32 || allResolutions[j].dmBitsPerPel == 16 || allResolutions[j].dmBitsPerPel == 24) {
                                if (allResolutions[j].dmDisplayFrequency >= 60 && allResolutions[j].dmDisplayFrequency <= 85) {
                                    tempModes.Add(currentMode);
                                    // When width*4 equals height*3, as for 768x1024 (3072 on both
                                    // sides) but not 1024x768, a second copy is added. That copy
                                    // is window-only and marked not settable, so SetMode returns
                                    // false for it.
                                    if (currentMode.Width * 4 == currentMode.Height * 3) {
                                        VideoMode altMode = new VideoMode(allResolutions[j].dmPelsWidth, allResolutions[j].dmPelsHeight, allResolutions[j].dmBitsPerPel, allResolutions[j].dmDisplayFrequency, true, j, dev, false, allResolutions[j]);
                                        tempModes.Add(altMode);
                                    }
                                }
                            }
                        }
                    }
                }
                // VideoMode.CompareTo orders by higher device index first, then fullscreen-capable
                // before window-only, then larger depth, width, height and refresh rate first.
                tempModes.Sort();
                videoModes = tempModes.ToArray();
                return videoModes;
            }
        }
        public bool SetVideoMode(VideoMode mode) {
            // The unbox needs userItem to hold a DEVMODE. Modes built in this class hold one. The
            // fallback modes from VideoMode.GetMode have a null userItem but usingMode false, so
            // VideoMode.SetMode never calls this method for them.
            DEVMODE lpDevMode = (DEVMODE)mode.userItem;
            // CDS_FULLSCREEN makes the switch temporary instead of saving it as the adapter's
            // stored settings.
            return (ChangeDisplaySettingsEx(mode.VideoDevice.DeviceID, ref lpDevMode, 0, CDS_FULLSCREEN, IntPtr.Zero) == DISP_CHANGE_SUCCESSFUL);
        }
        public bool ResetVideoMode(VideoDevice device) {
            // A null DEVMODE with no flags returns the adapter to the settings stored in the
            // registry.
            return ChangeDisplaySettingsReset(device.DeviceID, IntPtr.Zero, 0, 0, IntPtr.Zero) == DISP_CHANGE_SUCCESSFUL;
        }
    }
}
