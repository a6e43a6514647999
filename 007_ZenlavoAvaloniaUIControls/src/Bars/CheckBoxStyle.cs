namespace Zenlavo.AvaloniaUI.Controls.Bars {
    /// <summary>
    /// Explicit values keep each member's number fixed if members are reordered.
    /// </summary>
    public enum CheckBoxStyle {
        CheckButton = 0,
        CheckBox = 1,
        RadioButton = 2
    }
    public enum CheckBoxAlignment {
        Before = 0,
        After = 1
    }
}
