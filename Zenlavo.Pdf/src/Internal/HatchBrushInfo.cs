/*
 * Immutable value describing a hatch fill by style, tile size and line width, so equal settings
 * give equal keys and equal hashes.
 */
namespace Zenlavo.Pdf.Internal {
	public struct HatchBrushInfo : IEquatable<HatchBrushInfo> {
		public static bool operator ==(HatchBrushInfo left, HatchBrushInfo right) => left.Equals(right);
		public static bool operator !=(HatchBrushInfo left, HatchBrushInfo right) => !(left == right);
		public HatchingStyle Style { get; }
		public float TileSize { get; }
		public float LineWidth { get; }

		public HatchBrushInfo(HatchingStyle style, float tileSize, float lineWidth) {
			Style = style;
			TileSize = tileSize;
			LineWidth = lineWidth;
		}

		public override bool Equals(object obj) => obj is HatchBrushInfo && Equals((HatchBrushInfo)obj);
		/// <summary>
		/// Floats compare exactly, so tile sizes 4f and 4.0001f count as different brushes.
		/// </summary>
		public bool Equals(HatchBrushInfo other) => Style == other.Style && TileSize == other.TileSize && LineWidth == other.LineWidth;
		public override int GetHashCode() => HashCode.Combine(Style, TileSize, LineWidth);
	}
}
