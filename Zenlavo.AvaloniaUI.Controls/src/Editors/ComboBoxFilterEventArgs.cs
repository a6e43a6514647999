using System;

namespace Zenlavo.AvaloniaUI.Controls.Editors {
    /// <summary>
    /// Data of ComboBoxEditor.FilterItem: one item, the text searched for and whether the item is
    /// shown. A handler sets IsVisible to decide. The editor reuses one instance for every item.
    /// </summary>
    public class ComboBoxFilterEventArgs : EventArgs {
        public ComboBoxFilterEventArgs(object item, string? searchText, bool isVisible) {
            SetArgs(item, searchText, isVisible);
        }
        public object? Item { get; private set; }
        public string? SearchText { get; private set; }
        public bool IsVisible { get; set; }

        internal void SetArgs(object item, string? searchText, bool isVisible) {
            this.Item = item;
            this.SearchText = searchText;
            this.IsVisible = isVisible;
        }

        /// <summary>
        /// Drops the references to the last item and search text once filtering is over.
        /// </summary>
        internal void Clear() {
            this.Item = null;
            this.SearchText = null;
            this.IsVisible = false;
        }
    }
}
