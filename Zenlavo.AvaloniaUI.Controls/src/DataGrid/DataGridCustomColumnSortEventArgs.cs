using System;
using Zenlavo.AvaloniaUI.Controls.DataControl.Data;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid {
    /// <summary>
    /// Shared base for sort and group comparisons. T is the result type: int? for sorting and bool?
    /// for grouping.
    /// </summary>
    public abstract class DataGridCustomColumnSortEventArgsBase<T> : EventArgs {
        protected DataGridCustomColumnSortEventArgsBase(GridColumn column, int sourceItemIndex1, int sourceItemIndex2, object value1, object value2) {
            this.Column = column;
            this.SourceItemIndex1 = sourceItemIndex1;
            this.SourceItemIndex2 = sourceItemIndex2;
            this.Value1 = value1;
            this.Value2 = value2;
        }
        public int SourceItemIndex1 { get; private set; }
        public int SourceItemIndex2 { get; private set; }
        public GridColumn Column { get; private set; }
        public object Value1 { get; private set; }
        public object Value2 { get; private set; }
        /// <summary>
        /// Stays at default until a handler sets it. For a nullable T that default is null, so an
        /// unset result can be told apart from any real answer.
        /// </summary>
        public T Result { get; set; }
        internal void SetArgs(GridColumn column, int sourceItemIndex1, int sourceItemIndex2, object value1, object value2) {
            this.Column = column;
            this.SourceItemIndex1 = sourceItemIndex1;
            this.SourceItemIndex2 = sourceItemIndex2;
            this.Value1 = value1;
            this.Value2 = value2;
            // Reset so that a result from the previous comparison never carries into the next one
            // when the instance is reused.
            this.Result = default;
        }
    }
    /// <summary>
    /// Provides access to sorted values and the result of comparing them.
    /// </summary>
    public class DataGridCustomColumnSortEventArgs : DataGridCustomColumnSortEventArgsBase<int?> {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataGridCustomColumnSortEventArgs" /> class.
        /// </summary>
        /// <param name="column">The sorted column.</param>
        /// <param name="sourceItemIndex1">The index of the first value to compare.</param>
        /// <param name="sourceItemIndex2">The index of the second value to compare.</param>
        /// <param name="value1">The first value to compare.</param>
        /// <param name="value2">The second value to compare.</param>
        public DataGridCustomColumnSortEventArgs(GridColumn column, int sourceItemIndex1, int sourceItemIndex2, object value1, object value2)
            : base(column, sourceItemIndex1, sourceItemIndex2, value1, value2) { }
    }
}
