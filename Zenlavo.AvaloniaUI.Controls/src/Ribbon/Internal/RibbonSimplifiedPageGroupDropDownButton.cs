using System.ComponentModel;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.Bars.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Ribbon.Internal {
    /// <summary>
    /// The drop-down button of a page group in the simplified layout. Its menu lists copies of the
    /// items that were hidden to make the group fit; it is rebuilt on every opening.
    /// </summary>
    public class RibbonSimplifiedPageGroupDropDownButton : ToolbarButtonItem {
        readonly PopupMenu menu;

        public RibbonSimplifiedPageGroupDropDownButton() {
            IsInternal = true;
            menu = new PopupMenu { IsInternal = true };
            menu.Opening += OnMenuOpening;
            DropDownControl = menu;
        }
        void OnMenuOpening(object sender, CancelEventArgs e) {
            menu.Items.Clear();
            var panel = MxLayoutHelper.FindParent<RibbonPageGroupControl>(this)?.PanelCore;
            if(panel == null)
                return;
            foreach(var child in panel.Children) {
                if(child is ToolbarItem item && item.Collapsed && !item.IsInternal)
                    menu.Items.Add(item.Clone());
            }
        }
    }
}
