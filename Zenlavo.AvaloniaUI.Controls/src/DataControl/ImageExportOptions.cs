/*
 * Adds image output settings to page export; the format defaults to PNG, with a black page border
 * of width 1.
 */
using Avalonia.Media;
using Zenlavo.DocumentProcessing.Exports;

namespace Zenlavo.AvaloniaUI.Controls.DataControl;
public class ImageExportOptions : PageExportOptions {
    public MxImageFormat Format { get; set; } = MxImageFormat.Png;
    public Color PageBorderColor { get; set; } = Colors.Black;
    public int PageBorderWidth { get; set; } = 1;
}
