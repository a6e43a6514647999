/*
 * Owns property grid rows: data object, child rows, a collection-change handler given the parent
 * owner and an update flag, and per-row update.
 */
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid {
    public interface IPropertyGridRowsOwner {
        object DataObject { get; }
        IEnumerable<PropertyGridRow> ChildRows { get; }
        void OnRowsCollectionChanged(NotifyCollectionChangedEventArgs e, IPropertyGridRowsOwner parentRow, bool updateRowData);
        void UpdateRow(PropertyGridRow row);
    }
}
