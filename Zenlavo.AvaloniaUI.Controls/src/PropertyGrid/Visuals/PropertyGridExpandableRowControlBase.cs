/*
 * Double-clicking an expandable row toggles its expansion, unless the click lands inside a button
 * or an in-place editor, so double-clicks meant for those controls still work.
 */
using Avalonia;
using Avalonia.Input;
using Avalonia.Controls;
using Zenlavo.AvaloniaUI.Controls.PropertyGrid;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Zenlavo.AvaloniaUI.Editors.InplaceEditing;

namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid.Visuals {
    public abstract class PropertyGridExpandableRowControlBase : PropertyGridRowControlBase {
        PropertyGridExpandableRowBase? ExpandableRow => RowDataBase?.PropertyGridRow as PropertyGridExpandableRowBase;
        protected override void OnPointerPressed(object? sender, PointerPressedEventArgs e) {
            base.OnPointerPressed(sender, e);
            if (e.ClickCount == 2) {
                var source = e.Source as Visual;
                // Searches from the clicked visual up to this row control for a Button or an
                // in-place editor.
                var interactiveControl = source?.FindLogicalParent<Visual>(this, x => x is Button || x is InplaceEditorBase);
                if (interactiveControl != null)
                    return;
                ExpandableRow!.IsExpanded = !ExpandableRow.IsExpanded;
            }
        }
    }
}
