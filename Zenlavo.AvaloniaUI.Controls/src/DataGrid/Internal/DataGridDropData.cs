/*
 * Describes where dragged rows are dropped in the grid: the element under the pointer and the
 * position relative to it. The row index is resolved by the owning grid.
 */
using Avalonia.Controls;

using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.DataControl.Internal;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid.Internal
{
    public class DataGridDropData : IRowDropData
    {
        DataGridControl dataGrid;
        public DataGridDropData(DataGridControl dataGrid, Control targetElement, DropPosition dropPosition)
        {
            this.dataGrid = dataGrid;
            TargetElement = targetElement;
            DropPosition = dropPosition;
        }
        /// <summary>
        /// Computed on every read rather than stored, so it follows the current TargetElement and
        /// the grid's current mapping.
        /// </summary>
        public int TargetRowIndex { get => dataGrid.GetRowIndexFromElement(TargetElement); }
        public Control TargetElement { get; set; }
        public DropPosition DropPosition { get; set; }
    }
}
