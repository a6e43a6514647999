/*
 * Bold and slant simulation flags; Oblique shares Italic's bit, so the two cannot be told apart.
 */
using System;

namespace Zenlavo.Drawing.Internal {
	[Flags]
	public enum FontSimulations
	{
		None = 0x0000,
		Bold = 0x0001,
		Italic = 0x0002,
		Oblique = Italic
	}
}
