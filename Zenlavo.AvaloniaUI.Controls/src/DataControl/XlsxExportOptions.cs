/*
 * Spreadsheet export settings. Fixed column headers, grouping and whole-column formatting default
 * to on, while DocumentCulture stays null until it is set.
 */
using System.Globalization;

namespace Zenlavo.AvaloniaUI.Controls.DataControl;
public class XlsxExportOptions: ExportOptions {
    public bool? ShowBands { get; set; }
    public TextExportMode TextExportMode { get; set; }
    public bool AllowFixedColumnHeaderPanel { get; set; } = true;
    public bool AllowGrouping { get; set; } = true;
    public bool ApplyFormattingToEntireColumn { get; set; } = true;
    public bool? ShowHorizontalLines { get; set; }
    public bool? ShowVerticalLines { get; set; }
    public CultureInfo DocumentCulture { get; set; }
}
