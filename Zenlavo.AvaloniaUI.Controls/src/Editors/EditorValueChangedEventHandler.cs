/*
 * Handler signature for editor value changes, taking the sender and EditorValueChangedEventArgs.
 */
namespace Zenlavo.AvaloniaUI.Controls.Editors {
    public delegate void EditorValueChangedEventHandler(object sender, EditorValueChangedEventArgs e);
}
