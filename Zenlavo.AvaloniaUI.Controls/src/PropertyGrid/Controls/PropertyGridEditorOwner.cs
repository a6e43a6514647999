/*
 * Adapts the shared in-place editing logic of InplaceEditorOwnerBase to a property grid. Each hook
 * looks up the grid's focused row, finds its row control through GetRowControl, and passes show,
 * hide, post and navigation requests to that control. Editing settings come from the grid, but a
 * row's own AllowEditing setting wins when it has one. Every member reads FocusedRow when it runs,
 * so each result depends on whichever row is focused at that moment.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Rendering;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Zenlavo.AvaloniaUI.Editors.InplaceEditing;
using System.Threading.Tasks;

namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid.Controls {
    public class PropertyGridEditorOwner : InplaceEditorOwnerBase {
        public PropertyGridEditorOwner(PropertyGridControl propertyGrid) : base(propertyGrid) { }
        protected PropertyGridControl PropertyGrid => (PropertyGridControl)Owner;
        protected PropertyGridRowBase? FocusedRow => PropertyGrid.FocusedRow;
        protected override Control? ActiveEditor => PropertyGrid.ActiveEditor;
        protected override InplaceEditorBase? FocusedEditor => FocusedRowControl?.CellEditor;
        protected override IRenderRoot? VisualRoot => PropertyGrid.RenderRoot;
        protected override bool ShowEditorOnPointerReleased
            => PropertyGrid.EditorShowMode == EditorShowMode.PointerReleased || PropertyGrid.EditorShowMode == EditorShowMode.PointerReleasedInFocusedRow;
        protected override bool ActualAllowEditing
            => FocusedRow is PropertyGridRow focusedRow ? focusedRow.AllowEditing ?? PropertyGrid.AllowEditing : false;
        protected override bool CanShowEditor => PropertyGrid.RaiseShowingEditor();
        protected PropertyGridRowControlBase? FocusedRowControl => PropertyGrid.GetRowControl(FocusedRow);

        protected override void ShowEditorCore(bool focus)
            => FocusedRowControl?.ShowEditor(focus);
        protected override void HideEditorCore()
            => FocusedRowControl?.HideEditor();
        protected override bool PostEditorCore() {
            return FocusedRowControl?.PostEditor() ?? false;
        }

        protected override bool PerformNavigation(PointerPressedEventArgs e, InplaceEditorBase editor) {
            // The previous row is captured before the focus moves to the row that contains the
            // pressed editor, so the two can be compared afterwards.
            var lastFocusedRow = PropertyGrid.FocusedRow;
            PropertyGrid.UpdateFocusedRow(editor.FindLogicalParent<PropertyGridRowControlBase>(PropertyGrid));
            // In SingleClick and PointerReleased modes a press always continues to editing. In
            // other modes it continues only if the row was already focused, so a first click on
            // another row just focuses it.
            return (PropertyGrid.EditorShowMode == EditorShowMode.SingleClick || PropertyGrid.EditorShowMode == EditorShowMode.PointerReleased)
                ? true : lastFocusedRow == PropertyGrid.FocusedRow;
        }
        protected override bool ProcessRowControlNavigation(KeyEventArgs e) {
            // When no editor is active, the row control does not handle the key and false is
            // returned.
            if(ActiveEditor == null)
                return false;
            return FocusedRowControl?.ProcessNavigation(e) ?? false;
        }

        protected override async Task CopyFocusedRowToClipboard() {
            if(FocusedRow == null)
                return;
            if (FocusedRow is PropertyGridRow row) {
                // Copies the row's formatted display text for its current value, not the raw
                // value.
                await TopLevel.GetTopLevel(PropertyGrid).Clipboard!.SetTextAsync(row.GetDisplayText(row.RowValue));
            }
        }
        protected override void ProcessNavigationKeyCore(KeyEventArgs e) => PropertyGrid.ProcessNavigationKey(e);
        protected override bool CanReopenEditor => FocusedRow is PropertyGridRow;
    }
}
