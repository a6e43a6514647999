using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.DataControl.Data;
using Zenlavo.AvaloniaUI.Controls.DataGrid;
using System;
using System.ComponentModel;

namespace Zenlavo.AvaloniaUI.Controls.ListView.Data.Internal
{
    public class ListViewDataFieldInfo : IDataFieldInfo
    {
        public ListViewDataFieldInfo(DataColumnInfo dataColumn)
        {
            FieldName = dataColumn.Name;
            IsReadOnly = dataColumn.ReadOnly;
            DataType = dataColumn.Type;
        }

        #region IDataFieldInfo
        public bool IsGrouped { get; set; }
        public int GroupIndex { get; set; }
        public ListSortDirection? SortDirection { get; set; }

        public int SortIndex { get; set; } = -1;
        public int Index { get; set; }

        public string FieldName { get; }

        public Type DataType { get; }

        public SortMode ActualSortMode { get; }

        public ColumnFilterMode ColumnFilterMode => ColumnFilterMode.Value;

        public bool IsReadOnly { get; }

        public object AutoFilterValue { get; }

        public bool IsVisible => true;

        public object ActualAutoFilterValue { get; }

        public AutoFilterCondition ActualAutoFilterCondition { get; }

        #endregion

        public ListViewFieldInfoCollection Owner { get; internal set; }
    }
}
