/*
 * Keeps the lists of devices, cameras and patterns for the ArucoTK back end and creates cameras
 * and patterns on request. Each camera gets a reference to this toolkit, and its loop reads
 * Patterns on every frame to match detected IDs, so patterns added later are picked up by cameras
 * already running. Shutdown stops each camera in turn.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;

namespace Zalralix.Toolkit.ArucoTK
{
    public class ArucoTKToolkit : Toolkit
    {
       
        
        private List<Camera> m_Cameras;
        private List<Pattern> m_Patterns;
        private List<Device> m_Devices;

        public ArucoTKToolkit()
        {
            m_Cameras = new List<Camera>();
            m_Patterns = new List<Pattern>();
            m_Devices = new List<Device>();
        
            // Devices therefore starts with this one entry before any AddCamera call.
            m_Devices.Add(new ArucoTKDevice("ExtraCoolDevice", "tasd"));

        }

        #region Toolkit Members

        public Camera AddCamera(Device device, byte[] cameraParamFile, string vconf, bool enableTracking)
        {
            m_Devices.Add(device);
            // A null byte array picks the constructor without parameters, leaving the camera's
            // Matrix all zeros; otherwise the bytes are passed on as a temporary file path.
            Camera newCam = cameraParamFile == null ? new ArucoTKCamera(device, this) : new ArucoTKCamera(device, this, ParamFile(cameraParamFile));
            m_Cameras.Add(newCam);
            return newCam;

        }

        public Camera AddCamera(Device device, byte[] cameraParamFile)
        {
            m_Devices.Add(device);
            Camera newCam = cameraParamFile == null ? new ArucoTKCamera(device, this) : new ArucoTKCamera(device, this, ParamFile(cameraParamFile));
            m_Cameras.Add(newCam);
            return newCam;
        }

        /// <summary>
        /// ArucoBossCamera reads its parameters from a file, so the given ones are written to a temporary file
        /// </summary>
        private static string ParamFile(byte[] cameraParamFile)
        {
            // GetTempFileName creates an empty file and returns its path, which the bytes then
            // overwrite.
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, cameraParamFile);
            return path;
        }

       

        /// <summary>
        /// because we are ignoring filenames, get the dimension pack and go in order
        /// </summary>
        public Pattern AddPattern(string patternFile, float size)
        {
            // IDs follow the number of patterns already held, so the first gets 1 and the second
            // 2; the file name and size are not used.
            Pattern p = new ArucoTKPattern(m_Patterns.Count+1);
            m_Patterns.Add(p);
            return p;
        }

        public Pattern AddPattern(string patternFile)
        {
            //remove xpat
            patternFile = patternFile.Replace(".xpat", "");
            //remove Patterns/
            patternFile = patternFile.Replace("Patterns/", "");

            // For example Patterns/7.xpat becomes 7 and Patterns/info.xpat becomes info, which
            // maps to 100; any other non-numeric remainder makes Convert.ToInt32 throw a
            // FormatException.
            int no;
            //set special case if it = info.dat
            if (patternFile=="info")
                no = 100;
            else
                no = Convert.ToInt32(patternFile);

            //convert remaining filename -> patternID
            Pattern p = new ArucoTKPattern(no);//1 indix, while m_Patterns is 0 index
            // Numbers taken from names are not checked against those handed out by count: after
            // this adds pattern 2 to an empty list, a stream-based AddPattern also gives 2.
            m_Patterns.Add(p);
            return p;
        }

        public Pattern AddPattern(Stream pattern, float size)
        {
            Pattern p = new ArucoTKPattern(m_Patterns.Count+1);
            m_Patterns.Add(p);
            return p;
        }

        public Pattern AddPattern(Stream pattern)
        {
            Pattern p = new ArucoTKPattern(m_Patterns.Count+1);
            m_Patterns.Add(p);
            return p;
        }

        public Camera[] Cameras
        {
            get 
            {
                return m_Cameras.ToArray();
            }
        }

        public bool Complete
        {
            get { return true; }
        }

        public Device[] Devices
        {
            get { return m_Devices.ToArray(); }
        }

        /// <summary>
        /// Returns false without changing fov or aspect.
        /// </summary>
        public bool GetCameraParametreData(string paramFile, ref float fov, ref float aspect)
        {
            return false;
             
        }


        public Pattern[] Patterns
        {
            get { return m_Patterns.ToArray(); }
        }

        public bool RGBA
        {
            get { return false; }
        }

        public void Shutdown()
        {
            // Iterates the copy returned by Cameras, and each camera aborts its loop and shuts
            // down its native camera.
            foreach (Camera c in Cameras)
            {
                c.Shutdown();
            }
        }

        public System.Threading.ThreadPriority ThreadPriority
        {
            set
            {
                // Applies to whichever thread calls the setter, not to the camera loops, which run
                // on their own threads.
                Thread.CurrentThread.Priority = value;
            }
            get
            {
                return Thread.CurrentThread.Priority;
               
            }
        }

        #endregion
    }
}
