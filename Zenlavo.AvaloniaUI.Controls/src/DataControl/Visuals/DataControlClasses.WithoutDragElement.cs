/*
 * Pseudo-class names that RowControlBase declares for row states; it sets the selected and focused
 * ones itself.
 */
namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals {
    public class DataControlClasses {
        public const string Selected = ":selectedState";
        public const string Focused = ":focusedState";
        public const string FocusedAndSelected = ":focusedAndSelectedState";
        public const string Editing = ":editingState"; 
    }
}
