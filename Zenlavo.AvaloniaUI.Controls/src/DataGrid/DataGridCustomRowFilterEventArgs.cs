/*
 * Lets a handler decide whether a source item is shown by setting Visible; the constructor and the
 * internal SetArgs share one path, so a refilled instance gets both fields replaced.
 */
using System;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid {
    public class DataGridCustomRowFilterEventArgs : EventArgs {
        public DataGridCustomRowFilterEventArgs(int sourceItemIndex, bool visible) {
            SetArgs(sourceItemIndex, visible);
        }
        public int SourceItemIndex { get; protected set; }
        public bool Visible { get; set; }
        internal void SetArgs(int sourceItemIndex, bool visible) {
            this.SourceItemIndex = sourceItemIndex;
            this.Visible = visible;
        }
    }
}
