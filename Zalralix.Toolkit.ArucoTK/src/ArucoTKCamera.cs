/*
 * Runs an endless background loop that hands a shared frame buffer and a fresh detection vector to
 * ArucoBossCamera.DoFrame. After each frame it rebuilds the list of visible locations by matching
 * each detected ID against the patternID of every pattern the owning toolkit holds. Each
 * constructor builds the ArucoBossCamera first, because the frame buffer size is read from it
 * through Height, Width and Bpp, and only then starts the thread. Readers take the frame through
 * Frame or FramePower2, and take the locations through VisiblePatterns, which copies the list
 * under the lock the loop uses. A flag set by the loop and cleared by Frame or NewFrameAvaliable
 * marks a new frame.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Zalralix.Toolkit.ArucoTK
{
    public class ArucoTKCamera : Camera
    {

        private ArucoBossCamera arucoBossCamera;

        private bool m_NewFrameAvaliable = false;
        private byte[] m_Frame;
        System.Threading.Thread RunThread;
        private Toolkit toolkit;
        /// <summary>
        /// Run rebuilds this list on every frame, and the list is also the lock object, so any
        /// other reader must lock it as VisiblePatterns does.
        /// </summary>
        public List<Location> m_VisiblePatterns = new List<Location>();
        private bool m_TrackingEnabled = true;

        /// <summary>
        /// Stays 16 zeros unless the constructor with a parameter file copies the camera matrix
        /// into it.
        /// </summary>
        private float[] m_matrix = new float[16];



        public ArucoTKCamera()
        {
            arucoBossCamera = new ArucoBossCamera();

            // Sized from the camera's reported dimensions, e.g. 640 x 480 x 3 = 921600 bytes;
            // DoFrame writes into this same array on every pass, so readers share it with the
            // loop.
            m_Frame = new byte[Height * Width * Bpp];
           

            //so the frame is always being recalced
            RunThread = new Thread(
                            new ThreadStart(
                                delegate() {   Run();  }));

            RunThread.Start();
        }



        public ArucoTKCamera(Device device, Toolkit tk)
        {
            this.toolkit = tk;
            
            arucoBossCamera = new ArucoBossCamera();
            m_Frame = new byte[Height*Width*Bpp];

            RunThread = new Thread(
            new ThreadStart(
            delegate() { Run(); }));

            RunThread.Start();
        }

        public ArucoTKCamera(Device device, Toolkit tk, string cameraParamsFile)
        {
            this.toolkit = tk;

            arucoBossCamera = new ArucoBossCamera(cameraParamsFile);
            
            //working with Zalralix 
            double[] doubleMatrix = new double[16];
            arucoBossCamera.getMatrix(doubleMatrix);
            // The camera matrix arrives as doubles and is narrowed to float for the Matrix
            // property.
            m_matrix = Array.ConvertAll<double, float>( doubleMatrix, x=> (float)x);


            m_Frame = new byte[Height*Width*Bpp];

            RunThread = new Thread(
            new ThreadStart(
            delegate() { Run(); }));

            RunThread.Start();
        }


        public float Aspect
        {
            get {
                // Float division before truncation, e.g. 640 / 480 gives 1.333 rather than 1.
                return (float)Width / Height;
            }
            
        }

        public float Fov
        {
            get {
            return 30.361446f;
            }
            
        }

        public byte[] Frame
        {
            get {
                // Reading the frame consumes the new-frame flag, so a later NewFrameAvaliable
                // returns false until Run finishes another frame.
                m_NewFrameAvaliable = false;
                return m_Frame; 
            }
            
        }

        public byte[] FramePower2
        {
            get {
                byte[] frame = this.Frame;
                byte[] outArray;

                int outWidth;
                int outHeight;
                int outArraySize=0;

                
               
                // Both sides grow to the next power of two above the size, e.g. 640 x 480 becomes
                // 1024 x 512.
                outWidth = highestPowerOf2(Width);

               
               
                outHeight = highestPowerOf2(Height);
                
            
            
            
                 outArraySize = outWidth*outHeight;  //w x h = tota elements, multipule by 3 for RGB = actual size of output arr

            outArray = new byte[outArraySize*3];

                // Each source row of Width*3 bytes is copied to the start of a wider output row;
                // the padding to the right and the rows below Height stay zero.
                for (int i = 0; i<Height; i++)
	{
                    Array.Copy(frame, Width*i*3, outArray, i*outWidth*3, Width*3);
	}

            return outArray;
            }
        }

        public CameraConfigurator GetConfigurator()
        {
            throw new NotImplementedException();
        }

        public int Height
        {
            get {
                return arucoBossCamera.getFrameHeight();
            }
            
        }

        public int HeightPower2
        {
            get {return highestPowerOf2(Height);
            }
            
        }

        public float[] Matrix
        {
            get {
               
                return m_matrix;
            }
            
        }

        public bool NewFrameAvaliable
        {
            get {
                // Returns true at most once per frame, because the read also clears the flag.
                if (m_NewFrameAvaliable)
                {
                    m_NewFrameAvaliable = false;
                    return true;
                }
                else
                    return false;
            }
            
        }

        public bool PatternVisible(Pattern pattern, ref Location outLocation)
        {
            return false;
        }

        public void Shutdown()
        {
            // The loop in Run has no exit of its own, so the thread is aborted before the native
            // camera is shut down.
            if (RunThread != null) RunThread.Abort();

            if (arucoBossCamera != null)
                arucoBossCamera.ShutdownCamera();
        }

        public byte Threashold
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }

        public bool TrackingEnabled
        {
            get { return m_TrackingEnabled; }
            set {m_TrackingEnabled = value;}
        }

        public Location[] VisiblePatterns
        {
            get {
                lock (m_VisiblePatterns)
                {
                    // Each read while tracking is off clears the shared list and returns an empty
                    // array; Run still refills it on every frame.
                    if (!TrackingEnabled)
                    {
                        m_VisiblePatterns.Clear();
                        return m_VisiblePatterns.ToArray();
                    }
                    
                    
                    // Returns a copy so callers can iterate without holding the lock.
                    return m_VisiblePatterns.ToArray();
                }
            }
            
        }

        public int Width
        {
            get {
                return arucoBossCamera.getFrameWidth();
            }
            
        }

        public int WidthPower2
        {
            get {return highestPowerOf2(Width);
            }
            
        }

        /// <summary>
        /// Returns the smallest power of two strictly greater than the absolute value, with the
        /// input's sign: 640 gives 1024, 512 gives 1024, -5 gives -8, and 0 gives 0.
        /// </summary>
        private int highestPowerOf2(int value)
        {
            int p = 1;
            int x = Math.Abs(value);
            if (value == 0) return 0;

            for (int i = 0; i < 31; ++i)
            {
                if (x >= p)
                    p <<= 1;
                else
                    break;
            }

            return ((value > 0) ? p : -p);
        }

       

        #region Camera Members


        public int Bpp
        {
            get 
            {
                return arucoBossCamera.getBpp();
            }
        }

        #endregion


        #region Camera Members


        /// <summary>
        /// does each frame processing...
        /// </summary>
        public void Run()
        {
            // Each pass allocates a new detection vector so earlier matches are not carried over,
            // and the list is cleared and refilled inside one lock, so readers never see it half
            // built.
            while (true)
            {
                ArucoBossLocation_Vector arucoBossPatterns = new ArucoBossLocation_Vector();
                arucoBossCamera.DoFrame(m_Frame, arucoBossPatterns);

                m_NewFrameAvaliable = true;

                lock (m_VisiblePatterns)
                {
                    m_VisiblePatterns.Clear();

                    for (int i = 0; i < arucoBossPatterns.Count; i++)
                    {
                        //match sub pattern to pattern
                        //match the arucoTK-> arucoID pattern
                        //a camera made without a toolkit has no patterns to match
                        for (int j = 0; toolkit != null && j < toolkit.Patterns.Length; j++)
                        {
                            // Every toolkit pattern whose patternID equals the detected ID gets
                            // its own location, so two patterns sharing an ID both appear;
                            // toolkit.Patterns returns a new array on each access.
                            if ((toolkit.Patterns[j] as ArucoTKPattern).patternID == arucoBossPatterns[i].getPattern())
                            {

                                m_VisiblePatterns.Add(new Zalralix.Toolkit.ArucoTK.ArucoTKLocation(arucoBossPatterns[i], toolkit.Patterns[j], this));


                            }


                        }//end for j
                    } //end for i
                }


            }
        }

        #endregion
    }



}
