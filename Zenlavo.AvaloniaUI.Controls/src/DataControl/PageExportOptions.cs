/*
 * Page layout settings for paged exports, defaulting to portrait A4 with default margins and an
 * empty page range. It also offers an event through which handlers may set a column's display text
 * for a row.
 */
#nullable enable
using System;
using Zenlavo.DocumentProcessing.Printing;

namespace Zenlavo.AvaloniaUI.Controls.DataControl;
public class PageExportOptions : ExportOptions {
    public bool? ShowBands { get; set; }
    public bool FitToPageWidth { get; set; }
    public PaperKind PaperKind { get; set; } = PaperKind.A4;
    public Margins Margins { get; set; } = new Margins();
    public bool Landscape { get; set; }
    public string PageRange { get; set; } = string.Empty;
    public event EventHandler<ColumnDisplayTextEventArgs>? ColumnDisplayText;
    internal void RaiseColumnDisplayText(ColumnDisplayTextEventArgs e) {
        ColumnDisplayText?.Invoke(this, e);
    }
}
