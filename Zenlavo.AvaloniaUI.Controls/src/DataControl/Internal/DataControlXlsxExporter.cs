/*
 * Writes a data control to an xlsx stream. Export resolves the settings into
 * DataControlXlsxExportInfo, opens a workbook with one worksheet, and calls ExportCore. ExportCore
 * writes, in a fixed order, the column definitions, an optional frozen split, the band header
 * rows, the column header row, and finally the data rows. A subclass supplies the data rows
 * through ExportRows, along with RowCount. Subclasses can use ExportRow to write a row and
 * NotifyExportProgress to report progress. The static helpers turn layout alignments and line
 * flags into Excel formats, and the export info and column classes use them too.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Zenlavo.AvaloniaUI.Controls.Internal;
using Zenlavo.DocumentProcessing.Exports.ExcelObjectModel;
using Zenlavo.DocumentProcessing.Exports.Xlsx;
using System.Drawing;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Internal {
    public abstract class DataControlXlsxExporter {
        /// <summary>
        /// The color used for every border line the exporter draws.
        /// </summary>
        internal static readonly Color DefaultBorderColor = Color.Black;

        /// <summary>
        /// Created on the first progress report and reused for every later one.
        /// </summary>
        ExportProgressEventArgs exportProgressEventArgs;
        /// <summary>
        /// Holds the last percentage reported, so a report is raised only when the value rises.
        /// </summary>
        int currentProgressPercentage;

        protected abstract int RowCount { get; }
        protected abstract void ExportRows(IExcelWorksheet worksheet, IEnumerable<XlsxExportColumn> columns, XlsxExportOptions options);
        protected DataControlXlsxExporter(DataControlBase dataControl) {
            DataControl = dataControl;
        }

        protected DataControlBase DataControl { get; }

        public virtual void Export(Stream stream, XlsxExportOptions options) {
            var exportInfo = new DataControlXlsxExportInfo(DataControl, options);
            var exporter = new XlsxDataAwareExporter(stream, true);
            // Uses the caller's document culture, or the current thread culture when none is
            // given.
            exporter.DocumentOptions.Culture = options.DocumentCulture ?? CultureInfo.CurrentCulture;
            // The worksheet is disposed at the end of this block, which finishes it before
            // EndWorkbook closes the workbook.
            using (var worksheet = exporter.BeginWorkbook().CreateWorksheet()) {
                ExportCore(worksheet, exportInfo, options);
            }
            exporter.EndWorkbook();
        }
        /// <summary>
        /// Column definitions are written before any row. Band rows are written before the header
        /// row so they are the first rows on the sheet. The merge ranges depend on that, because
        /// they use band row indices starting at 0.
        /// </summary>
        protected virtual void ExportCore(IExcelWorksheet worksheet, DataControlXlsxExportInfo exportInfo, XlsxExportOptions options) {
            ExportColumns(worksheet, exportInfo.Columns, options);
            if (options.AllowFixedColumnHeaderPanel)
                SetFixedRowCount(worksheet, exportInfo);
            if (exportInfo.ShowBands)
                ExportBands(worksheet, exportInfo, options);
            if (exportInfo.ShowColumnHeaders)
                ExportHeaders(worksheet, exportInfo.Columns, options);
            ExportRows(worksheet, exportInfo.Columns, options);
        }
 
        /// <summary>
        /// Freezes the header area by moving the split row below it, and keeps the split column as
        /// it was. For example, a header row plus 2 band rows gives n = 3. With neither shown, the
        /// split is left unchanged.
        /// </summary>
        void SetFixedRowCount(IExcelWorksheet worksheet, DataControlXlsxExportInfo exportInfo) {
            var n = 0;
            if (exportInfo.ShowColumnHeaders)
                n++;
            if (exportInfo.ShowBands)
                n += exportInfo.BandRowCount;
            if (n > 0)
                worksheet.SplitPosition = new ExcelCellPosition(worksheet.SplitPosition.Column, n);
        }

        void ExportBands(IExcelWorksheet worksheet, DataControlXlsxExportInfo exportInfo, XlsxExportOptions options) {
            if (exportInfo.BandRows == null)
                return;
            for (int i = 0; i < exportInfo.BandRows.Count; i++) {
                using (var row = worksheet.BeginRow()) {
                    for (int j = 0; j < exportInfo.BandRows[i].Count; j++) {
                        var cell = exportInfo.BandRows[i][j];
                        // Merging is requested only for cells that span more than one column or
                        // row.
                        CreateBandCell(worksheet, cell, row, i, j, cell.ColumnSpan > 1 || cell.RowSpan > 1);
                    }
                }
            }
        }
        void CreateBandCell(IExcelWorksheet worksheet, DataControlXlsxExportInfo.XlsxExportBandCell bandCell, IExcelRow row, int rowIndex, int cellIndex, bool merge) {
            using (var cell = row.CreateCell()) {
                cell.Format = bandCell.Format;
                cell.Value = ExcelVariantValue.FromObject(bandCell.Header);
                if (merge)
                    MergeCells(worksheet, bandCell, cellIndex, rowIndex);
            }
        }
        void MergeCells(IExcelWorksheet worksheet, DataControlXlsxExportInfo.XlsxExportBandCell cell, int cellIndex, int rowIndex) {
            // The range is inclusive. For example, a cell at index 2 in row 0 with ColumnSpan 3
            // and RowSpan 2 merges from (2,0) to (4,1).
            var cellRange = ExcelCellRange.FromLTRB(cellIndex, rowIndex, cellIndex + cell.ColumnSpan - 1, rowIndex + cell.RowSpan - 1);
            worksheet.MergedCells.Add(cellRange);
        }
        void ExportColumns(IExcelWorksheet worksheet, IEnumerable<XlsxExportColumn> columns, XlsxExportOptions options) {
            foreach (var column in columns) {
                using (var xlsxColumn = worksheet.BeginColumn()) {
                    // The column width comes from the column's header width.
                    xlsxColumn.WidthInPixels = column.HeaderWidth;
                    // The cell format is applied to the whole column only when the option asks for
                    // it. Otherwise cells get their format one by one.
                    if (options.ApplyFormattingToEntireColumn)
                        xlsxColumn.Format = column.CellFormat;
                }
            }
        }
        void ExportHeaders(IExcelWorksheet worksheet, IEnumerable<XlsxExportColumn> columns, XlsxExportOptions options) {
            // The index -1 is never used, because the value getter ignores it and returns each
            // column's header.
            ExportRow(worksheet, columns, -1, (_, column) => column.Header, column => column.HeaderFormat);
        }

        /// <summary>
        /// By default, only columns whose type is an enum are treated as text. Subclasses can
        /// override this.
        /// </summary>
        protected virtual bool ShouldExportAsText(XlsxExportColumn column) {
            return column.Type.IsEnum;
        }

        /// <summary>
        /// Writes one row with one cell per column, in the columns' order. The cell value comes
        /// from getCellValue with the caller's index, so T can be any row key. A null format leaves
        /// the cell's format untouched.
        /// </summary>
        protected void ExportRow<T>(IExcelWorksheet worksheet, IEnumerable<XlsxExportColumn> columns, T index, Func<T, XlsxExportColumn, object> getCellValue, Func<XlsxExportColumn, ExcelFormat> getCellFormat) {
            using (var row = worksheet.BeginRow()) {
                foreach (var item in columns) {
                    using (var cell = row.CreateCell()) {
                        var cellFormat = getCellFormat(item);
                        if (cellFormat != null)
                            cell.Format = cellFormat;
                        cell.Value = ExcelVariantValue.FromObject(getCellValue(index, item));
                    }
                }
            }
        }
        protected void NotifyExportProgress(int rowIndex, XlsxExportOptions options) {
            // Skips all progress work when nothing is listening.
            if (!options.HasExportProgressSubscriber)
                return;
            // Uses integer division and is capped at 100. For example, rowIndex 49 with RowCount
            // 200 gives 50 * 100 / 200 = 25.
            var rowProgressPercentage = System.Math.Min(100, (rowIndex + 1) * 100 / RowCount);
            if (rowProgressPercentage > currentProgressPercentage) {
                currentProgressPercentage = rowProgressPercentage;
                if (exportProgressEventArgs == null)
                    exportProgressEventArgs = new ExportProgressEventArgs();
                exportProgressEventArgs.ProgressPercentage = currentProgressPercentage;
                options.RaiseExportProgress(exportProgressEventArgs);
            }
        }

        /// <summary>
        /// Horizontal lines add thin top and bottom borders, and vertical lines add thin left and
        /// right borders. With both flags false the border has no lines.
        /// </summary>
        internal static ExcelBorder CreateCellBorder(bool showHorizontalLines, bool showVerticalLines) {
            var border = new ExcelBorder();
            if (showHorizontalLines) {
                border.BottomLineStyle = ExcelBorderLineStyle.Thin;
                border.BottomColor = DefaultBorderColor;
                border.TopLineStyle = ExcelBorderLineStyle.Thin;
                border.TopColor = DefaultBorderColor;
            }
            if (showVerticalLines) {
                border.LeftLineStyle = ExcelBorderLineStyle.Thin;
                border.LeftColor = DefaultBorderColor;
                border.RightLineStyle = ExcelBorderLineStyle.Thin;
                border.RightColor = DefaultBorderColor;
            }
            return border;
        }

        /// <summary>
        /// Stretch maps to Fill. Null, or any value not listed, maps to General.
        /// </summary>
        internal static ExcelHorizontalAlignment ConvertHorizontalAlignmentToExcelAlignment(HorizontalAlignment? alignment) {
            if (alignment == HorizontalAlignment.Center)
                return ExcelHorizontalAlignment.Center;
            if (alignment == HorizontalAlignment.Right)
                return ExcelHorizontalAlignment.Right;
            if (alignment == HorizontalAlignment.Stretch)
                return ExcelHorizontalAlignment.Fill;
            if (alignment == HorizontalAlignment.Left)
                return ExcelHorizontalAlignment.Left;
            return ExcelHorizontalAlignment.General;
        }
        /// <summary>
        /// Top and Bottom map directly. Center and every other value map to Center.
        /// </summary>
        internal static ExcelVerticalAlignment ConvertVerticalAlignmentToExcelAlignment(VerticalAlignment alignment) {
            if (alignment == VerticalAlignment.Top)
                return ExcelVerticalAlignment.Top;
            if (alignment == VerticalAlignment.Bottom)
                return ExcelVerticalAlignment.Bottom;
            return ExcelVerticalAlignment.Center;
        }
    }
}
