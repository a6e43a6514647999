/*
 * Exports a tree list to a paginated report document in which each visible node becomes one detail
 * row, indented by its visible level. The visible-node count and the deepest visible level are
 * computed together on first use and kept; the deepest level sizes the report's indent columns.
 * While the document is generated, the data source queues each node as it yields that node's
 * content. A detail-band hook then dequeues the node and lays out its indent and expand controls.
 * Page hooks adjust borders on indent cells, at the bottom of each page and along each page's
 * right edge.
 */
using Zenlavo.DocumentProcessing.Pagination.Drawing;
using Zenlavo.DocumentProcessing.Pagination.RemObjects;
using Zenlavo.DocumentProcessing.Reports;
using Zenlavo.DocumentProcessing.Reports.Bands;
using Zenlavo.DocumentProcessing.Reports.Controls;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.DataControl.Internal;
using Zenlavo.AvaloniaUI.Controls.DataGrid.Internal;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Zenlavo.DocumentProcessing.Pagination.Generating;
using Zenlavo.DocumentProcessing.Reports.Events;

namespace Zenlavo.AvaloniaUI.Controls.TreeList.Internal
{
    /// <summary>
    /// Keeps a FIFO queue that pairs yielded row content with its tree node, plus lazily filled
    /// counts taken from the tree's visible nodes.
    /// </summary>
    public class TreeListExporter : DataControlExporter
    {
        Queue<TreeListNode> nodes = new Queue<TreeListNode>();
        int? nodesCount;
        int? maxLevel;
        readonly TreeListControl treeList;

        /// <summary>
        /// Reading this or MaxLevel runs UpdateNodesData on first access; both cached values are
        /// filled by that single pass.
        /// </summary>
        protected override int DataRowCount
        {
            get
            {
                if (!nodesCount.HasValue)
                    UpdateNodesData();
                return nodesCount.Value;
            }
        }

        int MaxLevel
        {
            get
            {
                if (!maxLevel.HasValue)
                    UpdateNodesData();
                return maxLevel.Value;
            }
        }

        public TreeListExporter(TreeListControl treeList)
        {
            this.treeList = treeList;
        }

        protected override MxReport CreateReport(PageExportOptions options)
        {
            // MaxLevel is passed in so the converter can build one indent column per level, 0
            // through MaxLevel, ahead of the content cell.
            TreeListReportConverter converter = new TreeListReportConverter(treeList, MaxLevel, options, new PageExportColors());
            return converter.Convert();
        }


        protected override IRemDocument CreateDocumentCore()
        {
            // Clearing drops nodes left over from an earlier export, so the first dequeue matches
            // the first yielded row.
            nodes.Clear();
            ReportBand.DataSource = CreateDataSource();

            MxBand childBand = ReportBand.Bands.FirstOrDefault(x => x.BandType == MxBandType.Detail);
            EventHandler<EventArgs> beforeCreateBandHandler = null;
            
            if (childBand != null)
            {
                TreeListNode prevNode = null;
                beforeCreateBandHandler = (sender, e) =>
                {
                    if (nodes.Count == 0)
                        return;
                    TreeListNode node = nodes.Dequeue();
                    MxBand band = sender as MxBand;
                    // Runs only when the band has more controls than MaxLevel. Controls
                    // 0..MaxLevel are the indent expand controls, and control MaxLevel+1 holds the
                    // row content.
                    if (MaxLevel < band.Controls.Count)
                    {
                        for (int i = 0; i <= node.VisibleLevel; i++)
                        {
                            MxExpandControl intentControl = band.Controls[i] as MxExpandControl;
                            intentControl.CanRender = true;
                            intentControl.Visible = false;
                            intentControl.Expanded = null;
                        }
                        for (int i = node.VisibleLevel + 1; i <= MaxLevel; i++)
                        {
                            band.Controls[i].CanRender = false;
                        }

                        // The expand control at the node's own level shows an expanded glyph if
                        // the node has visible children. Otherwise it is shown without a glyph
                        // state only for the first row, or when this row is deeper than the
                        // previous one.
                        MxExpandControl activeExpandControl = band.Controls[node.VisibleLevel] as MxExpandControl;
                        if (node.HasVisibleChildren)
                        {
                            activeExpandControl.Visible = true;
                            activeExpandControl.Expanded = true;
                        }
                        else if (prevNode == null || prevNode.VisibleLevel < node.VisibleLevel)
                        {
                            activeExpandControl.Visible = true;
                        }
                        MxControl control = band.Controls[MaxLevel + 1];
                        // Example: with MaxLevel 2, a level-0 node gets column 1 and span 3, while
                        // a level-2 node gets column 3 and span 1. The content always ends in the
                        // last column.
                        control.ColumnIndex = node.VisibleLevel + 1;
                        control.ColumnSpan = MaxLevel - node.VisibleLevel + 1;
                        band.UpdateContolLayout();
                    }
                    prevNode = node;
                };
                childBand.BeforeCreateBand += beforeCreateBandHandler;
            }
            EventHandler<PageChangeEventArgs> pageChangeHandler = null;
            EventHandler<PageChangeEventArgs> pageCompleteHandler = null;
            EventHandler<PageEventArgs> pageAddedHandler = null;
            try
            {
                IRemBand prevBand = null;
                int prevLevel = -1;
                // Counts the Offset-tagged indent objects of each detail row, from -1 upward.
                // After a group header all of them are shown. On the first row of a page their
                // borders are removed. Otherwise only the first prevLevel+1 lose borders. For
                // example, after a row with 3 offsets, a row with 4 keeps the border on its 4th
                // only.
                pageChangeHandler = (sender, e) =>
                {
                    if (e.Band == null || e.Band.BandType != RemBandType.Detail)
                    {
                        prevBand = e.Band;
                        return;
                    }
                    int index = -1;
                    if (prevBand?.BandType == RemBandType.GroupHeader)
                    {
                        foreach (IRemObject line in e.Band.Objects.Where(x => Equals(x?.Tag, RemObjectTag.Offset)))
                        {
                            index++;
                            line.Visible = true;
                        }
                    }
                    else if (prevBand == null)
                    {
                        foreach (IRemObject line in e.Band.Objects.Where(x => Equals(x?.Tag, RemObjectTag.Offset)))
                        {
                            index++;
                            line.StyleId = SetBorderStyle(e.ResourceStorage, line.StyleId, BorderStyle.None);
                        }
                    }
                    else if (prevLevel >= 0)
                    {
                        foreach (IRemObject line in e.Band.Objects.Where(x => Equals(x?.Tag, RemObjectTag.Offset)))
                        {
                            index++;
                            if (index <= prevLevel)
                                line.StyleId = SetBorderStyle(e.ResourceStorage, line.StyleId, BorderStyle.None);
                        }
                    }
                    prevLevel = index;
                    prevBand = e.Band;
                };
                Page.PageChange += pageChangeHandler;

                // Restyles every non-Offset object in the band with a bottom border. Resetting
                // prevBand and prevLevel makes the next page's first detail row take the prevBand
                // == null branch.
                pageCompleteHandler = (sender, e) =>
                {
                    foreach (IRemObject line in e.Band.Objects.Where(x => !Equals(x.Tag, RemObjectTag.Offset)))
                        line.StyleId = ChangeBorderStyle(e.ResourceStorage, line.StyleId, BorderStyle.Bottom);
                    prevBand = null;
                    prevLevel = -1;
                };
                Page.PageComplete += pageCompleteHandler;

                // A RightBorder-tagged object gets a right border when it starts inside the clip
                // and its right edge is within 1 unit of the clip's right edge.
                pageAddedHandler = (sender, e) =>
                {
                    RectangleF clip = e.ClipBounds;
                    foreach (IRemObject obj in e.Page.Objects)
                    {
                        if (obj.Tag == RemObjectTag.RightBorder &&
                            obj.Left >= clip.Left &&
                            Math.Abs(obj.Right - clip.Right) < 1)
                        {
                            obj.StyleId = ChangeBorderStyle(e.ResourceStorage, obj.StyleId, BorderStyle.Right);
                        }
                    }
                };
                Page.PageAdded += pageAddedHandler;

                // Generation runs while the handlers are attached; they keep their state in the
                // closure variables above.
                return Report.GenerateDocument();
            }
            finally
            {
                // Detaching in finally keeps handlers, and their captured per-call state, from
                // piling up on Page across exports, even when generation throws.
                Page.PageChange -= pageChangeHandler;
                Page.PageComplete -= pageCompleteHandler;
                Page.PageAdded -= pageAddedHandler;
                if (childBand != null)
                    childBand.BeforeCreateBand -= beforeCreateBandHandler;
            }
        }


        IEnumerable<object> CreateDataSource()
        {
            // Lazy: nodes are queued only as the report pulls items, so the queue stays in step
            // with BeforeCreateBand dequeues.
            foreach (TreeListNode node in new TreeListNodeIterator(treeList.Nodes, false))
            {
                if (node.IsVisible)
                {
                    // A node equal to the current queue head is not queued again.
                    if (nodes.Count == 0 || nodes.Peek() != node)
                        nodes.Enqueue(node);
                    yield return node.Content;
                }
            }
        }

        void UpdateNodesData()
        {
            // An empty or fully hidden tree yields a count of 0 and a level of 0, because lvl
            // starts at 0.
            int c = 0;
            int lvl = 0;
            foreach (TreeListNode node in new TreeListNodeIterator(treeList.Nodes, false))
            {
                if (node != null && node.IsVisible)
                {
                    c++;
                    lvl = Math.Max(lvl, node.VisibleLevel);
                }
            }

            nodesCount = c;
            maxLevel = lvl;
        }
    }
}
