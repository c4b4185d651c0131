namespace Zalralix.Maths
{
    /// <summary>
    /// A 4x4 transform, indexed [row, column], with the translation in the last column.
    /// </summary>
    public struct Matrix4
    {
        private float[] m;

        /// <summary>
        /// Builds a transform from 16 values in column-major order, the layout of a tracker's pose matrix.
        /// </summary>
        public Matrix4(float[] columnMajor)
        {
            m = new float[16];
            for (int row = 0; row < 4; row++)
                for (int col = 0; col < 4; col++)
                    m[row * 4 + col] = columnMajor[col * 4 + row];
        }

        public float this[int row, int col]
        {
            get { return m == null ? (row == col ? 1f : 0f) : m[row * 4 + col]; }
        }

        public Vector3 Translation
        {
            get { return new Vector3(this[0, 3], this[1, 3], this[2, 3]); }
        }

        public Matrix3 GetMatrix3()
        {
            Matrix3 r = new Matrix3();
            for (int row = 0; row < 3; row++)
                for (int col = 0; col < 3; col++)
                    r[row, col] = this[row, col];
            return r;
        }
    }
}
