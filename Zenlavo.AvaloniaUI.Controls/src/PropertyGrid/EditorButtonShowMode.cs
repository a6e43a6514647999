/*
 * When an editor's buttons are shown; ShowOnlyInEditor is the default value 0.
 */
namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid {
    public enum EditorButtonShowMode {
        ShowOnlyInEditor, ShowForFocusedRow, ShowAlways
    }
}
