/*
 * Common contract for editors: mode, value, read-only flag, validation info, select-all and an
 * event raised on value change.
 */
using Avalonia.Interactivity;

namespace Zenlavo.AvaloniaUI.Controls.Editors {
    public interface IBaseEditor {
        EditorMode EditorMode {get; set; }
        object EditorValue { get; set; }
        bool ReadOnly { get; set; }
        ValidationInfo ValidationInfo { get; set; }
        void SelectAll();
        event EditorValueChangedEventHandler EditorValueChanged;
    }
}
