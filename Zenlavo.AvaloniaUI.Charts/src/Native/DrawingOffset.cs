/*
 * Immutable pair of offsets, one in scale units and one in pixels; the parameterless constructor
 * sets both to zero.
 */
namespace Zenlavo.AvaloniaUI.Charts.Native {
	public struct DrawingOffset {
		readonly double scaleOffset;
		readonly double pixelOffset;

		public double ScaleOffset { get { return scaleOffset; } }
		public double PixelOffset { get { return pixelOffset; } }

		public DrawingOffset() : this(0, 0) {
		}

		public DrawingOffset(double scaleOffset, double pixelOffset) {
			this.scaleOffset = scaleOffset;
			this.pixelOffset = pixelOffset;
		}
	}
}
