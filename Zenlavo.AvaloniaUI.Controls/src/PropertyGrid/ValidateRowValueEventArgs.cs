using System;

namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid {
    /// <summary>
    /// Data of PropertyGridControl.ValidateRowValue. A handler sets ErrorContent to report the value
    /// as invalid; null or an empty string means valid.
    /// </summary>
    public class ValidateRowValueEventArgs : EventArgs {
        public ValidateRowValueEventArgs(PropertyGridRow row, string? propertyName, object? value) {
            SetArgs(row, propertyName, value);
        }
        public PropertyGridRow Row { get; private set; }
        public string? PropertyName { get; private set; }
        public object? Value { get; private set; }
        public object? ErrorContent { get; set; }

        /// <summary>
        /// Reuses the instance for another row. ErrorContent is cleared, so an error from the
        /// previous row is not reported again.
        /// </summary>
        internal void SetArgs(PropertyGridRow row, string? propertyName, object? value) {
            this.Row = row;
            this.PropertyName = propertyName;
            this.Value = value;
            this.ErrorContent = null;
        }
    }
}
