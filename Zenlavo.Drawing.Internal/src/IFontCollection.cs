/*
 * A disposable set of font families keyed by name, plus a default family.
 */
using System;
using System.Collections.Generic;

namespace Zenlavo.Drawing.Internal {
	public interface IFontCollection : IDisposable
	{
		IReadOnlyDictionary<string, IFontFamily> Families { get; }
		IFontFamily DefaultFontFamily { get; }
	}
}
