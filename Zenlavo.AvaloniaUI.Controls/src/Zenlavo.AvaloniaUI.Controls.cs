/*
 * Declares the shared vocabulary of an Avalonia control library: enums that select modes,
 * positions and kinds for tab controls, toolbars and menus, a data grid, filter expressions and
 * docking, plus interfaces that let those parts call one another through contracts instead of
 * concrete classes. Nothing here executes; the declarations only fix numeric values and member
 * signatures. Several enums are marked [Flags] and can be combined bitwise. Other enums reuse
 * member names with different numbers, so values should be converted by name, not cast from one
 * enum type to another.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Styling;
using Avalonia.Threading;
using Avalonia.Media.Immutable;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Primitives.PopupPositioning;
using Avalonia.Metadata;
using Avalonia.Reactive;
using Avalonia.Controls.Templates;
using Avalonia.LogicalTree;

namespace Zenlavo.AvaloniaUI.Controls {
    /// <summary>
    /// Flags enum with power-of-two members that can be combined. For example, InActiveTab |
    /// InHeaderPanel = 6 asks for both placements at once. Because None is 0, Enum.HasFlag(None)
    /// returns true for every value, so test for None with equality.
    /// </summary>
    [Flags()]
    public enum TabControlCloseButtonShowMode {
        None = 0,
        InAllTabs = 1,
        InActiveTab = 2,
        InHeaderPanel = 4
    }

    /// <summary>
    /// The only named values are None (0) and InHeaderPanel (1). As with the close-button mode,
    /// compare against None with equality, because HasFlag(None) is true for any value.
    /// </summary>
    [Flags()]
    public enum TabControlNewButtonShowMode {
        None = 0,
        InHeaderPanel = 1
    }

    public enum TabDragMode {
        Disabled = 0,
        Reorder = 1
    }

    /// <summary>
    /// Auto is 0, so an unassigned field or default(TabHeaderOrientation) is Auto, not Horizontal.
    /// </summary>
    public enum TabHeaderOrientation {
        Auto = 0,
        Horizontal = 1,
        Vertical = 2
    }

    public enum TabStripLayoutType {
        MultiLine = 0,
        Scroll = 1,
        Stretch = 2
    }
}
namespace Zenlavo.AvaloniaUI.Controls.Bars {
    /// <summary>
    /// Alignment has Top at 3 and Bottom at 4, while DropDownArrowAlignment below has no Top and
    /// puts Bottom at 3.
    /// </summary>
    public enum Alignment {
        Default = 0,
        Left = 1,
        Right = 2,
        Top = 3,
        Bottom = 4,
    }

    /// <summary>
    /// A numeric cast between this enum and Alignment mismatches members. Bottom (3) becomes
    /// Alignment.Top, and Alignment.Bottom (4) becomes a value with no name here.
    /// </summary>
    public enum DropDownArrowAlignment {
        Default = 0,
        Left = 1,
        Right = 2,
        Bottom = 3,
    }

    public enum DropDownArrowVisibility {
        Default = 0,
        ShowArrow = 1,
        ShowSplitArrow = 2,
        Hide = 3,
    }

    public enum DropDownOpenMode {
        Default = 0,
        Press = 1,
        Click = 2,
        Never = 3,
    }

    public enum EditorAlignment {
        Default = 0,
        Left = 1,
        Right = 2,
    }

    public enum GlyphSizeMode {
        Default = 0,
        FitToImage = 1,
        FixedSize = 2,
    }

    /// <summary>
    /// Contract for an element that opens a toolbar popup. The placement members (target, mode,
    /// rect, anchor, gravity and the two offsets) use Avalonia's own popup placement types, so they
    /// can be passed through to a popup unchanged. Opening and closing are requested through
    /// OpenPopup and ClosePopup, while OnPopupOpened and OnPopupClosed are separate members for the
    /// completion notifications.
    /// </summary>
    public interface IPopupOwner {
        ToolbarManager Manager { get; }
        IToolbarItemsHolder Holder { get; }
        PopupAnchor PlacementAnchor { get; }
        Control PlacementTarget { get; }
        PlacementMode PlacementMode { get; }
        Rect PlacementRect { get; }
        PopupGravity PlacementGravity { get; }
        double HorizontalOffset { get; }
        double VerticalOffset { get; }
        IPopup ParentPopup { get; }
        IPopup Popup { get; }
        bool IsPopupOpen { get; }
        bool IsPopupOpening { get; }
        /// <summary>
        /// Both modes use PopupActionMode, whose zero value is Immediately, not Never.
        /// </summary>
        PopupActionMode OnPointerEnterOpenMode { get; }
        PopupActionMode OnPointerLeaveCloseMode { get; }
        void OpenPopup();
        void ClosePopup();
        void OnPopupClosed();
        void OnPopupOpened();
        void RestoreLogicalParent();
    }

    /// <summary>
    /// Top (0) through Right (3) match MxToolbarDockType, but 4 is Standalone here and Floating
    /// there. A numeric cast therefore turns Standalone into Floating.
    /// </summary>
    public enum MxToolbarContainerDockType {
        Top = 0,
        Bottom = 1,
        Left = 2,
        Right = 3,
        Standalone = 4,
    }

    /// <summary>
    /// Inserting Floating at 4 moves Standalone to 5, one higher than in
    /// MxToolbarContainerDockType.
    /// </summary>
    public enum MxToolbarDockType {
        Top = 0,
        Bottom = 1,
        Left = 2,
        Right = 3,
        Floating = 4,
        Standalone = 5,
    }

    public enum MxToolbarItemAlignment {
        Near = 0,
        Far = 1,
    }

    public enum MxToolbarOrientation {
        Horizontal = 0,
        Vertical = 1,
    }

    /// <summary>
    /// Immediately is 0, so it is the value any unset PopupActionMode holds.
    /// </summary>
    public enum PopupActionMode {
        Immediately = 0,
        Delayed = 1,
        Never = 2,
    }

    /// <summary>
    /// Internal to the assembly. Close is 0 and therefore the default.
    /// </summary>
    internal enum PopupCloseMode {
        Close = 0,
        Hide = 1,
    }

    public enum ToolbarDisplayMode {
        Default = 0,
        MainMenu = 1,
        StatusBar = 2,
    }

    public enum ToolbarItemAccessKeyPressMode {
        Click = 0,
        Select = 1,
    }

    public enum ToolbarItemCheckType {
        Default = 0,
        Single = 1,
        Multiple = 2,
        Radio = 3,
    }

    /// <summary>
    /// Flags enum where Both (3) equals Header | Glyph, so Both.HasFlag(Header) and
    /// Both.HasFlag(Glyph) are both true. Default (0) is a separate value, not Both.
    /// </summary>
    [Flags()]
    public enum ToolbarItemDisplayMode {
        Default = 0,
        Header = 1,
        Glyph = 2,
        Both = 3,
    }

    public enum ToolbarItemSizeMode {
        Content = 0,
        Stretch = 1,
    }

    public enum VerticalTextRotation {
        Default = 0,
        RotateClockwise = 1,
        RotateCounterClockwise = 2,
    }
}
namespace Zenlavo.AvaloniaUI.Controls.Bars.Base {
    /// <summary>
    /// IsActivated is read-only, so activation state changes only through Activate and Deactivate.
    /// Control exposes the Avalonia element behind the menu.
    /// </summary>
    public interface IMxMainMenu {
        bool IsActivated { get; }
        void Activate();
        void Deactivate();
        Control Control { get; }
    }
}
namespace Zenlavo.AvaloniaUI.Controls.Bars.Controls {
    /// <summary>
    /// The nine values run row by row over a three-by-three grid. Value / 3 gives the row and value
    /// % 3 the column; for example, MiddleRight is 5, so row 1 and column 2.
    /// </summary>
    public enum KeyTipPosition {
        TopLeft = 0,
        TopCenter = 1,
        TopRight = 2,
        MiddleLeft = 3,
        Center = 4,
        MiddleRight = 5,
        BottomLeft = 6,
        BottomCenter = 7,
        BottomRight = 8,
    }
}
namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal {
    public enum DropTargetPosition {
        Before = 0,
        After = 1,
    }

    /// <summary>
    /// None is 0, so an unset result reads as not processed. Processed and ProcessedExit are the
    /// two handled outcomes.
    /// </summary>
    public enum EventPreProcessResult {
        None = 0,
        Processed = 1,
        ProcessedExit = 2,
    }

    public interface IBorderStateProvider {
        bool CanHighlight();
        bool CanPress();
    }

    /// <summary>
    /// Containers can be looked up by index or by item, and both lookups return Control.
    /// CreateContainer and ClearContainer are the create and clear steps for a single container.
    /// </summary>
    public interface IContainerGenerator {
        Control ContainerFromIndex(int index);
        Control ContainerFromItem(object item);
        IEnumerable<Control> Containers { get; }
        Control CreateContainer(object item);
        void ClearContainer(Control container);
    }

    /// <summary>
    /// Keyboard-navigation view of an item host. ItemCount, GetItem and IndexOf address items by
    /// position, and the host also exposes its selection manager, key-tip manager and
    /// NavigationBase.
    /// </summary>
    public interface INavigatable {
        int ItemCount { get; }
        int IndexOf(INavigationItem item);
        INavigationItem GetItem(int index);
        Helpers.SelectionManager SelectionManager { get; }
        Helpers.KeyTipManager KeyTipManager { get; }
        NavigationBase Navigation { get; }
        bool IsMainMenu { get; }
        KeyboardNavigationMode ContainerKeyboardNavigationMode { get; }
        Control Control { get; }
    }

    /// <summary>
    /// Per-item side of keyboard navigation. It covers focus (OnEnter, OnLeave, Focus,
    /// SetFocusable), in-place editing (IsEditing, AcceptValue, CancelValue), keyboard activation,
    /// key-tip display and layout rectangles.
    /// </summary>
    public interface INavigationItem {
        bool IsSelected { get; set; }
        INavigatable Navigatable { get; }
        bool SupportAutoOpen { get; }
        bool IsEditing { get; }
        bool IsVisible { get; }
        bool IsEnabled { get; }
        bool CanOpenDropdownOnEnterKey { get; }
        string AccessKey { get; }
        void OnLeave();
        void OnEnter();
        /// <summary>
        /// AcceptValue returns bool, so committing an edit can report failure, while CancelValue
        /// has no result.
        /// </summary>
        bool AcceptValue();
        void CancelValue();
        bool CanProcessKey(KeyEventArgs e);
        void SetFocusable(bool focusable);
        void OnKeyboardClick();
        void OnKeyboardEnterKeyClick();
        void Focus();
        Rect Bounds { get; }
        /// <summary>
        /// Unlike the read-only Bounds, NavigationBounds is settable, so a separate rectangle can
        /// be stored for navigation.
        /// </summary>
        Rect NavigationBounds { get; set; }
        bool IsKeyTipVisible { get; set; }
        Rect KeyTipAreaBounds { get; }
        Controls.KeyTipPosition KeyTipAnchor { get; }
        Controls.KeyTipPosition KeyTipAlignment { get; }
        string KeyTip { get; set; }
        Controls.KeyTipControl KeyTipControl { get; set; }
        void OnExecuteByKeyTip();
        /// <summary>
        /// Nullable like Avalonia's Visual.TranslatePoint, which returns null when the two visuals
        /// have no common ancestor.
        /// </summary>
        Point? TranslatePoint(Point pt, Visual relativeTo);
    }

    internal interface IOpenedPopupsHolder {
        OpenedPopupsCollection OpenedPopups { get; }
    }

    public interface IToolbarActionItem {
        bool IsEnabled { get; }
        void Execute();
    }

    /// <summary>
    /// Flags enum where Location is 1 and Size is 2. Rect is their union (3), and the two rotation
    /// bits are 4 and 8, so Rect | RotateClockwice is 7.
    /// </summary>
    [Flags()]
    public enum MxRotateOperationMode {
        None = 0,
        Location = 1 << 0,
        Size = 1 << 1,
        Rect = (Location | Size),
        RotateClockwice = 1 << 2,
        RotateCounterClockwice = 1 << 3,
    }

    public enum ToolbarElementType {
        Glyph = 0,
        Content = 1,
        Shortcut = 2,
        Editor = 3,
        DropDownArrow = 4,
    }

    public enum ToolbarItemContainerType {
        Toolbar = 0,
        MainMenu = 1,
        StatusBar = 2,
        Menu = 3,
    }

    public enum ToolbarItemDropTargetType {
        None = 0,
        Item = 1,
        Toolbar = 2,
        Menu = 3,
    }

    public enum ToolbarItemsHolderType {
        Toolbar = 0,
        Menu = 1,
        PageGroup = 2,
        PageGroupHeader = 3,
    }

    public enum ToolbarMeasureMode {
        Normal = 0,
        Minimal = 1,
    }
}
namespace Zenlavo.AvaloniaUI.Controls.Common {
    public enum EnumMembersSortMode {
        Default = 0,
        DisplayName = 1,
        DisplayNameDescending = 2,
        DisplayNameLength = 3,
        DisplayNameLengthDescending = 4,
    }

    /// <summary>
    /// Internal column-width contract. GridLength Width pairs with min, max, desired and actual
    /// widths. ActualWidth and IsResizeGripVisible are the only settable properties.
    /// </summary>
    internal interface IColumn {
        GridLength Width { get; }
        double ActualWidth { get; set; }
        double DesiredWidth { get; }
        double MinWidth { get; }
        double MaxWidth { get; }
        bool ActualAllowResizing { get; }
        bool IsResizeGripVisible { get; set; }
        int ActualVisibleIndex { get; }
        /// <summary>
        /// unitType is optional and defaults to null, which is distinct from every GridUnitType
        /// member.
        /// </summary>
        void SetWidth(double columnActualWidth, GridUnitType? unitType = null);
        void SetCalculatedStarWidth(double width);
        void SetLayoutWidth(double value);
        bool IsFixedLeft { get; }
        bool IsFixedRight { get; }
    }

    /// <summary>
    /// IColumnCollection also inherits this pair.
    /// </summary>
    public interface ILockable {
        void BeginUpdate();
        void EndUpdate();
    }
}
namespace Zenlavo.AvaloniaUI.Controls.Common.Internal {
    /// <summary>
    /// InvalidateMeasure has the same signature as Avalonia's public Layoutable.InvalidateMeasure,
    /// so a control-based panel satisfies it without extra code.
    /// </summary>
    public interface ISplitLayoutPanel {
        IReadOnlyList<LayoutDefinition> Definitions { get; }
        double LayoutScale { get; }
        void InvalidateMeasure();
    }
}
namespace Zenlavo.AvaloniaUI.Controls.Data.Filtering {
    internal interface IEvalRowStub<TArg, TResult> {
        TResult Eval(TArg argument);
    }

    /// <summary>
    /// Node kinds for a filter expression tree: literals, unary operators, arithmetic, bitwise,
    /// relational and shift operators, In, and property, function, null-test and aggregate nodes.
    /// The values run 0 to 29 without gaps.
    /// </summary>
    internal enum NodeType {
        Literal = 0,
        /// <summary>
        /// NullLiteral is its own kind, separate from Literal.
        /// </summary>
        NullLiteral = 1,
        LogicalNot = 2,
        LogicalAnd = 3,
        LogicalOr = 4,
        Coalesce = 5,
        UnaryPlus = 6,
        UnaryMinus = 7,
        BitwiseNot = 8,
        BitwiseAnd = 9,
        BitwiseOr = 10,
        BitwiseXor = 11,
        Plus = 12,
        Minus = 13,
        Times = 14,
        Slash = 15,
        Mod = 16,
        RelationalEqual = 17,
        RelationalNotEqual = 18,
        RelationalLess = 19,
        RelationalGreater = 20,
        RelationalLessOrEqual = 21,
        RelationalGreaterOrEqual = 22,
        In = 23,
        LeftShift = 24,
        RightShift = 25,
        Property = 26,
        Function = 27,
        IsNull = 28,
        Aggregate = 29,
    }
}
namespace Zenlavo.AvaloniaUI.Controls.DataControl {
    /// <summary>
    /// Default (0) is a separate member from Equals (1), so an unset condition is not the same as
    /// an equality test.
    /// </summary>
    public enum AutoFilterCondition {
        Default = 0,
        Equals = 1,
        DoesNotEqual = 2,
        Contains = 3,
        DoesNotContain = 4,
        StartsWith = 5,
        EndsWith = 6,
        Greater = 7,
        GreaterOrEqual = 8,
        Less = 9,
        LessOrEqual = 10,
    }

    public enum ColumnFilterButtonDisplayMode {
        Auto = 0,
        Always = 1,
    }

    public enum ColumnFilterMode {
        Value = 0,
        DisplayText = 1,
    }

    public enum ColumnHeaderPlacement {
        HeaderPanel = 0,
        GroupPanel = 1,
        ColumnChooser = 2,
    }

    /// <summary>
    /// Before (0) and After (1) share numbers with Bars.Internal.DropTargetPosition. Inside (2) has
    /// no counterpart there.
    /// </summary>
    public enum DropPosition {
        Before = 0,
        After = 1,
        Inside = 2,
    }

    public enum EditorButtonShowMode {
        ShowOnlyInEditor = 0,
        ShowForFocusedCell = 1,
        ShowForFocusedRow = 2,
        ShowAlways = 3,
    }

    public enum EditorShowMode {
        PointerPressed = 0,
        PointerPressedInFocusedCell = 1,
        PointerReleased = 2,
        PointerReleasedInFocusedCell = 3,
    }

    public enum FilterPanelDisplayMode {
        Auto = 0,
        Never = 1,
    }

    public enum FilterPopupMode {
        List = 0,
        CheckedList = 1,
    }

    public enum FixedMode {
        None = 0,
        Left = 1,
        Right = 2,
    }

    /// <summary>
    /// Has one general change notification and one each for an added and a removed band, each
    /// receiving the band.
    /// </summary>
    public interface IBandsOwner {
        void OnBandsChanged();
        void OnBandAdded(DataControlBandBase band);
        void OnBandRemoved(DataControlBandBase band);
    }

    /// <summary>
    /// Combines list, change-notification and lock contracts for columns. Its int indexer hides
    /// IList's object indexer, so code typed as IColumnCollection gets ColumnBase, while code typed
    /// as IList still reaches the object-returning indexer.
    /// </summary>
    public interface IColumnCollection : IList, ICollection, IEnumerable, Common.ILockable, INotifyCollectionChanged {
        bool IsLockUpdate { get; }
        ColumnBase this[int index] { get; }
        /// <summary>
        /// Overload of the positional indexer that looks a column up by field name.
        /// </summary>
        ColumnBase this[string fieldName] { get; }
        void OnColumnFieldNameChanged(string oldFieldName, ColumnBase column);
        DataControlBase DataControl { get; }
    }

    /// <summary>
    /// The optional parameters default to a left-button single press with no source, so callers
    /// pass only what differs.
    /// </summary>
    public interface INavigationController {
        bool IsNavigationKey(Key key, KeyModifiers keyModifiers);
        void ProcessPointerPressedOnRow(KeyModifiers keyModifiers, int index, Interactive? source = null, bool isLeftButton = true, int clickCount = 1);
        void ProcessPointerReleasedOnRow(KeyModifiers keyModifiers, int index, bool isLeftButton = true);
        void ProcessPointerPressedOnRowCell(KeyModifiers keyModifiers, int index, ColumnBase column, bool isLeftButton = true, int clickCount = 1);
        void ProcessPointerReleasedOnRowCell(KeyModifiers keyModifiers, int index, ColumnBase column, bool isLeftButton = true);
        bool ProcessKey(Key key, KeyModifiers keyModifiers);
    }

    /// <summary>
    /// Selection by row index, with pointer and key entry points, bulk operations, and
    /// BeginSelection, EndSelection and CancelSelection members.
    /// </summary>
    public interface ISelectionController {
        int Count { get; }
        void ProcessPointerPressedOnRow(int index, int oldIndex, KeyModifiers keyModifiers, bool isLeftButton = true);
        void ProcessPointerReleasedOnRow(int index, KeyModifiers keyModifiers, bool isLeftButton = true);
        void ProcessKey(int index, Key key, KeyModifiers keyModifiers);
        void SetSelected(int index);
        void ClearSelection();
        void BeginSelection();
        void EndSelection();
        void CancelSelection();
        void SelectAll();
        void SelectItems(IList item);
        bool IsSelected(int index);
        void OnSelectedItemsChanged(NotifyCollectionChangedEventArgs? e);
        /// <summary>
        /// CollectionChangeAction is the System.ComponentModel enum with Add, Remove and Refresh
        /// values.
        /// </summary>
        void UpdateSelectedItems(CollectionChangeAction refresh, object? value);
        void OnFocusedItemChanged();
    }

    public interface ISortedInfoCollectionOwner {
        ICollection FieldInfos { get; }
        int GroupCount { get; }
        void OnEndUpdate();
    }

    public enum NavigationMode {
        Cell = 0,
        Row = 1,
    }

    public enum RowSelectionMode {
        Single = 0,
        Multiple = 1,
    }

    public enum SearchPanelDisplayMode {
        HotKey = 0,
        Always = 1,
        Never = 2,
    }

    public enum SortMode {
        Value = 0,
        DisplayText = 1,
        Custom = 2,
    }

    public enum TextExportMode {
        Value = 0,
        Text = 1,
    }

    public enum TextSortMode {
        Alphabetical = 0,
        Alphanumeric = 1,
    }
}
namespace Zenlavo.AvaloniaUI.Controls.DataControl.Data {
    /// <summary>
    /// Contract the data layer uses to query its host control for focus, grouping, sorting,
    /// filtering, search text and field infos, and to call back into it for cell values, custom
    /// compare, filter and group decisions.
    /// </summary>
    public interface IDataControl {
        void OnDataColumnsPopulated();
        bool AutoGenerateColumns { get; }
        bool HasFilter { get; }
        int FocusedVisibleIndex { get; set; }
        int FocusedRowIndex { get; set; }
        DataGrid.IDataFieldInfo FocusedFieldInfo { get; }
        bool IsUpdateLocked { get; }
        int GroupCount { get; }
        bool AutoExpandAllGroups { get; }
        string SearchText { get; }
        bool HasAutoFilter { get; }
        bool HasCustomSortingHandler { get; }
        SortInfoCollection SortInfos { get; }
        DataController DataController { get; }
        TextSortMode TextSortMode { get; }
        IEnumerable<DataGrid.IDataFieldInfo> FieldInfos { get; }
        bool HasPostponedUpdateActions { get; }
        DataGrid.Internal.IDataControlSelectionController SelectionController { get; }
        DataGrid.IDataFieldInfo? GetFieldInfo(string fieldName);
        void OnStartSorting();
        void OnEndSorting();
        void UpdateFocusedItem();
        void InitializeFocusedItemIndex();
        void UpdateFocusedRowVisibleIndex();
        void EnqueueUpdateScrollPanel();
        /// <summary>
        /// By default, population is not forced and data columns are populated.
        /// </summary>
        void PopulateFieldInfos(bool forcePopulate = false, bool populateDataColumns = true);
        string GetCellDisplayText(int index, object item, DataGrid.IDataFieldInfo info);
        object GetCellValue(object item, DataGrid.IDataFieldInfo info);
        /// <summary>
        /// Returns int?, so null is a possible result distinct from any comparison value.
        /// CustomColumnGroup below likewise returns bool?.
        /// </summary>
        int? CustomCompare(DataGrid.IDataFieldInfo column, int sourceIndex1, int sourceIndex2, object value1, object value2);
        DataColumnInfo CreateDataColumn(PropertyDescriptor pd);
        IEnumerable<PropertyDescriptor> GetUnboundColumnDescriptors();
        bool CustomRowFilter(int index, bool calculatedResult);
        bool? CustomColumnGroup(DataGrid.IDataFieldInfo dataFieldInfo, int sourceIndex1, int sourceIndex2, object value1, object value2);
        bool RequestUpdateVisibleRowCell(int visibleSourceIndex, DataGrid.IDataFieldInfo info);
    }
}
namespace Zenlavo.AvaloniaUI.Controls.DataControl.Data.Utils {
    /// <summary>
    /// Value type, so a default instance has both IsExpanded and IsSelected false.
    /// </summary>
    internal struct GroupNodeState {
        public bool IsExpanded;
        public bool IsSelected;
    }

    /// <summary>
    /// The parameter names separate two index spaces. The indexer and RemoveAt take a row index,
    /// while IndexOf takes a source index, and Insert takes one of each.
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
namespace Zenlavo.AvaloniaUI.Controls.DataControl.Internal {
    /// <summary>
    /// Disposable, so whoever obtains one from CreateDragElement is responsible for disposing it.
    /// </summary>
    public interface IDragElement : IDisposable {
        void UpdatePosition(Point position);
    }

    public interface IDropTarget {
        Visual? VisualRoot { get; }
        void Drop(Control dragSource, Point position);
        void OnDragOver(Control dragSource, Point position);
        void OnDragLeave(Control dragSource);
    }

    public interface IRowDragData {
        object[] Items { get; }
        Visuals.RowControlBase DragRowControl { get; }
    }

    public interface IRowDropData {
        Control TargetElement { get; set; }
        DropPosition DropPosition { get; set; }
    }

    /// <summary>
    /// The constraints require the drag-data type to implement IRowDragData and the drop-data type
    /// to implement IRowDropData.
    /// </summary>
    public interface IRowDropHandler<DragData, DropData> where DragData : IRowDragData 
                where DropData : IRowDropData {
        void Drop(DataControlDragDropDataObject dataObject, DragData dragData, DropData dropData);
    }

    /// <summary>
    /// Drag-and-drop host contract. CanStartDragOperation receives the pointer-press event, and the
    /// started and completed hooks bracket an operation. IsSupportedDropTarget decides which
    /// targets are accepted.
    /// </summary>
    public interface ISupportDragAndDrop {
        Control? DragSource { get; }
        Control VisualRoot { get; }
        Control ExternalVisualRoot { get; }
        IDropTarget EmptyAreaDropTarget { get; }
        bool CanStartDragOperation(PointerPressedEventArgs e);
        void OnDragOperationStarted();
        void OnDragOperationCompleted();
        IDragElement CreateDragElement(Point? initialOffset);
        bool IsSupportedDropTarget(IDropTarget dropTarget);
    }
}
namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals {
    public enum ContainerType {
        DataRow = 0,
        GroupRow = 1,
    }

    /// <summary>
    /// The leading colon is the form Avalonia requires for pseudo-class names, so these strings
    /// match selectors such as :sortascending.
    /// </summary>
    public static class HeaderControlClasses {
        public const string SortAscending = ":sortascending";
        public const string SortDescending = ":sortdescending";
        public const string Dragging = ":dragging";
    }

    public interface ICellControl {
        bool IsAutoWidth { get; }
        bool IsLast { get; }
        bool IsFirst { get; set; }
        void UpdateAdditionalElements();
        void UpdateVerticalLineVisibility();
        void UpdateIsLast();
    }

    /// <summary>
    /// Both events use the same handler types as Avalonia's Layoutable.EffectiveViewportChanged and
    /// InputElement.PointerWheelChanged, so a control can satisfy them with its existing events.
    /// </summary>
    public interface IScrollPanelInfo {
        int ContainerCount { get; }
        int ItemCount { get; }
        int FirstIndexInViewport { get; }
        int LastIndexInViewport { get; }
        bool IsInViewport(int index);
        void ScrollIntoView(int index);
        event EventHandler<EffectiveViewportChangedEventArgs> EffectiveViewportChanged;
        event EventHandler<PointerWheelEventArgs> PointerWheelChanged;
    }
}
namespace Zenlavo.AvaloniaUI.Controls.DataGrid {
    public interface IDataFieldInfo {
        bool IsGrouped { get; set; }
        int GroupIndex { get; set; }
        int SortIndex { get; set; }
        /// <summary>
        /// Nullable, so null is a third state beside Ascending and Descending.
        /// </summary>
        ListSortDirection? SortDirection { get; set; }
        int Index { get; set; }
        string FieldName { get; }
        Type DataType { get; }
        DataControl.SortMode ActualSortMode { get; }
        DataControl.ColumnFilterMode ColumnFilterMode { get; }
        bool IsReadOnly { get; }
        object AutoFilterValue { get; }
        bool IsVisible { get; }
        object ActualAutoFilterValue { get; }
        DataControl.AutoFilterCondition ActualAutoFilterCondition { get; }
    }
}
namespace Zenlavo.AvaloniaUI.Controls.DataGrid.Internal {
    /// <summary>
    /// Extends the grid selection contract with row-level queries and insert and remove
    /// notifications by row index.
    /// </summary>
    public interface IDataControlSelectionController : DataControl.ISelectionController {
        Dictionary<object, object>? GetSelectedDataRowKeys();
        bool IsItemSelected(int rowIndex);
        void OnItemRemoved(int oldIndex);
        void OnItemAdded(int newIndex);
        void SelectItem(int rowIndex);
    }
}
namespace Zenlavo.AvaloniaUI.Controls.Docking {
    public enum AutoHideMode {
        Default = 0,
        Inline = 1,
    }

    public enum DockManagerRestoreBehavior {
        Default = 0,
        KeepOldItems = 1,
    }

    public enum DockOperation {
        Dock = 0,
        Float = 1,
        Close = 2,
        Hide = 3,
    }

    /// <summary>
    /// The order here differs from the toolbar dock enums: Left is 0 and Top is 3, while
    /// MxToolbarDockType has Top at 0.
    /// </summary>
    public enum DockType {
        Left = 0,
        Bottom = 1,
        Right = 2,
        Top = 3,
        Fill = 4,
    }
}
