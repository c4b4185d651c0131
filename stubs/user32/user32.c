/* Stand-in for the three user32.dll display entry points that Zalralix.Video/src/Win32.cs
 * calls (EnumDisplayDevices, EnumDisplaySettings, ChangeDisplaySettingsEx), which Mono lacks.
 * It is not user32: it shows one display device, the X screen, with the screen's current mode
 * and the usual smaller modes at 16 and 32 bits per pixel and 60 Hz, and it refuses every mode
 * change but the one to the mode the screen already has. Built with gcc by .ci/run and mapped
 * by Zalralix.Video.dll.config. */
#include <string.h>
#include <X11/Xlib.h>

typedef struct {
    char dmDeviceName[32];
    short dmSpecVersion, dmDriverVersion, dmSize, dmDriverExtra;
    int dmFields;
    short dmOrientation, dmPaperSize, dmPaperLength, dmPaperWidth, dmScale, dmCopies,
          dmDefaultSource, dmPrintQuality, dmColor, dmDuplex, dmYResolution, dmTTOption, dmCollate;
    char dmFormName[32];
    short dmLogPixels, dmBitsPerPel;
    int dmPelsWidth, dmPelsHeight, dmDisplayFlags, dmDisplayFrequency, dmICMMethod, dmICMIntent,
        dmMediaType, dmDitherType, dmReserved1, dmReserved2, dmPanningWidth, dmPanningHeight;
} DEVMODE;

#define DISPLAY_DEVICE_ATTACHED_TO_DESKTOP 1
#define DISPLAY_DEVICE_PRIMARY_DEVICE 4
#define DISP_CHANGE_SUCCESSFUL 0
#define DISP_CHANGE_FAILED (-1)
#define ENUM_CURRENT_SETTINGS (-1)

static const int sizes[][2] = { {640, 480}, {800, 600}, {1024, 768}, {1280, 720}, {1280, 1024},
                                {1366, 768}, {1600, 900}, {1920, 1080} };
#define SIZE_COUNT ((int)(sizeof(sizes) / sizeof(sizes[0])))

/* The X screen's size; 0 when no X display can be opened. The connection stays open. */
static int screen_size(int *w, int *h)
{
    static Display *d = NULL;
    if (d == NULL && (d = XOpenDisplay(NULL)) == NULL) return 0;
    *w = DisplayWidth(d, DefaultScreen(d));
    *h = DisplayHeight(d, DefaultScreen(d));
    return 1;
}

/* The modes in enumeration order: each size no bigger than the screen, then the screen's own
 * size when it is not one of them, each at 16 and then 32 bits per pixel. */
static int mode_at(int index, int *w, int *h, int *bpp)
{
    int sw, sh, i, n = 0, own = 0;
    if (!screen_size(&sw, &sh)) return 0;
    for (i = 0; i <= SIZE_COUNT; i++) {
        int mw = i < SIZE_COUNT ? sizes[i][0] : sw, mh = i < SIZE_COUNT ? sizes[i][1] : sh;
        if (i < SIZE_COUNT && (mw > sw || mh > sh)) continue;
        if (i < SIZE_COUNT && mw == sw && mh == sh) own = 1;
        if (i == SIZE_COUNT && own) break;
        if (index == n || index == n + 1) {
            *w = mw; *h = mh; *bpp = index == n ? 16 : 32;
            return 1;
        }
        n += 2;
    }
    return 0;
}

int EnumDisplayDevices(const char *device, int index, unsigned char *data, int flags)
{
    int w, h;
    if (device != NULL || index != 0 || !screen_size(&w, &h)) return 0;
    /* DISPLAY_DEVICEA: cb, DeviceName[32], DeviceString[128], StateFlags, DeviceID, DeviceKey */
    strcpy((char *)data + 4, "\\\\.\\DISPLAY1");
    strcpy((char *)data + 36, "X Screen");
    *(unsigned int *)(data + 164) = DISPLAY_DEVICE_ATTACHED_TO_DESKTOP | DISPLAY_DEVICE_PRIMARY_DEVICE;
    return 1;
}

int EnumDisplaySettings(const char *device, int index, DEVMODE *mode)
{
    int w, h, bpp = 32;
    if (index == ENUM_CURRENT_SETTINGS) {
        if (!screen_size(&w, &h)) return 0;
    } else if (!mode_at(index, &w, &h, &bpp)) {
        return 0;
    }
    mode->dmPelsWidth = w;
    mode->dmPelsHeight = h;
    mode->dmBitsPerPel = (short)bpp;
    mode->dmDisplayFrequency = 60;
    mode->dmOrientation = 0;
    return 1;
}

int ChangeDisplaySettingsEx(const char *device, DEVMODE *mode, int hwnd, int flags, void *param)
{
    int w, h;
    if (mode == NULL) return DISP_CHANGE_SUCCESSFUL;
    if (screen_size(&w, &h) && mode->dmPelsWidth == w && mode->dmPelsHeight == h && mode->dmBitsPerPel == 32)
        return DISP_CHANGE_SUCCESSFUL;
    return DISP_CHANGE_FAILED;
}

int EnumDisplayDevicesA(const char *d, int i, unsigned char *data, int f) { return EnumDisplayDevices(d, i, data, f); }
int EnumDisplaySettingsA(const char *d, int i, DEVMODE *m) { return EnumDisplaySettings(d, i, m); }
int ChangeDisplaySettingsExA(const char *d, DEVMODE *m, int w, int f, void *p) { return ChangeDisplaySettingsEx(d, m, w, f, p); }
