/*
 * A StackPanel that lays out the items of a toolbar item group. Each time it is attached to the
 * visual tree, it finds its enclosing group items control and group, and registers itself with
 * them as their layout panel and items panel. Before every measure it resets its orientation from
 * the group's toolbar or holder. When the group sits in a menu holder, measure and arrange go to
 * PopupMenuItemsLayoutCalculator instead of ordinary stacking.
 */
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.VisualTree;
using Zenlavo.AvaloniaUI.Controls.Bars.Utils;


namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal {
    public class ToolbarItemGroupLayoutPanel : StackPanel {
        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
            base.OnAttachedToVisualTree(e);
            // Both lookups run on every attach; the setters notify only when the found instance
            // differs from the current one.
            GroupControl = MxLayoutHelper.FindParent<ToolbarItemGroupItemsControl>(this);
            Group = MxLayoutHelper.FindParent<ToolbarItemGroup>(this);
        }
        ToolbarItemGroupItemsControl groupControl;
        private ToolbarItemGroupItemsControl GroupControl {
            get { return groupControl; }
            set {
                // The same control again is ignored, so re-registration happens only on a change.
                if(GroupControl == value)
                    return;
                groupControl = value;
                OnGroupControlChanged();
            }
        }
        protected override Size MeasureOverride(Size availableSize) {
            // Runs before the branch, so the stacking path below measures with the current toolbar
            // orientation.
            UpdateOrientation();
            if(Group != null && Group.HolderType == ToolbarItemsHolderType.Menu)
                return MeasureOverrideInMenu(availableSize);
            return base.MeasureOverride(availableSize);
        }
        protected internal IAvaloniaList<Visual> VisualChildrenCore { get { return VisualChildren; } }
        protected virtual Size MeasureOverrideInMenu(Size availableSize) {
            // A fresh calculator is built on each pass, so measure and arrange share no calculator
            // state.
            var layoutCalculator = new PopupMenuItemsLayoutCalculator(this);
            return layoutCalculator.Measure(availableSize, VisualChildren);
        }
        protected override Size ArrangeOverride(Size finalSize) {
            if(Group != null && Group.HolderType == ToolbarItemsHolderType.Menu) {
                var layoutCalculator = new PopupMenuItemsLayoutCalculator(this);
                // In menus the whole finalSize is returned, whatever the children used.
                layoutCalculator.Arrange(finalSize, VisualChildren, new Thickness(), 0);
                return finalSize;
            }
            return base.ArrangeOverride(finalSize);
        }
        ToolbarItemGroup group;
        protected ToolbarItemGroup Group {
            get { return group; }
            set {
                if(Group == value)
                    return;
                group = value;
                OnGroupChanged();
            }
        }
        protected virtual void OnGroupChanged() {
            // Only a non-null group is given this panel.
            if(Group != null)
                Group.ItemsPanel = this;
        }
        void OnGroupControlChanged() {
            if(GroupControl != null)
                GroupControl.LayoutPanel = this;
        }
        protected virtual void UpdateOrientation() {
            // The toolbar's orientation takes precedence over the holder's. With neither present,
            // Orientation keeps its previous value.
            if(Group?.Toolbar != null) {
                Orientation = Group.Toolbar.IsVertical ? Orientation.Vertical : Orientation.Horizontal;
                return;
            }
            if(Group?.Holder != null) {
                // Menu holders stack vertically; every other holder type stacks horizontally.
                Orientation = Group.Holder.Type == ToolbarItemsHolderType.Menu ? Orientation.Vertical : Orientation.Horizontal;
            }
        }
        protected internal void ClearItems() {
            Children.Clear();
        }
    }
}
