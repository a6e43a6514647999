/*
 * Affine 2D transform held as a 3x2 matrix in row-vector form: point (x, y) maps to (x·M11 + y·M21
 * + M31, x·M12 + y·M22 + M32). The factory methods build scale, rotate and translate matrices, and
 * the Pre* methods fold them into an existing matrix in place through MultipleMatrix. Invert and
 * TryInvert give the reverse transform, and the TransformPoint overloads apply it to integer or
 * float points. Instances are mutable, and equality and hashing use the current six elements.
 */
using System.Drawing;

namespace Zenlavo.Pdf.Internal {
	public class Matrix : IEquatable<Matrix> {
		public static bool operator ==(Matrix left, Matrix right) => left is null ? right is null : left.Equals(right);

		public static bool operator !=(Matrix left, Matrix right) => !(left == right);

		/// <summary>
		/// Computes left × right into result. All six values go into locals before SetElements, so
		/// result may be the same object as left or right, as it is when PreMultiple and
		/// PostMultiple pass this. The translation row adds right's offsets because the implied
		/// third column is (0, 0, 1).
		/// </summary>
		static void MultipleMatrix(Matrix left, Matrix right, Matrix result) {
            var x1 = left.M11 * right.M11 + left.M12 * right.M21;
            var x2 = left.M11 * right.M12 + left.M12 * right.M22;
            var x3 = left.M21 * right.M11 + left.M22 * right.M21;
            var x4 = left.M21 * right.M12 + left.M22 * right.M22;
            var x5 = (left.M31 * right.M11 + left.M32 * right.M21) + right.M31;
            var x6 = (left.M31 * right.M12 + left.M32 * right.M22) + right.M32;
            result.SetElements(x1, x2, x3, x4, x5, x6);
        }

		static double DegreeToRadian(double angle) => angle * Math.PI / 180.0;

		public static Matrix Invert(Matrix matrix) {
			var inversedMatrix = TryInvert(matrix);
            return inversedMatrix is null
                ? throw new InvalidOperationException("Matrix is not invertible.")
                : inversedMatrix;
        }

		/// <summary>
		/// Returns null instead of throwing when the determinant's magnitude is below
		/// float.Epsilon. Example: scale (2, 4) with offset (10, 20) has determinant 8 and inverts
		/// to (0.5, 0, 0, 0.25, -5, -5), which sends (10, 20) back to (0, 0).
		/// </summary>
		public static Matrix TryInvert(Matrix matrix) {
			float determinant = matrix.Determinant;
			if (Math.Abs(determinant) < float.Epsilon)
				return null;
			return new Matrix(
				matrix.M22 / determinant,
				-matrix.M12 / determinant,
				-matrix.M21 / determinant,
				matrix.M11 / determinant,
				(matrix.M21 * matrix.M32 - matrix.M22 * matrix.M31) / determinant,
				(matrix.M12 * matrix.M31 - matrix.M11 * matrix.M32) / determinant);
		}

		public static Matrix CreateScale(float scaleX, float scaleY) => new Matrix(scaleX, 0, 0, scaleY, 0, 0);
		/// <summary>
		/// Example: 90 degrees gives cos near 0 and sin 1, so point (1, 0) maps to about (0, 1).
		/// </summary>
		public static Matrix CreateRotate(float angleInDegrees) {
			var angleInRadian = DegreeToRadian(angleInDegrees);
			var sin = (float)Math.Sin(angleInRadian);
			var cos = (float)Math.Cos(angleInRadian);
			return new Matrix(cos, sin, -sin, cos, 0, 0);
		}
		public static Matrix CreateTranslate(float offsetX, float offsetY) => new Matrix(1, 0, 0, 1, offsetX, offsetY);
		public float M11 { get; private set; }
		public float M12 { get; private set; }
		public float M21 { get; private set; }
		public float M22 { get; private set; }
		public float M31 { get; private set; }
		public float M32 { get; private set; }
		public float Determinant => M11 * M22 - M12 * M21;
		public bool IsIdentity => M11 == 1 && M12 == 0 && M21 == 0 && M22 == 1 && M31 == 0 && M32 == 0;

		public Matrix() : this(1, 0, 0, 1, 0, 0) { }
		public Matrix(float m11, float m12, float m21, float m22, float m31, float m32) => SetElements(m11, m12, m21, m22, m31, m32);

		void SetElements(float m11, float m12, float m21, float m22, float m31, float m32) {
			this.M11 = m11;
			this.M12 = m12;
			this.M21 = m21;
			this.M22 = m22;
			this.M31 = m31;
			this.M32 = m32;
		}

		/// <summary>
		/// PreMultiple sets this to matrix × this, so the given matrix acts on points before the
		/// existing transform; PostMultiple applies it after. Example: on scale(2, 2),
		/// PreTranslate(5, 0) gives M31 = 10, so (0, 0) lands at (10, 0).
		/// </summary>
		public void PreMultiple(Matrix matrix) => MultipleMatrix(matrix, this, this);
		public void PostMultiple(Matrix matrix) => MultipleMatrix(this, matrix, this);
		public void PreScale(float scaleX, float scaleY) => PreMultiple(CreateScale(scaleX, scaleY));
		public void PreRotate(float angleInDegrees) => PreMultiple(CreateRotate(angleInDegrees));
		public void PreTranslate(float offsetX, float offsetY) => PreMultiple(CreateTranslate(offsetX, offsetY));
		public Point TransformPoint(Point point) {
			var x = (point.X * M11) + (point.Y * M21) + M31;
			var y = (point.X * M12) + (point.Y * M22) + M32;
			// Math.Round's default midpoint rule rounds to even, so 2.5 becomes 2 and 3.5 becomes
			// 4.
			return new Point((int)Math.Round(x), (int)Math.Round(y));
		}
		public PointF TransformPoint(PointF point) {
			var x = (point.X * M11) + (point.Y * M21) + M31;
			var y = (point.X * M12) + (point.Y * M22) + M32;
			return new PointF(x, y);
		}
		public IEnumerable<Point> TransformPoints(IEnumerable<Point> points) => points.Select(TransformPoint);
		public IEnumerable<PointF> TransformPoints(IEnumerable<PointF> points) => points.Select(TransformPoint);
		public Matrix Clone() => new Matrix(M11, M12, M21, M22, M31, M32);
		public override bool Equals(object obj) => Equals(obj as Matrix);

		public bool Equals(Matrix other) => other != null &&
			   this.M11 == other.M11 &&
			   this.M12 == other.M12 &&
			   this.M21 == other.M21 &&
			   this.M22 == other.M22 &&
			   this.M31 == other.M31 &&
			   this.M32 == other.M32;

		public override int GetHashCode() => HashCode.Combine(M11, M12, M21, M22, M31, M32);
	}
}
