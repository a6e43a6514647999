/*
 * A group items control for check groups that differs from its base only in building containers
 * with a ToolbarItemCheckGroupContainerGenerator bound to the group.
 */
using Avalonia.Controls;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal
{
    public class ToolbarCheckItemGroupItemsControl : ToolbarItemGroupItemsControl
    {
        public ToolbarCheckItemGroupItemsControl(ToolbarItemGroup group) : base(group) { }

        protected override IContainerGenerator CreateContainerGenerator()
        {
            return new ToolbarItemCheckGroupContainerGenerator(this, Group);
        }
    }
}
