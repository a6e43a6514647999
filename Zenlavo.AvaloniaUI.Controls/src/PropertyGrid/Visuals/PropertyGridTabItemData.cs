/*
 * View-model for one tab in a tab row. It exposes the tab item's header and a visibility flag that
 * the owning tab row view-model sets. Header is not stored here. It is read from the item each
 * time, and a header change on the item is passed on as a Header change notice.
 */
using Avalonia;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Zenlavo.Common.Contracts.Internal.Mvvm;
using ObservablePropertyAttribute = CommunityToolkit.Mvvm.ComponentModel.ObservablePropertyAttribute;

namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid.Visuals
{
    public partial class PropertyGridTabItemData : ViewModelBase
    {
        [ObservableProperty]
        private bool isVisible;

        public PropertyGridTabRowItem Item { get; }

        public object Header => Item.Header;

        public PropertyGridTabItemData(PropertyGridTabRowItem item)
        {
            Item = item;
            item.PropertyChanged += Item_PropertyChanged;
        }

        private void Item_PropertyChanged(object sender, AvaloniaPropertyChangedEventArgs e)
        {
            // Header has no backing field, so the change notice is raised by hand.
            if (e.Property == PropertyGridTabRowItem.HeaderProperty)
                OnPropertyChanged(nameof(Header));
        }

        public override string ToString()
        {
            // A null header gives an empty string.
            return Header?.ToString() ?? string.Empty;
        }
    }
}
