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
        CwmvFile* t = wmv;
        if (t != default)
        {
            NativeMethods.ow(t);
            NativeMethods.delete((void*)t);
        }
        wmv = default;
    }

    public unsafe void EncodeFrame(byte[] frame)
    {
        byte* t = (byte*)NativeMethods.@new((uint)frame.Length);
        nint ti = new IntPtr(t);
        Marshal.Copy(frame, 0, ti, frame.Length);
        NativeMethods.pd(wmv, w, h, t, b);
        NativeMethods.delete(t);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe static bool CombineWMVAndWMA(string ptszWMVFile, string ptszWMAFile, string ptszAudioAndVideoFile)
    {
        return NativeMethods.oq(NativeMethods.StringToChar(ptszWMVFile), NativeMethods.StringToChar(ptszWMAFile),
               NativeMethods.StringToChar(ptszAudioAndVideoFile)) >= 0;
    }

    private void rd()
    {
        GC.SuppressFinalize(this);
    }
}
