/*
 * Returns the text to show for a value, given a display text string as input.
 */
namespace Zenlavo.AvaloniaUI.Controls.Editors {
    public interface IDisplayTextProvider {
        string GetDisplayText(object value, string displayText);
    }
}
