/*
 * Tracks one worksheet's identity, visibility, merged cells, split and outline settings, and the
 * default sizes that column conversions rely on. The Begin methods for rows, columns and groups
 * pass to the exporter, which hands back the objects. The matching End methods just dispose those
 * objects, so each one ends through its own once-only Dispose. UpdateDataRange and
 * UpdateColumnRange update the recorded index bounds as cells and columns are reported, and
 * disposing the worksheet ends it on the exporter once.
 */
using System;

namespace Zenlavo.DocumentProcessing.Exports.ExcelObjectModel {
    internal class ExcelWorksheet : IExcelWorksheet , IDisposable, IExcelOutlineProperties {
        IExcelExporter Exporter { get; }

        bool IsDisposed { get; set; }

        public string RelationId { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public int Id { get; set; }
        /// <summary>
        /// -1 means no cell or column has been recorded yet; the update methods replace it on their
        /// first call.
        /// </summary>
        public int DataLeftColumnIndex { get; private set; } = -1;
        public int DataRightColumnIndex { get; private set; } = -1;
        public int DataTopRowIndex { get; private set; } = -1;
        public int DataBottomRowIndex { get; private set; } = -1;
        public int LeftColumnIndex { get; private set; } = -1;
        public int RightColumnIndex { get; private set; } = -1;
        public ExcelSheetVisibility Visibility { get; set; }
        public IExcelMergedCells MergedCells { get; } = new ExcelMergedCellsCollection();
        public ExcelCellPosition SplitPosition { get; set; }
        /// <summary>
        /// Returns the worksheet itself, so SummaryBelow and SummaryRight, which are implemented
        /// explicitly, are reachable only through this property or an interface cast.
        /// </summary>
        public IExcelOutlineProperties OutlineProperties { get { return this; } }

        bool IExcelOutlineProperties.SummaryBelow { get; set; }
        bool IExcelOutlineProperties.SummaryRight { get; set; }

        public float DefaultMaxDigitWidthInPixels { get; private set; }
        public float DefaultColumnWidthInPixels { get; private set; }
        public float DefaultRowHeightInPixels { get; private set; }

        public ExcelWorksheet(IExcelExporter exporter) {
            Exporter = exporter;

            // Set before any column exists, because ExcelColumn reads this value to convert
            // widths; it is fixed at 7 px.
            DefaultMaxDigitWidthInPixels = CalculateMaxDigitWidthInPixels();
            DefaultColumnWidthInPixels = 64;
            DefaultRowHeightInPixels = 20;
        }

        public void Dispose() {
            if(!IsDisposed) {
                Exporter.EndWorksheet();

                IsDisposed = true;
            }
        }

        public IExcelColumn BeginColumn() {
            return Exporter.BeginColumn();
        }
        public IExcelColumn BeginColumn(int columnIndex) {
            return Exporter.BeginColumn(columnIndex);
        }
        public void SkipColumns(int count) {
            Exporter.SkipColumns(count);
        }

        public void EndColumn(IExcelColumn column) {
            column.Dispose();
        }

        public IExcelRow BeginRow() {
            return Exporter.BeginRow();
        }

        public IExcelRow BeginRow(int rowIndex) {
            return Exporter.BeginRow(rowIndex);
        }

        public void SkipRows(int count) {
            Exporter.SkipRows(count);
        }

        public void EndRow(IExcelRow row) {
            row.Dispose();
        }

        public IExcelGroup BeginGroup(bool isCollapsed) {
            return Exporter.BeginGroup(isCollapsed);
        }
        public IExcelGroup BeginGroup(int outlineLevel, bool isCollapsed) {
            return Exporter.BeginGroup(outlineLevel, isCollapsed);
        }

        public void EndGroup(IExcelGroup group) {
            group.Dispose();
        }

        internal void UpdateDataRange(ExcelCell cell) {
            DataLeftColumnIndex = Math.Min(Math.Max(0, DataLeftColumnIndex), cell.ColumnIndex);
            // The right and bottom bounds grow to the largest index seen, with -1 read as 0. For
            // example, cells in column 3 and then column 7 leave DataRightColumnIndex at 7.
            DataRightColumnIndex = Math.Max(Math.Max(0, DataRightColumnIndex), cell.ColumnIndex);
            DataTopRowIndex = Math.Min(Math.Max(0, DataTopRowIndex), cell.RowIndex);
            DataBottomRowIndex = Math.Max(Math.Max(0, DataBottomRowIndex), cell.RowIndex);
        }

        internal void UpdateColumnRange(ExcelColumn column) {
            LeftColumnIndex = Math.Min(Math.Max(0, LeftColumnIndex), column.ColumnIndex);
            RightColumnIndex = Math.Max(Math.Max(0, RightColumnIndex), column.ColumnIndex);
        }

        static float CalculateMaxDigitWidthInPixels() {
            return 7;
        }
    }
}
