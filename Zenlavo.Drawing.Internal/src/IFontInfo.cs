/*
 * A disposable sized font exposing its descriptor, metrics, simulation flags, GDI name and file
 * bytes, with a settable size.
 */
using System;

namespace Zenlavo.Drawing.Internal {
	public interface IFontInfo : IDisposable
	{
		FontDescriptor Descriptor { get; }
		FontMetrics Metrics { get; }
		FontSimulations Simulations { get; }
		float FontSize { get; set; }
		string GDIFontName { get; }
		FontFileData GetFontFileData();
	}
}
