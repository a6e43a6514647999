/*
 * Container generators for toolbar item groups. The group generator exposes its holder as a
 * ToolbarItemGroup, and the check-group variant makes its default items ToolbarCheckItem
 * instances.
 */
namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal {
    public class ToolbarItemGroupContainerGenerator : ToolbarItemContainerGenerator {
        public ToolbarItemGroupContainerGenerator(Avalonia.Controls.ItemsControl control, IToolbarItemsHolder holder) : base(control, holder) {
        }
        protected ToolbarItemGroup Group {
            // The cast throws if the holder given to the constructor is not a ToolbarItemGroup.
            get { return (ToolbarItemGroup)Holder; }
        }
    }
    public class ToolbarItemCheckGroupContainerGenerator : ToolbarItemGroupContainerGenerator {
        public ToolbarItemCheckGroupContainerGenerator(Avalonia.Controls.ItemsControl control, IToolbarItemsHolder holder) : base(control, holder) {
        }
        protected override ToolbarItem CreateDefaultItem() {
            return new ToolbarCheckItem();
        }
    }
}
