namespace Zenlavo.AvaloniaUI.Controls.Editors {
    /// <summary>
    /// What caused an editor value update: a value change or typed text.
    /// </summary>
    public enum UpdateEditorValueSource {
        ValueChanging,
        TextInput
    }
}
