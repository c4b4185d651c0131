/*
 * Stores nine floats row-major in an array allocated on first write. An unwritten struct reads as
 * identity, and copies made after the first write share the same array.
 */
namespace Zalralix.Maths
{
    /// <summary>
    /// A 3x3 rotation matrix, indexed [row, column].
    /// </summary>
    public struct Matrix3
    {
        private float[] m;

        public float this[int row, int col]
        {
            get { return m == null ? (row == col ? 1f : 0f) : m[row * 3 + col]; }
            set
            {
                if (m == null)
                    m = new float[] { 1, 0, 0, 0, 1, 0, 0, 0, 1 };
                m[row * 3 + col] = value;
            }
        }
    }
}
