/*
 * Stores one tracking result for a pattern seen by a camera: a raw matrix, a filtered matrix and a
 * confidence value, all read-only from outside.
 */
using Zalralix.Toolkit;

namespace Zalralix.Toolkit.MXRToolKit
{
	public class Location : Zalralix.Toolkit.Location
	{
		protected internal Pattern pattern;
		protected internal Camera camera;
		protected internal float[] mat;
		protected internal float[] filteredMat;
		protected internal float certainty;
		public virtual Zalralix.Toolkit.Pattern Pattern
		{
			get
			{
				return this.pattern;
			}
		}
		public virtual Zalralix.Toolkit.Camera Camera
		{
			get
			{
				return this.camera;
			}
		}
		public virtual float[] Matrix
		{
			get
			{
				// Returns a copy so callers cannot change the stored matrix; MatrixFiltered works
				// the same way.
				return (float[]) this.mat.Clone();
			}
		}
		public virtual float[] MatrixFiltered
		{
			get
			{
				return (float[]) this.filteredMat.Clone();
			}
		}
		public virtual float[] Position
		{
			get
			{
				// Copies elements 12, 13 and 14 of the raw matrix into a new array, so mat must
				// hold at least 15 entries.
				float[] result = new float[3];
				result[0] = this.mat[12];
				result[1] = this.mat[13];
				result[2] = this.mat[14];
				return result;
			}
		}
		public virtual float[] PositionFiltered
		{
			get
			{
				float[] result = new float[3];
				result[0] = this.filteredMat[12];
				result[1] = this.filteredMat[13];
				result[2] = this.filteredMat[14];
				return result;
			}
		}
		public virtual float Confidence
		{
			get
			{
				return this.certainty;
			}
		}
	}
};
