/*
 * Declares the contracts a data control uses for input, column storage, row index mapping,
 * selection, sort ownership and bands. INavigationController takes pointer presses and releases on
 * rows and cells, plus key events. IColumnCollection is a lockable, change-notifying list
 * addressable by position or field name. IVisibleSourceIndexes relates visible row positions to
 * source indexes. ISelectionController, extended by IDataControlSelectionController, tracks
 * selected rows and reacts to focus and item changes. ILockable supplies the BeginUpdate and
 * EndUpdate pair that IColumnCollection inherits.
 */
using Avalonia.Collections;
using Zenlavo.AvaloniaUI.Controls.Common;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using Avalonia.Controls;
using System.Collections.Specialized;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.DataGrid.Internal;
using Zenlavo.AvaloniaUI.Controls.DataControl.Data;
using Zenlavo.AvaloniaUI.Controls.DataGrid;

namespace Zenlavo.AvaloniaUI.Controls.DataControl
{
    // Navigation
    public interface INavigationController
    {
        bool IsNavigationKey(Avalonia.Input.Key key, Avalonia.Input.KeyModifiers keyModifiers);
        /// <summary>
        /// The optional arguments default to a single left-button press with no source. A plain
        /// call therefore describes one left click on the row at index.
        /// </summary>
        void ProcessPointerPressedOnRow(Avalonia.Input.KeyModifiers keyModifiers, int index, Avalonia.Interactivity.Interactive source = null, bool isLeftButton = true, int clickCount = 1);
        void ProcessPointerReleasedOnRow(Avalonia.Input.KeyModifiers keyModifiers, int index, bool isLeftButton = true);
        void ProcessPointerPressedOnRowCell(Avalonia.Input.KeyModifiers keyModifiers, int index, ColumnBase column, bool isLeftButton = true, int clickCount = 1);
        void ProcessPointerReleasedOnRowCell(Avalonia.Input.KeyModifiers keyModifiers, int index, ColumnBase column, bool isLeftButton = true);
        bool ProcessKey(Avalonia.Input.KeyEventArgs e);
    }

    // Columns
    public interface IColumnCollection : IList, ILockable, INotifyCollectionChanged {
        bool IsLockUpdate { get; }

        /// <summary>
        /// Both indexers return ColumnBase and hide IList's object indexer, so callers typed as
        /// IColumnCollection get columns without casting. The string indexer looks a column up by
        /// field name.
        /// </summary>
        ColumnBase this[int index] { get; }

        ColumnBase this[string fieldName] { get; }

        void OnColumnFieldNameChanged(string oldFieldName, ColumnBase column);
        /// <summary>
        /// Exposes the owning DataControlBase, so a collection is tied to one control.
        /// </summary>
        DataControlBase DataControl { get; }
    }
}
namespace Zenlavo.AvaloniaUI.Controls.Common
{
    /// <summary>
    /// Declared without an access modifier, so it is internal to the assembly, unlike the public
    /// ILockable beside it. Width is a GridLength, while the other widths are plain doubles.
    /// </summary>
    interface IColumn {
        Avalonia.Controls.GridLength Width { get; }
        double ActualWidth { get; set; }
        double DesiredWidth { get; }
        double MinWidth { get; }
        double MaxWidth { get; }
        bool ActualAllowResizing { get; }
        bool IsResizeGripVisible { get; set; }
        int ActualVisibleIndex { get; }

        /// <summary>
        /// unitType defaults to null, so callers may pass just the width.
        /// </summary>
        void SetWidth(double columnActualWidth, Avalonia.Controls.GridUnitType? unitType = null);
        void SetCalculatedStarWidth(double width);
        void SetLayoutWidth(double value);
        bool IsFixedLeft { get; }
        bool IsFixedRight { get; }
    }


    // LOCK
    public interface ILockable {
        /// <summary>
        /// Inherited by IColumnCollection, which reports the locked state through IsLockUpdate.
        /// </summary>
        void BeginUpdate();
        void EndUpdate();
    }
}
namespace Zenlavo.AvaloniaUI.Controls.DataControl.Data.Utils {
    /// <summary>
    /// The indexer takes a visible row position and returns a source index; IndexOf takes a source
    /// index for the reverse lookup. Insert and RemoveAt work by row position.
    /// </summary>
    public interface IVisibleSourceIndexes {
        int this[int index] { get; }
        int Count { get; }
        int IndexOf(int sourceIndex);
        void Insert(int rowIndex, int sourceIndex);
        void RemoveAt(int rowIndex);
        void OnItemAdded(int newIndex);
        int OnItemRemoved(int oldIndex);
    }
}

#region Selection
namespace Zenlavo.AvaloniaUI.Controls.DataControl {
    public interface ISelectionController {
        int Count { get; }
        /// <summary>
        /// Gets the previous index along with the new one and the active modifier keys.
        /// </summary>
        void ProcessPointerPressedOnRow(int index, int oldIndex, Avalonia.Input.KeyModifiers keyModifiers, bool isLeftButton = true);
        void ProcessPointerReleasedOnRow(int index, Avalonia.Input.KeyModifiers keyModifiers, bool isLeftButton = true);
        void ProcessKey(int index, Avalonia.Input.Key key, Avalonia.Input.KeyModifiers keyModifiers);

        void SetSelected(int index);
        void ClearSelection();
        void BeginSelection();
        void EndSelection();
        void CancelSelection();
        void SelectAll();
        void SelectItems(IList item);

        bool IsSelected(int index);

        void OnSelectedItemsChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e);
        void UpdateSelectedItems(CollectionChangeAction refresh, object value);
        void OnFocusedItemChanged();
    }
}
namespace Zenlavo.AvaloniaUI.Controls.DataGrid.Internal {
    /// <summary>
    /// The global:: prefix makes the base type resolve from the root namespace, so nearby nested
    /// namespaces cannot capture the name.
    /// </summary>
    public interface IDataControlSelectionController : global::Zenlavo.AvaloniaUI.Controls.DataControl.ISelectionController {
        Dictionary<object, object> GetSelectedDataRowKeys();
        bool IsItemSelected(int rowIndex);
        void OnItemRemoved(int oldIndex);
        void OnItemAdded(int newIndex);
        void SelectItem(int rowIndex);
    }
}


#endregion Selection

namespace Zenlavo.AvaloniaUI.Controls.DataControl {
    /// <summary>
    /// Gives sort info collections access to the field infos, the group count and an end-of-update
    /// callback.
    /// </summary>
    public interface ISortedInfoCollectionOwner {
        ICollection FieldInfos { get; }
        int GroupCount { get; }
        void OnEndUpdate();
    }

    #region IBandsOwner
    /// <summary>
    /// Receives band collection changes as a whole-set notice or per added and removed band.
    /// </summary>
    public interface IBandsOwner {
        void OnBandsChanged();
        void OnBandAdded(DataControlBandBase band);
        void OnBandRemoved(DataControlBandBase band);
    }
    #endregion IBandsOwner
}
