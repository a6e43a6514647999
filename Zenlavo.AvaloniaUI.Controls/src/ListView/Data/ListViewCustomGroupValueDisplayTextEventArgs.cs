/*
 * Carries one group's field name, value and display text to a handler that can set DisplayText.
 */
namespace Zenlavo.AvaloniaUI.Controls.ListView.Data {
    public class ListViewCustomGroupValueDisplayTextEventArgs {
        public object Value { get; private set; }
        public string DisplayText { get; set; }
        public string FieldName { get; set; }
        protected int ItemIndex { get; set; }
        public ListViewCustomGroupValueDisplayTextEventArgs() {
        }
        /// <summary>
        /// Fills all four values in one call, so one instance can be refilled for each group.
        /// </summary>
        internal void SetArgs(int index, Internal.ListViewDataFieldInfo fieldInfo, object value, string displayText) {
            FieldName = fieldInfo.FieldName;
            ItemIndex = index;
            Value = value;
            DisplayText = displayText;
        }
    }
}
