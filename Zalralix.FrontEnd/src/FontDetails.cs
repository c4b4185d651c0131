using System.Drawing;

namespace Zalralix.FrontEnd
{
    /// <summary>
    /// A font as designed at 800 px width; OnResize rebuilds currentFont at the new scale.
    /// </summary>
    class FontDetails
    {
        public FontFamily family;
        public FontStyle style;
        public float size;
        public Font currentFont;
    }
}
