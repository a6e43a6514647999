namespace Zenlavo.AvaloniaUI.Controls.Bars {
    /// <summary>
    /// Explicit values keep each member's number fixed if members are reordered.
    /// </summary>
    public enum CheckBoxStyle {
        CheckButton = 0,
        /// <summary>
        /// Same value as CheckButton: the item shows no check box of its own.
        /// </summary>
        None = CheckButton,
        CheckBox = 1,
        RadioButton = 2
    }
    public enum CheckBoxAlignment {
        Before = 0,
        After = 1
    }
}
