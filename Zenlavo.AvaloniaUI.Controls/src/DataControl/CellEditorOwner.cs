/*
 * Adapts the shared inplace-editor logic to a data control. Every editor operation goes to the
 * control's focused cell, and every key or navigation decision goes to the control itself. Show,
 * hide and post act on whichever cell is focused when they are called, so a focus change between
 * calls changes which cell they target.
 */
#nullable enable
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Rendering;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;
using Zenlavo.AvaloniaUI.Editors.InplaceEditing;

namespace Zenlavo.AvaloniaUI.Controls.DataControl;

public class CellEditorOwner : InplaceEditorOwnerBase {
    public CellEditorOwner(DataControlBase dataControl) : base(dataControl) {
    }

    protected DataControlBase DataControl => (DataControlBase)Owner;
    protected CellControl? FocusedCell => DataControl.FocusedCell;
    protected override Control? ActiveEditor => DataControl.ActiveEditor;
    protected override IRenderRoot? VisualRoot => DataControl.RenderRoot;
    protected override InplaceEditorBase? FocusedEditor => FocusedCell?.CellEditor;
    protected override bool CanReopenEditor => FocusedCell != null;
    protected override bool CanShowEditor => DataControl.CanShowEditor();
    /// <summary>
    /// Editing is allowed when the control allows it. When it does not, editing is still allowed if
    /// the focused cell is an auto-filter row cell; with no focused cell that second test is false.
    /// </summary>
    protected override bool ActualAllowEditing {
        get {
            if (DataControl.ActualAllowEditing)
                return true;
            if (FocusedCell?.IsAutoFilterRowCell is true)
                return true;
            return false;
        }
    }
    protected override void HideEditorCore() {
        FocusedCell?.HideEditor();
    }
    protected override bool PostEditorCore() {
        // With no focused cell nothing is posted and the result is false.
        return FocusedCell?.PostEditor() ?? false;
    }

    protected override void ShowEditorCore(bool focus) {
        FocusedCell?.ShowEditor(focus);
    }
    protected override bool ShowEditorOnPointerReleased =>
        DataControl.ActualEditorShowMode == EditorShowMode.PointerReleased || DataControl.ActualEditorShowMode == EditorShowMode.PointerReleasedInFocusedCell;
    /// <summary>
    /// The control moves focus first, then the editor may open only if the pressed editor still
    /// belongs to the focused cell. In Inplace or PointerReleased mode that is enough. In other
    /// modes the press must also stay on the same cell, e.g. a second click on an already focused
    /// cell in PointerReleasedInFocusedCell mode.
    /// </summary>
    protected override bool PerformNavigation(PointerPressedEventArgs e, InplaceEditorBase editor) {
        var oldFocusedCell = FocusedCell;
        DataControl.ProcessPointerPressedOnCell(e, editor);
        if(FocusedCell?.CellEditor != editor)
            return false;
        return DataControl.ActualEditorShowMode == EditorShowMode.Inplace || DataControl.ActualEditorShowMode == EditorShowMode.PointerReleased || FocusedCell == oldFocusedCell;
    }
    /// <summary>
    /// Row-control keys are never consumed here.
    /// </summary>
    protected override bool ProcessRowControlNavigation(KeyEventArgs e) {
        return false;
    }

    protected override Task CopyFocusedRowToClipboard() {
        return DataControl.CopyToClipboardAsync();
    }

    protected override void ProcessNavigationKeyCore(KeyEventArgs e) {
        DataControl.NavigationController.ProcessKey(e.Key, e.KeyModifiers);
    }
    protected override bool IsNavigationKey(Key key, KeyModifiers keyModifiers) {
        return DataControl.IsNavigationKey(key, keyModifiers);
    }
}
