/*
 * Builds a paginated report layout for a tree list: one optional column-header band and one
 * row-template band, placed on a single page after a page header. Both bands reserve maxNodeLevel
 * + 1 leading offset columns ahead of the visible data columns. Each data cell's grid column is
 * shifted by that offset. Export options supply paper kind, orientation, margins and page width,
 * and the colors supply the cell background.
 */
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.DataControl.Internal;
using Zenlavo.AvaloniaUI.Controls.DataGrid.Internal;
using Zenlavo.DocumentProcessing.Pagination.RemObjects;
using Zenlavo.DocumentProcessing.Reports;
using Zenlavo.DocumentProcessing.Reports.Bands;
using Zenlavo.DocumentProcessing.Reports.Controls;

namespace Zenlavo.AvaloniaUI.Controls.TreeList.Internal {
    public class TreeListReportConverter : DataControlReportConverter {
        readonly TreeListControl treeList;
        readonly int maxNodeLevel;

        public TreeListReportConverter(TreeListControl treeList, int maxNodeLevel, PageExportOptions options, PageExportColors colors)
            : base(options, colors) {
                this.treeList = treeList;
                this.maxNodeLevel = maxNodeLevel;
        }

        public MxReport Convert() {
            var columns = treeList.VisibleColumns.ToList();
            var bands = new List<MxBand>();
            // The indent width is one offset column per level plus one; for example, maxNodeLevel
            // 2 gives 3 offset columns, and data columns start at grid column 3.
            int totalOffset = maxNodeLevel + 1;

            // The header gets the same offset so that its columns line up with the row cells
            // below; when CreateColumnHeader returns null, the report has only the row band.
            var headerBand = CreateColumnHeader(columns, AllBands(treeList.Bands).ToList(),
                treeList.HeaderPanelMinHeight, totalOffset);
            if (headerBand != null)
                bands.Add(headerBand);

            var rowCells = new MxBand() {
                BandType = MxBandType.Row,
                ControlRows = { new RowDefinition() { Height = LengthFromPixels(treeList.RowMinHeight) } },
            }; ;
            // The column definitions and the cells must use the same offset count, or the cells
            // would land in the wrong grid columns.
            rowCells.ControlColumns = CreateColumnDefinitions(columns, totalOffset).ToList();
            rowCells.Controls = CreateRowCells(columns, totalOffset, Colors.DetailBackgorund).ToList();
            bands.Add(rowCells);

            var internalMargins = ToMxMargins(Options.Margins);
            // The page has a single band row and band column that each take all free space, and
            // the report band is placed at cell 0,0 after the page header.
            return new MxReport() {
                Pages = { new MxPage() {
                        PaperKind = Options.PaperKind,
                        Landscape = Options.Landscape,
                        Margins = internalMargins,
                    Width = GetPageWidth(columns, internalMargins),
                    BandRows = { new RowDefinition() { Height = new MxLength(1f, MxUnitType.FractionOfFreeSpace) } },
                    BandColumns = { new ColumnDefinition() { Width = new MxLength(1f, MxUnitType.FractionOfFreeSpace) }},        
                    Bands = {
                        CreatePageHeader(),
                        new MxReportBand() {
                            RowIndex = 0,
                            ColumnIndex = 0,
                            Bands = bands
                        }

                    }
                }}
            };
        }

        IEnumerable<MxControl> CreateRowCells(IReadOnlyList<ColumnBase> source, int offsetCount, System.Drawing.Color backgroundColor) {
            // Fills grid columns 0 to offsetCount - 1 of row 0 with MxExpandControl cells whose
            // Expanded is null.
            for(int i = 0; i < offsetCount; i++) {
                yield return CreateOffset<MxExpandControl>(0, i, x => x.Expanded = null);
            }
            var style = new StyleBuilder(CreateStyle(12f))
                .SetBorderStyle(Zenlavo.DocumentProcessing.Pagination.Drawing.BorderStyle.Single)
                .SetBackgroundColor(backgroundColor)
                .Build();
            var lastRowStyle = new StyleBuilder(CreateStyle(12f))
                .SetBorderStyle(Zenlavo.DocumentProcessing.Pagination.Drawing.BorderStyle.Double)
                .SetBackgroundColor(backgroundColor)
                .Build();

            for (int i = 0; i < source.Count; i++) {
                // Every column but the last gets the single-border style and the RightBorder tag;
                // the last column gets the double-border lastRowStyle and no tag.
                if (i < source.Count - 1) {
                    var control = CreateDataControl(source[i], style, 0, i + offsetCount);
                    control.Tag = RemObjectTag.RightBorder;
                    yield return control;
                } else {
                    yield return CreateDataControl(source[i], lastRowStyle, 0, i + offsetCount);
                }
            }
        }
    }
}
