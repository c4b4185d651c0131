/*
 * Declares the native structures the toolkit reaches through raw pointers. Only the fields it
 * touches are laid out. Field order and sizes must stay as they are, because sizeof and field
 * offsets into native memory depend on them.
 */
using System;

// The native types of Zalralix.Toolkit.MXR.dll that Module.cs and the toolkit use, declared as far
// as they read them; the rest are opaque.
public unsafe struct mxrCamera { public int xsize, ysize; public fixed double mat[12]; public fixed double dist_factor[4]; }
public unsafe struct mxrImage { public int width, height, channels; public byte* data; }
public unsafe struct mxrFrame { public int width, height; public byte* data; public double timestamp; }
/// <summary>
/// Camera.process reads trans as three rows of four doubles, and AddPattern points frame at the
/// marker's own frame in the shared array.
/// </summary>
public unsafe struct mxrMarker { public mxrFrame* frame; public double width, confidence; public int visible, contour; public fixed double trans[12]; }
public unsafe struct mxrContour { public int threshold, count; public fixed int box[256]; }
public struct mxrMarkerInfo { public int border; }
public unsafe struct mxrFrustum { public fixed double m[16]; }
public struct MemoryBufferHandle { public long stamp; }
public struct DSVL_VideoSource { IntPtr impl; }
public struct CMxrCalibrator { }
public struct mxrTrackPtr { }
public struct tagVARIANT { public ushort vt, reserved1, reserved2, reserved3; public IntPtr value, value2; }
public struct _GUID { }
public struct IUnknown { }
public struct _EXCEPTION_POINTERS { }
namespace std { public struct l { } }

namespace Zalralix.Toolkit.MXRToolKit.Internal
{
	public unsafe struct Matrix { public fixed float elements[16]; }
}
