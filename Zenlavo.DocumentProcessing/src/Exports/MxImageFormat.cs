/*
 * Lists the image formats for export; Jpg is an alias with the same value as Jpeg.
 */
namespace Zenlavo.DocumentProcessing.Exports;
public enum MxImageFormat {
	Jpeg,
	Png,
	Svg,
	Webp,
	Jpg = Jpeg
}
