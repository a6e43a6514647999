/*
 * Slant of a face; Regular aliases Normal, which is also the default value 0.
 */
namespace Zenlavo.Drawing.Internal;

public enum GraphicsFontStyle {
	Normal = 0,
	Oblique = 1,
	Italic = 2,
	Regular = Normal,
}
