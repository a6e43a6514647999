/*
 * Bit flags for line decorations; Default equals None, with no decoration.
 */
using System;

namespace Zenlavo.Drawing.Internal {
	[Flags]
	public enum TextDecorations {
		None = 0x00,
		/// <summary>
		/// Each decoration has its own bit, so Underline | Overline is 0x05.
		/// </summary>
		Underline = 0x01,
		Strikeout = 0x02,
		Overline = 0x04,
		Default = None,
	}
}
