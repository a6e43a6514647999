/*
 * Carries the state for a custom group display text request, letting a handler read the grouped
 * value and field name and replace DisplayText.
 */
using Zenlavo.AvaloniaUI.Controls.ListView.Data.Internal;

namespace Zenlavo.AvaloniaUI.Controls.ListView.Data {
    public class ListViewCustomGroupDisplayTextEventArgs {
        public object Value { get; private set; }
        public string DisplayText { get; set; }
        public string FieldName { get; set; }
        protected int ItemIndex { get; set; }
        public ListViewCustomGroupDisplayTextEventArgs() {
        }
        /// <summary>
        /// Fills every property in one call; this is the only place Value can be set, and fieldInfo
        /// must not be null.
        /// </summary>
        internal void SetArgs(int index, ListViewDataFieldInfo fieldInfo, object value, string displayText) {
            this.FieldName = fieldInfo.FieldName;
            this.ItemIndex = index;
            this.Value = value;
            this.DisplayText = displayText;
        }
    }
}
