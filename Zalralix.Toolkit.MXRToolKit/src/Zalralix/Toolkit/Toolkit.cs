using System.Drawing;
using System.IO;
using System.Threading;

namespace Zalralix.Toolkit
{
	/// <summary>
	/// A tracking toolkit: its capture devices, the cameras opened on them and the marker
	/// patterns they look for.
	/// </summary>
	public interface Toolkit
	{
		bool Complete { get; }
		bool RGBA { get; }
		Device[] Devices { get; }
		Camera[] Cameras { get; }
		Pattern[] Patterns { get; }
		ThreadPriority ThreadPriority { get; set; }
		Camera AddCamera(Device device, byte[] cameraParamFile);
		Camera AddCamera(Device device, byte[] cameraParamFile, string videoConfig, bool tracking);
		Pattern AddPattern(string patternFile);
		Pattern AddPattern(string patternFile, float width);
		Pattern AddPattern(Stream pattern);
		Pattern AddPattern(Stream pattern, float width);
		bool GetCameraParametreData(string paramFile, ref float fov, ref float aspect);
		void Shutdown();
	}

	/// <summary>A camera opened on a device: its latest frame and the patterns seen in it.</summary>
	public interface Camera
	{
		byte Threashold { get; set; }
		bool NewFrameAvaliable { get; }
		byte[] Frame { get; }
		byte[] FramePower2 { get; }
		int Width { get; }
		int Height { get; }
		int WidthPower2 { get; }
		int HeightPower2 { get; }
		float Fov { get; }
		float Aspect { get; }
		float[] Matrix { get; }
		bool TrackingEnabled { get; set; }
		Location[] VisiblePatterns { get; }
		bool PatternVisible(Pattern pattern, ref Location location);
		CameraConfigurator GetConfigurator();
		void Shutdown();
	}

	public interface Device
	{
		string Name { get; }
		string SystemInternalName { get; }
	}

	public interface Pattern
	{
		bool AllowMultipleCopies { get; set; }
		double MinimumConfidence { get; set; }
		double Width { get; set; }
	}

	/// <summary>Where a camera saw a pattern.</summary>
	public interface Location
	{
		Pattern Pattern { get; }
		Camera Camera { get; }
		float[] Matrix { get; }
		float[] MatrixFiltered { get; }
		float[] Position { get; }
		float[] PositionFiltered { get; }
		float Confidence { get; }
	}

	/// <summary>Calibrates a camera from the frames it is shown.</summary>
	public interface CameraConfigurator
	{
		bool CongigurationComplete { get; }
		void ProcessFrame(Bitmap frame);
		void Finish(Stream calibration);
	}
}
