namespace Zenlavo.AvaloniaUI.Controls.Editors {
    /// <summary>
    /// What caused an editor value update: a value change or typed text.
    /// </summary>
    public enum UpdateEditorValueSource {
        ValueChanging,
        TextInput,
        /// <summary>The value was set directly while the box was not being edited (a spin step).</summary>
        EditValueChanged
    }
}
