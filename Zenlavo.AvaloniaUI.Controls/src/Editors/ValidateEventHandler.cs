/*
 * Handler signature for validation, receiving the sender and ValidationEventArgs.
 */
namespace Zenlavo.AvaloniaUI.Controls.Editors {
    public delegate void ValidateEventHandler(object sender, ValidationEventArgs e);
}
