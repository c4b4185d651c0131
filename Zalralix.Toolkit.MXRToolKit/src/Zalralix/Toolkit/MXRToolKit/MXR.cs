/*
 * Runs a background worker that keeps calling process on each camera and drops a camera whose call
 * returns -1. The worker thread and its mutex are created on the first @lock call. The camera and
 * pattern lists are shared with that worker under the object's own monitor. Shutdown only raises a
 * flag; the worker then shuts every camera down, disposes every pattern, clears both lists and
 * releases the native frame and marker buffers.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using Zalralix.Toolkit;

namespace Zalralix.Toolkit.MXRToolKit
{
	public sealed partial class MXR : Toolkit
	{
		/// <summary>
		/// Gets a value indicating if this implementation is a full tracking
		/// solution.
		/// </summary>
		public bool Complete
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return true; }
		}

		/// <summary>
		/// Whether or not device is outputting alpha information in retrieved
		/// device images.
		/// </summary>
		public bool RGBA
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get { return false; }
		}

		public MXR()
		{
			this.mxrFrameCount = 0;
			this.cameraId = 0;
			this.markerId = 0;
			this.cameras = new ArrayList();
			this.patterns = new ArrayList();
		}
		[return: MarshalAs(UnmanagedType.U1)]
		public bool GetCameraParametreData(string paramFile, ref float fov, ref float aspect)
		{
			// Always reports failure and leaves fov and aspect untouched.
			return false;
		}
		/// <param name="device"> The <see cref="global::Zalralix.Toolkit.MXRToolKit.Device" />
		/// to source images from.
		/// </param>
		/// <param name="cameraParamFile"> A data containing camera intrinsic
		/// parameters.
		/// </param>
		public Zalralix.Toolkit.Camera AddCamera(Zalralix.Toolkit.Device device, byte[] cameraParamFile)
		{
			return this.AddCamera(device, cameraParamFile, "", true);
		}
		public Zalralix.Toolkit.Pattern AddPattern(System.IO.Stream pattern)
		{
			return this.AddPattern(pattern, 80f);
		}
		public Zalralix.Toolkit.Pattern AddPattern(string patternFile)
		{
			return this.AddPattern(patternFile, 80f);
		}
		public void Shutdown()
		{
			// The worker notices the flag only at the top of its next pass, then runs the cleanup
			// on its own thread.
			this.shutdownThread = true;
		}
		public Zalralix.Toolkit.Camera[] Cameras
		{
			get
			{
				// Uses the same monitor the worker holds while walking and pruning the lists, so
				// the copy never sees a half-done removal.
				lock(this)
				{
					return (global::Zalralix.Toolkit.Camera[])this.cameras.ToArray(typeof(global::Zalralix.Toolkit.Camera));
				}
			}
		}
		public Zalralix.Toolkit.Pattern[] Patterns
		{
			get
			{
				lock(this)
				{
					return (global::Zalralix.Toolkit.Pattern[])this.patterns.ToArray(typeof(global::Zalralix.Toolkit.Pattern));
				}
			}
		}
		public ThreadPriority ThreadPriority
		{
			get
			{
				// thread is null until @lock first runs, so this throws before then.
				return this.thread.Priority;
			}
			set
			{
				this.thread.Priority = value;
			}
		}
		/// <summary>
		/// Starts the worker on first use, then enters the mutex object's monitor; pair each call
		/// with unlock. Always returns 0.
		/// </summary>
		protected internal int @lock()
		{
			if(this.thread == null)
			{
				Thread newThread = new Thread(new ThreadStart(this.logicLoop));
				this.thread = newThread;
				this.mutex = new Mutex();
				newThread.Start();
			}
			Monitor.Enter(this.mutex);
			return 0;
		}
		protected internal int unlock()
		{
			Monitor.Exit(this.mutex);
			return 0;
		}
		protected internal unsafe void logicLoop()
		{
			while(!this.shutdownThread)
			{
				// At most one camera is dropped per pass: if cameras 1 and 3 both return -1, only
				// camera 3 is removed on this pass.
				int removeCamera = -1;
				Monitor.Enter(this);
				int i = 0;
				if(i < this.cameras.Count)
				{
				do
				{
				if(((Camera)this.cameras[i]).process() == -1)
				{
					removeCamera = i;
				}
				i = i + 1;
				}while(i < this.cameras.Count);
				}
				if(removeCamera != -1)
				{
					this.@lock();
					Camera camera = (Camera)this.cameras[removeCamera];
					camera.Shutdown();
					if(camera != null)
						camera.Delete();
					this.cameras.RemoveAt(removeCamera);
					Monitor.Exit(this.mutex);
				}
				// Released before sleeping so the getters and other callers can take the lists.
				Monitor.Exit(this);
				try
				{
					System.Threading.Thread.Sleep(1);
				}
				catch(System.Threading.ThreadInterruptedException)
				{
				}
			}
			// Runs once the flag is set; process is called once more after Shutdown, and its
			// result is ignored.
			Monitor.Enter(this);
			int j = 0;
			if(j < this.cameras.Count)
			{
			do
			{
				Camera camera = (Camera)this.cameras[j];
				camera.Shutdown();
				camera.process();
				j = j + 1;
			}while(j < this.cameras.Count);
			}
			int k = 0;
			if(k < this.patterns.Count)
			{
			do
			{
			((IDisposable)this.patterns[k]).Dispose();
			k = k + 1;
			}while(k < this.patterns.Count);
			}
			Monitor.Exit(this);
			// After this, Cameras and Patterns throw because the lists are null.
			this.patterns = null;
			this.cameras = null;
			Module.CoUninitialize();
			global::mxrFrame* frames = this.mxr_frames;
			if(frames != null)
			Module.DeleteFrames(frames, 3u);
			Module.DeleteMemory(this.mxr_markers);
			this.mxr_frames = null;
			this.mxr_markers = null;
		}
		public void Destroy()
		{
			System.GC.SuppressFinalize(this);
			typeof(object).GetMethod("Finalize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(this, null);
		}
		public int lastDevicesTick;
		public Zalralix.Toolkit.Device[] cache;
		protected internal unsafe global::mxrFrame* mxr_frames;
		protected internal unsafe global::mxrMarker* mxr_markers;
		protected internal int mxrFrameCount;
		protected internal Mutex mutex;
		protected internal Thread thread;
		protected internal bool shutdownThread;
		protected internal ArrayList cameras;
		protected internal ArrayList patterns;
		protected internal int cameraId;
		protected internal int markerId;
	}
};
