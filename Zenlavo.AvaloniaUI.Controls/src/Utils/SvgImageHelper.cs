/*
 * Builds SvgImage objects from a path or a URI. A null URI yields an image with no source, while
 * the path overload always loads.
 */
using Avalonia.Svg.Skia;

namespace Zenlavo.AvaloniaUI.Controls.Utils;

public static class SvgImageHelper {
	public static SvgImage CreateSvgImage(string path) {
		var source = SvgSource.Load(path);
		return new SvgImage() { Source = source };
	}

	public static SvgImage CreateSvgImage(Uri uri) {
		var source = uri != null ? SvgSource.Load(uri.AbsoluteUri) : null;
		return new SvgImage() { Source = source };
	}
}
