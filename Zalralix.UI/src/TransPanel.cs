using System.Windows.Forms;

namespace Zalralix.UI
{
    // don't know why but using this panel for the TitleBar completely fixed the flicker problem.
    // used to be because of WS_EX_TRANSPARENT but instead of using that windows style, use this!
    public class TransPanel : Panel
    {
        public TransPanel() 
        {
            SetStyle (ControlStyles.UserPaint, true);
            SetStyle (ControlStyles.AllPaintingInWmPaint, true);
            DoubleBuffered = true;
        }
    }
}
