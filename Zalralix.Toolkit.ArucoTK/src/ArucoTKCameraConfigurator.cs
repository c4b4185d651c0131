/*
 * Supplies the CameraConfigurator members for the ArucoTK toolkit; each of its three members
 * throws NotImplementedException when called.
 */
using System;
using System.Drawing;
using System.IO;

namespace Zalralix.Toolkit.ArucoTK
{
    public class ArucoTKCameraConfigurator : CameraConfigurator
    {
        #region CameraConfigurator Members

        public bool CongigurationComplete
        {
            get { throw new NotImplementedException(); }
        }

        public void Finish(Stream file)
        {
            throw new NotImplementedException();
        }

        public void ProcessFrame(Bitmap paintTarget)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
