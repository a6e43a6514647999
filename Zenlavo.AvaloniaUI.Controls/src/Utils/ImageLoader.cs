/*
 * Loads SVG and raster images from Avalonia assets or from streams. The assembly and string
 * overloads build a Uri and pass it to the Uri overload. That overload checks the asset, opens its
 * stream and hands it to the stream overload, which does the actual decoding.
 */
using System;
using System.IO;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using Avalonia.Svg.Skia;
using System.Reflection;

namespace Zenlavo.AvaloniaUI.Controls.Utils {
	public static class ImageLoader {
		public static SvgImage LoadSvgImage(Assembly assembly, string imagePath) {
			string assemblyName = assembly.GetName().Name;
			return LoadSvgImage(new Uri($"avares://{assemblyName}/{imagePath}"));
		}
		public static SvgImage LoadSvgImage(string uriString) {
			return LoadSvgImage(new Uri(uriString));
		}
		public static SvgImage LoadSvgImage(Uri imageUri) {
			// A null Uri or a missing asset yields null instead of an exception.
			if (imageUri == null || !AssetLoader.Exists(imageUri))
				return null;
			Stream assetStream = AssetLoader.Open(imageUri);
			return LoadSvgImage(assetStream);
		}
		public static SvgImage LoadSvgImage(Stream stream) {
			SvgSource source = SvgSource.LoadFromStream(stream);
			return new SvgImage() { Source = source };
		}
		public static IImage LoadImage(Assembly assembly, string imagePath) {
			string assemblyName = assembly.GetName().Name;
			return LoadImage(new Uri($"avares://{assemblyName}/{imagePath}"));
		}
		public static IImage LoadImage(string uriString) {
			return LoadImage(new Uri(uriString));
		}
		public static IImage LoadImage(Uri imageUri) {
			if (imageUri == null || !AssetLoader.Exists(imageUri))
				return null;
			using Stream assetStream = AssetLoader.Open(imageUri);
			return LoadImage(assetStream);
		}
		public static IImage LoadImage(Stream stream) {
			return new Bitmap(stream);
		}
	}
}
