/*
 * Collects rows of navigable ribbon items and records each item's navigation bounds relative to
 * the owner control as each row is added. RibbonNavigationInfo keeps rows in insertion order,
 * gives each row its index, and caches the subset of group rows on demand. Adding a row discards
 * that cache. RibbonNavigatableRow holds one row's items and a last-item index, which
 * ResetLastIndices sets to -1 on every row.
 */
using Avalonia;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.Ribbon.Internal {
    public class RibbonNavigationInfo {
        public RibbonNavigationInfo(RibbonNavigation navigation) {
            Navigation = navigation;
        }
        RibbonNavigation Navigation { get; set; }

        List<RibbonNavigatableRow> rows = new List<RibbonNavigatableRow>();
        /// <summary>
        /// Cache for PageGroupRows; null means it must be rebuilt from Rows on the next read.
        /// </summary>
        List<RibbonNavigatableRow> groupRows;

        public IReadOnlyList<RibbonNavigatableRow> Rows {
            get { return rows; }
        }

        public List<RibbonNavigatableRow> PageGroupRows {
            get {
                if(groupRows == null)
                    groupRows = GetGroupRows();
                return groupRows;
            }
        }

        public int Count { get { return Rows.Count; } }
        List<RibbonNavigatableRow> GetGroupRows() {
            // Keeps only rows whose type is one of the three group-row types, in their original
            // row order.
            return Rows.Where(r=>r.Type == RibbonNavigatableRowType.GroupRow1 || r.Type == RibbonNavigatableRowType.GroupRow2 || r.Type == RibbonNavigatableRowType.GroupRow3).ToList();
        }

        public void AddRow(RibbonNavigatableRow row) {
            rows.Add(row);
            // The index equals the row's position in Rows, so the first row added gets 0.
            row.Index = Rows.Count - 1;
            // Drops the cache so the next PageGroupRows read includes the new row if it is a group
            // row.
            groupRows = null;
            foreach (var item in row.Items) {
                // This is the item's top-left corner in the owner control's coordinates. When it
                // is null, the item's NavigationBounds are left as they were.
                var itemLocation = item.TranslatePoint(new Point(0, 0), Navigation.Owner.Control);
                if (item is ToolbarItem ti) {
                    var itemLayout = RibbonPageGroupItemsPanel.GetLayoutInfo(ti);
                    // A toolbar item with a nonzero column width uses that width and its own
                    // height. For example, a column width of 80 and an item size of 40x22 give
                    // bounds of 80x22 at the item's location.
                    if(itemLayout != null && itemLayout.ColumnWidth != 0 && itemLocation != null) {
                        item.NavigationBounds = new Rect(itemLocation.Value, new Size(itemLayout.ColumnWidth, item.Bounds.Height));
                        continue;
                    }
                }
                if(itemLocation != null)
                    item.NavigationBounds = new Rect(itemLocation.Value, item.Bounds.Size);
            }
        }

        public void ResetLastIndices() {
            foreach (var item in Rows) {
                item.ResetLastItemIndex();
            }
        }

        /// <summary>
        /// Returns true only when the item belongs to a group row; a null item returns false.
        /// </summary>
        public bool IsItemLocatedInRibbonPanel(INavigationItem item) {
            if(item == null)
                return false;
            foreach(var row in PageGroupRows) {
                if(row.Items.Contains(item))
                    return true;
                }
            return false;
            }
    }
    public class RibbonNavigatableRow {     
        List<INavigationItem> items = new List<INavigationItem>();
        public int Index { get; set; }
        public RibbonNavigatableRowType Type { get; set; }
        public IReadOnlyList<INavigationItem> Items {
            get { return items; }
        }
        public int LastItemIndex { get; set; }
        public void ResetLastItemIndex() {
            LastItemIndex = -1;
        }
        public void Add(INavigationItem item) {
            if (item == null)
                throw new ArgumentException("item should not be null");
            items.Add(item);
        }
        public void AddRange(IEnumerable items) {
            foreach (var item in items) {
                if (item is INavigationItem ni)
                    Add(ni);
            }
        }
    }
}
