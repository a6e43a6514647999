/*
 * Wraps one tab row item as a view model that exposes its header and a visibility flag. It
 * re-raises header changes from the item as a Header notification so that bindings refresh.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.PropertyGrid.Model;
using Avalonia;
#nullable enable annotations

namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid.Visuals;

public partial class PropertyGridTabItemData : ViewModelBase {
    [ObservableProperty]
    bool isVisible;
    public PropertyGridTabRowItem Item { get; }
    public object? Header => Item.Header;

    public PropertyGridTabItemData(PropertyGridTabRowItem item) {
        Item = item;
        item.PropertyChanged += Item_PropertyChanged;
    }
    /// <summary>
    /// Only header changes are forwarded, and other item properties are ignored.
    /// </summary>
    void Item_PropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs e) {
        if(e.Property == PropertyGridTabRowItem.HeaderProperty)
            OnPropertyChanged(nameof(Header));
    }

    /// <summary>
    /// Returns an empty string when there is no header.
    /// </summary>
    public override string ToString()
        => Header?.ToString() ?? string.Empty;
}
