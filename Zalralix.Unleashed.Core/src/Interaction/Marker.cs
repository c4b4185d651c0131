using Zalralix.Maths;
using Zalralix.Unleashed.Core.Logic;

namespace Zalralix.Unleashed.Core.Interaction
{
    /// <summary>
    /// A marker pattern as the camera last saw it.
    /// </summary>
    class Marker : IMarker
    {
        public Marker(string pattern)
        {
            Pattern = pattern;
        }

        public string Pattern { get; private set; }
        public Quaternion Quaternion { get; private set; } = Quaternion.Identity;
        public Vector3 Position { get; private set; }
        public bool Visible { get; private set; }

        /// <summary>
        /// Whether the marker has been seen at least once, so its pose is known.
        /// </summary>
        public bool Seen { get; private set; }

        /// <summary>
        /// Takes the pose of a frame: the tracker's 4x4 matrix in column-major order, or null when
        /// the pattern is not in view. The last pose is kept while it is hidden.
        /// </summary>
        public void Update(float[] matrix)
        {
            Visible = matrix != null;
            if (matrix == null)
                return;
            Matrix4 m = new Matrix4(matrix);
            Position = m.Translation;
            Quaternion = Quaternion.FromRotationMatrix_Static(m.GetMatrix3());
            Seen = true;
        }
    }
}
