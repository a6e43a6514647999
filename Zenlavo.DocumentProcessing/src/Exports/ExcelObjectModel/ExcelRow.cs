/*
 * Describes one row for the exporter and is the entry point for writing its cells. CreateCell and
 * SkipCells pass straight to the exporter, so cells go to whichever row the exporter has open.
 * Height is stored in points, with -1 meaning no height set, and HeightInPixels converts at the
 * exporter's DPI, which is always 96 here. Disposing the row ends it on the exporter once.
 */
using System;

namespace Zenlavo.DocumentProcessing.Exports.ExcelObjectModel {
    internal class ExcelRow : IExcelRow, IExcelFormattable, IDisposable {
        bool IsDisposed { get; set; }

        public IExcelExporter Exporter { get; }

        public int RowIndex { get; set; }
        public float HeightInPoints { get; set; } = -1;
        public ExcelFormat Format { get; set; }
        public bool IsHidden { get; set; }
        public bool IsCollapsed { get; set; }

        public int HeightInPixels {
            get{
                if(HeightInPoints < 0){
                    return -1;
                }else if(HeightInPoints == 0){
                    return 0;
                }else {
                    // At 96 DPI, 15 points gives 20 px; the result is rounded to the nearest
                    // pixel.
                    return (int)Math.Round(ExcelGraphicUnitConverter.PointsToPixelsF(HeightInPoints, ExcelGraphicUnitConverter.GetDpi(Exporter)));
                }
            }
            set{
                if(value < 0){
                    HeightInPoints = -1;
                }
                if(value == 0){
                    HeightInPoints = 0;
                }

                // Stores the height in points at the exporter's DPI, so 20 px becomes 15 points.
                HeightInPoints = ExcelGraphicUnitConverter.PixelsToPointsF(value, ExcelGraphicUnitConverter.GetDpi(Exporter));
            }
        }

        public ExcelRow(IExcelExporter exporter) {
            ArgumentNullException.ThrowIfNull(exporter, nameof(exporter));

            Exporter = exporter;
        }

        public void Dispose() {
            if(!IsDisposed){
                Exporter.EndRow();

                IsDisposed = true;
            }
        }

        public IExcelCell CreateCell() {
            return Exporter.BeginCell();
        }

        public IExcelCell CreateCell(int columnIndex) {
            return Exporter.BeginCell(columnIndex);
        }

        public void SkipCells(int count) {
            Exporter.SkipCells(count);
        }
    }
}
