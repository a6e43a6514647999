/*
 * Carries one item and the current search text to a filter handler, which can change IsVisible to
 * decide the result; SetArgs and Clear let one instance be refilled and reused.
 */
using System;

namespace TallaRen.Vesta.Configurator.Controls.EventArgs;

public sealed class GridComboBoxFilterEventArgs : System.EventArgs {
    internal GridComboBoxFilterEventArgs(object item, string? searchText, bool isVisible) {
        SetArgs(item, searchText, isVisible);
    }
    public object Item { get; private set; }
    public string? SearchText { get; private set; }
    public bool IsVisible { get; set; }

    internal void SetArgs(object item, string? searchText, bool isVisible) {
        Item = item;
        SearchText = searchText;
        IsVisible = isVisible;
    }

    internal void Clear() {
        SetArgs(null!, null, false);
    }
}
