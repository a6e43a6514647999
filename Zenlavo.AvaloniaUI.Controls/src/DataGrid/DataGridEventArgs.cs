namespace Zenlavo.AvaloniaUI.Controls.DataGrid {
	using System;
	using Zenlavo.AvaloniaUI.Controls.DataControl;

	public class DataGridCustomGroupDisplayTextEventArgs : DataGridCustomColumnDisplayTextEventArgsBase {
		public DataGridCustomGroupDisplayTextEventArgs(int rowIndex, GridColumn column, object value, string displayText) : base(rowIndex, column, value, displayText) { }

		/// <summary>
		/// Exposes the base class's Index under a row-specific name.
		/// </summary>
		public int RowIndex { get => Index; }
	}
	public class DataGridAutoGeneratingColumnEventArgs : EventArgs {
		public DataGridAutoGeneratingColumnEventArgs(GridColumn column) {
			Column = column;
		}
		public GridColumn Column { get; }
		/// <summary>
		/// Stays false unless a handler sets it.
		/// </summary>
		public bool Cancel { get; set; }
	}
}
