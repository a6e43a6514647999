/*
 * Toggles expansion of an expandable row on double-click, after the base pointer handling from
 * PropertyGridRowControlBase has already run for the same press.
 */
using Avalonia;
using Avalonia.Input;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid {
    public abstract class PropertyGridExpandableRowControlBase : PropertyGridRowControlBase {
        private PropertyGridExpandableRowBase ExpandableRow => RowDataBase?.PropertyGridRow as PropertyGridExpandableRowBase;

        protected override void OnPointerPressed(object sender, PointerPressedEventArgs e){
            base.OnPointerPressed(sender, e);
            if (e.ClickCount == 2) {
                // A double-click inside a Button within this row is left to the button and does
                // not toggle the row.
                if(LogicalTreeHelper.FindLogicalParent<Avalonia.Controls.Button>(e.Source as Visual, this) != null)
                    return;
                ExpandableRow.IsExpanded = !ExpandableRow.IsExpanded;
            }
        }
    }
}
