/*
 * Holds one cell's indexes, value and format while the exporter writes it. Disposing the cell
 * tells the exporter the cell is finished, and the IsDisposed flag limits that EndCell call to
 * one, however often Dispose runs.
 */
using System;

namespace Zenlavo.DocumentProcessing.Exports.ExcelObjectModel {
    internal class ExcelCell : IExcelCell, IExcelFormattable, IDisposable {
        bool IsDisposed { get; set; }

        public IExcelExporter Exporter { get; }

        public int RowIndex { get; set; }
        public int ColumnIndex { get; set; }
        /// <summary>
        /// Built anew on each read from the current indexes, column before row, with both axes
        /// relative.
        /// </summary>
        public ExcelCellPosition Position {
            get {
                return new ExcelCellPosition(
                    ColumnIndex,
                    RowIndex,
                    ExcelPositionType.Relative,
                    ExcelPositionType.Relative
                );
            }
        }
        public ExcelVariantValue Value { get; set; }
        public ExcelFormat Format { get; set; }

        public ExcelCell(IExcelExporter exporter) {
            ArgumentNullException.ThrowIfNull(exporter, nameof(exporter));

            Exporter = exporter;
        }

        public void Dispose() {
            if(!IsDisposed) {
                Exporter.EndCell();

                IsDisposed = true;
            }
        }
    }
}
