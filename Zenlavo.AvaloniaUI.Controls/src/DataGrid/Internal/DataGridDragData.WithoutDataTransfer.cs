/*
 * Holds the state of a row drag as an IRowDragData: the dragged row control, two row index arrays
 * and the items, all set once at construction and read-only afterward.
 */
using Zenlavo.AvaloniaUI.Controls.DataControl.Internal;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid.Internal {
	public class DataGridDragData : IRowDragData {
		/// <summary>
		/// The arrays are stored as passed, not copied, so later changes by the caller show through
		/// these properties.
		/// </summary>
		public DataGridDragData(RowControlBase dragRowControl, int[] dragRowIndexes, int[] rowIndexes, object[] items) {
			DragRowControl = dragRowControl;
			DragRowIndexes = dragRowIndexes;
			RowIndexes = rowIndexes;
			Items = items;
		}
		public RowControlBase DragRowControl { get; }
		public object[] Items { get; }
		public int[] DragRowIndexes { get; }
		public int[] RowIndexes { get; }
	}
}
