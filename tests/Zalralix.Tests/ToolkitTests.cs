/*
 * Registers an in-memory all-white PNG as a pattern and opens the single device as a camera. It
 * then checks that two polled frames have the expected size and differ, and polls until the camera
 * reports seeing the pattern. Shutdown runs in finally whatever fails.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using Xunit;
using Zalralix.Toolkit;
using Zalralix.Toolkit.MXRToolKit;

namespace Zalralix.Tests
{
    public class ToolkitTests
    {
        /// <summary>
        /// Polls up to 200 times, sleeping 10 ms after each miss, so roughly two seconds. It
        /// returns the first non-null result, or null on timeout.
        /// </summary>
        static T WaitFor<T>(Func<T> value) where T : class
        {
            for (int i = 0; i < 200; i++, Thread.Sleep(10))
                if (value() is T found)
                    return found;
            return null;
        }

        [Fact]
        public void CameraGivesChangingFramesAndFindsAPattern()
        {
            MXR mxr = new MXR();
            try
            {
                Zalralix.Toolkit.Pattern pattern;
                using (Bitmap white = new Bitmap(8, 8))
                using (MemoryStream png = new MemoryStream())
                {
                    Graphics.FromImage(white).Clear(Color.White);
                    white.Save(png, System.Drawing.Imaging.ImageFormat.Png);
                    // Rewinds the stream so AddPattern reads the PNG from its start.
                    png.Position = 0;
                    pattern = mxr.AddPattern(png, 80f);
                }
                Zalralix.Toolkit.Camera camera = mxr.AddCamera(Assert.Single(mxr.Devices), null);
                byte[] first = WaitFor(() => camera.NewFrameAvaliable ? camera.Frame : null);
                Thread.Sleep(100);
                byte[] second = WaitFor(() => camera.NewFrameAvaliable ? camera.Frame : null);
                // Expects three bytes per pixel, so a 4 by 2 frame would be 24 bytes.
                Assert.Equal(camera.Width * camera.Height * 3, first.Length);
                Assert.NotEqual(first, second);

                Zalralix.Toolkit.Location seen = WaitFor(() => { Zalralix.Toolkit.Location l = null; return camera.PatternVisible(pattern, ref l) ? l : null; });
                Assert.Same(pattern, seen.Pattern);
                Assert.True(seen.Confidence > 0.9f && seen.Position[2] > 0f);
            }
            finally
            {
                mxr.Shutdown();
            }
        }
    }
}
