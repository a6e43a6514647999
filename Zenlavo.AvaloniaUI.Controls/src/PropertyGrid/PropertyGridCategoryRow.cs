/*
 * Category row that groups child rows under one expandable header and starts expanded. Its lazily
 * created Rows collection is what the base class syncs with RowsSource and watches for changes.
 * Expanding, collapsing or editing the rows is reported to the owning grid so it can rebuild its
 * row data.
 */
using Avalonia.Metadata;
using Zenlavo.AvaloniaUI.Controls.PropertyGrid.Visuals;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid {
    public class PropertyGridCategoryRow : PropertyGridExpandableRowBase {
        ObservableCollection<PropertyGridRowBase> rows;

        public PropertyGridCategoryRow() {
            IsExpanded = true;
        }
        [Content]
        public ObservableCollection<PropertyGridRowBase> Rows {
            // Created on first access because the base constructor already reads RowsCore before
            // this constructor's body runs.
            get {
                if(rows == null)
                    rows = new PropertyGridItemsCollection<PropertyGridRowBase>(OnRowAdded, OnRowRemoved);
                return rows;
            }
        }
        protected internal override System.Collections.Generic.IEnumerable<PropertyGridRowBase> RowsCore => Rows;
        protected internal override System.Collections.Generic.IEnumerable<PropertyGridRow> ChildRows => Rows.SelectMany(x => x.ChildRows);
        /// <summary>
        /// Counts this header plus every nested row; two child rows that each count 1 give 3.
        /// </summary>
        protected internal override int TotalCount => 1 + Rows.Sum(x => x.TotalCount);

        protected override void OnIsExpandedChanged() {
            if(PropertyGrid != null)
                PropertyGrid.UpdateRowData();
        }

        protected internal override int GetInnerRowsLevel(int level) {
            // Child rows sit one level deeper, so a category at level 0 puts its rows at level 1.
            return level + 1;
        }

        protected internal override PropertyGridRowDataBase CreateRowData() {
            return new PropertyGridCategoryRowData(this);
        }
        protected override void Rows_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            ((IPropertyGridRowsOwner)PropertyGrid)?.OnRowsCollectionChanged(e, PropertyGrid, true);
        }
        protected internal override void ChangeExpanded(bool expanded) {
            IsExpanded = expanded;
        }
    }
}
