/*
 * Adapts the shared in-place editor owner logic to a property grid. It resolves the focused row
 * and its row control, and forwards showing, hiding, posting and key navigation to them. It also
 * decides whether editing is allowed and whether a pointer press should lead to an editor, and
 * copies the focused row's display text to the clipboard.
 */
using System;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Input.Platform;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Zenlavo.AvaloniaUI.Editors.InplaceEditing;

namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid.Visuals {
    public class PropertyGridEditorOwner : InplaceEditorOwnerBase {
        public PropertyGridEditorOwner(PropertyGridControl propertyGrid) : base(propertyGrid) { }
        protected PropertyGridControl PropertyGrid => (PropertyGridControl)Owner;
        protected PropertyGridRowBase? FocusedRow => PropertyGrid.FocusedRow;
        protected override Control? ActiveEditor => PropertyGrid.ActiveEditor;
        protected override InplaceEditorBase? FocusedEditor => FocusedRowControl?.CellEditor;
        protected override Visual VisualRoot => PropertyGrid.RenderRoot;
        protected override bool ShowEditorOnPointerReleased => PropertyGrid.EditorShowMode == EditorShowMode.PointerReleased || PropertyGrid.EditorShowMode == EditorShowMode.PointerReleasedInFocusedRow;
        /// <summary>
        /// A row's own AllowEditing overrides the grid's setting; a focused row that is not a
        /// PropertyGridRow is never editable.
        /// </summary>
        protected override bool ActualAllowEditing => FocusedRow is PropertyGridRow focusedRow ? focusedRow.AllowEditing ?? PropertyGrid.AllowEditing : false;

        /// <summary>
        /// The grid's ShowingEditor handling decides whether an editor may open.
        /// </summary>
        protected override bool CanShowEditor => PropertyGrid.RaiseShowingEditor();
        protected PropertyGridRowControlBase? FocusedRowControl => PropertyGrid.GetRowControl(FocusedRow!);
        protected override void ShowEditorCore(bool focus) {
            FocusedRowControl?.ShowEditor(focus);
        }
        protected override void HideEditorCore() {
            FocusedRowControl?.HideEditor();
        }
        protected override bool PostEditorCore() {
            // Without a focused row control nothing is posted, and false is returned.
            return FocusedRowControl?.PostEditor() ?? false;
        }
        protected override bool PerformNavigation(PointerPressedEventArgs e, InplaceEditorBase editor) {
            var prevFocusedRow = PropertyGrid.FocusedRow;
            // Focus moves first to the row control that contains the pressed editor.
            PropertyGrid.UpdateFocusedRow(editor.FindLogicalParent<PropertyGridRowControlBase>(PropertyGrid));
            // The result is true in the focused-row and pointer-released modes. In the remaining
            // modes it is true only when the press landed on the row that was already focused.
            return PropertyGrid.EditorShowMode == EditorShowMode.ShowOnFocusedRow || PropertyGrid.EditorShowMode == EditorShowMode.PointerReleased || prevFocusedRow == PropertyGrid.FocusedRow;
        }
        protected override bool ProcessRowControlNavigation(KeyEventArgs e) {
            // Keys go to the row control only while an editor is active.
            if (ActiveEditor == null)
                return false;
            return FocusedRowControl?.ProcessNavigation(e) ?? false;
        }
        protected override async Task CopyFocusedRowToClipboard() {
            if (FocusedRow == null) return;
            if (FocusedRow is PropertyGridRow row) {
                // The text starts from ToString, is replaced by the editor properties' display
                // text when available, and is finally passed through the row's formatting.
                string? value = row.RowValue?.ToString();
                if (row.ActualEditorProperties != null)
                    value = row.ActualEditorProperties.GetDisplayText(row.RowValue);
                await TopLevel.GetTopLevel(PropertyGrid)!.Clipboard!.SetTextAsync(row.GetDisplayText(row.RowValue, value));
            }
        }
        protected override void ProcessNavigationKeyCore(KeyEventArgs e) {
            PropertyGrid.ProcessNavigationKey(e);
        }
        protected override bool CanReopenEditor => FocusedRow is PropertyGridRow;
    }
}
