/*
 * Holds shared export settings and an export-progress event; internal members let export code test
 * for subscribers and raise it.
 */
#nullable enable
using System;

namespace Zenlavo.AvaloniaUI.Controls.DataControl;
public class ExportOptions {
    public event EventHandler<ExportProgressEventArgs>? ExportProgress;
    internal bool HasExportProgressSubscriber => ExportProgress != null;
    internal void RaiseExportProgress(ExportProgressEventArgs e) {
        ExportProgress?.Invoke(this, e);
    }
    public bool? ShowColumnHeaders { get; set; }
}
