/*
 * Finds video capture devices by calling COM interfaces through their vtables, opens cameras on
 * them, and adds marker patterns to the toolkit's shared native arrays of frames and markers.
 * AddPattern grows those arrays by one under lock(this) and re-points every pattern into them.
 * Camera.process, run per frame by the logic thread, reads them between parent.@lock() and
 * unlock(). It copies the frame, detects markers, turns each confident hit into a Location whose
 * pose is transposed and smoothed by MatrixHistory, and then swaps the camera's visible list.
 * MXRCam's constructor builds the capture graph and the intrinsics that AddCamera turns into a
 * projection.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace Zalralix.Toolkit.MXRToolKit
{
	public sealed partial class MXR
	{
		/// <summary>
		/// Identifiers passed to CoCreateInstance, CreateClassEnumerator and BindToStorage in
		/// Devices; Devices copies them into locals because those calls take their addresses.
		/// </summary>
		static readonly Guid SystemDeviceEnum = new Guid("62BE5D10-60EB-11d0-BD3B-00A0C911CE86");
		static readonly Guid CreateDevEnum = new Guid("29840822-5B84-11d0-BD3B-00A0C911CE86");
		static readonly Guid VideoInputDeviceCategory = new Guid("860BB310-5D01-11d0-BD3B-00A0C911CE86");
		static readonly Guid PropertyBag = new Guid("55272A00-42CB-11CE-8135-00AA004BB851");

		/// <summary>
		/// Each delegate takes the interface pointer as its first argument, since vtable functions
		/// receive it explicitly.
		/// </summary>
		unsafe delegate int CreateClassEnumerator(IntPtr self, Guid* category, IntPtr* enumerator, uint flags);
		unsafe delegate int Next(IntPtr self, uint count, IntPtr* moniker, uint* fetched);
		unsafe delegate int BindToStorage(IntPtr self, IntPtr context, IntPtr left, Guid* iid, IntPtr* bag);
		unsafe delegate int Read(IntPtr self, [MarshalAs(UnmanagedType.LPWStr)] string name, tagVARIANT* value, IntPtr log);
		delegate uint Release(IntPtr self);

		/// <summary>
		/// Reads the vtable pointer stored at the start of the object, then the function pointer at
		/// slot * IntPtr.Size within it; for example, slot 3 on a 64-bit process is byte offset 24.
		/// </summary>
		static T Method<T>(IntPtr instance, int slot)
		{
			return Marshal.GetDelegateForFunctionPointer<T>(Marshal.ReadIntPtr(Marshal.ReadIntPtr(instance), slot * IntPtr.Size));
		}

		/// <summary>
		/// A negative result from the bag's Read gives "". Otherwise the wide string in the variant
		/// is copied into a managed string before VariantClear frees what Read stored.
		/// </summary>
		static unsafe string ReadProperty(IntPtr bag, string name)
		{
			tagVARIANT value;
			Module.VariantInit(&value);
			string result = Method<Read>(bag, 3)(bag, name, &value, IntPtr.Zero) >= 0 ? Marshal.PtrToStringUni(value.value) : "";
			Module.VariantClear(&value);
			return result;
		}

		/// <summary>
		/// The video capture devices, as the system device enumerator lists them; the list is kept
		/// for a second.
		/// </summary>
		public unsafe Zalralix.Toolkit.Device[] Devices
		{
			get
			{
				// A list younger than 1000 ms is returned as is; the first call, with no list yet,
				// always enumerates.
				if (cache != null && Environment.TickCount - lastDevicesTick < 1000)
				{
					return cache;
				}
				ArrayList found = new ArrayList();
				Guid clsid = SystemDeviceEnum, iid = CreateDevEnum, category = VideoInputDeviceCategory, bagId = PropertyBag;
				IntPtr creator, enumerator, moniker, bag;
				uint fetched;
				Module.CoInitialize(null);
				// Only a negative HRESULT counts as failure here; if creation fails, an empty
				// array is cached and returned.
				if (Module.CoCreateInstance((_GUID*)&clsid, null, 1u, (_GUID*)&iid, (void**)&creator) >= 0)
				{
					// Only a result of exactly zero goes on to enumerate, so any other success
					// code yields no devices.
					if (Method<CreateClassEnumerator>(creator, 3)(creator, &category, &enumerator, 0) == 0)
					{
						// Fetches one moniker at a time and stops at the first nonzero result or
						// when none is fetched.
						while (Method<Next>(enumerator, 3)(enumerator, 1, &moniker, &fetched) == 0 && fetched == 1)
						{
							// A moniker whose property bag can't be bound is skipped but still
							// released below. Each interface is released once, in the reverse of
							// the order it was obtained.
							if (Method<BindToStorage>(moniker, 9)(moniker, IntPtr.Zero, IntPtr.Zero, &bagId, &bag) >= 0)
							{
								found.Add(new Device(ReadProperty(bag, "DevicePath"), ReadProperty(bag, "FriendlyName")));
								Method<Release>(bag, 2)(bag);
							}
							Method<Release>(moniker, 2)(moniker);
						}
						Method<Release>(enumerator, 2)(enumerator);
					}
					Method<Release>(creator, 2)(creator);
				}
				cache = (Zalralix.Toolkit.Device[])found.ToArray(typeof(Zalralix.Toolkit.Device));
				lastDevicesTick = Environment.TickCount;
				return cache;
			}
		}

		/// <summary>
		/// Opens a camera on the device with the video configuration given (the device is named in
		/// it), and starts it when tracking is asked for. Returns null when the device can't be
		/// opened.
		/// </summary>
		public unsafe Zalralix.Toolkit.Camera AddCamera(Zalralix.Toolkit.Device device, byte[] cameraParamFile, string videoConfig, bool tracking)
		{
			// Replace inserts the attribute after every "<camera", so "<camera/>" becomes "<camera
			// friendly_name=\"Name\"/>". A configuration without "<camera" is passed on unchanged
			// and names no device.
			string config = videoConfig.Contains("<camera") ? videoConfig.Replace("<camera", "<camera friendly_name=\"" + device.Name + "\"") : videoConfig;
			// The trailing NUL lets the native side read the bytes as a C string; fixed keeps them
			// pinned during Create.
			byte[] text = Encoding.UTF8.GetBytes(config + "\0");
			MXRCam cam;
			fixed (byte* configuration = text)
			{
				cam = MXRCam.Create((sbyte*)configuration, cameraParamFile);
			}
			if (cam == null)
			{
				return null;
			}
			Camera camera = new Camera();
			camera.parent = this;
			camera.camera = cam;
			camera.xsize = cam.Width();
			camera.ysize = cam.Height();
			camera.fov = cam.Fov();
			camera.aspect = cam.Aspect();
			camera.hardwareName = device.SystemInternalName;
			// Threshold starts at 100; process writes it into the contour on every frame.
			camera.thresh = 100;
			camera.visiblePatterns = new ArrayList();
			camera.previousMatrices = new MatrixHistory();
			mxrFrustum frustum;
			// The near and far planes are 1.0 and 10000.0. The sixteen doubles are copied to
			// floats in the order mxrFrustum holds them.
			Module.mxrFrustumInit(&frustum, cam.mxrCam, camera.xsize, camera.ysize, 1.0, 10000.0);
			camera.projection = new float[16];
			for (int i = 0; i < 16; i++)
			{
				camera.projection[i] = (float)frustum.m[i];
			}
			lock (this)
			{
				// Taking the id and adding to the list under one lock keeps ids distinct across
				// threads calling AddCamera.
				camera.id = cameraId++;
				cameras.Add(camera);
			}
			// Starts the logic thread that reads the camera.
			this.@lock();
			this.unlock();
			camera.created = true;
			camera.TrackingEnabled = tracking;
			return camera;
		}

		public Zalralix.Toolkit.Pattern AddPattern(string patternFile, float width)
		{
			// The stream is disposed once the pattern is loaded; file errors propagate to the
			// caller.
			using (FileStream stream = File.OpenRead(patternFile))
			{
				return AddPattern(stream, width);
			}
		}

		/// <summary>
		/// Adds a marker pattern from an image; width is the marker's size in the units poses are
		/// given in.
		/// </summary>
		public unsafe Zalralix.Toolkit.Pattern AddPattern(Stream patternImage, float width)
		{
			Pattern pattern = new Pattern();
			pattern.parent = this;
			pattern.width = width;
			// process drops any detection whose confidence is below this default of 0.5.
			pattern.minimumConfidence = 0.5;
			// The native image is freed in finally, whether loading succeeds or throws.
			mxrImage* image = Module.ImageConstruct((mxrImage*)Module.new_((uint)sizeof(mxrImage)));
			try
			{
				using (Bitmap bitmap = new Bitmap(patternImage))
				{
					MXRConfig.LoadImage(image, bitmap);
				}
				lock (this)
				{
					// The arrays grow by one per pattern. With two patterns, count is 3: entries 0
					// and 1 are copied and entry 2 is built from the image.
					int count = mxrFrameCount + 1;
					mxrFrame* frames = (mxrFrame*)Module.NewArray((uint)(count * sizeof(mxrFrame)));
					mxrMarker* markers = (mxrMarker*)Module.NewArray((uint)(count * sizeof(mxrMarker)));
					for (int i = 0; i < count - 1; i++)
					{
						Module.FrameCopyConstruct(frames + i, mxr_frames + i);
						markers[i] = mxr_markers[i];
					}
					Module.FrameConstruct(frames + count - 1);
					// On failure the new arrays are freed and the old ones stay in place, so the
					// toolkit's state is unchanged when the exception leaves.
					if (!Module.mxrFrameCreateFromImage(frames + count - 1, image, 0.0))
					{
						Module.DeleteFrames(frames, 3u);
						Module.DeleteMemory(markers);
						throw new InvalidDataException("Not a pattern image");
					}
					// The old arrays are freed only after the new ones are complete; mxr_frames is
					// null before the first pattern.
					if (mxr_frames != null)
					{
						Module.DeleteFrames(mxr_frames, 3u);
					}
					Module.DeleteMemory(mxr_markers);
					mxr_frames = frames;
					mxr_markers = markers;
					mxrFrameCount = count;
					// internalId serves below as the pattern's index into the new arrays.
					pattern.internalId = markerId++;
					pattern.frameSet = true;
					patterns.Add(pattern);
					// Every pattern is re-pointed because the arrays its pointers referred to were
					// just freed; each marker is linked to its own frame.
					foreach (Pattern each in patterns)
					{
						each.mxr_frame = frames + each.internalId;
						each.mxr_marker = markers + each.internalId;
						each.mxr_marker->frame = each.mxr_frame;
					}
				}
			}
			finally
			{
				Module.DeleteImage(image, 1u);
			}
			return pattern;
		}
	}

	public sealed partial class Camera
	{
		/// <summary>
		/// Called by the toolkit's logic thread: takes the device's next frame, keeps it and finds
		/// the toolkit's patterns in it. Returns -1 once the camera is shut down.
		/// </summary>
		protected internal unsafe int process()
		{
			// A stop request wins over frame handling, and -1 tells the caller the camera is
			// finished.
			if (stopCamera)
			{
				stop();
				return -1;
			}
			MXRCam cam = _camera;
			// The wait has a zero timeout, so the call returns at once when no sample is ready and
			// the thread polls again.
			if (cam == null || !cam.running || global::Module.VideoSourceWaitForNextSample(cam.graph, 0) != 0)
			{
				return 0;
			}
			byte* buffer;
			uint width, height;
			int format;
			long stamp;
			if (global::Module.VideoSourceCheckoutMemoryBuffer(cam.graph, cam.memoryHandle, &buffer, &width, &height, &format, &stamp) < 0)
			{
				return 0;
			}
			// The copy uses the size fixed in AddCamera at 3 bytes a pixel; for example, 640 x 480
			// gives 921600 bytes.
			int size = xsize * ysize * 3;
			ArrayList seen = new ArrayList();
			parent.@lock();
			// Allocated on the first frame, reused afterwards, and freed in ReleaseResources.
			if (previousBuffer == null)
			{
				previousBuffer = (byte*)global::Module.NewArray((uint)size);
			}
			Buffer.MemoryCopy(buffer, previousBuffer, size, size);
			// Writing thresh on every frame means a changed threshold applies to the next frame.
			cam.cont->threshold = thresh;
			// Tracking runs only when at least one pattern exists and image processing returns a
			// positive result; otherwise the visible list becomes empty.
			if (parent.mxrFrameCount > 0 && global::Module.mxrMarkerImageProc(cam.cont, buffer, xsize, ysize, cam.mxrCam) > 0)
			{
				foreach (Pattern pattern in parent.patterns)
				{
					// Pattern widths are pushed on every frame, so a changed width takes effect at
					// once.
					pattern.mxr_marker->width = pattern.width;
				}
				mxrMarkerInfo info;
				info.border = 25;
				// fixed passes the address of the parent's field, a pointer to the marker array
				// pointer.
				fixed (mxrMarker** markers = &parent.mxr_markers)
				{
					global::Module.mxrMarkerTrackMain(markers, parent.mxrFrameCount, buffer, xsize, ysize, cam.mxrCam, 0, cam.cont, info);
				}
				foreach (Pattern pattern in parent.patterns)
				{
					if (pattern.mxr_marker->visible != 0 && pattern.mxr_marker->confidence >= pattern.minimumConfidence)
					{
						Location location = new Location();
						location.pattern = pattern;
						location.camera = this;
						location.mat = new float[16];
						for (int i = 0; i < 12; i++)
						{
							// trans[i] is row i / 4, column i % 4, and lands at mat[column * 4 +
							// row], which makes mat column-major. For example, trans[3], the x
							// translation, goes to mat[12]. The entries mat[3], mat[7] and mat[11]
							// stay 0.
							location.mat[(i % 4) * 4 + i / 4] = (float)pattern.mxr_marker->trans[i];
						}
						location.mat[15] = 1f;
						// The smoothing history belongs to this camera and is keyed by the
						// pattern's internalId.
						location.filteredMat = previousMatrices.Filter(pattern.internalId, location.mat);
						location.certainty = (float)pattern.mxr_marker->confidence;
						seen.Add(location);
					}
				}
			}
			// The whole list is swapped as one reference under the camera's monitor, so a reader
			// sees either the old list or the new one.
			Monitor.Enter(this);
			visiblePatterns = seen;
			Monitor.Exit(this);
			newFrame = true;
			parent.unlock();
			// The frame is released last, after every read of buffer.
			cam.UnlockFrame();
			return 0;
		}

		/// <summary>Deletes the camera once the logic thread has let it go.</summary>
		protected internal void Delete()
		{
			Dispose();
		}

		/// <summary>
		/// The parent's lock is taken around stopping and freeing when a parent exists.
		/// previousBuffer is set to null so a later process call allocates a fresh one.
		/// </summary>
		protected internal unsafe void ReleaseResources()
		{
			MXR owner = parent;
			if (owner != null)
			{
				owner.@lock();
			}
			stop();
			global::Module.DeleteMemory(previousBuffer);
			previousBuffer = null;
			if (owner != null)
			{
				owner.unlock();
			}
		}
	}

	/// <summary>Keeps the last poses of each pattern and gives their mean, a steadier pose.</summary>
	public sealed class MatrixHistory
	{
		/// <summary>
		/// At most Length poses are kept per pattern; the oldest is dropped first.
		/// </summary>
		const int Length = 4;
		readonly Hashtable history = new Hashtable();

		internal float[] Filter(int pattern, float[] matrix)
		{
			Queue poses = (Queue)history[pattern];
			if (poses == null)
			{
				history[pattern] = poses = new Queue();
			}
			// A clone is stored, so later writes to the caller's array don't alter the history.
			poses.Enqueue(matrix.Clone());
			if (poses.Count > Length)
			{
				poses.Dequeue();
			}
			float[] mean = new float[16];
			foreach (float[] pose in poses)
			{
				for (int i = 0; i < 16; i++)
				{
					// Each pose contributes pose[i] / Count, which gives the element-wise mean;
					// for example, values 2 and 4 give 3.
					mean[i] += pose[i] / poses.Count;
				}
			}
			return mean;
		}
	}
}

internal sealed partial class MXRCam
{
	/// <summary>
	/// Builds the device's capture graph from the video configuration (a C string) and takes its
	/// intrinsic parameters from param, or defaults for the frame size when there are none.
	/// </summary>
	private unsafe MXRCam(sbyte* configuration, byte[] param)
	{
		Module.CoInitialize(null);
		graph = Module.VideoSourceConstruct((DSVL_VideoSource*)Module.new_((uint)sizeof(DSVL_VideoSource)));
		memoryHandle = (MemoryBufferHandle*)Module.new_((uint)sizeof(MemoryBufferHandle));
		mxrImg = Module.ImageConstruct((mxrImage*)Module.new_((uint)sizeof(mxrImage)));
		mxrCam = (mxrCamera*)Module.new_((uint)sizeof(mxrCamera));
		cont = (mxrContour*)Module.NewArray((uint)sizeof(mxrContour));
		// Set before the graph is built, so it is already true when a failed build calls Shutdown.
		initialised = true;
		int w, h, format;
		double frameRate;
		// If any of the three calls returns a negative result, the object is shut down and width,
		// height and fov stay unset.
		if (Module.VideoSourceBuildGraph(graph, configuration) < 0 || Module.VideoSourceEnableMemoryBuffer(graph, 1u, 1u) < 0
			|| Module.VideoSourceGetCurrentMediaFormat(graph, &w, &h, &frameRate, &format) < 0)
		{
			Shutdown();
			return;
		}
		width = w;
		height = h;
		// For example, 640 x 480 gives 1.333.
		aspect = (float)w / h;
		// A parameter file is copied in only when it is exactly sizeof(mxrCamera) bytes; null or
		// any other length falls back to defaults for this frame size.
		if (param != null && param.Length == sizeof(mxrCamera))
		{
			Marshal.Copy(param, 0, new IntPtr(mxrCam), param.Length);
		}
		else
		{
			Module.mxrCameraDefault(mxrCam, w, h);
		}
		// Vertical field of view in degrees from the focal length at mat[5], row 1 column 1 of the
		// 3x4 matrix. For h = 480 and mat[5] = 480: 2 * atan(0.5) gives about 53.13.
		fov = (float)(2.0 * Math.Atan2(h / 2.0, mxrCam->mat[5]) * 180.0 / Math.PI);
	}
}
