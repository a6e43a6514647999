/*
 * Text match kind, Contains or StartsWith; Contains is the default value 0.
 */
namespace Zenlavo.AvaloniaUI.Controls.Editors {
    public enum FilterCondition {
        Contains, StartsWith
    }
}
