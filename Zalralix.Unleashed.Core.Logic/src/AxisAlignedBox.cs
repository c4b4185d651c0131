using Zalralix.Maths;

namespace Zalralix.Scene
{
    /// <summary>
    /// A box aligned with the axes, given by its two extreme corners.
    /// </summary>
    public class AxisAlignedBox
    {
        public AxisAlignedBox(Vector3 minimum, Vector3 maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }

        public Vector3 Minimum { get; private set; }
        public Vector3 Maximum { get; private set; }
        public Vector3 Center { get { return (Minimum + Maximum) * 0.5f; } }
        public Vector3 Size { get { return Maximum - Minimum; } }
    }
}
