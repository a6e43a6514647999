/*
 * Snapshots a column's names, width, position, visibility and sort state, and copies the width,
 * position, visibility and sort values back onto a column; the two name properties are captured
 * but not written back.
 */
using Avalonia.Controls;

namespace Zenlavo.AvaloniaUI.Controls.DataControl {
    internal class ColumnSerializationInfo {
        #region Restore data
        public static void UpdateColumnFromSerializationInfo(ColumnBase column, ColumnSerializationInfo columnInfo) {
            // Clears the computed ActualWidth of a column that is star-sized now, before the
            // stored width replaces it; the test uses the current width, not the restored one.
            if (column.Width.IsStar)
                column.ActualWidth = 0;
            column.Width = columnInfo.Width;
            column.VisibleIndex = columnInfo.VisibleIndex;
            column.IsVisible = columnInfo.IsVisible;
            column.SortDirection = columnInfo.SortDirection;
            column.SortIndex = columnInfo.SortIndex;
        }
        #endregion
        
        /// <summary>
        /// Leaves every property at its default value.
        /// </summary>
        public ColumnSerializationInfo() {
        }

        public ColumnSerializationInfo(ColumnBase column) {
            FieldName = column.FieldName;
            Name = column.Name;
            Width = column.Width;
            VisibleIndex = column.VisibleIndex;
            IsVisible = column.IsVisible;
            SortDirection = column.SortDirection;
            SortIndex = column.SortIndex;
        }

        public string Name { get; set; }
        public string FieldName { get; set; }
        public GridLength Width { get; set; }
        public int VisibleIndex { get; set; }
        public bool IsVisible { get; set; }
        public System.ComponentModel.ListSortDirection? SortDirection { get; set; }
        public int SortIndex { get; set; }
    }
}
