/*
 * A disposable family that lists its faces as descriptor and file-path pairs and creates a sized
 * font from weight, stretch and style.
 */
using System;
using System.Collections.Generic;

namespace Zenlavo.Drawing.Internal {
	public interface IFontFamily : IDisposable
	{
		string FamilyName { get; }
		IEnumerable<(FontDescriptor descriptor, string fontPath)> AvailableFonts { get; }
		IFontInfo CreateFont(float fontSize, FontWeight weight, FontStretch stretch, GraphicsFontStyle style);
	}
}
