/*
 * Wraps a native video-file handle: each frame is copied into native memory and handed to a native
 * call with the width, height and b fields. Dispose releases the handle, and a static method joins
 * two files through a native call.
 */
using System;
using System.Runtime.InteropServices;

namespace Zalralix.Video;

public class WMVEncode : IDisposable
{
    private int w;
    private int h;
    private int b;
    private unsafe CwmvFile* wmv;

    public unsafe virtual void Dispose()
    {
        CwmvFile* file = wmv;
        // The pointer is reset to default afterwards, so a repeated Dispose does nothing.
        if (file != default)
        {
            NativeMethods.ow(file);
            NativeMethods.delete((void*)file);
        }
        wmv = default;
    }

    public unsafe void EncodeFrame(byte[] frame)
    {
        byte* buffer = (byte*)NativeMethods.@new((uint)frame.Length);
        Marshal.Copy(frame, 0, new IntPtr(buffer), frame.Length);
        NativeMethods.pd(wmv, w, h, buffer, b);
        // The native buffer is freed right after pd returns.
        NativeMethods.delete(buffer);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe static bool CombineWMVAndWMA(string ptszWMVFile, string ptszWMAFile, string ptszAudioAndVideoFile)
    {
        // Any non-negative native result counts as success.
        return NativeMethods.oq(NativeMethods.StringToChar(ptszWMVFile), NativeMethods.StringToChar(ptszWMAFile),
               NativeMethods.StringToChar(ptszAudioAndVideoFile)) >= 0;
    }

    private void rd()
    {
        GC.SuppressFinalize(this);
    }
}
