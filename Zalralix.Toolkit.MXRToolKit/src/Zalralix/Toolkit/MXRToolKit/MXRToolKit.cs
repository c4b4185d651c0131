/*
 * Wraps a native video source and image library and exposes it through managed camera, pattern and
 * calibration types. MXRCam owns the native graph, image, camera, contour and buffer handles,
 * starts and stops capture, and frees them in Shutdown. The managed Camera holds one MXRCam,
 * copies frames out of a native buffer and answers queries about located patterns under the lock
 * of its MXR parent. MXRConfig attaches a native calibrator to that same MXRCam and feeds it
 * bitmaps copied by LoadImage. On Finish it writes the resulting camera block to a stream and
 * frees the calibrator.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Threading;
using Zalralix.Toolkit;

internal sealed partial class MXRCam
{
    // Methods
    public unsafe void Start()
    {
        // Calls the native source only when not already running and a graph exists. running
        // becomes true only on a non-negative result, so a failed run leaves it false and a later
        // call tries again.
        if (!running)
        {
            DSVL_VideoSource* source = graph;
            if (source != null && Module.VideoSourceRun(source) >= 0)
            {
                running = true;
            }
        }
    }

    /// <summary>
    /// Mirrors Start: running becomes false only when the native stop returns a non-negative
    /// result, so a failed stop leaves it true.
    /// </summary>
    public unsafe void Stop()
    {
        if (running)
        {
            DSVL_VideoSource* source = graph;
            if (source != null && Module.VideoSourceStop(source, false) >= 0)
            {
                running = false;
            }
        }
    }

    /// <summary>
    /// Returns null rather than a half-built camera when the constructor leaves initialised false.
    /// </summary>
    public static unsafe MXRCam Create(sbyte* configuration, byte[] param)
    {
        MXRCam cam = new MXRCam(configuration, param);
        if (!cam.initialised)
        {
            cam.Shutdown();
            return null;
        }
        return cam;
    }

    public float Fov()
    {
        return fov;
    }

    public float Aspect()
    {
        return aspect;
    }

    public int Width()
    {
        return width;
    }

    public int Height()
    {
        return height;
    }

    public void Dispose()
    {
        Shutdown();
    }

    /// <summary>
    /// Does nothing unless initialised, so a second call returns at once. The buffer is checked in
    /// before the source is stopped and its memory buffer disabled, and the graph is released
    /// before the source is deleted. Every handle is then nulled, so later Start, Stop or
    /// UnlockFrame calls see a null graph and skip the native calls.
    /// </summary>
    public unsafe void Shutdown()
    {
        if (initialised)
        {
            if (graph != null)
            {
                Module.VideoSourceCheckinMemoryBuffer(graph, *memoryHandle, true);
                Module.VideoSourceStop(graph, false);
                Module.VideoSourceDisableMemoryBuffer(graph);
                Module.VideoSourceReleaseGraph(graph);
                if (graph != null)
                {
                    Module.DeleteVideoSource(graph, 1u);
                }
            }
            Module.DeleteMemory(cont);
            if (mxrImg != null)
            {
                Module.DeleteImage(mxrImg, 1u);
            }
            Module.delete(mxrCam);
            Module.delete(memoryHandle);
            memoryHandle = null;
            mxrCam = null;
            mxrImg = null;
            cont = null;
            graph = null;
            initialised = false;
        }
    }

    /// <summary>
    /// Passes false where Shutdown passes true to the same check-in call, and is skipped once
    /// Shutdown has nulled the graph.
    /// </summary>
    public unsafe void UnlockFrame()
    {
        DSVL_VideoSource* source = graph;
        if (source != null)
        {
            Module.VideoSourceCheckinMemoryBuffer(source, *memoryHandle, false);
        }
    }

    // Fields
    public unsafe CMxrCalibrator* calib;
    public unsafe MemoryBufferHandle* memoryHandle;
    public unsafe DSVL_VideoSource* graph;
    public unsafe mxrImage* mxrImg;
    public unsafe mxrCamera* mxrCam;
    public bool initialised;
    public int width;
    public int height;
    public float aspect;
    public float fov;
    public bool running;
    public unsafe mxrContour* cont;
}

namespace Zalralix.Toolkit.MXRToolKit
{
	public sealed partial class Camera : Zalralix.Toolkit.Camera
	{
		// Methods
		public byte Threashold
		{
			get { return (byte)thresh; }
			set { thresh = value; }
		}

		public bool NewFrameAvaliable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				// Reading clears the flag, so each new frame is reported once. A second read
				// returns false until newFrame is set again.
				if (newFrame)
				{
					newFrame = false;
					return true;
				}
				return false;
			}
		}

		public unsafe byte[] Frame
		{
			get
			{
				// The copy runs under the parent lock and reads xsize * ysize * 3 bytes from
				// previousBuffer. When that pointer is null, the caller gets an all-zero array of
				// that size.
				parent.@lock();
				byte[] frame = new byte[ysize * xsize * 3];
				byte* buffer = previousBuffer;
				if (buffer != null)
				{
					Marshal.Copy(new IntPtr(buffer), frame, 0, frame.Length);
				}
				parent.unlock();
				return frame;
			}
		}

		public byte[] FramePower2
		{
			get
			{
				byte[] frame = Frame;
				// Each row keeps its xsize * 3 bytes but starts at a multiple of paddedWidth * 3,
				// and the extra bytes stay zero. With xsize 3 and a padded width of 4, row 1 moves
				// from byte 9 to byte 12.
				int paddedWidth = global::Module.highestPowerOf2(xsize);
				byte[] padded = new byte[global::Module.highestPowerOf2(ysize) * paddedWidth * 3];
				for (int row = 0; row < ysize; row++)
				{
					Array.Copy(frame, row * xsize * 3, padded, row * paddedWidth * 3, xsize * 3);
				}
				return padded;
			}
		}

		public int Width
		{
			get { return xsize; }
		}

		public int Height
		{
			get { return ysize; }
		}

		public int WidthPower2
		{
			get { return global::Module.highestPowerOf2(xsize); }
		}

		public int HeightPower2
		{
			get { return global::Module.highestPowerOf2(ysize); }
		}

		public float Fov
		{
			get { return fov; }
		}

		public float[] Matrix
		{
			get { return projection; }
		}

		public float Aspect
		{
			get { return aspect; }
		}

		public bool TrackingEnabled
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return enableTracking; }
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				// The value is dropped when no native camera is attached. Otherwise the flag is
				// stored before Start or Stop, and it stays set even if the native run fails and
				// running stays false.
				MXRCam cam = _camera;
				if (cam != null)
				{
					enableTracking = value;
					if (value)
					{
						cam.Start();
					}
					else
					{
						cam.Stop();
					}
				}
			}
		}

		public Zalralix.Toolkit.Location[] VisiblePatterns
		{
			get
			{
				// Takes the parent lock, then the monitor on this, and releases them in reverse
				// order; other code taking both should keep that order to avoid deadlock. The
				// result is a snapshot, so later changes to visiblePatterns do not show in it.
				parent.@lock();
				Monitor.Enter(this);
				Location[] locations = (Location[])visiblePatterns.ToArray(typeof(Location));
				Monitor.Exit(this);
				parent.unlock();
				return locations;
			}
		}

		public void Shutdown()
		{
			// Only raises stopCamera; the native camera is released by stop, not here.
			stopCamera = true;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool PatternVisible(Zalralix.Toolkit.Pattern pattern, ref Zalralix.Toolkit.Location outLocation)
		{
			// Keeps the highest-confidence location whose Pattern is this very instance. A tie
			// goes to the later entry, because an earlier one is kept only when strictly higher.
			// With confidences 0.4, 0.7, 0.7 and copies allowed, the third location is returned.
			// When copies are not allowed, the first match ends the scan; with no match,
			// outLocation is null.
			bool found = false;
			Location best = null;
			parent.@lock();
			for (int i = 0; i < visiblePatterns.Count; i++)
			{
				Location location = (Location)visiblePatterns[i];
				if (object.ReferenceEquals(location.Pattern, pattern))
				{
					if (best != null && best.Confidence > location.Confidence)
					{
						continue;
					}
					found = true;
					best = location;
					if (!location.Pattern.AllowMultipleCopies)
					{
						break;
					}
				}
			}
			outLocation = best;
			parent.unlock();
			return found;
		}

		public CameraConfigurator GetConfigurator()
		{
			// Each call builds a new calibrator and attaches it to the native camera, replacing
			// any calibrator an earlier configurator set there.
			return new MXRConfig(this);
		}

		protected internal object camera
		{
			get { return _camera; }
			// The cast throws for anything that is not an MXRCam; null is accepted.
			set { _camera = (MXRCam)value; }
		}

		protected internal Camera()
		{
		}

		protected internal int stop()
		{
			// shutdown acts as a once-only flag, so later calls return at once. The method returns
			// 0 in every case.
			if (shutdown != 0)
			{
				return 0;
			}
			MXRCam cam = _camera;
			if (cam != null)
			{
				cam.Shutdown();
				_camera = null;
			}
			shutdown = 1;
			parent = null;
			return 0;
		}

		protected internal int isShutdown()
		{
			return shutdown;
		}

		public void Dispose()
		{
			GC.SuppressFinalize(this);
			ReleaseResources();
		}

		// Fields
		private MXRCam _camera;
		protected internal bool stopCamera;
		protected internal int shutdown;
		protected internal int accessingFrame;
		protected internal int prev_num;
		protected internal unsafe Internal.Matrix* prev_markers;
		protected internal float[] projection;
		protected internal unsafe int* prev_frames;
		protected internal int prev_markers_count;
		protected internal unsafe int* marker_resetTime;
		protected internal int marker_num;
		protected internal MatrixHistory previousMatrices;
		/// <summary>
		/// Holds Location objects, read by PatternVisible and VisiblePatterns under the parent
		/// lock.
		/// </summary>
		protected internal ArrayList visiblePatterns;
		protected internal bool newFrame;
		protected internal int xsize;
		protected internal int ysize;
		protected internal int id;
		protected internal bool created;
		protected internal int thresh;
		protected internal string hardwareName;
		protected internal float aspect;
		protected internal float fov;
		protected internal MXR parent;
		protected internal unsafe byte* previousBuffer;
		protected internal bool enableTracking;
	}

	public class Pattern : Zalralix.Toolkit.Pattern, IDisposable
	{
		// Methods
		public virtual bool AllowMultipleCopies
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return allowMultiple; }
			[param: MarshalAs(UnmanagedType.U1)]
			set { allowMultiple = value; }
		}

		public virtual double MinimumConfidence
		{
			get { return minimumConfidence; }
			set
			{
				// Accepts 0 through 1 inclusive. NaN fails both comparisons and throws like any
				// other out-of-range value.
				if (value >= 0d && value <= 1d)
				{
					minimumConfidence = value;
				}
				else
				{
					throw new InvalidOperationException("Invalud confidence value");
				}
			}
		}

		public virtual double Width
		{
			get { return width; }
			set
			{
				// Zero is allowed; negative values and NaN throw.
				if (value >= 0d)
				{
					width = value;
				}
				else
				{
					throw new InvalidOperationException("Invalud width value");
				}
			}
		}

		protected internal Pattern()
		{
		}

		/// <summary>Lets go of the template, which the toolkit owns and deletes.</summary>
		public unsafe void Dispose()
		{
			mxr_frame = null;
			mxr_marker = null;
			frameSet = false;
		}

		// Fields
		protected internal MXR parent;
		protected internal int internalId;
		protected internal double width;
		protected internal bool allowMultiple;
		protected internal double minimumConfidence;
		protected internal unsafe mxrFrame* mxr_frame;
		protected internal unsafe mxrMarker* mxr_marker;
		protected internal bool frameSet;
	}

	internal sealed class MXRConfig : CameraConfigurator
	{
		// Methods
		public unsafe MXRConfig(Camera dev)
		{
			// If the native constructor throws, constructed stays false and the finally block
			// frees the 392 bytes; on success, calib owns them. The cast further down needs the
			// camera of dev to be set, or it throws.
			CMxrCalibrator* memory = (CMxrCalibrator*)global::Module.new_(392u);
			bool constructed = false;
			CMxrCalibrator* calibrator;
			try
			{
				calibrator = memory != null ? global::Module.CalibratorConstruct(memory) : null;
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					global::Module.delete(memory);
				}
			}
			calib = calibrator;
			cam = dev;
			global::Module.CalibratorSetup(calib, dev.Width, dev.Height);
			((MXRCam)cam.camera).calib = calib;
		}

		public unsafe bool CongigurationComplete
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				CMxrCalibrator* calibrator = calib;
				if (calibrator == null)
				{
					return false;
				}
				// Both doubles, at byte offsets 16 and 8 of the native calibrator, must be
				// strictly above 0.75. With 0.8 and 0.75, the result is false.
				return *(double*)((byte*)calibrator + 16) > 0.75 && *(double*)((byte*)calibrator + 8) > 0.75;
			}
		}

		/// <summary>Shows the calibrator a frame of the camera.</summary>
		public unsafe void ProcessFrame(System.Drawing.Bitmap frame)
		{
			// Does nothing after Finish, without a native camera, or for a null bitmap. Each call
			// overwrites the camera's own image with the bitmap before the calibrator sees it.
			MXRCam device = (MXRCam)cam.camera;
			if (calib != null && device != null && frame != null)
			{
				LoadImage(device.mxrImg, frame);
				global::Module.CalibratorAddImage(calib, device.mxrImg);
			}
		}

		/// <summary>
		/// Ends the calibration, writing the camera parameters found to the stream unless it is null.
		/// </summary>
		public unsafe void Finish(System.IO.Stream calibration)
		{
			// A second call returns here, because calib is nulled at the end.
			if (calib == null)
			{
				return;
			}
			if (calibration != null)
			{
				byte[] parameters = new byte[sizeof(mxrCamera)];
				// Writes sizeof(mxrCamera) bytes from offset 32 of the calibrator exactly as they
				// lie in memory, with no header or length.
				Marshal.Copy(new IntPtr((byte*)calib + 32), parameters, 0, parameters.Length);
				calibration.Write(parameters, 0, parameters.Length);
			}
			MXRCam device = (MXRCam)cam.camera;
			if (device != null)
			{
				// Detached from the camera before deletion, so the camera keeps no pointer to
				// freed memory.
				device.calib = null;
			}
			global::Module.DeleteCalibrator(calib, 1u);
			calib = null;
		}

		/// <summary>Copies a bitmap into a native image as 24-bit pixels, rows without padding.</summary>
		internal static unsafe void LoadImage(mxrImage* image, System.Drawing.Bitmap bitmap)
		{
			int w = bitmap.Width, h = bitmap.Height;
			// Native memory is replaced only when it is missing or the size changes; frames of the
			// same size reuse the buffer.
			if (image->data == null || image->width != w || image->height != h)
			{
				global::Module.DeleteMemory(image->data);
				image->data = (byte*)global::Module.NewArray((uint)(w * h * 3));
			}
			image->width = w;
			image->height = h;
			image->channels = 3;
			// LockBits converts to 24-bit pixels, and its Stride can exceed w * 3 because GDI+
			// pads rows to four bytes. Rows are therefore copied one at a time: with w 5, source
			// rows are 16 bytes apart but native rows are 15.
			System.Drawing.Imaging.BitmapData data = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, w, h), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
			for (int y = 0; y < h; y++)
			{
				Buffer.MemoryCopy((byte*)data.Scan0 + y * data.Stride, image->data + y * w * 3, w * 3, w * 3);
			}
			bitmap.UnlockBits(data);
		}

		// Fields
		private unsafe CMxrCalibrator* calib;
		private Camera cam;
	}
}
