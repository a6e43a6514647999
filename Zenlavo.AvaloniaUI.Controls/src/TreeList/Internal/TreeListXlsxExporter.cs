/*
 * Writes the tree list's visible nodes to a worksheet, one row per node in the order
 * TreeListNodeIterator yields them. When grouping is allowed, a node with visible children opens
 * an outline group. The group stays on a stack and is disposed once a node at a shallow enough
 * level arrives. RowCount walks the nodes the same way and caches the visible count for later
 * reads.
 */
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.DataControl.Internal;
using Zenlavo.DocumentProcessing.Exports.ExcelObjectModel;

namespace Zenlavo.AvaloniaUI.Controls.TreeList.Internal
{
    public class TreeListXlsxExporter : DataControlXlsxExporter {
        /// <summary>
        /// Stays null until RowCount is first read, then holds the count; it is never recomputed
        /// afterward.
        /// </summary>
        int? totalVisibleNodesCount;

        public TreeListXlsxExporter(TreeListControlBase treeList) : base(treeList) {
        }

        protected TreeListControlBase DataControl => (TreeListControlBase)base.DataControl;
        protected override int RowCount {
            get {
                if (!totalVisibleNodesCount.HasValue) {
                    totalVisibleNodesCount = CalcTotalVisibleNodesCount();
                }
                return totalVisibleNodesCount.Value;
            }
        }

        protected override void ExportRows(IExcelWorksheet worksheet, IEnumerable<XlsxExportColumn> columns, XlsxExportOptions options) {
            var groupEntities = new Stack<IExcelGroup>();         
            int rowIndex = 0;
            foreach (var node in new TreeListNodeIterator(DataControl.Nodes)) {
                if (node != null && node.IsVisible) {
                    var level = node.Level;
                    // Closes every open group whose OutlineLevel is at least the node's level + 1;
                    // for example, a level-0 node closes any group with OutlineLevel 1 or higher.
                    while (groupEntities.Count > 0 && groupEntities.Peek().OutlineLevel >= level + 1) {
                        groupEntities.Pop().Dispose();
                    }
                    // A cell exports as text when ShouldExportAsText or TextExportMode.Text
                    // applies. Its per-cell format is null whenever formatting applies to the
                    // entire column.
                    ExportRow(worksheet, columns, node,
                        (node, column) => DataControl.GetExportCellValue(node, column.FieldName, ShouldExportAsText(column) || column.TextExportMode == TextExportMode.Text),
                        column => options.ApplyFormattingToEntireColumn ? null : column.CellFormat);

                    if (node.HasVisibleChildren && options.AllowGrouping) {
                        groupEntities.Push(worksheet.BeginGroup(false));
                    }
                    // Only visible nodes advance rowIndex, so progress counts match RowCount.
                    NotifyExportProgress(rowIndex++, options);
                }
            }
            // Disposes groups still open after the last node.
            while (groupEntities.Count > 0) {
                groupEntities.Pop().Dispose();
            }
        }

        int CalcTotalVisibleNodesCount() {
            int result = 0;
            foreach (var node in new TreeListNodeIterator(DataControl.Nodes)) {
                if (node != null && node.IsVisible)
                    result++;
            }
            return result;
        }
    }
}
