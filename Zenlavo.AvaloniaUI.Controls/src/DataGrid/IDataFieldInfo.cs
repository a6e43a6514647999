/*
 * Describes one data field to the data layer: its name, type and index, and settable group and
 * sort state, with the sort direction nullable. It also reports the sort and filter modes,
 * read-only and visible flags, and auto-filter values and condition.
 */
using System;
using Avalonia;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using System.ComponentModel;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid {
    public interface IDataFieldInfo {
        bool IsGrouped {get; set;}
        int GroupIndex { get; set; }
        int SortIndex { get; set; }
        ListSortDirection? SortDirection { get; set; }
        int Index { get; set; }
        string FieldName { get; }
        Type DataType { get; }
        SortMode ActualSortMode { get; }
        ColumnFilterMode ColumnFilterMode { get; }
        bool IsReadOnly { get; }
        public object AutoFilterValue { get; }
        bool IsVisible { get; }
        public object ActualAutoFilterValue { get; }
        AutoFilterCondition ActualAutoFilterCondition { get; }
    }

}
