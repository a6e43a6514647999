/*
 * Resolves the settings for one xlsx export of a data control. Each nullable option falls back to
 * the control's own setting, the exportable visible columns are collected, and, when bands are
 * shown, a grid of band header cells is built with one list per header row. The band tree's depth
 * fixes the number of rows. A recursive pass then puts each band's cell in its row and pads the
 * positions it spans with empty bordered cells. The exporter reads the flags, Columns and BandRows
 * from the finished instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenlavo.DocumentProcessing.Exports.ExcelObjectModel;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Internal {
    public class DataControlXlsxExportInfo {
        public DataControlXlsxExportInfo(DataControlBase dataControl, XlsxExportOptions options) {
            // Bands count as shown only if the control actually has bands. Otherwise BandRows
            // stays null and BandRowCount is 0.
            ShowBands = options.ShowBands.GetValueOrDefault(dataControl.ShowBandsCore) && dataControl.ActualBands.Count > 0;
            ShowColumnHeaders = options.ShowColumnHeaders.GetValueOrDefault(dataControl.ShowColumnHeadersCore);
            ShowHorizontalLines = options.ShowHorizontalLines.GetValueOrDefault(dataControl.ShowHorizontalLinesCore);
            ShowVerticalLines = options.ShowVerticalLines.GetValueOrDefault(dataControl.ShowVerticalLinesCore);
            // Each XlsxExportColumn reads ShowHorizontalLines and ShowVerticalLines from this
            // instance while it is built. That is why both flags are assigned before this line.
            Columns = dataControl.VisibleColumns.Where(x => x.AllowExport).Select(x => new XlsxExportColumn(x, this)).ToList();
            if (ShowBands)
                BandRows = CreateExportBandsRows(dataControl.ActualBands);
            TextExportMode = options.TextExportMode;
        }
        /// <summary>
        /// Returns the depth of the band tree, counting the top level as 1. For example, a top band
        /// whose child has a child gives 3, and top-level bands with no children give 1.
        /// </summary>
        int CalculateBandRowCount(List<BandInfo> bands) {
            int CalculateBandRowCount(List<BandInfo> bands, int currentDepth) {
                int rowCount = currentDepth;
                foreach (var band in bands) {
                    if (band.Children.Count > 0)
                        rowCount = System.Math.Max(rowCount, CalculateBandRowCount(band.Children, currentDepth + 1));
                }
                return rowCount;
            }
            return CalculateBandRowCount(bands, 1);
        }
        List<List<XlsxExportBandCell>> CreateExportBandsRows(List<BandInfo> bands) {
            // Creates one empty cell list per band header row before the recursive fill writes
            // into them by level.
            var exportRows = Enumerable.Range(0, CalculateBandRowCount(bands)).Select(_ => new List<XlsxExportBandCell>()).ToList();
            CreateExportBandRows(bands, exportRows, 0);
            return exportRows;
        }
        /// <summary>
        /// Bands with no exportable columns are skipped together with their children. A parent band
        /// first fills its children's rows, then adds its own cell one row tall at its level. A
        /// leaf band's cell spans down to the last row. For example, with 3 rows, a leaf at level 1
        /// with 2 exportable columns gets RowSpan 2 and one empty cell after it, and row 2 gets 2
        /// empty cells. The padding lets a cell's index within its row serve as its column offset.
        /// </summary>
        void CreateExportBandRows(List<BandInfo> bands, List<List<XlsxExportBandCell>> exportRows, int level) {
            XlsxExportBandCell CreateCell(DataControlBandBase band, int columnSpan, int rowSpan) {
                return new XlsxExportBandCell() {
                    Header = band.ActualCaption?.ToString(),
                    Format = CreateBandCellFormat(band),
                    ColumnSpan = columnSpan,
                    RowSpan = rowSpan
                };
            }
            XlsxExportBandCell CreateEmptyCell() {
                return new XlsxExportBandCell() {
                    Format = new ExcelFormat() {
                        Border = DataControlXlsxExporter.CreateCellBorder(ShowHorizontalLines, ShowVerticalLines)
                    }
                };
            }
            // Appends columnSpan minus startFromIndex empty cells. A start of 1 leaves room for
            // the position the band's own cell already fills.
            void FillEmptyCells(List<List<XlsxExportBandCell>> exportRows, int height, int startFromIndex, int columnSpan) {
                for (int i = startFromIndex; i < columnSpan; i++)
                    exportRows[height].Add(CreateEmptyCell());
            }
            foreach (var band in bands) {
                var columnSpan = band.Columns.Count(x => x.AllowExport);
                if (columnSpan == 0)
                    continue;
                if (band.Children.Count > 0) {
                    CreateExportBandRows(band.Children, exportRows, level + 1);
                    exportRows[level].Add(CreateCell(band.Band, columnSpan, 1));
                    FillEmptyCells(exportRows, level, 1, columnSpan);
                }
                else {
                    exportRows[level].Add(CreateCell(band.Band, columnSpan, exportRows.Count - level));
                    FillEmptyCells(exportRows, level, 1, columnSpan);
                    for (int i = level + 1; i < exportRows.Count; i++)
                        FillEmptyCells(exportRows, i, 0, columnSpan);
                }
            }
        }
        /// <summary>
        /// Band cells take their alignment from the band's header alignment and use the same border
        /// rule as the other exported cells.
        /// </summary>
        ExcelFormat CreateBandCellFormat(DataControlBandBase band) {
            return new ExcelFormat() {
                Alignment = new ExcelCellAlignment() {
                    HorizontalAlignment = DataControlXlsxExporter.ConvertHorizontalAlignmentToExcelAlignment(band.HeaderHorizontalAlignment),
                    VerticalAlignment = DataControlXlsxExporter.ConvertVerticalAlignmentToExcelAlignment(band.HeaderVerticalAlignment)
                },
                Border = DataControlXlsxExporter.CreateCellBorder(ShowHorizontalLines, ShowVerticalLines)
            };
        }
        public List<XlsxExportColumn> Columns { get; }
        public bool ShowColumnHeaders { get; }
        public bool ShowBands { get; }
        public bool ShowHorizontalLines { get; }
        public bool ShowVerticalLines { get; }
        /// <summary>
        /// Gives 0 when bands are not shown, because BandRows is then null.
        /// </summary>
        public int BandRowCount { get { return BandRows?.Count ?? 0; } }
        public TextExportMode TextExportMode { get; }
        public List<List<XlsxExportBandCell>> BandRows { get; }
        /// <summary>
        /// A span of 1 in both directions means the exporter does not merge the cell.
        /// </summary>
        public class XlsxExportBandCell {
            public string Header { get; set; }
            public int ColumnSpan { get; set; } = 1;
            public int RowSpan { get; set; } = 1;
            public ExcelFormat Format { get; set; }
        }
    }
}
