/*
 * Width classes 1 to 9 with Undefined as 0; Medium is an alias of Normal (5).
 */
namespace Zenlavo.Drawing.Internal;

public enum FontStretch {
	Undefined = 0,
	UltraCondensed = 1,
	ExtraCondensed = 2,
	Condensed = 3,
	SemiCondensed = 4,
	Normal = 5,
	Medium = 5,
	SemiExpanded = 6,
	Expanded = 7,
	ExtraExpanded = 8,
	UltraExpanded = 9
}
