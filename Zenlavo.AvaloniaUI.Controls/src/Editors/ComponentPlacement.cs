/*
 * Where a component is shown: nowhere, in the editor box, or in the popup.
 */
namespace Zenlavo.AvaloniaUI.Controls.Editors {
    public enum ComponentPlacement {
        None,
        EditorBox,
        Popup
    }
}
