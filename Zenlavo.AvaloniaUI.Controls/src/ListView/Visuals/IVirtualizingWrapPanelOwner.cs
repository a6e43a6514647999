/*
 * Contract a VirtualizingWrapPanel uses to query and drive its owner. Items, including group
 * items, are addressed by a flat int index, and the group queries (GetIsGroupItem,
 * GetGroupChildrenCount, GetIsGroupExpanded, GetParentIndex) all work on that index. Layout limits
 * come from the auto-size flags, maximum column and row counts, padding and group indent.
 * Containers are handled in separate steps: NeedsContainer outputs a recycle key,
 * CreateItemContainer takes one, and preparing, the prepared notice and clearing are distinct
 * calls. Logical children are added and removed through the owner.
 */
using Avalonia;
using Avalonia.Controls;

namespace Zenlavo.AvaloniaUI.Controls.ListView.Visuals {
    public interface IVirtualizingWrapPanelOwner {
        int FocusedIndex { get; set; }
        object FocusedItem { get; set; }

        int ItemsCount { get; }
        double GroupLevelIndent { get; }
        int MaxGroupLevel { get; }

        bool IsAutoWidth { get; }
        bool IsAutoHeight { get; }
        int MaxColumnCount { get; }
        int MaxRowCount { get; }
        Thickness Padding { get; }

        bool GetIsGroupItem(int index);
        int GetGroupChildrenCount(int index);
        bool GetIsGroupExpanded(int index);
        int GetParentIndex(int index);
        bool GetHasGroups();

        void UpdateParameters(VirtualizingWrapPanel panel);
        void RemoveLogicalChild(Control child);
        void AddLogicalChild(Control child);

        bool NeedsContainer(object item, int index, out object recycleKey);
        void PrepareItemContainer(Control container, object item, int index);
        void ItemContainerPrepared(Control container, object item, int index);

        Control CreateItemContainer(object item, int index, object recycleKey);
        void ClearItemContainer(Control itemContainer);

        object GetItemByIndex(int index);
        bool HasValidFocusedItem();

        int GetOriginDataItemIndex();
        int GetOriginGroupItemIndex();
    }
}
