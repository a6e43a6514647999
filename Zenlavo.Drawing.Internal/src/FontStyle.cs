/*
 * Bit flags for bold, italic, underline and strikeout; ParseDescriptor reads only Bold and Italic.
 */
using System;
namespace Zenlavo.Drawing.Internal {
	[Flags]
	public enum FontStyle {
		Regular = 0x00,
		Bold = 0x01,
		Italic = 0x02,
		Underline = 0x04,
		Strikeout = 0x08
	}
}
