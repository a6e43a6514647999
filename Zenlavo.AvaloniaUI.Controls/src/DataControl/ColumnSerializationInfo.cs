/*
 * Copies a column's layout and sort state (width, visible position, visibility, sort direction and
 * sort index) into a plain object, and writes that state back onto a column. The parameterless
 * constructor creates an empty instance whose properties are then set one by one.
 */
using System.ComponentModel;
using Avalonia.Controls;

namespace Zenlavo.AvaloniaUI.Controls.DataControl {
    internal class ColumnSerializationInfo {
        public ColumnSerializationInfo() { }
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
        public ListSortDirection? SortDirection { get; set; }
        public int SortIndex { get; set; }
        /// <summary>
        /// Only the layout and sort values are applied; Name and FieldName are not written back to
        /// the column.
        /// </summary>
        public static void UpdateColumnFromSerializationInfo(ColumnBase column, ColumnSerializationInfo columnInfo) {
            // When the column being updated is star-sized, its ActualWidth is reset to 0 before
            // the saved width is applied. Columns with other width types keep their ActualWidth.
            if(column.Width.IsStar)
                column.ActualWidth = 0;
            column.Width = columnInfo.Width;
            column.VisibleIndex = columnInfo.VisibleIndex;
            column.IsVisible = columnInfo.IsVisible;
            column.SortDirection = columnInfo.SortDirection;
            column.SortIndex = columnInfo.SortIndex;
        }
    }
}
