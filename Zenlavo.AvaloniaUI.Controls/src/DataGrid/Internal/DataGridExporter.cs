/*
 * Exports the data grid as a paginated document. GridReportConverter builds a report layout from
 * the grid's visible columns, group columns, bands and headers. DataGridExporter then supplies the
 * grid's visible rows as data and generates the document, expanding every group while the rows are
 * read and restoring the grid afterwards. While generation runs, page event handlers adjust
 * borders and show an offset cell after a report header band. RemObjectTag supplies the marker
 * values that connect converter controls to those handlers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.DataControl.Internal;
using Zenlavo.DocumentProcessing.Pagination.Drawing;
using Zenlavo.DocumentProcessing.Pagination.Generating;
using Zenlavo.DocumentProcessing.Pagination.RemObjects;
using Zenlavo.DocumentProcessing.Reports;
using Zenlavo.DocumentProcessing.Reports.Bands;
using Zenlavo.DocumentProcessing.Reports.Controls;
using Zenlavo.DocumentProcessing.Reports.Events;
using Zenlavo.Drawing.Internal;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid.Internal
{
    public class DataGridExporter : DataControlExporter
    {
        readonly DataGridControl gridControl;
        /// <summary>
        /// Set only when the data source is first enumerated, so DataRowCount reads zero until
        /// then.
        /// </summary>
        int dataRowCount;

        protected override int DataRowCount { get { return dataRowCount; } }

        public DataGridExporter(DataGridControl gridControl)
        {
            this.gridControl = gridControl;
        }

        protected override MxReport CreateReport(PageExportOptions options)
        {
            // A new converter is built on each call, so the layout reflects the grid's state at
            // that moment.
            var converter = new GridReportConverter(gridControl, options, new PageExportColors());
            return converter.Convert();
        }

        protected override IRemDocument CreateDocumentCore()
        {
            // An object ends at the clip rectangle when it starts inside it and its right edge
            // lies within one unit of the clip's right edge.
            static bool EndsWith(IRemObject r1, RectangleF r2) => r1.Left >= r2.Left && Math.Abs(r1.Right - r2.Right) < 1f;
            void setRightBorder(object? sender, PageEventArgs e)
            {
                RectangleF clipRect = e.ClipBounds;
                foreach(IRemObject remObject in e.Page.Objects)
                {
                    // Only cells tagged RightBorder that end at the page's clip edge gain a right
                    // border. Other cells rely on the next cell's left border.
                    if(remObject.Tag == RemObjectTag.RightBorder && EndsWith(remObject, clipRect))
                        remObject.StyleId = ChangeBorderStyle(e.ResourceStorage, remObject.StyleId, BorderStyle.Right);
                }
            }
            // Shared by setOffset and showShades: it holds the last band seen and is cleared by
            // showShades on PageComplete, so tracking restarts for the next page.
            IRemBand prevBand = null;
            void setOffset(object? sender, PageChangeEventArgs e)
            {
                if(prevBand == null)
                    prevBand = e.Band;
                else
                {
                    // Only the band directly after a report header band has its leading
                    // Offset-tagged object made visible.
                    if(prevBand.BandType == RemBandType.ReportHeader)
                    {
                        IRemObject remObject = e.Band.Objects.FirstOrDefault();
                        if(remObject != null && object.Equals(remObject.Tag, RemObjectTag.Offset))
                            remObject.Visible = true;
                    }
                    prevBand = e.Band;
                }
            }
            void showShades(object? sender, PageChangeEventArgs e)
            {
                prevBand = null;
                // Offset objects are skipped, and every other object of the completed band gets a
                // bottom border.
                IEnumerable<IRemObject> remObjects = e.Band.Objects.Where(x => !object.Equals(x.Tag, RemObjectTag.Offset));
                foreach(var remObject in remObjects)
                {
                    remObject.StyleId = ChangeBorderStyle(e.ResourceStorage, remObject.StyleId, BorderStyle.Bottom);
                }
            }
            try
            {
                // CreateDataSource is an iterator, so groups are expanded and rows read only when
                // GenerateDocument enumerates it.
                ReportBand.DataSource = CreateDataSource();
                Page.PageChange += setOffset;
                Page.PageComplete += showShades;
                Page.PageAdded += setRightBorder;
                return Report.GenerateDocument();
            }
            finally
            {
                // The handlers are detached in finally, so they are removed even when generation
                // throws.
                Page.PageChange -= setOffset;
                Page.PageComplete -= showShades;
                Page.PageAdded -= setRightBorder;
            }
        }

        IEnumerable<object> CreateDataSource()
        {
            try
            {
                ExpandAllGroups();
                dataRowCount = gridControl.VisibleRowCount;
                // VisibleRowCount is re-read on every step. Visible rows with a negative row index
                // are skipped, so only source items reach the report.
                for(int visibleIndex = 0; visibleIndex < gridControl.VisibleRowCount; visibleIndex++)
                {
                    int rowIndex = gridControl.GetRowIndexByVisibleRowIndex(visibleIndex);
                    if(rowIndex >= 0)
                        yield return gridControl.GetSourceItemByRowIndex(rowIndex);
                }
            }
            finally
            {
                // Runs when enumeration ends or the enumerator is disposed, which undoes the
                // expansion even if generation stops early.
                RollbackExpandAllGroups();
            }
        }

        void ExpandAllGroups()
        {
            // Auto-expansion is switched off and the update begun before expanding, so the
            // expansion happens inside the update that RollbackExpandAllGroups cancels.
            gridControl.DataController.AutoExpandAllGroups = false;
            gridControl.BeginDataUpdate();
            gridControl.DataController.ExpandAllGroups();
        }

        void RollbackExpandAllGroups()
        {
            gridControl.DataController.CollapseAllGroups();
            // The update is cancelled rather than ended, then the data is refreshed and
            // AutoExpandAllGroups is restored from the grid's own setting.
            gridControl.CancelDataUpdate();
            gridControl.DataController.UpdateData(true);
            gridControl.DataController.AutoExpandAllGroups = gridControl.AutoExpandAllGroups;
        }
    }

    public class GridReportConverter : DataControlReportConverter
    {
        readonly DataGridControl grid;
        readonly List<ColumnBase> groupColumns;
        /// <summary>
        /// A set export option overrides the grid's own value, and bands are shown only if the grid
        /// has at least one actual band.
        /// </summary>
        protected override bool ShowBands { get { return (Options.ShowBands ?? grid.ShowBandsCore) && grid.ActualBands.Count > 0; } }
        protected override bool ShowColumnHeaders { get { return Options.ShowColumnHeaders ?? grid.ShowColumnHeadersCore; } }
        public GridReportConverter(DataGridControl grid, PageExportOptions options, PageExportColors colors) : base(options, colors)
        {
            this.grid = grid;
            this.groupColumns = GetGroupColumns(grid);
        }

        public MxReport Convert()
        {
            // Grouped columns are left out of the data cells unless the grid shows grouped
            // columns.
            var dataSource = grid.VisibleColumns.Where(x => grid.ShowGroupedColumns || !groupColumns.Contains(x)).ToList();
            var dataRows = new List<MxBand>();
            // Stays -1 without a column header, so group header levels start at 0. With a header
            // at level L, they start at L+1.
            var dataRowLevel = -1;
            var columnHeader = CreateColumnHeader(dataSource, AllBands(grid.Bands).ToList(), grid.HeaderPanelMinHeight, groupColumns.Count);
            if(columnHeader != null)
            {
                dataRowLevel = columnHeader.Level;
                dataRows.Add(columnHeader);
            }
            // Builds one control row at the grid's minimum row height, with its columns and cells
            // starting after one slot per group column.
            var dataRowBand = new MxBand
            {
                BandType = MxBandType.Control,
                ControlRows = { new RowDefinition() { Height = LengthFromPixels(grid.RowMinHeight) } },
                ControlColumns = CreateColumnDefinitions(dataSource, groupColumns.Count).ToList(),
                Controls = CreateRowCells(dataSource, groupColumns.Count, Colors.DetailBackgorund).ToList()
            };
            MxMargins margins = ToMxMargins(Options.Margins);

            // The page holds a page header and one report band. Its nested bands run in order: the
            // column header if present, one group header per group column, then the data row band.
            var reportDataSource = new MxReport()
            {
                Pages =
                {
                    new MxPage
                    {
                        PaperKind = Options.PaperKind,
                        Landscape = Options.Landscape,
                        Margins = margins,
                        Width = GetPageWidth(dataSource, margins),
                        BandRows = { new RowDefinition() { Height = new MxLength(1, MxUnitType.Auto) } },
                        BandColumns = { new ColumnDefinition() { Width = new MxLength(1, MxUnitType.Auto) } },
                        Bands =
                        {
                            CreatePageHeader(),
                            new MxReportBand
                            {
                                RowIndex = 0,
                                ColumnIndex = 0,
                                Bands = dataRows.Concat(CreateGroupHeaders(dataRowLevel, grid.RowMinHeight, Colors.GroupHeaderBackground)).Append(dataRowBand).ToList()
                            }
                        }
                    }
                }
            };
            return reportDataSource;
        }

        IEnumerable<MxControl> CreateRowCells(IReadOnlyList<ColumnBase> source, int startColumnIndex, Color backgroundColor)
        {
            // With group columns, one offset control sits in the last offset column. For example,
            // two group columns and three data columns put the offset at column 1 and the cells at
            // columns 2, 3 and 4.
            if(startColumnIndex > 0)
                yield return CreateOffset<MxControl>(0, startColumnIndex - 1);
            RemStyle style = new StyleBuilder(CreateStyle()).SetBorderStyle(BorderStyle.Left | BorderStyle.Top).SetBackgroundColor(backgroundColor).Build();
            RemStyle style2 = new StyleBuilder(CreateStyle()).SetBorderStyle(BorderStyle.Left | BorderStyle.Top | BorderStyle.Right).SetBackgroundColor(backgroundColor).Build();
            // Every cell draws left and top borders, and only the last one adds a right border, so
            // each row is closed once.
            for(int i = 0; i < source.Count; i++)
                if(i < source.Count - 1)
                {
                    // when the last column is excluded from a new page, its right border must be shown.
                    MxControl control = CreateDataControl(source[i], style, rowIndex: 0, columnIndex: startColumnIndex + i);
                    control.Tag = RemObjectTag.RightBorder;
                    yield return control;
                }
                else
                    yield return CreateDataControl(source[i], style2, rowIndex: 0, columnIndex: startColumnIndex + i);
        }

        /// <summary>
        /// Grouping columns are the first GroupCount columns in sort-index order, taken from the
        /// columns that have a non-negative sort index.
        /// </summary>
        static List<ColumnBase> GetGroupColumns(DataGridControl grid) =>
            grid.Columns.Where(x => x.SortIndex >= 0).OrderBy(x => x.SortIndex).Take(grid.GroupCount).ToList<ColumnBase>();

        IEnumerable<MxGroupHeaderBand> CreateGroupHeaders(int level, double rowMinHeight, Color backgroundColor)
        {
            var _headerFont = CreateFont(GraphicsFontStyle.Regular, FontWeight.SemiBold, FontStretch.Normal);
            // The caption style draws left and top borders and the value style draws top and
            // right, so the pair forms one bordered header.
            RemStyle style1 = new StyleBuilder(CreateStyle(_headerFont))
                .SetBorderStyle(BorderStyle.Left | BorderStyle.Top)
                .SetBackgroundColor(backgroundColor)
                .Build();
            RemStyle style2 = new StyleBuilder(CreateStyle(_headerFont))
                .SetBorderStyle(BorderStyle.Top | BorderStyle.Right)
                .SetBackgroundColor(backgroundColor)
                .Build();
            // For group level i, the header has i fixed offset columns of Offset width, a stretch
            // column for the caption and an auto column for the value. An offset control sits at
            // column i-1 when i is above zero.
            for(int level2 = 0; level2 < this.groupColumns.Count; level2++)
            {
                ColumnBase column = this.groupColumns[level2];
                // Levels rise by one per group column from the starting level. The expression is
                // the field name in braces, or empty when the column has no field name.
                yield return new MxGroupHeaderBand
                {
                    ControlRows =
                    {
                        new RowDefinition() { Height = LengthFromPixels(rowMinHeight) }
                    },
                    ControlColumns = CreateGridColumnDefinitions(level2).ToList(),
                    Level = ++level,
                    Expression = !string.IsNullOrEmpty(column.FieldName) ? "{" + column.FieldName + "}" : string.Empty,
                    Controls = YieldOffset(level2 - 1)
                        .Concat(CreateGroupHeaderControls(column, style1, style2, rowIndex: 0, columnIndex: level2)).ToList()
                };
            }
        }

        static IEnumerable<MxControl> CreateGroupHeaderControls(ColumnBase column, RemStyle style1, RemStyle style2, int rowIndex, int columnIndex)
        {
            // The caption is built from the field name followed by a colon.
            yield return new MxTextControl
            {
                RowIndex = rowIndex,
                ColumnIndex = columnIndex,
                Text = column.FieldName + ": ",
                Style = new RemStyle(style1) { HorizontalTextAlignment = TextAlignment.Left },
                HorizontalTextAlignment = TextAlignment.Left
            };
            // Text editor columns get a mask control with the editor's corrected display format,
            // and the editor's mask only when MaskUseAsDisplayFormat is set. Other columns get a
            // plain text control bound to the same expression.
            if(column.ActualEditorProperties is Editors.TextEditorProperties textEditorProperties)
            {
                var maskControl = new MxTextMaskControl
                {
                    RowIndex = rowIndex,
                    ColumnIndex = columnIndex + 1,
                    Expression = GetExpression(column.FieldName),
                    DisplayFormatString = CorrectDisplayFormat(textEditorProperties.DisplayFormatString),
                    Style = new RemStyle(style2) { HorizontalTextAlignment = TextAlignment.Left },
                    HorizontalTextAlignment = TextAlignment.Left
                };
                if(textEditorProperties.MaskUseAsDisplayFormat)
                {
                    maskControl.Mask = textEditorProperties.Mask;
                    maskControl.MaskType = textEditorProperties.MaskType;
                }
                yield return maskControl;
            }
            else
                yield return new MxTextControl
                {
                    RowIndex = rowIndex,
                    ColumnIndex = columnIndex + 1,
                    Expression = GetExpression(column.FieldName),
                    Style = new RemStyle(style2) { HorizontalTextAlignment = TextAlignment.Left },
                    HorizontalTextAlignment = TextAlignment.Left
                };
        }

        IEnumerable<MxControl> YieldOffset(int columnIndex)
        {
            // A negative index, as for the first group level, yields no offset control.
            if(columnIndex >= 0)
                yield return CreateOffset<MxControl>(rowIndex: 0, columnIndex: columnIndex);
        }

        IEnumerable<ColumnDefinition> CreateGridColumnDefinitions(int offsetCount)
        {
            for(int i = 0; i < offsetCount; i++)
                yield return new ColumnDefinition() { Width = new MxLength(this.Offset, MxUnitType.Pixel) };
            yield return new ColumnDefinition() { Width = new MxLength(1, MxUnitType.Stretch) };
            yield return new ColumnDefinition() { Width = new MxLength(1, MxUnitType.Auto) };
        }
    }

    /// <summary>
    /// Marker values stored in control tags. The exporter's page handlers match objects against
    /// these same instances to find right-border cells and offset cells.
    /// </summary>
    static class RemObjectTag
    {
        public static object Offset { get; private set; } = "Offset";
        public static object RightBorder { get; private set; } = "RightBorder";
    }
}
