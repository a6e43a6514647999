/*
 * Passed for a column the grid generates automatically; a handler can inspect the column and set
 * Cancel, which starts false.
 */
using System;
using Avalonia.Interactivity;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid
{
    public class DataGridControlAutoGeneratingColumnEventArgs : EventArgs
    {
        public DataGridControlAutoGeneratingColumnEventArgs(GridColumn column)
        {
            Column = column;
        }

        public GridColumn Column { get; }

        public bool Cancel { get; set; }
    }
}
