/*
 * Carries the settings of one marker pattern; of these, only patternID is compared with detected
 * marker IDs, in the camera loop, and the other properties are plain stored values. The
 * constructors taking a file name or stream leave every field at its default, so their patternID
 * is 0.
 */
using System;
using System.IO;

namespace Zalralix.Toolkit.ArucoTK
{
    class ArucoTKPattern: Pattern
    {
        #region Pattern Members
        private bool m_AllowMultipleCopies;
        public ArucoTKPattern() { }

        private double m_MinimumConfidence;
        public ArucoTKPattern(String patternFile) { }
        public ArucoTKPattern(Stream patternFile) { }


        /// <summary>
        /// The toolkit passes either a running count or a number parsed from the file name.
        /// </summary>
        public ArucoTKPattern(int id)
        {
            
            m_PatternNo = id;
        }

        public bool AllowMultipleCopies
        {
            get
            {
                return m_AllowMultipleCopies;
               
            }
            set
            {
                m_AllowMultipleCopies = value;
            }
        }

        public double MinimumConfidence
        {
            get
            {
                return m_MinimumConfidence;
            }
            set
            {
                m_MinimumConfidence = value;
            }
        }

        private double m_Width;
        public double Width
        {
            get
            {
                return m_Width;
            }
            set
            {
                m_Width = value;
            }
        }

        private int m_PatternNo;
        public int patternID
        {
            get
            {
                return m_PatternNo;
            }
            set
            {
                m_PatternNo = value;
            }
        }


      

        #endregion
    }
}
