/*
 * Identifies a font face by family name, style, weight and stretch, and serves as a value-equal
 * key where case in the family name does not matter.
 */
using System;

namespace Zenlavo.Drawing.Internal {
	public class FontDescriptor : IEquatable<FontDescriptor>
	{
		public string FamilyName { get; }
		public GraphicsFontStyle Style { get; }
		public FontWeight Weight { get; }
		public FontStretch Stretch { get; }

		/// <summary>
		/// Style, weight and stretch default to Normal through the four-argument constructor.
		/// </summary>
		public FontDescriptor(string familyName) : this(familyName, GraphicsFontStyle.Normal, FontWeight.Normal, FontStretch.Normal) {
			FamilyName = familyName;
		}
		public FontDescriptor(string familyName, GraphicsFontStyle style, FontWeight weight, FontStretch stretch) {
			FamilyName = familyName;
			Style = style;
			Weight = weight;
			Stretch = stretch;
		}

		public override bool Equals(object? obj) {
			return Equals(obj as FontDescriptor);
		}

		public bool Equals(FontDescriptor? other) {
			// Family names compare with the invariant culture and ignore case, so "Example" and
			// "EXAMPLE" match, while the other three fields must be exactly equal.
			return other != null &&
				StringComparer.InvariantCultureIgnoreCase.Equals(FamilyName, other.FamilyName) &&
				Style == other.Style &&
				Weight == other.Weight &&
				Stretch == other.Stretch;
		}

		public override int GetHashCode() {
			// The name is hashed with the same case-insensitive comparer, so descriptors that are
			// equal under Equals also get equal hash codes, which dictionary keys need.
			return HashCode.Combine(StringComparer.InvariantCultureIgnoreCase.GetHashCode(FamilyName), Style, Weight, Stretch);
		}
	}
}
