/*
 * Binds the tree list's root node to an IList and builds its data columns from the list's property
 * descriptors, from unbound column descriptors and from the field names of columns that still lack
 * a data column. Collection and item change notifications are dropped while Data.IsUpdating is
 * set. Otherwise they run on the UI thread, posted there when they arrive from another thread, and
 * subclasses handle them in the two abstract Core methods. RefreshData first repopulates columns
 * if the last populate found no descriptors, then rebuilds the data inside a locked update that
 * restores state. On drag and drop, sort properties are updated before the move for most lists but
 * after it for a DataView.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using Avalonia.Threading;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.DataControl.Data;
using Zenlavo.AvaloniaUI.Controls.DataControl.Data.Utils;
namespace Zenlavo.AvaloniaUI.Controls.TreeList.Internal;
public abstract class TreeListBoundDataHelper : TreeListDataHelperBase {
    internal const string SingleNodeExceptionText = "It's possible to add only one node at a time";
    /// <summary>
    /// The root node's Items is set to the same list, so the top level of the tree reads directly
    /// from ListSource.
    /// </summary>
    protected TreeListBoundDataHelper(TreeListData dataProvider, IList listSource) : base(dataProvider) {
        ListSource = listSource;
        TreeList.RootNode.Items = ListSource;
    }
    /// <summary>
    /// Set by PopulateDataColumnsCore to whether the list yielded no descriptors;
    /// RepopulateColumnsIfNeeded reads it on each RefreshData.
    /// </summary>
    bool repopulateColumnsRequested;
    /// <summary>
    /// Without descriptors from the list, a repopulate is flagged for the next RefreshData. Unbound
    /// columns are added either way. Rows may be of other types than the list's items (children of
    /// a hierarchy, exits in a list of devices), with fields those lack: such a column's field is
    /// looked up by name on each row.
    /// </summary>
    public override void PopulateDataColumnsCore() {
        if (ListSource == null) return;
        PropertyDescriptorCollection? properties = ListTypeHelper.GetDescriptorCollectionFromList(ListSource);
        repopulateColumnsRequested = properties == null;
        if (properties != null) {
            foreach (PropertyDescriptor pd in properties) {
                DataColumns.Add(TreeList.CreateDataColumn(CreatePropertyDescriptor(pd)));
            }
        }
        foreach (var pd in TreeList.GetUnboundColumnDescriptors()) {
            DataColumns.Add(TreeList.CreateDataColumn(pd));
        }
        // Keeps columns with a non-empty field name, no unbound type and no data column of that
        // name yet. Distinct makes two columns sharing a field add one data column, and ToList
        // materializes the names before adding, since the Where reads DataColumns. Example:
        // columns Name, Name and Code, with Name already from descriptors, add only Code.
        foreach (var name in TreeList.ColumnsCore.Cast<ColumnBase>().Where(column => !string.IsNullOrEmpty(column.FieldName) && column.UnboundDataType == null && DataColumns[column.FieldName] == null).Select(column => column.FieldName).Distinct().ToList())
            DataColumns.Add(TreeList.CreateDataColumn(new TreeListDataPropertyDescriptor(name, false)));
    }
    internal protected void RepopulateColumnsIfNeeded() {
        if (!repopulateColumnsRequested)
            return;
        // Rebuilds columns and field infos through the base class; nothing here clears the flag
        // first.
        PopulateDataColumnsAndFieldInfos();
    }

    PropertyDescriptor CreatePropertyDescriptor(PropertyDescriptor descriptor) {
        return new TreeListDataPropertyDescriptor(descriptor);
    }
    protected internal override bool ListensToNotifications => TreeList.RootNode.ListensToNotifications;
    public override void Dispose() {
        ListSource = null;
        TreeList.RootNode.Items = null;
        base.Dispose();
    }
    /// <summary>
    /// A read-only list gives false; any other list that is not an IBindingList gives true, and a
    /// binding list defers to AllowRemove. A null list also gives true.
    /// </summary>
    internal static bool CanRemoveFromList(IList list) {
        if (IsReadOnlyList(list)) return false;
        return list is not IBindingList bl || bl.AllowRemove;
    }
    /// <summary>
    /// Null is treated as writable, not read-only.
    /// </summary>
    internal static bool IsReadOnlyList(IList? list) {
        if (list == null) return false;
        return list.IsReadOnly;
    }

    /// <summary>
    /// Changes arriving during an update are discarded, not queued. A posted call does not recheck
    /// IsUpdating when it later runs.
    /// </summary>
    protected internal override void OnCollectionChanged(TreeListNode? parentNode, NotifyCollectionChangedEventArgs e) {
        if (Data.IsUpdating) return;
        if (Dispatcher.UIThread.CheckAccess()) {
            OnCollectionChangedCore(parentNode, e);
        } else {
            Dispatcher.UIThread.Post(() => { OnCollectionChangedCore(parentNode, e); });
        }
    }
    protected internal override void OnCollectionItemChanged(TreeListNode? parentNode, PropertyChangedEventArgs e) {
        if (Data.IsUpdating) return;
        // Arguments without a collection index pass -1 to the Core method.
        var index = (e is CollectionItemPropertyChangedEventArgs i) ? i.Index : -1;
        if (Dispatcher.UIThread.CheckAccess()) {
            OnCollectionItemChangedCore(parentNode, index, e.PropertyName);
        } else {
            Dispatcher.UIThread.Post(() => { OnCollectionItemChangedCore(parentNode, index, e.PropertyName); });
        }
    }

    protected abstract void OnCollectionChangedCore(TreeListNode? parentNode, NotifyCollectionChangedEventArgs e);
    protected abstract void OnCollectionItemChangedCore(TreeListNode? parentNode, int index, string? propertyName);
    public IList? ListSource { get; private set; }
    public override bool IsUnboundMode => false;
    protected bool IsDataViewSource => ListSource is DataView;
    /// <summary>
    /// With no list bound there is nothing to rebuild, and the column repopulate is skipped as
    /// well.
    /// </summary>
    protected internal override void RefreshData() {
        if (ListSource == null) return;
        RepopulateColumnsIfNeeded();
        Data.DoLockedUpdateActionAndRestoreState(TreeList.RootNode, _ => CreateData());
    }
    /// <summary>
    /// For a non-DataView list the sort properties are written before the base move;
    /// UpdateNodesAfterMove handles the DataView case instead, so each drop updates them exactly
    /// once.
    /// </summary>
    public override void UpdateNodesBeforeMove(TreeListNode? dropNode, IEnumerable<object?> items, DropPosition position) {
        base.UpdateNodesBeforeMove(dropNode, items, position);
        if (IsDataViewSource)
            return;
        UpdateSortPropertiesOnDrop(dropNode, items, position);
    }
    public override void UpdateNodesAfterMove(TreeListNode? dropNode, IEnumerable<object?> items, DropPosition position) {
        base.UpdateNodesAfterMove(dropNode, items, position);
        if (!IsDataViewSource)
            return;
        UpdateSortPropertiesOnDrop(dropNode, items, position);
    }
}
