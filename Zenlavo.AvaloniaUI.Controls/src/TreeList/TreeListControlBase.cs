/*
 * Abstract Avalonia tree-list control that puts hierarchical nodes on top of the shared
 * data-control base. A root node owns the top-level node collection, a TreeListData instance
 * loads, sorts and filters the bound source, and a visible-node collection flattens the expanded,
 * unfiltered nodes into the indexes used by the virtualizing panel, navigation and focus. Data,
 * sort, filter, expand and node-collection changes mostly end in UpdateVisibleNodesAndLayout,
 * which rebuilds that flat list, revalidates the focused node and refreshes the visuals. Focus is
 * held twice, as FocusedNode and as the base FocusedItem holding the node's content, and a shared
 * locker keeps the two in step. Selection, checking, drag-and-drop and export go through
 * controllers, handlers and events, and subclasses supply the abstract display-text, cell-value
 * and sort hooks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Threading;
using Zenlavo.AvaloniaUI.Controls.Data.Filtering;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.DataControl.Data;
using Zenlavo.AvaloniaUI.Controls.DataControl.Internal;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;
using Zenlavo.AvaloniaUI.Controls.DataGrid;
using Zenlavo.AvaloniaUI.Controls.TreeList.Internal;
using Zenlavo.AvaloniaUI.Controls.TreeList.Visuals;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.TreeList {
    /// <summary>
    /// Node-based data control; subclasses must implement the four abstract Raise hooks that the
    /// cell and sort code below calls back into.
    /// </summary>
    public abstract class TreeListControlBase : DataControlBase {
        public static readonly StyledProperty<bool> ShowNodeImagesProperty = AvaloniaProperty.Register<TreeListControlBase, bool>(nameof(ShowNodeImages), false);
        public static readonly StyledProperty<bool> ShowNodeCheckBoxesProperty = AvaloniaProperty.Register<TreeListControlBase, bool>(nameof(ShowNodeCheckBoxes), false);
        public static readonly StyledProperty<bool> AllowIndeterminateCheckStateProperty = AvaloniaProperty.Register<TreeListControlBase, bool>(nameof(AllowIndeterminateCheckState), false);
        public static readonly StyledProperty<bool> AllowRecursiveNodeCheckingProperty = AvaloniaProperty.Register<TreeListControlBase, bool>(nameof(AllowRecursiveNodeChecking), false);
        public static readonly StyledProperty<bool> ShowExpandButtonsProperty = AvaloniaProperty.Register<TreeListControlBase, bool>(nameof(ShowExpandButtons), true);
        public static readonly StyledProperty<bool> ShowRootIndentProperty = AvaloniaProperty.Register<TreeListControlBase, bool>(nameof(ShowRootIndent), true);
        public static readonly StyledProperty<bool> AutoScrollOnSortingProperty = AvaloniaProperty.Register<TreeListControlBase, bool>(nameof(AutoScrollOnSorting), true);
        public static readonly StyledProperty<bool> AutoExpandAllNodesProperty = AvaloniaProperty.Register<TreeListControlBase, bool>(nameof(AutoExpandAllNodes), false);
        public static readonly StyledProperty<bool> AllowDynamicDataLoadingProperty = AvaloniaProperty.Register<TreeListControlBase, bool>(nameof(AllowDynamicDataLoading), true);
        public static readonly StyledProperty<bool> ExpandNodesOnFilteringProperty = AvaloniaProperty.Register<TreeListControlBase, bool>(nameof(ExpandNodesOnFiltering), false);
        /// <summary>
        /// Backing fields for the direct properties below; their setters use SetAndRaise, so
        /// OnPropertyChanged sees every change and reacts to the ones it lists.
        /// </summary>
        private ITreeListNodeImageSelector nodeImageSelector;
        public static readonly DirectProperty<TreeListControlBase, ITreeListNodeImageSelector> NodeImageSelectorProperty = AvaloniaProperty.RegisterDirect<TreeListControlBase, ITreeListNodeImageSelector>(nameof(NodeImageSelector),
            o => o.NodeImageSelector,
            (o, v) => o.NodeImageSelector = v
        );
        private ITreeListChildrenSelector childrenSelector;
        public static readonly DirectProperty<TreeListControlBase, ITreeListChildrenSelector> ChildrenSelectorProperty = AvaloniaProperty.RegisterDirect<TreeListControlBase, ITreeListChildrenSelector>(nameof(ChildrenSelector),
            o => o.ChildrenSelector,
            (o, v) => o.ChildrenSelector = v
        );
        private string childrenFieldName;
        public static readonly DirectProperty<TreeListControlBase, string> ChildrenFieldNameProperty = AvaloniaProperty.RegisterDirect<TreeListControlBase, string>(nameof(ChildrenFieldName),
            o => o.ChildrenFieldName,
            (o, v) => o.ChildrenFieldName = v
        );
        private string hasChildrenFieldName;
        public static readonly DirectProperty<TreeListControlBase, string> HasChildrenFieldNameProperty = AvaloniaProperty.RegisterDirect<TreeListControlBase, string>(nameof(HasChildrenFieldName),
            o => o.HasChildrenFieldName,
            (o, v) => o.HasChildrenFieldName = v
        );
        private string keyFieldName;
        public static readonly DirectProperty<TreeListControlBase, string> KeyFieldNameProperty = AvaloniaProperty.RegisterDirect<TreeListControlBase, string>(nameof(KeyFieldName),
            o => o.KeyFieldName,
            (o, v) => o.KeyFieldName = v
        );
        private string restoreStateKeyFieldName;
        public static readonly DirectProperty<TreeListControlBase, string> RestoreStateKeyFieldNameProperty = AvaloniaProperty.RegisterDirect<TreeListControlBase, string>(nameof(RestoreStateKeyFieldName),
            o => o.RestoreStateKeyFieldName,
            (o, v) => o.RestoreStateKeyFieldName = v
        );
        private string parentFieldName;
        public static readonly DirectProperty<TreeListControlBase, string> ParentFieldNameProperty = AvaloniaProperty.RegisterDirect<TreeListControlBase, string>(nameof(ParentFieldName),
            o => o.ParentFieldName,
            (o, v) => o.ParentFieldName = v
        );
        private object rootValue;
        public static readonly DirectProperty<TreeListControlBase, object> RootValueProperty = AvaloniaProperty.RegisterDirect<TreeListControlBase, object>(nameof(RootValue),
            o => o.RootValue,
            (o, v) => o.RootValue = v
        );
        private string nodeImageFieldName;
        public static readonly DirectProperty<TreeListControlBase, string> NodeImageFieldNameProperty = AvaloniaProperty.RegisterDirect<TreeListControlBase, string>(nameof(NodeImageFieldName),
            o => o.NodeImageFieldName,
            (o, v) => o.NodeImageFieldName = v
        );
        public static readonly StyledProperty<Bars.PopupMenu> RowCellMenuProperty = AvaloniaProperty.Register<TreeListControlBase, Bars.PopupMenu>(nameof(RowCellMenu));
        /// <summary>
        /// Written only inside SetFocusedNode; assigning it anywhere else would skip the edit
        /// commit, index sync, row refresh and FocusedNodeChanged event that follow there.
        /// </summary>
        private TreeListNode focusedNode;
        /// <summary>
        /// The last argument is the unset value reported by the direct property's metadata; the
        /// backing field itself starts at default(FilterMode).
        /// </summary>
        public static readonly DirectProperty<TreeListControlBase, FilterMode> FilterModeProperty = AvaloniaProperty.RegisterDirect<TreeListControlBase, FilterMode>(nameof(FilterMode),
            o => o.FilterMode,
            (o, v) => o.FilterMode = v,
            Controls.TreeList.FilterMode.ShowMatches
        );
        private string expandStateFieldName;
        public static readonly DirectProperty<TreeListControlBase, string> ExpandStateFieldNameProperty = AvaloniaProperty.RegisterDirect<TreeListControlBase, string>(nameof(ExpandStateFieldName),
            o => o.ExpandStateFieldName,
            (o, v) => o.ExpandStateFieldName = v
        );
        private string checkBoxFieldName;
        public static readonly DirectProperty<TreeListControlBase, string> CheckBoxFieldNameProperty = AvaloniaProperty.RegisterDirect<TreeListControlBase, string>(nameof(CheckBoxFieldName),
            o => o.CheckBoxFieldName,
            (o, v) => o.CheckBoxFieldName = v
        );
        /// <summary>
        /// Created on first use through NodeDropHandler and then reused for every drop.
        /// </summary>
        private TreeListNodeDropHandler nodeDropHandler;
        /// <summary>
        /// Created on first use through NodeComparer and cached, so a changed CreateNodeComparer
        /// override has no effect after the first sort.
        /// </summary>
        private IComparer<TreeListNode> nodeComparer;
        /// <summary>
        /// Single event-args instance reused by RaiseCustomNodeFilter for every node of a filter
        /// pass and cleared afterwards by ResetCustomFilterEventArgs.
        /// </summary>
        private TreeListCustomNodeFilterEventArgs nodeFilterEventArgs;

        public static readonly StyledProperty<bool> AllowDragDropProperty = AvaloniaProperty.Register<TreeListControlBase, bool>(nameof(AllowDragDrop));
        public static readonly StyledProperty<bool> UsePlatformRowDragDropProperty = AvaloniaProperty.Register<TreeListControlBase, bool>(nameof(UsePlatformRowDragDrop));
        public static readonly StyledProperty<bool> AllowDragDropSortedNodesProperty = AvaloniaProperty.Register<TreeListControlBase, bool>(nameof(AllowDragDropSortedNodes));
        public static readonly StyledProperty<bool> AutoExpandOnDragProperty = AvaloniaProperty.Register<TreeListControlBase, bool>(nameof(AutoExpandOnDrag), true);
        /// <summary>
        /// The coerce step clamps negative delays to zero, so assigning -500 stores 0; the default
        /// is 2000.
        /// </summary>
        public static readonly StyledProperty<double> AutoExpandDelayOnDragProperty = AvaloniaProperty.Register<TreeListControlBase, double>(nameof(AutoExpandDelayOnDrag), 2000,
            coerce: (s, v) => Math.Max(0, v)
        );
        public static readonly StyledProperty<bool> AllowScrollingOnDragProperty = AvaloniaProperty.Register<TreeListControlBase, bool>(nameof(AllowScrollingOnDrag), true);
        public static readonly StyledProperty<bool> AllowDropInsideNodeProperty = AvaloniaProperty.Register<TreeListControlBase, bool>(nameof(AllowDropInsideNode), true);

        /// <summary>
        /// Routed events use the Direct strategy, so only handlers on this control receive them;
        /// the expand, collapse, check and node-change events further down are plain CLR events
        /// instead.
        /// </summary>
        public static readonly RoutedEvent<TreeListSelectionChangedEventArgs> SelectionChangedEvent = RoutedEvent.Register<TreeListControlBase, TreeListSelectionChangedEventArgs>(nameof(SelectionChanged), RoutingStrategies.Direct);
        public static readonly RoutedEvent<TreeListNodeClickEventArgs> NodeClickEvent = RoutedEvent.Register<TreeListControlBase, TreeListNodeClickEventArgs>(nameof(NodeClick), RoutingStrategies.Direct);
        public static readonly RoutedEvent<TreeListFocusedNodeChangedEventArgs> FocusedNodeChangedEvent = RoutedEvent.Register<TreeListControlBase, TreeListFocusedNodeChangedEventArgs>(nameof(FocusedNodeChanged), RoutingStrategies.Direct);
        public static readonly RoutedEvent<TreeListFocusedColumnChangedEventArgs> FocusedColumnChangedEvent = RoutedEvent.Register<TreeListControlBase, TreeListFocusedColumnChangedEventArgs>(nameof(FocusedColumnChanged), RoutingStrategies.Direct);

        public static readonly RoutedEvent<TreeListStartDragEventArgs> StartDragEvent = RoutedEvent.Register<TreeListControlBase, TreeListStartDragEventArgs>(nameof(StartDrag), RoutingStrategies.Direct);
        public static readonly RoutedEvent<TreeListDragEventArgs> DragOverEvent = RoutedEvent.Register<TreeListControlBase, TreeListDragEventArgs>(nameof(DragOver), RoutingStrategies.Direct);
        public static readonly RoutedEvent<TreeListDragEventArgs> DropEvent = RoutedEvent.Register<TreeListControlBase, TreeListDragEventArgs>(nameof(Drop), RoutingStrategies.Direct);
        public static readonly RoutedEvent<TreeListCompleteDragDropEventArgs> CompleteDragDropEvent = RoutedEvent.Register<TreeListControlBase, TreeListCompleteDragDropEventArgs>(nameof(CompleteDragDrop), RoutingStrategies.Direct);
        /// <summary>
        /// Shared by UpdateFocusedItem and UpdateFocusedNode so that, while one of them is pushing
        /// a value across, the other is skipped instead of pushing it back.
        /// </summary>
        readonly Locker updateFocusedItemLocker = new Locker();

        /// <summary>
        /// The order matters: Nodes reads RootNode.Nodes, so RootNode must exist before
        /// VisibleNodes is built over it. CreateTreeListData is virtual and is called here, so a
        /// subclass override runs before that subclass's own constructor body.
        /// </summary>
        protected TreeListControlBase() {
            RootNode = new TreeListNode() { TreeList = this, IsRoot = true };
            AutoFilterNode = new TreeListAutoFilterNode();
            // UpdateCurrentIndex is handed to the visible-node collection as a callback for
            // re-syncing the focused visible index.
            VisibleNodes = new TreeListVisibleNodeCollection(Nodes, UpdateCurrentIndex);
            Data = CreateTreeListData();
        }

        #region Properties for view appearance
        public bool ShowNodeImages {
            get => base.GetValue(ShowNodeImagesProperty);
            set => base.SetValue(ShowNodeImagesProperty, value);
        }
        public bool ShowNodeCheckBoxes {
            get => base.GetValue(ShowNodeCheckBoxesProperty);
            set => base.SetValue(ShowNodeCheckBoxesProperty, value);
        }
        public bool AllowIndeterminateCheckState {
            get => base.GetValue(AllowIndeterminateCheckStateProperty);
            set => base.SetValue(AllowIndeterminateCheckStateProperty, value);
        }
        public bool AllowRecursiveNodeChecking {
            get => base.GetValue(AllowRecursiveNodeCheckingProperty);
            set => base.SetValue(AllowRecursiveNodeCheckingProperty, value);
        }
        public bool ShowRootIndent {
            get => base.GetValue(ShowRootIndentProperty);
            set => base.SetValue(ShowRootIndentProperty, value);
        }
        public bool ShowExpandButtons {
            get => base.GetValue(ShowExpandButtonsProperty);
            set => base.SetValue(ShowExpandButtonsProperty, value);
        }
        public bool AutoScrollOnSorting {
            get => base.GetValue(AutoScrollOnSortingProperty);
            set => base.SetValue(AutoScrollOnSortingProperty, value);
        }
        public ITreeListNodeImageSelector NodeImageSelector {
            get => nodeImageSelector;
            set => base.SetAndRaise(NodeImageSelectorProperty, ref nodeImageSelector, value);
        }
        public ITreeListChildrenSelector ChildrenSelector {
            get => childrenSelector;
            set => base.SetAndRaise(ChildrenSelectorProperty, ref childrenSelector, value);
        }
        public string ChildrenFieldName {
            get => childrenFieldName;
            set => base.SetAndRaise(ChildrenFieldNameProperty, ref childrenFieldName, value);
        }
        public string HasChildrenFieldName {
            get => hasChildrenFieldName;
            set => base.SetAndRaise(HasChildrenFieldNameProperty, ref hasChildrenFieldName, value);
        }
        public string KeyFieldName {
            get => keyFieldName;
            set => base.SetAndRaise(KeyFieldNameProperty, ref keyFieldName, value);
        }
        public string RestoreStateKeyFieldName {
            get => restoreStateKeyFieldName;
            set => base.SetAndRaise(RestoreStateKeyFieldNameProperty, ref restoreStateKeyFieldName, value);
        }
        public string ParentFieldName {
            get => parentFieldName;
            set => base.SetAndRaise(ParentFieldNameProperty, ref parentFieldName, value);
        }
        public object RootValue {
            get => rootValue;
            set => base.SetAndRaise(RootValueProperty, ref rootValue, value);
        }
        public string ExpandStateFieldName {
            get => expandStateFieldName;
            set => base.SetAndRaise(ExpandStateFieldNameProperty, ref expandStateFieldName, value);
        }
        public bool AutoExpandAllNodes {
            get => base.GetValue(AutoExpandAllNodesProperty);
            set => base.SetValue(AutoExpandAllNodesProperty, value);
        }
        private FilterMode filterMode;
        public FilterMode FilterMode {
            get => filterMode;
            set => base.SetAndRaise(FilterModeProperty, ref filterMode, value);
        }
        public Bars.PopupMenu RowCellMenu {
            get => base.GetValue(RowCellMenuProperty);
            set => base.SetValue(RowCellMenuProperty, value);
        }
        public string NodeImageFieldName {
            get => nodeImageFieldName;
            set => base.SetAndRaise(NodeImageFieldNameProperty, ref nodeImageFieldName, value);
        }
        public string CheckBoxFieldName {
            get => checkBoxFieldName;
            set => base.SetAndRaise(CheckBoxFieldNameProperty, ref checkBoxFieldName, value);
        }
        #endregion
        #region Behavior
        public bool AllowDynamicDataLoading {
            get => base.GetValue(AllowDynamicDataLoadingProperty);
            set => base.SetValue(AllowDynamicDataLoadingProperty, value);
        }
        public bool AllowDragDrop {
            get => base.GetValue(AllowDragDropProperty);
            set => base.SetValue(AllowDragDropProperty, value);
        }
        public bool UsePlatformRowDragDrop {
            get => base.GetValue(UsePlatformRowDragDropProperty);
            set => base.SetValue(UsePlatformRowDragDropProperty, value);
        }
        public bool AllowDragDropSortedNodes {
            get => base.GetValue(AllowDragDropSortedNodesProperty);
            set => base.SetValue(AllowDragDropSortedNodesProperty, value);
        }
        public bool AutoExpandOnDrag {
            get => base.GetValue(AutoExpandOnDragProperty);
            set => base.SetValue(AutoExpandOnDragProperty, value);
        }
        public double AutoExpandDelayOnDrag {
            get => base.GetValue(AutoExpandDelayOnDragProperty);
            set => base.SetValue(AutoExpandDelayOnDragProperty, value);
        }
        public bool ExpandNodesOnFiltering {
            get => base.GetValue(ExpandNodesOnFilteringProperty);
            set => base.SetValue(ExpandNodesOnFilteringProperty, value);
        }
        public bool AllowScrollingOnDrag {
            get => base.GetValue(AllowScrollingOnDragProperty);
            set => base.SetValue(AllowScrollingOnDragProperty, value);
        }
        public bool AllowDropInsideNode {
            get => base.GetValue(AllowDropInsideNodeProperty);
            set => base.SetValue(AllowDropInsideNodeProperty, value);
        }
        #endregion

        /// <summary>
        /// The cast holds because CreateCommands below always returns a TreeListCommands.
        /// </summary>
        public TreeListCommands Commands {
            get => (TreeListCommands)CommandsCore;
        }
        /// <summary>
        /// Top-level nodes; the root node itself never appears in the visible list.
        /// </summary>
        public TreeListNodeCollection Nodes {
            get => RootNode.Nodes;
        }
        /// <summary>
        /// Equal to VisibleNodes.Count through VisibleRowCountCore; this is the item count reported
        /// to the virtualizing panel.
        /// </summary>
        public int VisibleNodeCount {
            get => VisibleRowCountCore;
        }
        /// <summary>
        /// The setter goes through SetFocusedNode, which can refuse the change when committing the
        /// current edit fails.
        /// </summary>
        public TreeListNode FocusedNode {
            get => focusedNode;
            set => SetFocusedNode(value);
        }
        public event EventHandler<TreeListSelectionChangedEventArgs> SelectionChanged {
            add => AddHandler(SelectionChangedEvent, value);
            remove => RemoveHandler(SelectionChangedEvent, value);
        }
        public event EventHandler<TreeListFocusedNodeChangedEventArgs> FocusedNodeChanged {
            add => AddHandler(FocusedNodeChangedEvent, value);
            remove => RemoveHandler(FocusedNodeChangedEvent, value);
        }
        public event EventHandler<TreeListFocusedColumnChangedEventArgs> FocusedColumnChanged {
            add => AddHandler(FocusedColumnChangedEvent, value);
            remove => RemoveHandler(FocusedColumnChangedEvent, value);
        }
        public event EventHandler<TreeListNodeClickEventArgs> NodeClick {
            add => AddHandler(NodeClickEvent, value);
            remove => RemoveHandler(NodeClickEvent, value);
        }
        public event EventHandler<TreeListStartDragEventArgs> StartDrag {
            add => AddHandler(StartDragEvent, value);
            remove => RemoveHandler(StartDragEvent, value);
        }
        public event EventHandler<TreeListDragEventArgs> DragOver {
            add => AddHandler(DragOverEvent, value);
            remove => RemoveHandler(DragOverEvent, value);
        }
        public event EventHandler<TreeListDragEventArgs> Drop {
            add => AddHandler(DropEvent, value);
            remove => RemoveHandler(DropEvent, value);
        }
        public event EventHandler<TreeListCompleteDragDropEventArgs> CompleteDragDrop {
            add => AddHandler(CompleteDragDropEvent, value);
            remove => RemoveHandler(CompleteDragDropEvent, value);
        }
        /// <summary>
        /// Plain CLR events raised synchronously from this class; the Allow variants let a handler
        /// veto expanding or collapsing.
        /// </summary>
        public event EventHandler<TreeListNodeAllowEventArgs>? NodeExpanding;
        public event EventHandler<TreeListNodeEventArgs>? NodeExpanded;
        public event EventHandler<TreeListNodeAllowEventArgs>? NodeCollapsing;
        public event EventHandler<TreeListNodeEventArgs>? NodeCollapsed;
        public event EventHandler<TreeListNodeEventArgs>? NodeCheckStateChanged;
        public event EventHandler<TreeListNodeChangedEventArgs>? NodeChanged;
        /// <summary>
        /// Returns the text to show; only called by GetCellDisplayTextCore when
        /// HasCustomColumnDisplayTextHandler is true, while GetCustomCellDisplayText calls it
        /// directly.
        /// </summary>
        protected internal abstract string RaiseCustomColumnDisplayText(TreeListNode node, TreeListColumn column, object value, string displayText);
        protected internal abstract void RaiseCellValueChanging(TreeListNode node, ColumnBase column, object oldValue, object value);
        protected internal abstract void RaiseCellValueChanged(TreeListNode node, ColumnBase column, object oldValue, object value);
        /// <summary>
        /// Returning null lets the node comparer fall back to its own comparison; a value decides
        /// the order of the two nodes.
        /// </summary>
        protected internal abstract int? RaiseCustomColumnSort(TreeListColumn column, TreeListNode node1, TreeListNode node2, object value1, object value2);
        public event EventHandler<TreeListCustomNodeFilterEventArgs>? CustomNodeFilter;
        /// <summary>
        /// Hidden parent of all top-level nodes; it is marked IsRoot so the clear and focus logic
        /// can tell it apart.
        /// </summary>
        protected internal TreeListNode RootNode { get; }
        protected internal TreeListVisibleNodeCollection VisibleNodes { get; }
        protected internal TreeListAutoFilterNode AutoFilterNode { get; }
        /// <summary>
        /// Set to the first visible column by UpdateHierarchyColumn; it is the only column that
        /// receives the row indent.
        /// </summary>
        protected internal ColumnBase HierarchyColumn { get; set; }
        /// <summary>
        /// Lazily created so a subclass's CreateNodeDropHandler is called on the first drop, not
        /// during construction.
        /// </summary>
        protected TreeListNodeDropHandler NodeDropHandler {
            get => nodeDropHandler ?? (nodeDropHandler = CreateNodeDropHandler());
        }
        protected internal TreeListData Data { get; }
        protected override DataColumnInfoCollection DataColumns {
            get => Data.DataColumns;
        }
        protected internal IComparer<TreeListNode> NodeComparer {
            get => nodeComparer ?? (nodeComparer = CreateNodeComparer());
        }
        protected TreeListSelectionControllerBase SelectionController {
            get => (TreeListSelectionControllerBase)base.SelectionController;
        }
        /// <summary>
        /// Remembers whether the last sort ran with sorted columns. When the last sort column is
        /// removed, SortedColumns is empty but IsSorted is still true, so SortNodes runs one more
        /// pass and then sets it false; later calls return early.
        /// </summary>
        private bool IsSorted { get; set; }

        #region Row helpers
        public TreeListNode GetNodeByVisibleIndex(int index) {
            return (TreeListNode)GetItemByVisibleIndex(index);
        }
        /// <summary>
        /// The auto-filter row is not part of VisibleNodes, so its reserved index is mapped to
        /// AutoFilterNode before the list is indexed.
        /// </summary>
        protected override object GetItemByVisibleIndex(int visibleIndex) {
            if(visibleIndex == AutoFilterRowIndex) {
                return AutoFilterNode;
            }
            return VisibleNodes[visibleIndex];
        }
        /// <summary>
        /// A negative result means the node is not in the visible list (collapsed under a parent or
        /// filtered out); callers below test for -1 or for a value below zero.
        /// </summary>
        public int GetVisibleIndexByNode(TreeListNode node) {
            if(node == AutoFilterNode) {
                return AutoFilterRowIndex;
            }
            return VisibleNodes.GetNodeIndex(node);
        }
        /// <summary>
        /// With reset true the focused node is gone from the visible list: the node holding
        /// FocusedItem is looked up, and the first visible node is used if none is found. With
        /// reset false the focused node is only pushed out to FocusedItem and brought into view
        /// when FocusedItem is still empty.
        /// </summary>
        void InitializeFocusedNode(bool reset) {
            if(reset) {
                if(FocusedItem != null) {
                    UpdateFocusedNode();
                    if(FocusedNode == null) {
                        SetFirstVisibleNodeFocused();
                    }
                }
                else {
                    SetFirstVisibleNodeFocused();
                }
            }
            else {
                if(FocusedItem == null) {
                    UpdateFocusedItem();
                    MakeFocusedNodeVisibleAndScrollIntoView();
                }
            }
        }
        /// <summary>
        /// When there are no visible nodes FocusedNode ends up null; if it was already null the
        /// setter returns without doing anything, so UpdateFocusedItem is called explicitly to
        /// clear a stale FocusedItem.
        /// </summary>
        protected void SetFirstVisibleNodeFocused() {
            FocusedNode = VisibleNodes.FirstVisible();
            if(FocusedNode == null) UpdateFocusedItem();
        }
        protected override ColumnBase CreateColumn() {
            return new TreeListColumn();
        }
        /// <summary>
        /// Unbound column values are read and written through Data, keyed by the column name.
        /// </summary>
        protected override PropertyDescriptor CreateUnboundColumnPropertyDescriptor(string columnName, Type columnType) {
            return new TreeListUnboundColumnDataPropertyDescriptor(Data, columnName, columnType);
        }
        #endregion
        #region Virtualizing control
        /// <summary>
        /// Every container uses the same recycle key, so any realized row can be reused for any
        /// node. PrepareContainer sets the row index before Initialize so the row already knows its
        /// position when it binds to the node.
        /// </summary>
        protected override void InitVirtualizingControl() {
            base.InitVirtualizingControl();
            VirtualizingControl.GetItemCount = () => VisibleNodeCount;
            VirtualizingControl.GetRecycleKey = x => ContainerType.DataRow;
            VirtualizingControl.CreateContainer = x => CreateRowControl();
            VirtualizingControl.PrepareContainer = (control, index) => {
                RowControlBase row = (RowControlBase)control;
                row.Index = index;
                var node = GetNodeByVisibleIndex(index);
                row.Initialize(node);
            };
            VirtualizingControl.ClearContainer = x => ((RowControlBase)x).DeInitialize();
            VirtualizingControl.GetFocusedIndex = () => FocusedVisibleIndex;
        }
        /// <summary>
        /// Returns null when no virtualizing control exists or the row for node.Index is not
        /// realized.
        /// </summary>
        internal TreeListRowControl? GetRowControl(TreeListNode node) {
            return (TreeListRowControl?)VirtualizingControl?.ContainerFromIndex(node.Index);
        }
        internal CellControl? GetCellControl(TreeListNode node, ColumnBase column) {
            return GetRowControl(node)?.GetCell(column);
        }
        protected override DataRowControlBase CreateRowControl() {
            return new TreeListRowControl() { DataControl = this };
        }
        #endregion
        #region Visual elements update
        /// <summary>
        /// Does nothing for a null node, for the auto-filter node while its row is hidden, and for
        /// nodes whose row is scrolled out of view; unrealized rows pick up current state when they
        /// are next prepared.
        /// </summary>
        protected internal void UpdateVisibleRow(TreeListNode? node, Action<RowControlBase> action) {
            if(node == null) {
                return;
            }
            if(node == AutoFilterNode && IsAutoFilterRowVisible) {
                action(AutoFilterRowControl);
                return;
            }
            var row = (RowControlBase?)VirtualizingControl?.ContainerFromIndex(node.Index);
            if (row != null) {
                 action(row);
            }
        }
        /// <summary>
        /// NodeChanged is raised before the row image is refreshed.
        /// </summary>
        protected internal void OnNodeImageChanged(TreeListNode node) {
            RaiseNodeChanged(node, NodeChangeType.Image);
            UpdateVisibleRow(node, x => ((TreeListRowControl)x).UpdateNodeImage());
        }
        #endregion
        /// <summary>
        /// Keyboard navigation works on visible indexes, so the controller moves over the flattened
        /// VisibleNodes.
        /// </summary>
        protected override INavigationController CreateNavigationController() {
            return new TreeListNavigationController(this);
        }
        public void ScrollIntoView(TreeListNode node) {
            ScrollIntoView(VisibleNodes.GetNodeIndex(node));
        }
        protected internal override int VisibleRowCountCore => VisibleNodes.Count;
        /// <summary>
        /// Runs when the base class moves the focused index, for example during keyboard
        /// navigation, and maps that index back to a node so FocusedNode follows.
        /// </summary>
        protected override void OnFocusedIndexChanged(int oldIndex) {
            FocusedNode = GetNodeByVisibleIndex(FocusedVisibleIndex);
        }
        /// <summary>
        /// A node's visible index shifts whenever nodes above it expand, collapse or are filtered,
        /// so the focused index is recomputed from the node.
        /// </summary>
        void UpdateCurrentIndex() {
            SetFocusedIndex(GetVisibleIndexByNode(FocusedNode));
        }
        public void MoveFirstNode() {
            MoveFirstRowCore();
        }
        public void MoveLastNode() {
            MoveLastRowCore();
        }
        public void MoveNextNode() {
            MoveNextRowCore();
        }
        /// <summary>
        /// allowNavigateToAutoFilterRow lets moving up from the first node land on the auto-filter
        /// row.
        /// </summary>
        public void MovePrevNode(bool allowNavigateToAutoFilterRow = false) {
            MovePrevRowCore(allowNavigateToAutoFilterRow);
        }
        /// <summary>
        /// Returns false, leaving the key unhandled, when nothing is focused, check boxes are
        /// hidden or any modifier is held; Shift+Space, for example, is not consumed.
        /// </summary>
        protected internal virtual bool OnSpaceKeyPressed(KeyModifiers keyModifiers) {
            if(FocusedNode == null || !ShowNodeCheckBoxes || keyModifiers != KeyModifiers.None) {
                return false;
            }
            return ChangeNodeCheckState(FocusedNode);
        }
        /// <summary>
        /// Setting the same node is a no-op, and a failed CommitEditing keeps the old focus, so a
        /// pending invalid edit blocks moving focus. Removal paths pass makeVisible false so the
        /// new focus is not expanded to or scrolled to.
        /// </summary>
        internal void SetFocusedNode(TreeListNode node, bool makeVisible = true) {
            if(object.ReferenceEquals(FocusedNode, node) || !CommitEditing()) {
                return;
            }
            var oldNode = FocusedNode;
            focusedNode = node;
            OnFocusedNodeChanged(oldNode, makeVisible);
        }
        /// <summary>
        /// Before initialization only the event is raised, since there are no rows or indexes yet.
        /// Afterwards the focused index is set, both the old and new rows redraw their selection
        /// state, FocusedItem is updated, and then the event is raised, in that order.
        /// </summary>
        void OnFocusedNodeChanged(TreeListNode? oldNode, bool makeVisible) {
            if(!IsInitialized) {
                RaiseFocusedNodeChanged(oldNode);
                return;
            }
            SetFocusedIndex(GetVisibleIndexByNode(FocusedNode));
            // Focusing the auto-filter row with no focused column would leave nothing to edit, so
            // a column is picked.
            if(ReferenceEquals(FocusedNode, AutoFilterNode) && FocusedColumnCore == null) {
                ValidateAndInitalizeFocusedColumn();
            }
            UpdateVisibleRow(oldNode, x => x.UpdateSelectionState());
            UpdateVisibleRow(FocusedNode, x => x.UpdateSelectionState());
            UpdateFocusedItem();
            RaiseFocusedNodeChanged(oldNode);
            if(makeVisible) {
                MakeFocusedNodeVisibleAndScrollIntoView();
             }
            FocusedElementAdornerPanel?.UpdateFocusedElements();
        }
        /// <summary>
        /// Expanding ancestors comes first because the scroll target index only exists once the
        /// node is in the visible list.
        /// </summary>
        void MakeFocusedNodeVisibleAndScrollIntoView() {
            MakeNodeVisible(FocusedNode);
            ScrollFocusedNodeIntoView();
        }
        void ScrollFocusedNodeIntoView() {
            if(FocusedNode != null && AutoScrollToFocusedRow) {
                // The index is passed as a lambda so it is computed when the queued scroll runs,
                // after any rebuild caused by expanding ancestors.
                EnqueueScrollIntoView(() => VisibleNodes.GetNodeIndex(FocusedNode));
            }
        }
        void RaiseFocusedNodeChanged(TreeListNode? oldNode) {
            RaiseEvent(new TreeListFocusedNodeChangedEventArgs(oldNode, FocusedNode) { RoutedEvent = FocusedNodeChangedEvent });
        }
        internal void RaiseClickOnNode(TreeListNode? node, int clickCount, bool isLeftButton) {
            if(node == null) {
                return;
            }
            RaiseEvent(new TreeListNodeClickEventArgs(node, clickCount, isLeftButton) { RoutedEvent = NodeClickEvent });
        }
        /// <summary>
        /// The locker blocks this while UpdateFocusedNode is running, so setting FocusedItem from
        /// there does not loop back into FocusedNode.
        /// </summary>
        private void UpdateFocusedItem() {
            updateFocusedItemLocker.DoLockedActionIfNotLocked(() => FocusedItem = FocusedNode?.Content);
        }
        void UpdateFocusedNode() {
            // FocusedNode becomes whatever FindNodeByContent returns for the current FocusedItem.
            updateFocusedItemLocker.DoLockedActionIfNotLocked(() => FocusedNode = Data.FindNodeByContent(FocusedItem));
        }
        /// <summary>
        /// An externally assigned FocusedItem is turned into a node first, so the base handler runs
        /// with FocusedNode already matching.
        /// </summary>
        protected override void OnFocusedItemChanged() {
            UpdateFocusedNode();
            base.OnFocusedItemChanged();
        }
        /// <summary>
        /// Returns true only when ExpandToRoot reports a change; the rebuild skips focus validation
        /// because the node being revealed is the focus target.
        /// </summary>
        bool MakeNodeVisible(TreeListNode? node) {
            if(node == null) {
                return false;
            }
            if(Data.ExpandToRoot(node)) {
                UpdateVisibleNodesAndLayout(false);
                return true;
            }
            return false;
        }
        #region Expanding
        public void ExpandAllNodes() {
            ChangeAllNodesExpandState(true);
        }
        public void CollapseAllNodes() {
            ChangeAllNodesExpandState(false);
        }
        /// <summary>
        /// Applies the state to all nodes in Data first and rebuilds the visible list once
        /// afterwards, instead of once per node.
        /// </summary>
        protected virtual void ChangeAllNodesExpandState(bool expanded) {
            Data.ChangeAllNodesExpandState(expanded);
            UpdateVisibleNodesAndLayout(false);
        }
        /// <summary>
        /// Returns whether the toggle may proceed. An open editor must close first unless the
        /// auto-filter row has focus. Collapsing only asks NodeCollapsing; expanding asks
        /// NodeExpanding and then Data.OnNodeExpanding, which is skipped when a handler has already
        /// refused.
        /// </summary>
        protected internal bool OnExpandingOrCollapsingNode(TreeListNode node) {
            if(!IsAutoFilterRowFocused && !CloseEditor()) {
                return false;
            }
            if(node.IsExpanded) {
                return RaiseNodeCollapsing(node);
            }
            else {
                return RaiseNodeExpanding(node) && Data.OnNodeExpanding(node);
            }
        }
        /// <summary>
        /// When collapsing, focus is moved off hidden descendants before Data is notified and the
        /// list is rebuilt. The rebuild is skipped before initialization and while Data is in a
        /// batch update, which does its own rebuild.
        /// </summary>
        protected internal void OnNodeExpandedOrCollapsed(TreeListNode node) {
            RaiseNodeChanged(node, NodeChangeType.Expand);
            if(node.IsExpanded) {
                RaiseNodeExpanded(node);
            }
            else {
                RaiseNodeCollapsed(node);
                CheckFocusedNodeOnCollapse(node);
            }
            Data.OnNodeExpandStateChanged(node);
            if(!IsInitialized || Data.IsUpdating)
                return;
            UpdateVisibleNodesAndLayout(false);
        }
        /// <summary>
        /// Example: with focus on grandchild C of A, collapsing A moves focus to A, because C is
        /// about to leave the visible list.
        /// </summary>
        void CheckFocusedNodeOnCollapse(TreeListNode node) {
            if(FocusedNode != null && FocusedNode.HasAsParent(node)) {
                FocusedNode = node;
            }
        }
        /// <summary>
        /// With no subscribers the result is the Allow value the args object starts with.
        /// </summary>
        bool RaiseNodeExpanding(TreeListNode node) {
            var args = new TreeListNodeAllowEventArgs(node);
            NodeExpanding?.Invoke(this, args);
            return args.Allow;
        }
        void RaiseNodeExpanded(TreeListNode node) {
            NodeExpanded?.Invoke(this, new TreeListNodeEventArgs(node));
        }
        bool RaiseNodeCollapsing(TreeListNode node) {
            var args = new TreeListNodeAllowEventArgs(node);
            NodeCollapsing?.Invoke(this, args);
            return args.Allow;
        }
        void RaiseNodeCollapsed(TreeListNode node) {
            NodeCollapsed?.Invoke(this, new TreeListNodeEventArgs(node));
        }
        /// <summary>
        /// Returns true only if the assignment actually changed IsExpanded; if the change does not
        /// take effect, the comparison yields false.
        /// </summary>
        protected internal bool ChangeFocusedNodeExpanded() {
            TreeListNode? node = FocusedNode;
            if(node == null) {
                return false;
            }
            bool expanded = node.IsExpanded;
            node.IsExpanded = !expanded;
            return expanded != node.IsExpanded;
        }
        /// <summary>
        /// Does nothing unless ExpandStateFieldName names a usable field in the data.
        /// </summary>
        void UpdateAllNodesExpandStateByExpandStateFieldName() {
            if(Data.HasValidExpandStateFieldName) {
                Data.UpdateAllNodesExpandStateByExpandStateFieldName();
                UpdateVisibleNodesAndLayout(false);
            }
        }
        #endregion
        #region Data 
        protected virtual TreeListData CreateTreeListData() {
            return new TreeListData(this);
        }
        /// <summary>
        /// Rows subscribe to item property changes only when Data is not already listening, so a
        /// change is not handled twice.
        /// </summary>
        protected internal override bool SubscribePropertyChangedForVisibleRows { get => !Data.ListensToNotifications; }
        /// <summary>
        /// Returns null for a null node, a null column or a column without a field name, so
        /// unbound-only columns read as null here.
        /// </summary>
        protected internal object GetCellValueCore(TreeListNode node, TreeListColumn column) {
            if(node == null || ReferenceEquals(column, null) || string.IsNullOrEmpty(column.FieldName))
                return null;
            return GetCellValueCore(node, column.FieldName);
        }
        protected internal object GetCellValueCore(TreeListNode node, string fieldName) {
            if(node == null || string.IsNullOrEmpty(fieldName))
                return null;
            return Data.GetCellValue(node, fieldName);
        }
        /// <summary>
        /// Value lookup and formatting are split so callers that already have the value can use the
        /// private overload and skip the second lookup.
        /// </summary>
        protected internal string GetCellDisplayTextCore(TreeListNode? node, TreeListColumn? column) {
            object value = GetCellValueCore(node, column);
            return GetCellDisplayTextCore(node, column, value);
        }
        /// <summary>
        /// Formats through the column's editor properties, then lets the custom handler override
        /// the text only when one is attached.
        /// </summary>
        string GetCellDisplayTextCore(TreeListNode? node, TreeListColumn? column, object value) {
            if(column == null) {
                return null;
            }
            string displayText = GetDisplayTextFromEditorProperties(column, value);
            if(!HasCustomColumnDisplayTextHandler)
                return displayText;
            return RaiseCustomColumnDisplayText(node, column, value, displayText);
        }
        /// <summary>
        /// Has no node context, so the custom display-text hook receives a null node.
        /// </summary>
        protected override string? GetDisplayTextFromValue(ColumnBase column, object value) {
            return GetCellDisplayTextCore(null, (TreeListColumn)column, value);
        }
        /// <summary>
        /// Resolves the node from the visible index; if there is no node there, the text passed in
        /// is returned unchanged.
        /// </summary>
        protected internal override string GetCustomCellDisplayText(int index, ColumnBase column, object value, string displayText) {
            TreeListNode? node = GetNodeByVisibleIndex(index);
            if(node == null) {
                return displayText;
            }
            return RaiseCustomColumnDisplayText(node, (TreeListColumn)column, value, displayText);
        }
        /// <summary>
        /// Returns null when no column is bound to fieldName, even if the data item has such a
        /// field.
        /// </summary>
        protected internal string GetCellDisplayTextCore(TreeListNode? node, string fieldName) {
            if(node == null) {
                return null;
            }
            ColumnBase? column = ColumnsCore[fieldName];
            if(column == null) {
                return null;
            }
            return GetCellDisplayTextCore(node, (TreeListColumn)column);
        }
        /// <summary>
        /// Columns without a field name are ignored rather than written.
        /// </summary>
        protected internal void SetCellValueCore(TreeListNode node, TreeListColumn column, object value) {
            if(ReferenceEquals(column, null) || string.IsNullOrEmpty(column.FieldName)) {
                return;
            }
            SetCellValueCore(node, column.FieldName, value);
        }
        /// <summary>
        /// The old value is read before the write so the changed event can report it. The new value
        /// is read again afterwards rather than taken from the argument, so the event shows what
        /// Data actually stored. Rows are refreshed by hand only for items that do not raise change
        /// notifications for this column.
        /// </summary>
        protected void SetCellValueCore(TreeListNode node, string fieldName, object value) {
            object oldValue = Data.GetCellValue(node, fieldName);
            Data.SetCellValue(node, fieldName, value, true);
            ProcessDataChange(fieldName);
            ColumnBase? column = ColumnsCore[fieldName];
            if(column == null) {
                return;
            }
            if(!ItemSupportsNotifications(node.Content, column)) {
                RefreshCell(node, fieldName);
            }
            RaiseCellValueChanged(node, column, oldValue, Data.GetCellValue(node, fieldName));
        }
        public void RefreshNode(TreeListNode node) {
            UpdateVisibleRow(node, x => ((TreeListRowControl)x).UpdateRowData());
        }
        /// <summary>
        /// Wrapped in PerformBatchDataUpdate so the reload is handled as one batch.
        /// </summary>
        public void RefreshData() {
            PerformBatchDataUpdate(() => Data.RefreshData());
        }
        public void RefreshNodeChildren(TreeListNode node) {
            Data.RefreshChildren(node);
        }
        /// <summary>
        /// Delegates to Data, so the search follows Data's node storage rather than the visible
        /// list.
        /// </summary>
        public TreeListNode FindNode(Func<TreeListNode, bool> matchFunc) {
            return Data.FindNode(matchFunc);
        }
        /// <summary>
        /// NodeChanged is raised before any sync or refresh work.
        /// </summary>
        internal void OnNodeContentChanged(TreeListNode node, string? propertyName = null) {
            RaiseNodeChanged(node, NodeChangeType.Content);
            OnNodeContentChangedCore(node, propertyName);
        }
        /// <summary>
        /// Check-box and image fields are synced even while editing. During an edit the row is only
        /// redrawn, so the edited node is not sorted or filtered away. Otherwise expand state is
        /// synced; then if updates are locked, Data is batching, or sibling sorting or filtering
        /// already rebuilt the list, nothing more is done.
        /// </summary>
        internal void OnNodeContentChangedCore(TreeListNode node, string? propertyName) {
            UpdateNodeCheckStateByCheckBoxFieldName(node, propertyName);
            UpdateNodeImageByNodeImageFieldName(node, propertyName);
            if (IsEditing || IsFocusedNodeValueModified) {
                RefreshNodeOrCell(node, propertyName);
                return;
            }
            UpdateNodeExpandStateByExpandStateFieldName(node, propertyName);
            if(IsUpdateLocked || Data.IsUpdating || SortAndFilterNodeSiblings(node, propertyName)) {
                return;
            }
            ProcessDataChange(propertyName);
            RefreshNodeOrCell(node, propertyName);
        }
        /// <summary>
        /// Only the changed node's siblings are re-sorted and refiltered. A null propertyName means
        /// any field may have changed, so sorting runs; a named property sorts only if it is a
        /// sorted column. The single | makes filtering run even when sorting already returned true.
        /// Returns true only when a rebuild happened, so the caller can skip its own refresh.
        /// </summary>
        bool SortAndFilterNodeSiblings(TreeListNode node, string? propertyName) {
            if(!IsSorted && !HasFilter) {
                return false;
            }
            TreeListNodeCollection siblings = node.ParentNode == null ? Nodes : node.ParentNode.Nodes;
            bool sorted = (propertyName == null || SortedColumns[propertyName] != null) && SortNodes(siblings);
            if(sorted | Data.DoFilterNodes(siblings, false)) {
                UpdateVisibleNodesAndLayout(true);
                return true;
            }
            return false;
        }
        /// <summary>
        /// A null or empty property name means the whole item may have changed, so the whole row is
        /// redrawn rather than one cell.
        /// </summary>
        void RefreshNodeOrCell(TreeListNode node, string? propertyName) {
            if(string.IsNullOrEmpty(propertyName)) {
                RefreshNode(node);
                return;
            }
            RefreshCell(node, propertyName);
        }
        /// <summary>
        /// Runs when the expand-state field changed or when the changed property is unknown (null).
        /// </summary>
        void UpdateNodeExpandStateByExpandStateFieldName(TreeListNode node, string? propertyName) {
            if(Data.HasValidExpandStateFieldName) {
                if(propertyName == ExpandStateFieldName || propertyName == null) {
                    Data.UpdateNodeExpandStateByExpandStateFieldName(node);
                }
            }
        }
        void RefreshCell(TreeListNode node, string fieldName) {
            UpdateVisibleRow(node, x => x.UpdateCellData(fieldName));
        }
        /// <summary>
        /// Runs when the check-box field changed or when the changed property is unknown (null).
        /// </summary>
        void UpdateNodeCheckStateByCheckBoxFieldName(TreeListNode node, string? propertyName) {
            if(Data.HasValidCheckBoxFieldName) {
                if(propertyName == CheckBoxFieldName || propertyName == null) {
                    Data.UpdateNodeCheckStateByCheckBoxFieldName(node);
                }
            }
        }
        /// <summary>
        /// Only the image is redrawn, and only when the image field changed or the property is
        /// unknown.
        /// </summary>
        void UpdateNodeImageByNodeImageFieldName(TreeListNode node, string? propertyName) {
            if(Data.HasValidNodeImageFieldName) {
                if(propertyName == NodeImageFieldName || propertyName == null) {
                    UpdateVisibleRow(node, x => ((TreeListRowControl)x).UpdateNodeImage());
                }
            }
        }
        /// <summary>
        /// Only the expand button visibility is refreshed; the node's own expanded state is left as
        /// it is.
        /// </summary>
        internal void OnNodeHasChildrenChanged(TreeListNode node) {
            UpdateVisibleRow(node, x => ((TreeListRowControl)x).UpdateExpandButtonVisibility());
        }
        /// <summary>
        /// Assigns the source, then applies the initial expand state once the control is
        /// initialized. AutoExpandAllNodes takes priority over ExpandStateFieldName, so with both
        /// set every node starts expanded.
        /// </summary>
        protected override void SetDataSource() {
            Data.DataSource = ItemsSource;
            if(IsInitialized) {
                if(AutoExpandAllNodes) {
                    Data.ChangeAllNodesExpandState(true);
                }
                else {
                    if(Data.HasValidExpandStateFieldName)
                        Data.UpdateAllNodesExpandStateByExpandStateFieldName();
                }
            }
        }
        /// <summary>
        /// Sorts and filters the whole tree, then rebuilds the visible list with focus validation.
        /// </summary>
        protected override void UpdateData(bool restoreState = true) {
            SortAndFilterNodes(Nodes);
            UpdateVisibleNodesAndLayout(true);
        }
        /// <summary>
        /// The single | ensures filtering always runs after sorting; the result is true if either
        /// step reported work.
        /// </summary>
        internal bool SortAndFilterNodes(TreeListNodeCollection nodes) {
            return SortNodes(nodes) | Data.DoFilterNodes(nodes, false);
        }
        protected override void PopulateDataColumns() {
            Data.PopulateDataColumns();
        }
        /// <summary>
        /// Default unbound-column storage: reads give null and writes are dropped unless a subclass
        /// overrides them.
        /// </summary>
        protected internal virtual object GetUnboundData(TreeListNode node, string propertyName) {
            return null;
        }
        protected internal virtual void SetUnboundData(TreeListNode node, string propertyName, object value) {
        }
        /// <summary>
        /// Hook called after value edits, content changes and node-collection changes; it does
        /// nothing in this base class.
        /// </summary>
        protected virtual void ProcessDataChange(string? fieldName = null) { }
        #endregion
        #region Sorting
        protected virtual IComparer<TreeListNode> CreateNodeComparer() {
            return new TreeListNodeComparer(this);
        }
        /// <summary>
        /// Returns false when SortNodes declined to sort, leaving the list untouched. The scroll to
        /// the focused node is posted at Render priority so it runs after this call has returned.
        /// </summary>
        protected internal override bool SortData(bool autoScroll = true) {
            if(!SortNodes(Nodes)) return false;
            UpdateVisibleNodesAndLayout(true);
            if(autoScroll && AutoScrollOnSorting && FocusedNode != null)
                Avalonia.Threading.Dispatcher.UIThread.Post(() => {
                    ScrollIntoView(FocusedNode);
                }, DispatcherPriority.Render);
            return true;
        }
        /// <summary>
        /// Refuses to run when there is nothing to sort or undo (no sorted columns and IsSorted
        /// false), before initialization, or while updates are locked. Each collection is sorted in
        /// place with the shared comparer and, when recursive, so are the children of every node
        /// that has any. Returns true whenever it sorted, even if the order did not change.
        /// </summary>
        protected internal virtual bool SortNodes(TreeListNodeCollection nodes, bool recursive = true) {
            void SortCollection(TreeListNodeCollection collection, IComparer<TreeListNode> comparer, bool sortChildren) {
                collection.Sort(comparer);
                if(!sortChildren) {
                    return;
                }
                foreach(TreeListNode node in collection) {
                    if(node.HasChildren) {
                        SortCollection(node.Nodes, comparer, sortChildren);
                    }
                }
            }
            if((!IsSorted && SortedColumns.Count == 0) || !IsInitialized || IsUpdateLocked) {
                return false;
            }
            OnStartSorting();
            SortCollection(nodes, NodeComparer, recursive);
            IsSorted = SortedColumns.Count > 0;
            OnEndSorting();
            ResetCustomColumnSortArgs();
            return true;
        }
        protected virtual void ResetCustomColumnSortArgs() { }
        /// <summary>
        /// In unbound mode a column the base class rejects is still sortable if its type is object.
        /// </summary>
        protected override bool CanSortDataColumn(DataColumnInfo columnInfo) {
            if(!base.CanSortDataColumn(columnInfo)) {
                return Data.IsUnboundMode ? columnInfo?.Type == typeof(object) : false;
            }
            return true;
        }
        #endregion
        #region Select
        public bool IsNodeSelected(TreeListNode node) {
            return SelectionController.IsSelected(node);
        }
        public void SelectNode(TreeListNode node) {
            SelectionController.SelectNode(node);
        }
        public void UnselectNode(TreeListNode node) {
            SelectionController.UnselectNode(node);
        }
        public void SelectRange(TreeListNode startNode, TreeListNode endNode) {
            SelectionController.SelectRange(startNode, endNode);
        }
        public List<TreeListNode> GetSelectedNodes() {
            return SelectionController.GetSelectedNodes();
        }
        /// <summary>
        /// Chosen from SelectionMode; OnPropertyChanged calls UpdateSelectionController when that
        /// mode changes so the matching controller can replace this one.
        /// </summary>
        protected override ISelectionController CreateSelectionController() {
            if(SelectionMode == RowSelectionMode.Multiple) {
                return new TreeListMultipleSelectionController(this);
            }
            return new TreeListSingleSelectionController(this);
        }
        /// <summary>
        /// All visible rows are redrawn, not just the node's row, because one change such as a
        /// range selection can affect many rows.
        /// </summary>
        protected internal virtual void OnSelectionChanged(System.ComponentModel.CollectionChangeAction changeType, TreeListNode node) {
            RaiseSelectionChanged(changeType, node);
            UpdateVisibleRows(rowControl => rowControl.UpdateSelectionState(), false);
        }
        void RaiseSelectionChanged(System.ComponentModel.CollectionChangeAction changeType, TreeListNode node) {
            RaiseEvent(new TreeListSelectionChangedEventArgs(node, changeType) { RoutedEvent = SelectionChangedEvent });
        }
        /// <summary>
        /// EndSelection runs in finally, so an exception inside the action still closes the
        /// selection batch.
        /// </summary>
        internal void DoLockedSelectionAction(Action action) {
            try {
                BeginSelection();
                action.Invoke();
            }
            finally {
                EndSelection();
            }
        }
        internal void SelectItems(List<object> items) {
            SelectionController.SelectItems(items);
        }
        #endregion
        #region ContextMenu
        protected internal override Bars.PopupMenu RowCellMenuCore { get => RowCellMenu; }
        /// <summary>
        /// Only realized rows are updated; rows realized later take the menu when they initialize.
        /// </summary>
        protected override void UpdateRowCellContextMenu() {
            if(VirtualizingControl == null) {
                return;
            }
            foreach(var c in VirtualizingControl.GetContainers(false)) {
                ((TreeListRowControl)c).UpdateContextMenu();
            }
        }
        /// <summary>
        /// The menu opens on the focused cell, or else on the focused row's first visible column.
        /// It is suppressed while editing or on the auto-filter row, and when the target is not
        /// fully inside the viewport horizontally.
        /// </summary>
        protected override void ShowRowCellContextMenu() {
            // Checks horizontal position only: a cell with Left -10, or wider than the viewport,
            // counts as outside; vertical position is not checked.
            bool IsInViewport(Avalonia.Visual element) {
                var rect = VisualTreeHelper.GetRelativeElementRect(element, ScrollViewer);
                if(!rect.HasValue)
                    return false;
                if(rect.Value.Left < 0 || rect.Value.Right > ScrollViewer.Viewport.Width || rect.Value.Width > ScrollViewer.Viewport.Width) {
                    return false;
                }
                return true;
            }
            if(RowCellMenu == null || IsEditing || IsAutoFilterRowFocused) {
                return;
            }
            var target = FocusedCell ?? GetCellControl(FocusedNode, VisibleColumns.FirstVisible());
            if(target == null || !IsInViewport(target)) {
                return;
            }
            RowCellMenu.OpenPopup(target, target, Bars.Helpers.PopupBehaviorHelper.InvalidPoint);
        }
        #endregion
        protected internal bool IsFocusedNodeValueModified { get => Data.IsFocusedNodeValueModified; }
        /// <summary>
        /// Data's focused-node edit is ended only after the base commit succeeds; a failed commit
        /// leaves it open.
        /// </summary>
        public override bool CommitEditing() {
            bool result = base.CommitEditing();
            if(result) {
                Data.EndFocusedNodeEditing();
            }
            return result;
        }
        protected override bool HasCustomFilterHandler { get => CustomNodeFilter != null; }
        /// <summary>
        /// True when Data holds a filter expression, including one built only from the search text,
        /// or when the base class reports a filter.
        /// </summary>
        protected internal override bool HasFilter { get => Data.FilterExpression != null || base.HasFilter; }
        /// <summary>
        /// The column filter is used only while filtering is enabled, and it is combined with the
        /// search expression through Expr.AndAlsoSafe. The scroll to focus is skipped while the
        /// auto-filter row has focus.
        /// </summary>
        protected internal override void FilterData(bool updateFocusedItem) {
            ExpressionNode? filterExpression = IsFilterEnabled ? FilterExpression : null;
            Data.FilterExpression = Expr.AndAlsoSafe(filterExpression, SearchFilterExpression);
            VisibleNodes.Rebuild();
            if (updateFocusedItem) {
                ValidateAndInitializeFocusedNode();
            }
            UpdateVisuals();
            if(!IsAutoFilterRowFocused) {
                ScrollFocusedNodeIntoView();
            }
        }
        /// <summary>
        /// Re-applies the current filter in Data and rebuilds with focus validation.
        /// </summary>
        protected internal override void UpdateFilter() {
            Data.UpdateFilter(false);
            UpdateVisibleNodesAndLayout(true);
        }
        /// <summary>
        /// Called after filtering when the focused node became hidden.
        /// </summary>
        void ResetFocusedNode() {
            FocusedNode = GetNextVisibleNode();
        }
        /// <summary>
        /// Returns the first node that reports IsVisible, in TreeListNodeIterator's order over all
        /// nodes, or null when none is visible.
        /// </summary>
        TreeListNode? GetNextVisibleNode() {
            foreach(TreeListNode? node in new TreeListNodeIterator(Nodes)) {
                if(node != null && node.IsVisible) {
                    return node;
                }
            }
            return null;
        }
        /// <summary>
        /// Selected nodes hidden by the filter are unselected. The batch ends with EndSelection
        /// only if something was unselected and otherwise with CancelSelection.
        /// </summary>
        void UpdateSelectionAfterFilter() {
            bool selectionChanged = false;
            SelectionController.BeginSelection();
            try {
                foreach(var node in GetSelectedNodes()) {
                    if(!node.IsVisible) {
                        SelectionController.UnselectNode(node);
                        selectionChanged = true;
                    }
                }
            }
            finally {
                if(selectionChanged) {
                    SelectionController.EndSelection();
                }
                else {
                    SelectionController.CancelSelection();
                }
            }
        }
        /// <summary>
        /// With no handler the computed visibility is returned unchanged. One args object is reused
        /// across all nodes of a pass, so a handler must not keep it beyond its call.
        /// </summary>
        protected internal bool RaiseCustomNodeFilter(TreeListNode node, bool visible) {
            if(!HasCustomFilterHandler)
                return visible;
            if(nodeFilterEventArgs == null) {
                nodeFilterEventArgs = new TreeListCustomNodeFilterEventArgs(node, visible);
            }
            else {
                nodeFilterEventArgs.SetArgs(node, visible);
            }
            CustomNodeFilter(this, nodeFilterEventArgs);
            return nodeFilterEventArgs.Visible;
        }
        void ResetCustomFilterEventArgs() {
            nodeFilterEventArgs?.Clear();
        }
        #region Check
        /// <summary>
        /// Only visible nodes are affected; nodes hidden by the filter keep their check state.
        /// </summary>
        public void CheckAllNodes() {
            CheckAllNodesCore(true);
        }
        public void UncheckAllNodes() {
            CheckAllNodesCore(false);
        }
        /// <summary>
        /// Walks every node, including collapsed and filtered ones; indeterminate (null) nodes are
        /// not included.
        /// </summary>
        public List<TreeListNode> GetAllCheckedNodes() {
            return new TreeListNodeIterator(Nodes).Where(node => node?.IsChecked == true).Cast<TreeListNode>().ToList();
        }
        /// <summary>
        /// Rows are refreshed once at the end instead of per node; the extra false arguments to
        /// SetIsChecked are passed as they stand.
        /// </summary>
        void CheckAllNodesCore(bool isChecked) {
            foreach(TreeListNode? node in new TreeListNodeIterator(Nodes)) {
                if(node != null && node.IsVisible) {
                    node.SetIsChecked(isChecked, false, false);
                }
            }
            UpdateVisibleRows(rowControl => (rowControl as TreeListRowControl)?.UpdateNodeCheckBoxState(), false);
        }
        /// <summary>
        /// Cycle with AllowIndeterminateCheckState on: true to null to false to true; with it off:
        /// true to false to true. A null state always goes to false. Returns whether the state
        /// changed.
        /// </summary>
        protected bool ChangeNodeCheckState(TreeListNode node) {
            bool? oldState = node.IsChecked;
            if(node.IsChecked == true) {
                node.IsChecked = AllowIndeterminateCheckState ? null : false;
            }
            else {
                if(node.IsChecked == false) {
                    node.IsChecked = true;
                }
                else {
                    node.IsChecked = false;
                }
            }
            return oldState != node.IsChecked;
        }
        /// <summary>
        /// The value is written back to the data object before NodeChanged is raised, so handlers
        /// read the updated data. updateData false skips the row redraw, as CheckAllNodesCore does
        /// before refreshing all rows itself.
        /// </summary>
        protected internal virtual void OnNodeCheckStateChanged(TreeListNode node, bool updateData) {
            Data.UpdateDataObjectByNodeCheckState(node);
            RaiseNodeChanged(node, NodeChangeType.CheckState);
            if(updateData) {
                UpdateVisibleRow(node, rowControl => ((TreeListRowControl)rowControl).UpdateNodeCheckBoxState());
            }
            RaiseNodeCheckStateChanged(node);
        }
        void RaiseNodeCheckStateChanged(TreeListNode node) {
            NodeCheckStateChanged?.Invoke(this, new TreeListNodeEventArgs(node));
        }
        /// <summary>
        /// Only runs when CheckBoxFieldName names a usable field; all realized rows then redraw
        /// their check boxes.
        /// </summary>
        void UpdateAllNodesCheckStateByCheckBoxStateFieldName() {
            if(Data.HasValidCheckBoxFieldName) {
                Data.UpdateAllNodesCheckStateByCheckBoxStateFieldName();
                UpdateVisibleRows(x => (x as TreeListRowControl)?.UpdateNodeCheckBoxState(), false);
            }
        }
        #endregion
        protected override DataControlCommands CreateCommands() {
            return new TreeListCommands(this);
        }
        /// <summary>
        /// Example: MaxVisibleLevel 2 with ShowRootIndent and check boxes on and images off gives a
        /// count of 2 + 2 = 4; with RowLevelIndent 16 the width is 64.
        /// </summary>
        protected internal override double TotalIndentWidth {
            get => TotalIndentCount * RowLevelIndent;
        }
        internal int TotalIndentCount {
            get => VisibleNodes.MaxVisibleLevel + AdditionalIndentCount;
        }
        /// <summary>
        /// One extra indent step each for the root indent, the check box and the node image.
        /// </summary>
        internal int AdditionalIndentCount {
            get => (ShowRootIndent ? 1 : 0) + (ShowNodeCheckBoxes ? 1 : 0) + (ShowNodeImages ? 1 : 0);
        }
        /// <summary>
        /// Visible column changes can change which column is first, so the hierarchy column is
        /// recalculated.
        /// </summary>
        protected internal override void OnVisibleColumnsCollectionChanged() {
            base.OnVisibleColumnsCollectionChanged();
            UpdateHierarchyColumn();
        }
        protected internal bool IsHierarchyColumn(ColumnBase column) {
            return ReferenceEquals(HierarchyColumn, column);
        }
        /// <summary>
        /// Only the hierarchy column draws the tree indent; the other columns start at their normal
        /// offset.
        /// </summary>
        protected internal override bool CanUseRowIndent(ColumnBase column) {
            return IsHierarchyColumn(column);
        }
        protected virtual void UpdateHierarchyColumn() {
            HierarchyColumn = VisibleColumns[0];
        }
        /// <summary>
        /// Adding, removing or replacing a sorted column re-sorts the nodes; moving a column does
        /// not. The column layout is updated in every case.
        /// </summary>
        protected override void OnColumnCollectionChangedCore(System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
            base.OnColumnCollectionChangedCore(e);
            if(e.Action != System.Collections.Specialized.NotifyCollectionChangedAction.Move) {
                if(HasColumnWithSorting(e.NewItems) || HasColumnWithSorting(e.OldItems)) {
                    SortData(true);
                }
            }
            UpdateColumnsLayout();
        }
        protected internal void RaiseNodeChanged(TreeListNode node, NodeChangeType changeType) {
            NodeChanged?.Invoke(this, new TreeListNodeChangedEventArgs(node, changeType));
        }
        /// <summary>
        /// Data's unbound mode makes every column unbound, regardless of the column.
        /// </summary>
        protected override bool IsUnboundMode(ColumnBase column) {
            return base.IsUnboundMode(column) || Data.IsUnboundMode;
        }
        /// <summary>
        /// Added nodes get their expand and check state from their data fields before the early
        /// return, so even batch-added nodes are synced. Re-sorting is skipped on removal, which
        /// does not reorder the remaining siblings. Only the parent's children are re-sorted and
        /// refiltered before the full rebuild.
        /// </summary>
        protected internal void OnNodeCollectionChanged(TreeListNode parentNode, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
            if(e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add && e.NewItems != null) {
                if(Data.HasValidExpandStateFieldName || Data.HasValidCheckBoxFieldName) {
                    UpdateExpandStateAndCheckStateOnNodesAdded(e.NewItems);
                }
            }
            if(IsUpdateLocked || !IsInitialized || Data.IsUpdating) {
                return;
            }
            if(e.Action != System.Collections.Specialized.NotifyCollectionChangedAction.Remove) {
                SortNodes(parentNode.Nodes);
            }
            Data.DoFilterNodes(parentNode.Nodes, false);
            ProcessDataChange();
            UpdateVisibleNodesAndLayout(true);
        }
        /// <summary>
        /// Each added node is walked with TreeListNodeIterator, so nested children inserted with it
        /// are synced too; the work runs inside Data.DoLockedUpdateAction.
        /// </summary>
        void UpdateExpandStateAndCheckStateOnNodesAdded(IList nodes) {
            Data.DoLockedUpdateAction(() => {
                foreach(TreeListNode node in nodes) {
                    foreach(var childNode in new TreeListNodeIterator(node)) {
                        if(childNode != null) {
                            Data.UpdateNodeExpandStateByExpandStateFieldName(childNode);
                            Data.UpdateNodeCheckStateByCheckBoxFieldName(childNode);
                        }
                    }
                }
            });
        }
        internal void OnBeforeAddingNode(TreeListNode node) {
            Data.OnBeforeAddingNode(node);
        }
        internal void OnAfterAddingNode(TreeListNode node) {
            Data.OnAfterAddingNode(node);
        }
        /// <summary>
        /// Data is notified first, then selection and focus are adjusted while the node is still
        /// attached, because the focus logic needs its Owner and ParentNode.
        /// </summary>
        internal void OnBeforeRemovingNode(TreeListNode node) {
            Data.OnBeforeRemovingNode(node);
            CheckSelectionOnRemove(node);
            CheckFocusedNodeOnRemove(node);
        }
        /// <summary>
        /// Clearing the root drops the whole selection; clearing a deeper node only unselects what
        /// is under that node.
        /// </summary>
        internal void OnBeforeClearingNodes(TreeListNode parentNode) {
            Data.OnBeforeClearingNodes(parentNode);
            if(parentNode.IsRoot) {
                ClearSelection();
            }
            else {
                CheckSelectionOnRemove(parentNode);
            }
            CheckFocusedNodeOnClear(parentNode);
        }
        /// <summary>
        /// Skipped when Data already holds a saved focused node. Otherwise, if focus is on the
        /// removed node or inside it, focus moves to the sibling GetNextOrPrevious returns, or to
        /// the removed node's parent when there is none, without expanding or scrolling.
        /// </summary>
        void CheckFocusedNodeOnRemove(TreeListNode nodeToRemove) {
            if(FocusedNode == null || Data.HasSavedFocusedNode) {
                return;
            }
            if(!ReferenceEquals(FocusedNode, nodeToRemove) && !FocusedNode.HasAsParent(nodeToRemove)) {
                return;
            }
            if(nodeToRemove.Owner == null) {
                return;
            }
            TreeListNode? nextNode = nodeToRemove.Owner.GetNextOrPrevious(nodeToRemove);
            SetFocusedNode(nextNode ?? nodeToRemove.ParentNode!, false);
        }
        /// <summary>
        /// If focus is under the cleared node, it moves to that node, or to null when the root was
        /// cleared, since the root is never a visible row.
        /// </summary>
        void CheckFocusedNodeOnClear(TreeListNode parentNode) {
            if(FocusedNode == null || Data.HasSavedFocusedNode) {
                return;
            }
            if(!FocusedNode.HasAsParent(parentNode)) {
                return;
            }
            SetFocusedNode(parentNode.IsRoot ? null : parentNode, false);
        }
        void CheckSelectionOnRemove(TreeListNode node) {
            DoLockedSelectionAction(() => {
                foreach(TreeListNode n in new TreeListNodeIterator(node)) {
                    SelectionController.UnselectNodeOnRemove(n);
                }
            });
        }
        /// <summary>
        /// A reset is requested when nothing is focused or when the focused node, other than the
        /// auto-filter node, has no visible index. Example: a focused node hidden by a filter gets
        /// index -1, so a reset looks for FocusedItem's node and otherwise focuses the first
        /// visible node.
        /// </summary>
        protected void ValidateAndInitializeFocusedNode() {
            InitializeFocusedNode(FocusedNode == null || (FocusedNode != null && FocusedNode != AutoFilterNode && VisibleNodes.GetNodeIndex(FocusedNode) < 0));
        }
        /// <summary>
        /// The auto-filter row is not a virtualized container, so its columns and layout are
        /// refreshed separately.
        /// </summary>
        protected void UpdateVisuals() {
            base.UpdateColumnsLayout();
            if(IsAutoFilterRowVisible) {
                UpdateVisibleRow(AutoFilterNode, rowControl => rowControl.UpdateColumnsAndLayout());
            }
            UpdateScrollPanel();
        }
        /// <summary>
        /// Does nothing while updates are locked; otherwise the flat list is rebuilt from scratch
        /// before focus is checked and visuals are redrawn.
        /// </summary>
        protected void UpdateVisibleNodesAndLayout(bool validateFocusedNode = true) {
            if(IsUpdateLocked) return;
            VisibleNodes.Rebuild();
            if(validateFocusedNode) {
                ValidateAndInitializeFocusedNode();
            }
            UpdateVisuals();
        }
        /// <summary>
        /// Changes are dispatched by property. Appearance changes redo the column layout because
        /// the indent width depends on several of them. Service-field changes repopulate data
        /// columns before OnDataPropertyChanged runs, which matters for KeyFieldName,
        /// ChildrenFieldName and ParentFieldName that belong to both groups. HasChildrenFieldName,
        /// RootValue and AllowDynamicDataLoading reload all data once initialized.
        /// </summary>
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            base.OnPropertyChanged(change);
            static bool IsAppearanceProperty(AvaloniaProperty property) {
                return property == RowLevelIndentProperty ||
                       property == ShowRootIndentProperty ||
                       property == ShowNodeImagesProperty ||
                       property == ShowNodeCheckBoxesProperty ||
                       property == AllowIndeterminateCheckStateProperty ||
                       property == ShowExpandButtonsProperty ||
                       property == NodeImageSelectorProperty ||
                       property == NodeImageFieldNameProperty;
            }
            if(IsAppearanceProperty(change.Property)) {
                UpdateColumnsLayout();
                UpdateVisibleRows(x => x.UpdateAppearanceProperties(), false);
            }
            static bool IsDataProperty(AvaloniaProperty property) {
                return property == ChildrenFieldNameProperty ||
                       property == ChildrenSelectorProperty ||
                       property == KeyFieldNameProperty ||
                       property == ParentFieldNameProperty;
            }
            if(change.Property == RowMinHeightProperty) {
                UpdateVisuals();
            }
            if(IsServiceFieldProperty(change.Property) && IsInitialized) {
                PopulateDataColumns();
            }
            if(IsDataProperty(change.Property) && IsInitialized) {
                OnDataPropertyChanged();
            }
            if(change.Property == HasChildrenFieldNameProperty || change.Property == RootValueProperty) {
                if(IsInitialized) {
                    RefreshData();
                }
            }
            // A new filter mode refilters the whole tree without re-sorting it.
            if(change.Property == FilterModeProperty && IsInitialized) {
                Data.DoFilterNodes(Nodes, false);
                VisibleNodes.Rebuild();
                UpdateVisuals();
            }
            if(change.Property == RowCellMenuProperty) {
                UpdateRowCellContextMenu();
            }
            // In unbound mode the data columns are repopulated even before initialization, so the
            // field exists when data arrives.
            if(change.Property == ExpandStateFieldNameProperty) {
                if(Data.IsUnboundMode) {
                    PopulateDataColumns();
                }
                if(IsInitialized) {
                    UpdateAllNodesExpandStateByExpandStateFieldName();
                }
            }
            if(change.Property == CheckBoxFieldNameProperty) {
                if(Data.IsUnboundMode) {
                    PopulateDataColumns();
                }
                if(IsInitialized) {
                    UpdateAllNodesCheckStateByCheckBoxStateFieldName();
                }
            }
            if(change.Property == AllowDynamicDataLoadingProperty) {
                if(IsInitialized) {
                    RefreshData();
                }
            }
            if(change.Property == AllowDragDropProperty) {
                UpdateDragDropController();
            }
            if(change.Property == AutoExpandDelayOnDragProperty) {
                UpdateExpandDelayOnDrag();
            }
            if (change.Property == SelectionModeProperty) {
                UpdateSelectionController();
            }
        }
        /// <summary>
        /// Chooses between re-reading the source and a full RefreshData. Example: ChildrenFieldName
        /// set, KeyFieldName and ParentFieldName empty, IsHierarchicalMode false: the first clause
        /// is true, so OnDataSourceChanged runs. The same settings with IsHierarchicalMode true
        /// make every clause false, so RefreshData runs.
        /// </summary>
        void OnDataPropertyChanged() {
            bool areNodesHierarchical = !string.IsNullOrEmpty(KeyFieldName) || !string.IsNullOrEmpty(ParentFieldName);
            bool areNodesHierarchicalByProvider = !string.IsNullOrEmpty(ChildrenFieldName) || ChildrenSelector != null;
            if(areNodesHierarchicalByProvider && !Data.IsHierarchicalMode || ((areNodesHierarchical && Data.IsHierarchicalMode) || (!areNodesHierarchical && !areNodesHierarchicalByProvider))) {
                Data.OnDataSourceChanged();
                UpdateVisibleNodesAndLayout(true);
            }
            else {
                RefreshData();
            }
        }
        /// <summary>
        /// Fields whose names change the data column set, so PopulateDataColumns is rerun when one
        /// of them changes.
        /// </summary>
        bool IsServiceFieldProperty(AvaloniaProperty property) {
            return property == KeyFieldNameProperty || property == RestoreStateKeyFieldNameProperty || property == ParentFieldNameProperty || property == HasChildrenFieldNameProperty || property == ChildrenFieldNameProperty;
        }
        internal void SetNodeId(TreeListNode node) {
            Data.SetNodeId(node);
        }
        /// <summary>
        /// A field that is not a data column is read from the content object with TypeDescriptor.
        /// The result is null when that property does not exist or its value is not an IImage.
        /// </summary>
        internal IImage? GetNodeImageByFieldName(TreeListNode node, string fieldName) {
            if(DataColumns[fieldName] == null && node.Content != null) {
                var pd = TypeDescriptor.GetProperties(node.Content)[fieldName];
                if(pd == null) {
                    return null;
                }
                return pd.GetValue(node.Content) as IImage;
            }
            return Data.GetCellValue(node, fieldName) as IImage;
        }
        /// <summary>
        /// Filter values come from Data and include every node, not only realized rows.
        /// </summary>
        protected internal override IEnumerable<ColumnFilterItem> GetColumnFilterItems(string fieldName, bool includeFilteredOut, bool roundDateTime, bool filterByDisplayText) {
            return Data.GetColumnFilterItems(fieldName, includeFilteredOut, roundDateTime, filterByDisplayText);
        }
        protected internal override IEnumerable GetColumnUniqueValues(string fieldName) {
            return Data.GetColumnUniqueValues(fieldName);
        }
        protected virtual TreeListNodeDropHandler CreateNodeDropHandler() {
            return new TreeListNodeDropHandler(this);
        }
        /// <summary>
        /// These properties expose this control's own drag-and-drop settings to the shared row
        /// drag-and-drop code.
        /// </summary>
        protected override bool AllowDragDropCore { get => AllowDragDrop; }
        protected internal override bool UsePlatformRowDragDropCore { get => UsePlatformRowDragDrop; }
        protected internal override bool AllowDropInsideCore { get => AllowDropInsideNode; }
        protected internal override double AutoExpandDelayOnDragCore { get => AutoExpandDelayOnDrag; }
        protected internal override bool AutoExpandOnDragCore { get => AutoExpandOnDrag; }
        protected internal override bool AllowScrollingOnDragCore { get => AllowScrollingOnDrag; }
        /// <summary>
        /// The drag carries all selected nodes, whichever row was grabbed.
        /// </summary>
        protected internal override IRowDragData CreateDragData(RowControlBase dragElement)
            => new TreeListDragData(dragElement, GetSelectedNodes().ToArray());

        protected internal override IRowDropData CreateDropData(Avalonia.Controls.Control targetElement, DropPosition dropPosition) {
            return new TreeListDropData(targetElement, dropPosition);
        }
        /// <summary>
        /// Rules in order: no position gives None; with sorted columns, dropping needs
        /// AllowDragDropSortedNodes and no read-only sorted column. Without a target row, only
        /// external data dropped into an empty list is accepted. External data on a row is accepted
        /// if Data.DataHelper allows it, and otherwise rejected by the type test below.
        /// </summary>
        protected internal override DragDropEffects ValidateDropPosition(IRowDragData? dragData, DropPosition? dropPosition, Avalonia.Controls.Control targetElement, DragDropData dataObject) {
            if(dropPosition == null) {
                return DragDropEffects.None;
            }
            if(SortedColumns.Count > 0) {
                if(!AllowDragDropSortedNodes || SortedColumns.Any(x => x.IsReadOnly)) {
                    return DragDropEffects.None;
                }
            }
           
            var targetNode = (targetElement as TreeListRowControl)?.Node;
            if(targetNode == null) {
                if(dragData == null && VisibleNodeCount == 0 && dataObject != null) {
                    if(Data.DataHelper.CanDropItems(RootNode, dropPosition.Value, RowDragAndDropController.ExtractDataObject(dataObject.DataTransfer)?.Items)) {
                        return DragDropEffects.Move;
                    }
                }
                return DragDropEffects.None;
            }
            if (dragData == null && dataObject != null) {
                if (Data.DataHelper.CanDropItems(targetNode, dropPosition.Value, RowDragAndDropController.ExtractDataObject(dataObject.DataTransfer)?.Items)) {
                    return DragDropEffects.Move;
                }
            }
            if(dragData is not TreeListDragData nodeDragData) {
                return DragDropEffects.None;
            }
            // Dropping one node at its own position changes nothing. Example: at the same level,
            // node index 3 dropped Before index 4 or After index 2 is refused.
            if(nodeDragData.Nodes.Length == 1 && nodeDragData.Nodes[0].Level == targetNode.Level) {
                if(dropPosition == DropPosition.Before && nodeDragData.Nodes[0].Index == targetNode.Index - 1) {
                    return DragDropEffects.None;
                }
                if(dropPosition == DropPosition.After && nodeDragData.Nodes[0].Index == targetNode.Index + 1) {
                    return DragDropEffects.None;
                }
            }
            // Each dragged node is rejected if it is the target or an ancestor of it, which would
            // move a node into its own subtree, or if dropping Inside would leave it in the same
            // child list. DataHelper has the final say.
            foreach(TreeListNode node in nodeDragData.Nodes) {
                if(ReferenceEquals(node, targetNode) || targetNode.HasAsParent(node)) {
                    return DragDropEffects.None;
                }
                if(dropPosition == DropPosition.Inside && object.ReferenceEquals(node.Owner, targetNode.Nodes)) {
                    return DragDropEffects.None;
                }
                if(!Data.DataHelper.CanMoveNode(targetNode, node, dropPosition.Value)) {
                    return DragDropEffects.None;
                }
            }
            return DragDropEffects.Move;
        }
        /// <summary>
        /// The cast assumes the drag data came from CreateDragData and the drop data from
        /// CreateDropData.
        /// </summary>
        protected internal override void DoDropRow(IRowDragData dragData, IRowDropData dropData, DataControlDragDropDataObject dataObject) {
            NodeDropHandler?.Drop(dataObject, (TreeListDragData)dragData, (TreeListDropData)dropData);
        }
        /// <summary>
        /// Setting IsExpanded goes through the same expanding events as a user click, so a handler
        /// can still refuse.
        /// </summary>
        protected internal override void ExpandRowOnDrag(Avalonia.Controls.Control targetElement) {
            var node = (targetElement as TreeListRowControl)?.Node;
            if(node != null) {
                node.IsExpanded = true;
            }
        }
        /// <summary>
        /// Only collapsed nodes that have children are worth expanding while hovering.
        /// </summary>
        protected internal override bool CanExpandRowOnDrag(Avalonia.Controls.Control targetElement) {
            var node = (targetElement as TreeListRowControl)?.Node;
            return node != null && node.HasChildren && !node.IsExpanded;
        }
        /// <summary>
        /// Handlers start from Move, Copy and Link and can narrow the effects or replace the data;
        /// both values are returned to the caller.
        /// </summary>
        protected internal override (DragDropEffects, DragDropData) RaiseStartDrag(object dragElement, IRowDragData dragData, DragDropData? dataObject) {
            var nodeDragData = (TreeListDragData)dragData;
            var args = new TreeListStartDragEventArgs(dragElement, nodeDragData.Nodes, dataObject) {
                RoutedEvent = StartDragEvent,
                Effects = DragDropEffects.Move | DragDropEffects.Copy | DragDropEffects.Link
            };
            RaiseEvent(args);
            return (args.Effects, args.Data);
        }
        /// <summary>
        /// For external drags nodeDragData is null, so handlers receive null nodes. Handlers may
        /// change both the effects and the drop position.
        /// </summary>
        protected internal override (DragDropEffects, DropPosition) RaiseDragOver(IRowDragData dragData, IRowDropData dropData, DragDropData dataObject, KeyModifiers keyModifiers, DragDropEffects effects) {
            var nodeDragData = dragData as TreeListDragData;
            var nodeDropData = (TreeListDropData)dropData;
            var args = new TreeListDragEventArgs(nodeDragData?.Nodes, nodeDropData.TargetNode, nodeDropData.DropPosition, dataObject, keyModifiers) {
                RoutedEvent = DragOverEvent,
                Effects = effects
            };
            RaiseEvent(args);
            return (args.Effects, args.DropPosition);
        }
        /// <summary>
        /// Returns Handled so the caller can tell whether a handler already took care of the drop.
        /// </summary>
        protected internal override (DragDropEffects, bool) RaiseDropEvent(
            IRowDragData dragData, IRowDropData dropData, DragDropData dataObject, DragDropEffects effects, KeyModifiers keyModifiers) {
            var nodeDragData = dragData as TreeListDragData;
            var nodeDropData = (TreeListDropData)dropData;
            var args = new TreeListDragEventArgs(nodeDragData?.Nodes, nodeDropData.TargetNode, nodeDropData.DropPosition,
                dataObject, keyModifiers) {
                RoutedEvent = DropEvent,
                Effects = effects
            };
            RaiseEvent(args);
            return (args.Effects, args.Handled);
        }
        /// <summary>
        /// Returns Handled so the caller can tell whether a handler already finished the drop.
        /// </summary>
        protected internal override bool RaiseCompleteDragDrop(IRowDragData dragData, DragDropEffects effects) {
            var nodeDragData = (TreeListDragData)dragData;
            var args = new TreeListCompleteDragDropEventArgs(nodeDragData.Nodes, effects) { RoutedEvent = CompleteDragDropEvent };
            RaiseEvent(args);
            return args.Handled;
        }
        /// <summary>
        /// Includes hidden and collapsed nodes; IsItemVisible lets the base class tell them apart.
        /// </summary>
        protected override IEnumerable GetAllItems() {
            return new TreeListNodeIterator(Nodes);
        }
        /// <summary>
        /// Text mode exports formatted display text; any other mode exports the raw cell value.
        /// </summary>
        protected override object GetCellValue(object item, ColumnBase column, TextExportMode textExportNode) {
            TreeListNode node = (TreeListNode)item;
            TreeListColumn treeListColumn = (TreeListColumn)column;
            if(textExportNode != TextExportMode.Text) {
                return GetCellValueCore(node, treeListColumn);
            }
            return GetCellDisplayTextCore(node, treeListColumn);
        }
        protected override bool IsItemVisible(object item) => ((TreeListNode)item).IsVisible;
        protected override DataControlXlsxExporter CreateXlsxExporter() {
            return new TreeListXlsxExporter(this);
        }
        /// <summary>
        /// Returns null for a null field name in both modes.
        /// </summary>
        protected internal object GetExportCellValue(TreeListNode node, string fieldName, bool displayText) {
            if(fieldName == null)
                return null;
            if(displayText) {
                return GetCellDisplayTextCore(node, fieldName);
            }
            else {
                return GetCellValueCore(node, fieldName);
            }
        }
        /// <summary>
        /// Runs after a filter pass: focus leaves a hidden node, the shared filter args are
        /// cleared, and hidden nodes are removed from the selection, in that order.
        /// </summary>
        internal void OnAfterFilterNodes() {
            if (FocusedNode != null && !FocusedNode.IsVisible) {
                ResetFocusedNode();
            }
            ResetCustomFilterEventArgs();
            UpdateSelectionAfterFilter();
        }
        /// <summary>
        /// Throws NotSupportedException; export goes through CreateXlsxExporter instead.
        /// </summary>
        protected override DataControlExporter CreateExporter() {
            throw new NotSupportedException();
        }

        protected override IEnumerable GetSelectedItems() {
            //selected items that are invisible due to filtering dont provide their visible index
            var selectedItems = GetSelectedNodes().Where(x => GetVisibleIndexByNode(x)!= -1).OrderBy(x => GetVisibleIndexByNode(x));
            // selectedItems is a deferred query: Count() runs it here and the caller runs it again
            // when enumerating. With no visible selection the focused node is returned on its own.
            if (selectedItems.Count() == 0 && FocusedNode != null) {
                return new[] { FocusedNode };
            }
            return selectedItems;
        }
        protected override string GetSelectedItemDisplayText(object item, ColumnBase column) => GetCellDisplayTextCore((TreeListNode)item, (TreeListColumn)column);
        /// <summary>
        /// Collects each selected visible node and its visible descendants. A hidden node cuts off
        /// its whole subtree, and the HashSet keeps a node only once when both a parent and its
        /// child are selected.
        /// </summary>
        protected internal override IList<object> GetDragSelectedItems() {
            HashSet<object> selectedItems = new();
            void AddChildNodes(TreeListNode node, HashSet<object> selectedItems) {
                if(!node.IsVisible)
                    return;
                selectedItems.Add(node);
                foreach(var n in node.Nodes) {
                    AddChildNodes(n, selectedItems);
                }
            }
            var nodes = GetSelectedNodes();
            foreach(var n in nodes) {
                AddChildNodes(n, selectedItems);
            }
            return selectedItems.ToList();
        }
        /// <summary>
        /// Builds a new row outside the virtualizing pool, flagged IsDragElement, so dragging does
        /// not disturb realized rows.
        /// </summary>
        protected internal override RowControlBase CreateDragRow(object item) {
            var control = CreateRowControl();
            var node = (TreeListNode)item;
            control.Index = node.Index;
            control.IsDragElement = true;
            control.Initialize(node);
            return control;
        }
    }
}
