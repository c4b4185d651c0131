/*
 * Declares the native entry points of Zalralix.Toolkit.MXR.dll as static extern methods of one
 * class, plus one integer helper. Most imports use ThisCall, where the first pointer argument is
 * passed as the object the native member runs on, so callers hold that native object and pass it
 * first. The rest are Cdecl or StdCall free functions for tracking, camera and frustum set-up,
 * memory, COM and C++ exception-runtime calls. Every import sets SetLastError, so the Win32 error
 * left by a call can be read afterwards with Marshal.GetLastWin32Error.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// SuppressUnmanagedCodeSecurity removes the runtime's per-call permission stack walk for unmanaged
/// code, so callers of these members reach the native library without that check.
/// </summary>
[System.Security.SuppressUnmanagedCodeSecurity()]
class Module
{
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.ThisCall,SetLastError=true)]
	public static extern unsafe float* MatrixElementAt(Zalralix.Toolkit.MXRToolKit.Internal.Matrix* matrix, int index);
	
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.ThisCall,SetLastError=true)]
	public static extern unsafe float* MatrixElements(Zalralix.Toolkit.MXRToolKit.Internal.Matrix* matrix);
	
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.ThisCall,SetLastError=true)]
	public static extern unsafe Zalralix.Toolkit.MXRToolKit.Internal.Matrix* MatrixConstruct(Zalralix.Toolkit.MXRToolKit.Internal.Matrix* matrix);
	
	/// <summary>
	/// The target matrix goes by pointer as the this argument, while other is passed by value, so
	/// its whole struct is copied onto the native call stack.
	/// </summary>
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.ThisCall,SetLastError=true)]
	public static extern unsafe void MatrixAssign(Zalralix.Toolkit.MXRToolKit.Internal.Matrix* matrix, Zalralix.Toolkit.MXRToolKit.Internal.Matrix other);
	
	/// <summary>
	/// DeleteVideoSource, DeleteImage, DeleteFrames and DeleteCalibrator share one shape: the
	/// object pointer as this, a uint flags argument, and a void pointer result.
	/// </summary>
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.ThisCall,SetLastError=true)]
	public static extern unsafe void* DeleteVideoSource(DSVL_VideoSource* source, uint flags);
	
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.ThisCall,SetLastError=true)]
	public static extern unsafe void* DeleteImage(mxrImage* image, uint flags);
	
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.ThisCall,SetLastError=true)]
	public static extern unsafe void* DeleteFrames(mxrFrame* frames, uint flags);
	
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.ThisCall,SetLastError=true)]
	public static extern unsafe void FrameDestruct(mxrFrame* frame);
	
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.ThisCall,SetLastError=true)]
	public static extern unsafe mxrFrame* FrameConstruct(mxrFrame* frame);
	
	/// <summary>
	/// The frame being built is the this pointer and the source frame is the second argument.
	/// </summary>
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.ThisCall,SetLastError=true)]
	public static extern unsafe mxrFrame* FrameCopyConstruct(mxrFrame* frame, mxrFrame* other);
	
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.ThisCall,SetLastError=true)]
	public static extern unsafe void* DeleteCalibrator(CMxrCalibrator* calibrator, uint flags);
	
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.ThisCall,SetLastError=true)]
	public static extern unsafe mxrTrackPtr* DeleteTrackList(std.l* list, uint flags);
	
	/// <summary>
	/// Cdecl leaves stack cleanup to the caller, unlike the ThisCall members above, so the
	/// convention here must match the export or the stack is left unbalanced.
	/// </summary>
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.Cdecl,SetLastError=true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe void delete(void* memory);
	
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.Cdecl,SetLastError=true)]
	public static extern int __CxxQueryExceptionSize();
	
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.Cdecl,SetLastError=true)]
	public static extern unsafe int __CxxDetectRethrow(void* exception);
	
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.Cdecl,SetLastError=true)]
	public static extern unsafe void mxrFrustumInit(mxrFrustum* frustum, mxrCamera* camera, int width, int height, double nearPlane, double farPlane);
	
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.Cdecl,SetLastError=true)]
	public static extern unsafe void mxrCameraDefault(mxrCamera* camera, int width, int height);
	
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.Cdecl,SetLastError=true)]
	public static extern unsafe void mxrFrameDelete(mxrFrame* frame);
	
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.Cdecl,SetLastError=true)]
	public static extern unsafe void __CxxUnregisterExceptionObject(void* exceptionObject, int result);
	
	/// <summary>
	/// UnmanagedType.U1 reads the result as a one-byte native bool; without it the marshaller
	/// expects a four-byte Win32 BOOL and would read three extra bytes.
	/// </summary>
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.Cdecl,SetLastError=true)]
	[return: MarshalAs(UnmanagedType.U1)]
	public static extern unsafe bool mxrFrameCreateFromImage(mxrFrame* frame, mxrImage* image, double timestamp);
	
	/// <summary>
	/// markers is passed as a pointer to a pointer and markerInfo as a whole struct by value; the
	/// image is a raw byte buffer described only by width and height.
	/// </summary>
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.Cdecl,SetLastError=true)]
	public static extern unsafe int mxrMarkerTrackMain(mxrMarker** markers, int markerCount, byte* image, int width, int height, mxrCamera* camera, int mode, mxrContour* contours, mxrMarkerInfo markerInfo);
	
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.Cdecl,SetLastError=true)]
	public static extern unsafe int mxrMarkerImageProc(mxrContour* contours, byte* image, int width, int height, mxrCamera* camera);
	
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.ThisCall,SetLastError=true)]
	public static extern unsafe void CalibratorSetup(CMxrCalibrator* calibrator, int first, int second);
	
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.ThisCall,SetLastError=true)]
	public static extern unsafe void CalibratorAddImage(CMxrCalibrator* calibrator, mxrImage* image);
	
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.ThisCall,SetLastError=true)]
	public static extern unsafe CMxrCalibrator* CalibratorConstruct(CMxrCalibrator* calibrator);
	
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.ThisCall,SetLastError=true)]
	public static extern unsafe void CalibratorDestruct(CMxrCalibrator* calibrator);
	
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.ThisCall,SetLastError=true)]
	public static extern unsafe DSVL_VideoSource* VideoSourceConstruct(DSVL_VideoSource* source);
	
	/// <summary>
	/// configuration is taken as sbyte*, so no string marshalling happens; the caller supplies the
	/// bytes and must keep them fixed in memory for the call.
	/// </summary>
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.ThisCall,SetLastError=true)]
	public static extern unsafe int VideoSourceBuildGraph(DSVL_VideoSource* source, sbyte* configuration);
	
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.ThisCall,SetLastError=true)]
	public static extern unsafe int VideoSourceRun(DSVL_VideoSource* source);
	
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.ThisCall,SetLastError=true)]
	public static extern unsafe int VideoSourceEnableMemoryBuffer(DSVL_VideoSource* source, uint first, uint second);
	
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.ThisCall,SetLastError=true)]
	public static extern unsafe int VideoSourcePause(DSVL_VideoSource* source);
	
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.ThisCall,SetLastError=true)]
	public static extern unsafe int VideoSourceDisableMemoryBuffer(DSVL_VideoSource* source);
	
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.ThisCall,SetLastError=true)]
	public static extern unsafe uint VideoSourceWaitForNextSample(DSVL_VideoSource* source, int timeout);
	
	/// <summary>
	/// Checkout returns the handle, buffer pointer, size, pixel format and timestamp through
	/// pointers; the matching Checkin below takes that handle back by value.
	/// </summary>
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.ThisCall,SetLastError=true)]
	public static extern unsafe int VideoSourceCheckoutMemoryBuffer(DSVL_VideoSource* source, MemoryBufferHandle* handle, byte** buffer, uint* width, uint* height, int* pixelFormat, long* timestamp);
	
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.ThisCall,SetLastError=true)]
	public static extern unsafe int VideoSourceCheckinMemoryBuffer(DSVL_VideoSource* source, MemoryBufferHandle handle, [MarshalAs(UnmanagedType.U1)] bool flag);
	
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.ThisCall,SetLastError=true)]
	public static extern unsafe int VideoSourceGetCurrentMediaFormat(DSVL_VideoSource* source, int* width, int* height, double* frameRate, int* pixelFormat);
	
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.ThisCall,SetLastError=true)]
	public static extern unsafe int VideoSourceReleaseGraph(DSVL_VideoSource* source);
	
	/// <summary>
	/// force uses the same one-byte bool marshalling as the flag on VideoSourceCheckinMemoryBuffer.
	/// </summary>
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.ThisCall,SetLastError=true)]
	public static extern unsafe int VideoSourceStop(DSVL_VideoSource* source, [MarshalAs(UnmanagedType.U1)] bool force);
	
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.Cdecl,SetLastError=true)]
	public static extern unsafe int __CxxExceptionFilter(void* exception, void* type, int adjectives, void* buildObject);
	
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.Cdecl,SetLastError=true)]
	public static extern unsafe void DeleteMemory(void* memory);
	
	/// <summary>
	/// new is a C# keyword, so the method is named new_ and EntryPoint gives the exact exported
	/// symbol to bind.
	/// </summary>
	[DllImport("Zalralix.Toolkit.MXR.dll",EntryPoint="?new@@YAPAXI@Z",CallingConvention=CallingConvention.Cdecl,SetLastError=true)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public static extern unsafe void* new_(uint size);
	
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.Cdecl,SetLastError=true)]
	public static extern unsafe int __CxxRegisterExceptionObject(void* exception, void* storage);
	
	/// <summary>
	/// The COM imports use StdCall and are bound from this library's exports, not the system
	/// libraries; per COM rules CoInitialize comes before CoCreateInstance on a thread and is
	/// matched by CoUninitialize.
	/// </summary>
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.StdCall,SetLastError=true)]
	public static extern unsafe int CoInitialize(void* reserved);
	
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.ThisCall,SetLastError=true)]
	public static extern unsafe mxrImage* ImageConstruct(mxrImage* image);
	
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.StdCall,SetLastError=true)]
	public static extern unsafe void VariantInit(tagVARIANT* variant);
	
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.StdCall,SetLastError=true)]
	public static extern void CoUninitialize();
	
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.Cdecl,SetLastError=true)]
	public static extern unsafe void* NewArray(uint size);
	
	/// <summary>
	/// context is the class-context mask, and instance receives the created interface pointer
	/// through the void** argument.
	/// </summary>
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.StdCall,SetLastError=true)]
	public static extern unsafe int CoCreateInstance(_GUID* classId, IUnknown* outer, uint context, _GUID* interfaceId, void** instance);
	
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.ThisCall,SetLastError=true)]
	public static extern unsafe mxrFrustum* FrustumConstruct(mxrFrustum* frustum);
	
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.ThisCall,SetLastError=true)]
	public static extern unsafe void FrustumDestruct(mxrFrustum* frustum);
	
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.StdCall,SetLastError=true)]
	public static extern unsafe int VariantClear(tagVARIANT* variant);
	
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.Cdecl,SetLastError=true)]
	public static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* exceptionPointers);
	
	[DllImport("Zalralix.Toolkit.MXR.dll",CallingConvention=CallingConvention.Cdecl,SetLastError=true)]
	public static extern void terminate();
	
	/// <summary>
	/// Returns the smallest power of 2 greater than the absolute value of
	/// value, carrying the sign of value. Returns 0 for 0.
	/// </summary>
	/// <param name="value"> </param>
	internal static int highestPowerOf2(int value) 
  	{
		// result holds the current power of 2 and doubles until it exceeds the magnitude; for 5 it
		// goes 1, 2, 4, 8 and stops, returning 8.
		int result = 1;
		int iter = 0;
		// The sign is dropped here and restored at the end, so -3 gives a magnitude of 3, a result
		// of 4, and a return of -4.
		int magnitude = Math.Abs(value);

		// This check is needed because the loop would not run for 0 and the final line would
		// return -1, since 0 is not positive.
		if (value == 0) 
		{
      		return 0;
		}

		// The >= comparison makes an exact power go one step further: 4 passes 1, 2 and 4 and
		// returns 8, so the result is always strictly greater than the magnitude.
		while (magnitude >= result) 
		{
      		result = result * 2;
      		++iter;

      		// iter counts doublings and caps the loop at 31 of them.
      		if (iter >= 31) 
			{
      	  		break;
			}
		}

		if (value > 0) 
		{
      		return result;
		}

		return -result;
  	}
}
