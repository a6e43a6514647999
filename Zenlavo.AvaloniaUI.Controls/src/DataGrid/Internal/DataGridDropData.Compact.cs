/*
 * Describes where a row drop lands as an IRowDropData: the target element and the drop position
 * relative to it.
 */
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.DataControl.Internal;
using Avalonia.Controls;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid.Internal {
	public class DataGridDropData : IRowDropData {
		DataGridControl dataGrid;
		public DataGridDropData(DataGridControl dataGrid, Control targetElement, DropPosition dropPosition) {
			this.dataGrid = dataGrid;
			TargetElement = targetElement;
			DropPosition = dropPosition;
		}
		/// <summary>
		/// Not cached: each read asks the grid to map the current TargetElement to a row index, so
		/// reassigning TargetElement changes the result.
		/// </summary>
		public int TargetRowIndex => dataGrid.GetRowIndexFromElement(TargetElement);
		public Control TargetElement { get; set; }
		public DropPosition DropPosition { get; set; }
	}
}
