using Avalonia.Interactivity;

namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid {
    /// <summary>
    /// Data of PropertyGridControl.CellValueChanging and CellValueChanged: the row, the field and
    /// the value before and after the change.
    /// </summary>
    public class CellValueChangedEventArgs : RoutedEventArgs {
        public CellValueChangedEventArgs(object source, PropertyGridRow row, object? value, object? oldValue, string? fieldName, RoutedEvent routedEvent)
            : base(routedEvent, source) {
            this.Row = row;
            this.Value = value;
            this.OldValue = oldValue;
            this.FieldName = fieldName;
        }
        public PropertyGridRow Row { get; }
        public object? Value { get; }
        public object? OldValue { get; }
        public string? FieldName { get; }
    }
}
