/*
 * Writes a grid's rows to an xlsx worksheet, turning group rows into outline groups. ExportRows
 * first expands every group inside a data update so all rows are visible. It then walks visible
 * rows in order, writing data rows cell by cell and group rows as bold captions. Open groups sit
 * on a stack and are disposed as the row level rises back. Afterwards the groups are collapsed and
 * the data refreshed.
 */
using Avalonia.Controls;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.DataControl.Data;
using Zenlavo.AvaloniaUI.Controls.DataControl.Internal;
using Zenlavo.DocumentProcessing.Exports.ExcelObjectModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid.Internal {
    public class DataGridXlsxExporter : DataControlXlsxExporter {
        public DataGridXlsxExporter(DataGridControl gridControl) : base(gridControl) {
        }
        protected DataGridControl DataControl {
            get { return (DataGridControl)base.DataControl; }
        }
        protected GridDataController DataController {
            get { return DataControl.DataController;  }
        }

        /// <summary>
        /// Group rows are bold, and their borders follow the export options, falling back to the
        /// grid's own line settings when an option is null.
        /// </summary>
        protected virtual ExcelFormat CreateGroupRowFormat(XlsxExportOptions options) {
            return new ExcelFormat() {
                Font = new ExcelFont() {
                   Bold = true
                },
                Border = CreateCellBorder(options.ShowHorizontalLines ?? DataControl.ShowHorizontalLines, options.ShowVerticalLines ?? DataControl.ShowVerticalLines)
            };
        }
        /// <summary>
        /// This is read again on each loop pass, so it reflects the grid after all groups are
        /// expanded.
        /// </summary>
        protected override int RowCount {
            get { return DataControl.VisibleRowCountCore; }
        }
        protected override void ExportRows(IExcelWorksheet worksheet, IEnumerable<XlsxExportColumn> columns, XlsxExportOptions options) {
            OnBeforeExportRows();
            Stack<IExcelGroup> groupStack = new Stack<IExcelGroup>();
            ExcelFormat groupRowFormat = CreateGroupRowFormat(options);
            for(int index = 0; index < RowCount; index++) {
                int rowIndex = DataControl.GetRowIndexByVisibleRowIndex(index);
                int rowLevel = DataControl.GetRowLevel(rowIndex);
                // Closes every group opened at this row's level or deeper; for example, a level-0
                // row pops a group whose OutlineLevel is 1, so sibling groups don't nest.
                while(groupStack.Count > 0 && groupStack.Peek().OutlineLevel >= rowLevel + 1)
                    groupStack.Pop().Dispose();
                if(DataControl.IsGroupRow(rowIndex)) {
                    // When grouping is off, group rows are skipped entirely and only data rows are
                    // written.
                    if(options.AllowGrouping) {
                        groupStack.Push(ExportGroupRow(worksheet, columns, rowIndex, rowLevel, groupRowFormat));
                    }
                }
                else
                    ExportRow(worksheet, columns, rowIndex,
                      (rowIndex, column) => DataControl.GetExportCellValue(rowIndex, column.FieldName, ShouldExportAsText(column) || column.TextExportMode == TextExportMode.Text),
                      (column) => options.ApplyFormattingToEntireColumn ? null : column.CellFormat);
                NotifyExportProgress(index, options);
            }
            // Groups still open after the last row are closed here.
            while(groupStack.Count > 0)
                groupStack.Pop().Dispose();
            OnAfterExportRows();
        }
        protected IExcelGroup ExportGroupRow(IExcelWorksheet worksheet, IEnumerable<XlsxExportColumn> columns, int rowIndex, int rowLevel, ExcelFormat format) {
            // Only the first column gets the caption "Field: value", taken from the sorted column
            // at this row's level, and every cell gets the bold group format.
            ExportRow(worksheet, columns, rowIndex, (rowIndex, column) => {
                if(column.Index != 0) return null;
                IDataFieldInfo field = DataControl.SortedColumns[rowLevel];
                if(field == null) return null;
                return string.Concat(field.FieldName, ": ", DataControl.GetGroupValueDisplayText(rowIndex, field.FieldName));
            }, (column) => format);
            // The group begins after its caption row, so it holds only the rows that follow, until
            // the stack in ExportRows disposes it.
            return worksheet.BeginGroup(collapsed: false);
        }
        void OnBeforeExportRows() {
            // Auto-expand is turned off before expanding, and OnAfterExportRows restores it from
            // the grid's own setting.
            DataController.AutoExpandAllGroups = false;
            DataControl.BeginDataUpdate();
            DataController.ExpandAllGroups();
        }
        void OnAfterExportRows() {
            DataController.CollapseAllGroups();
            DataControl.CancelDataUpdate();
            DataController.UpdateData(true);
            DataController.AutoExpandAllGroups = DataControl.AutoExpandAllGroups;
        }
    }
}
