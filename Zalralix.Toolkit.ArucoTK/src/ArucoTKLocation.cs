/*
 * Wraps one detected marker as a Location: a 16-element pose matrix, the pattern it matched and,
 * when built by the camera loop, the camera that saw it. Position reads elements 12, 13 and 14 of
 * that matrix into a new array on each call.
 */
using System;

namespace Zalralix.Toolkit.ArucoTK
{
    class ArucoTKLocation : Location
    {
        private Pattern m_Pattern;
        private Camera m_Camera;
        int id;
        private float[] m_Matrix = new float[16];
        private int[] testInt_Matrix = new int[16];


        /// <summary>
        /// Stores the caller's array itself, so later changes to it show through Matrix.
        /// </summary>
        public ArucoTKLocation(Pattern pat, float[] matrix)
        {
            m_Pattern = pat;
            m_Matrix = matrix;
        }




        /// <summary>
        /// Builds its own ArucoTKPattern from the detected ID instead of sharing a toolkit pattern,
        /// and leaves Camera null.
        /// </summary>
        public ArucoTKLocation(ArucoBossLocation bossLocation)
        {

            bossLocation.getMatrix(m_Matrix);

            id = bossLocation.getPattern();

            m_Pattern = new ArucoTKPattern(id);
        }



        public ArucoTKLocation(ArucoBossLocation bossLocation, Pattern pat, Camera cam)
        {

            bossLocation.getMatrix(m_Matrix);

            id = bossLocation.getPattern();

            m_Pattern = pat;
            m_Camera = cam;
        }





        public Pattern         Pattern         { get {return m_Pattern;}}
        public Camera          Camera          { get { return m_Camera; } }
        public float[]         Matrix          { get { return m_Matrix; } }
        /// <summary>
        /// Returns the same array as Matrix.
        /// </summary>
        public float[]         MatrixFiltered { get { return m_Matrix; } }

        public float[]         Position        { get { return new float[] { Matrix[12], Matrix[13], Matrix[14]}; } }      
        public float[]         PositionFiltered {   get {   throw new NotImplementedException();    }    }
        public float           Confidence      {   get {   throw new NotImplementedException();    }    }  

    }
}
