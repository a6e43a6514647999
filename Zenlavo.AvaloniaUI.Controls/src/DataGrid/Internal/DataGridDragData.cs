/*
 * Holds the state of a row drag in the grid. It carries the dragged row control, two sets of row
 * indexes and the matching data items, plus the drag-and-drop data transfer.
 */
using Avalonia.Input;

using Zenlavo.AvaloniaUI.Controls.DataControl.Internal;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid.Internal {
    public class DataGridDragData : IRowDragData {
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
        /// <summary>
        /// Unlike the other members this is settable, so the transfer can be attached after
        /// construction.
        /// </summary>
        public IDataTransfer DataTransfer { get; set; }
    }
}
