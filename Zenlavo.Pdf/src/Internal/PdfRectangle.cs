/*
 * Stores an axis-aligned rectangle with its edges reordered so Left ≤ Right and Bottom ≤ Top. For
 * example, (10, 50, 0, 20) becomes left 0, bottom 20, right 10, top 50, width 10, height 30.
 */
namespace Zenlavo.Pdf.Internal {
	public class PdfRectangle {
		public float Left { get; }
		public float Bottom { get; }
		public float Right { get; }
		public float Top { get; }
		public float Width => Right - Left;
		public float Height => Top - Bottom;
		public PdfRectangle(float left, float bottom, float right, float top) {
			Left = System.Math.Min(left, right);
			Bottom = System.Math.Min(bottom, top);
			Right = System.Math.Max(left, right);
			Top = System.Math.Max(bottom, top);
		}
	}
}
