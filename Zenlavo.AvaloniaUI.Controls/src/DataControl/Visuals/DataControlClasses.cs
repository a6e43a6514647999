/*
 * String constants naming the pseudo-classes for the selected, focused, focused-and-selected,
 * editing and drag-element states.
 */
namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals {
    public class DataControlClasses
    {
        public const string Selected = ":selectedState";
        public const string Focused = ":focusedState";
        public const string FocusedAndSelected = ":focusedAndSelectedState";
        public const string Editing = ":editingState";
        public const string DragElement = ":dragElementState";
    }
}
