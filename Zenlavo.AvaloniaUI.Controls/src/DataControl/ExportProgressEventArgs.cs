/*
 * Reports export progress as a percentage that only this assembly can set.
 */
using System;

namespace Zenlavo.AvaloniaUI.Controls.DataControl;
public class ExportProgressEventArgs : EventArgs {
    public int ProgressPercentage { get; internal set; }
}
