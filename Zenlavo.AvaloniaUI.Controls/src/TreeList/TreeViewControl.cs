/*
 * Presents a tree as a single-column tree list. The constructor creates one TreeListColumn and
 * adds it to ColumnsCore. In OnInitialized the control copies DataFieldName, SortDirection,
 * SortMode, EditorProperties and CellWidth onto that column inside a BeginDataUpdate block, and
 * after that OnPropertyChanged forwards each change one by one. The many Core overrides return
 * fixed values that turn off bands, filtering, headers, grid lines, best fit and column moving.
 * Cell values, display text, sorting, validation and editor notifications all go through that one
 * column: CustomSort, CustomCellDisplayText and ValidateCellValue each reuse one cached args
 * object, while editor and value-change notifications are Direct routed events raised with new
 * args each time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Threading;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.DataControl.Internal;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.Editors.Internal;
using Zenlavo.AvaloniaUI.Controls.TreeList.Internal;
using Zenlavo.AvaloniaUI.Controls.TreeList.Visuals;

namespace Zenlavo.AvaloniaUI.Controls.TreeList {
    public class TreeViewControl : TreeListControlBase {
        /// <summary>
        /// Field name used whenever DataFieldName is null, both during initialization and when
        /// DataFieldName later changes.
        /// </summary>
        internal const string DefaultDataFieldName = "Column";
        /// <summary>
        /// Replaces the base RowMinHeight default for this control in the static constructor.
        /// </summary>
        internal const double DefaultTreeViewRowMinHeight = 28;
        public static readonly DirectProperty<TreeViewControl,string > DataFieldNameProperty;
        public static readonly DirectProperty<TreeViewControl,ListSortDirection?> SortDirectionProperty;
        public static readonly DirectProperty<TreeViewControl,SortMode?> SortModeProperty;
        public static readonly DirectProperty<TreeViewControl,BaseEditorProperties> EditorPropertiesProperty;
        public static readonly StyledProperty<GridLength> CellWidthProperty;
        public static readonly StyledProperty<IDataTemplate> CellTemplateProperty;
        public static readonly StyledProperty<bool> UseSvgPalettesForNodeImagesProperty;
        public static readonly RoutedEvent<TreeViewShowingEditorEventArgs> ShowingEditorEvent;
        public static readonly RoutedEvent<TreeViewEditorEventArgs> ShownEditorEvent;
        public static readonly RoutedEvent<TreeViewEditorEventArgs> HiddenEditorEvent;
        public static readonly RoutedEvent<TreeViewCellValueChangedEventArgs> CellValueChangingEvent;
        public static readonly RoutedEvent<TreeViewCellValueChangedEventArgs> CellValueChangedEvent;
        /// <summary>
        /// Backing fields for the direct properties; they only hold the values, and TreeViewColumn
        /// receives them once the control is initialized.
        /// </summary>
        string dataFieldName;
        ListSortDirection? sortDirection;
        SortMode? sortMode;
        # region Events
        public event EventHandler<TreeViewCellValueChangedEventArgs> CellValueChanging {
            add { AddHandler(CellValueChangingEvent, value); }
            remove { RemoveHandler(CellValueChangingEvent, value); }
        }

        public event EventHandler<TreeViewCellValueChangedEventArgs> CellValueChanged {
            add { AddHandler(CellValueChangedEvent, value); }
            remove { RemoveHandler(CellValueChangedEvent, value); }
        }

        public event EventHandler<TreeViewShowingEditorEventArgs> ShowingEditor {
            add { AddHandler(ShowingEditorEvent, value); }
            remove { RemoveHandler(ShowingEditorEvent, value); }
        }

        public event EventHandler<TreeViewEditorEventArgs> ShownEditor {
            add { AddHandler(ShownEditorEvent, value); }
            remove { RemoveHandler(ShownEditorEvent, value); }
        }

        public event EventHandler<TreeViewEditorEventArgs> HiddenEditor {
            add { AddHandler(HiddenEditorEvent, value); }
            remove { RemoveHandler(HiddenEditorEvent, value); }
        }

        /// <summary>
        /// Plain CLR event, not routed; HasCustomSortingHandler reports whether anything is
        /// subscribed.
        /// </summary>
        public event EventHandler<TreeViewCustomSortEventArgs>? CustomSort;
        public event EventHandler<TreeViewCustomCellDisplayTextEventArgs>? CustomCellDisplayText;
        public event EventHandler<TreeViewValidateCellValueEventArgs> ValidateCellValue;
        # endregion
        /// <summary>
        /// One empty list created per control; CreateBands returns this same instance on every
        /// call, so the control never has bands.
        /// </summary>
        IList emptyBands = Enumerable.Empty<DataControlBandBase>().ToList();

        /// <summary>
        /// Besides registering this control's properties and events, overrides three base defaults:
        /// row minimum height 28, the editor opens on a pointer press in the focused cell, and
        /// editing is off unless AllowEditing is set.
        /// </summary>
        static TreeViewControl() {
            DataFieldNameProperty = AvaloniaProperty.RegisterDirect<TreeViewControl, string>(nameof(DataFieldName),
                o => o.DataFieldName,
                (o, v) => o.DataFieldName = v
            );
            SortDirectionProperty = AvaloniaProperty.RegisterDirect<TreeViewControl, System.ComponentModel.ListSortDirection?>(nameof(SortDirection),
                o => o.SortDirection,
                (o, v) => o.SortDirection = v
            );
            SortModeProperty = AvaloniaProperty.RegisterDirect<TreeViewControl, Zenlavo.AvaloniaUI.Controls.DataControl.SortMode?>(nameof(SortMode),
                o => o.SortMode,
                (o, v) => o.SortMode = v
            );
            EditorPropertiesProperty = AvaloniaProperty.RegisterDirect<TreeViewControl, BaseEditorProperties>(nameof(EditorProperties),
                o => o.EditorProperties,
                (o, v) => o.EditorProperties = v
            );
            CellWidthProperty = AvaloniaProperty.Register<TreeViewControl, GridLength>(
                nameof(CellWidth),
                GridLength.Star);
            CellTemplateProperty = AvaloniaProperty.Register<TreeViewControl, IDataTemplate>(
                nameof(CellTemplate));
            UseSvgPalettesForNodeImagesProperty = AvaloniaProperty.Register<TreeViewControl, bool>(
                nameof(UseSvgPalettesForNodeImages));
            ShowingEditorEvent = RoutedEvent.Register<TreeViewControl, TreeViewShowingEditorEventArgs>(nameof(ShowingEditor), RoutingStrategies.Direct);
            ShownEditorEvent = RoutedEvent.Register<TreeViewControl, TreeViewEditorEventArgs>(nameof(ShownEditor), RoutingStrategies.Direct);
            HiddenEditorEvent = RoutedEvent.Register<TreeViewControl, TreeViewEditorEventArgs>(nameof(HiddenEditor), RoutingStrategies.Direct);
            CellValueChangingEvent = RoutedEvent.Register<TreeViewControl, TreeViewCellValueChangedEventArgs>(nameof(CellValueChanging), RoutingStrategies.Direct);
            CellValueChangedEvent = RoutedEvent.Register<TreeViewControl, TreeViewCellValueChangedEventArgs>(nameof(CellValueChanged), RoutingStrategies.Direct);
            RowMinHeightProperty.OverrideDefaultValue<TreeViewControl>(DefaultTreeViewRowMinHeight);
            EditorShowModeProperty.OverrideDefaultValue<TreeViewControl>(EditorShowMode.PointerPressedInFocusedCell);
            AllowEditingProperty.OverrideDefaultValue<TreeViewControl>(false);
        }

        /// <summary>
        /// The column exists from construction on, but its field name, sort and width are applied
        /// only in InitTreeViewColumn, so property values set before initialization are not lost.
        /// </summary>
        public TreeViewControl() {
            TreeViewColumn = CreateTreeViewColumn();
            ColumnsCore.Add(TreeViewColumn);
        }

        public string DataFieldName {
            get { return dataFieldName; }
            // SetAndRaise goes through OnPropertyChanged, which copies the new value to
            // TreeViewColumn only after IsInitialized is true.
            set { SetAndRaise(DataFieldNameProperty, ref dataFieldName, value); }
        }

        public ListSortDirection? SortDirection {
            get { return sortDirection; }
            set { SetAndRaise(SortDirectionProperty, ref sortDirection, value); }
        }

        public SortMode? SortMode {
            get { return sortMode; }
            set { SetAndRaise(SortModeProperty, ref sortMode, value); }
        }

        BaseEditorProperties editorProperties;

        public BaseEditorProperties EditorProperties {
            get { return editorProperties; }
            set { SetAndRaise(EditorPropertiesProperty, ref editorProperties, value); }
        }

        public IDataTemplate CellTemplate {
            get => GetValue(CellTemplateProperty);
            set => SetValue(CellTemplateProperty, value);
        }

        public GridLength CellWidth {
            get => GetValue(CellWidthProperty);
            set => SetValue(CellWidthProperty, value);
        }

        public bool UseSvgPalettesForNodeImages {
            get => GetValue(UseSvgPalettesForNodeImagesProperty);
            set => SetValue(UseSvgPalettesForNodeImagesProperty, value);
        }

        /// <summary>
        /// Set once in the constructor and never replaced; every cell read, write and editor
        /// operation in this class targets it.
        /// </summary>
        protected internal TreeListColumn TreeViewColumn { get; }

        protected TreeListColumn CreateTreeViewColumn() {
            return new TreeListColumn();
        }

        /// <summary>
        /// Focus always reports the single column, and the empty setter ignores any attempt to move
        /// focus to another column.
        /// </summary>
        protected internal override ColumnBase FocusedColumnCore {
            get => TreeViewColumn;
            set { }
        }

        /// <summary>
        /// Fixed answers to base-class questions: no auto filter row, bands, grid lines, filter
        /// panel, column menu, header height, row indicator or fixed columns, and cell navigation
        /// is off while cell focus and column resizing stay on.
        /// </summary>
        protected override bool ShowAutoFilterRowCore { get { return false; } }
        protected internal override bool ShowConditionInAutoFilterRowCore { get { return false; } }
        protected internal override bool AllowBestFitCore { get { return false; } }
        protected override BestFitMode? BestFitModeCore { get { return null; } }
        protected internal override bool AllowResetColumnWidthCore { get { return false; } }
        protected internal override RowDragMode RowDragModeCore { get { return RowDragMode.Row; } }
        protected internal override double ActualRowIndicatorWidth { get { return 0; } }
        protected internal override bool IsCellNavigation { get { return false; } }
        protected internal override bool AllowCellFocus { get { return true; } }
        protected internal override PopupMenu ColumnMenuCore { get { return null; } }
        protected override double HeaderPanelMinHeightCore { get { return 0; } }
        protected internal override bool AutoMoveRowFocusCore { get { return false; } }
        protected internal override bool ShowHorizontalLinesCore { get { return false; } }
        protected internal override bool ShowVerticalLinesCore { get { return false; } }
        protected internal override bool ShowBandSeparatorsCore { get { return false; } }
        protected internal override bool AllowBandResizingCore { get { return false; } }
        protected internal override double FixedColumnSeparatorWidthCore { get { return 0.0; } }
        protected internal override double ActualFixedLeftWidth { get { return 0.0; } }
        protected internal override bool AllowColumnMovingCore { get { return false; } }
        protected internal override bool AllowColumnResizingCore { get { return true; } }
        protected internal override bool AllowColumnFilteringCore { get { return false; } }
        protected internal override ColumnFilterButtonDisplayMode ColumnFilterButtonDisplayModeCore { get { return ColumnFilterButtonDisplayMode.Auto; } }
        protected internal override FilterPopupMode ColumnFilterPopupModeCore { get { return FilterPopupMode.List; } }
        protected internal override bool IsFilterPanelVisibleCore { get { return false; } set { } }
        protected internal override FilterPanelDisplayMode FilterPanelDisplayModeCore { get { return FilterPanelDisplayMode.Never; } }
        protected internal override string FilterPanelTextCore { get { return string.Empty; } set { } }
        protected internal override double FixedLeftColumnWidthCore { get { return 0; } set { } }
        protected internal override double FixedRightColumnWidthCore { get { return 0; } set { } }

        /// <summary>
        /// Returns the shared empty list, and CreateBand returns null, so no band is ever built.
        /// </summary>
        protected override IList CreateBands() {
            return emptyBands;
        }

        protected override DataControlBandBase CreateBand() {
            return null;
        }

        /// <summary>
        /// The column collection is bound to this control; the constructor adds TreeViewColumn to
        /// it through ColumnsCore.
        /// </summary>
        protected override IColumnCollection CreateColumns() {
            return new TreeListColumnCollection(this);
        }

        protected override TreeListRowControl CreateRowControl() {
            return new TreeViewRowControl() { DataControl = this };
        }

        /// <summary>
        /// The column is configured before base.OnInitialized runs, so the base initialization
        /// already sees the right field name, sort and width.
        /// </summary>
        protected override void OnInitialized() {
            InitTreeViewColumn();
            base.OnInitialized();
        }

        /// <summary>
        /// The try/finally closes the update block opened by BeginDataUpdate even if one of the
        /// column setters throws.
        /// </summary>
        protected virtual void InitTreeViewColumn() {
            BeginDataUpdate();
            try {
                // For example, with DataFieldName left null the column binds to the field named
                // "Column".
                TreeViewColumn.FieldName = DataFieldName ?? DefaultDataFieldName;
                TreeViewColumn.SortDirection = SortDirection;
                TreeViewColumn.SortMode = SortMode;
                TreeViewColumn.EditorProperties = EditorProperties;
                UpdateTreeViewColumnWidth();
            }
            finally {
                CancelDataUpdate();
            }
        }

        /// <summary>
        /// CellWidth defaults to GridLength.Star, so by default the single column takes the
        /// available width.
        /// </summary>
        void UpdateTreeViewColumnWidth() {
            TreeViewColumn.Width = CellWidth;
        }
        /// <summary>
        /// These three public helpers let callers work per node without naming a column; each
        /// passes TreeViewColumn to the matching Core method.
        /// </summary>
        public object GetCellValue(TreeListNode node) {
            return GetCellValueCore(node, TreeViewColumn);
        }

        public string GetCellDisplayText(TreeListNode node) {
            return GetCellDisplayTextCore(node, TreeViewColumn);
        }

        public void SetCellValue(TreeListNode node, object value) {
            SetCellValueCore(node, TreeViewColumn, value);
        }

        /// <summary>
        /// True only while CustomCellDisplayText has at least one subscriber.
        /// </summary>
        protected internal override bool HasCustomColumnDisplayTextHandler {
            get { return CustomCellDisplayText != null; }
        }

        /// <summary>
        /// Created on first use and reused for every later call, so formatting many cells does not
        /// allocate a new args object each time.
        /// </summary>
        TreeViewCustomCellDisplayTextEventArgs? customNodeDisplayTextEventArgs;

        /// <summary>
        /// When no handler is subscribed, the incoming displayText is returned unchanged. Otherwise
        /// the cached args are filled with node, column, value and text, the handler runs, the args
        /// are cleared, and the returned value is the args' DisplayText.
        /// </summary>
        protected internal override string RaiseCustomColumnDisplayText(TreeListNode node, TreeListColumn column, object value, string displayText)
        {
            if (!HasCustomColumnDisplayTextHandler) return displayText;

            if (customNodeDisplayTextEventArgs == null)
                customNodeDisplayTextEventArgs = new TreeViewCustomCellDisplayTextEventArgs(node, column, value, displayText);
            else
                customNodeDisplayTextEventArgs.SetArgs(node, column, value, displayText);

            // The handler cannot be null here because of the early return above.
            CustomCellDisplayText(this, customNodeDisplayTextEventArgs);
            customNodeDisplayTextEventArgs.Clear();
            return customNodeDisplayTextEventArgs.DisplayText;
        }

        protected override bool AllowSortingCore { get { return true; } }

        TreeViewCustomSortEventArgs? sortEventArgs;

        /// <summary>
        /// Reuses one cached args object across comparisons. With no CustomSort subscriber the args
        /// are still filled and their Result is returned as it stands.
        /// </summary>
        protected internal override int? RaiseCustomColumnSort(TreeListColumn column, TreeListNode node1, TreeListNode node2, object value1, object value2)
        { 
            if (sortEventArgs == null)
                sortEventArgs = new TreeViewCustomSortEventArgs(column, node1, node2, value1, value2);
            else
                sortEventArgs.SetArgs(column, node1, node2, value1, value2);

            CustomSort?.Invoke(this, sortEventArgs);
            return sortEventArgs.Result;
        }

        /// <summary>
        /// Does nothing before the first custom sort, because no args object exists yet.
        /// </summary>
        protected override void ResetCustomColumnSortArgs()
        {
            if (sortEventArgs != null)
                sortEventArgs.Clear();
        }

        /// <summary>
        /// CellTemplateCore hands the control's CellTemplate to the base class as the template for
        /// the single column.
        /// </summary>
        protected internal override bool HasCustomSortingHandler { get { return CustomSort != null; } }
        protected internal override IDataTemplate CellTemplateCore { get => CellTemplate; }

        /// <summary>
        /// Cached and reused like the sort and display-text args.
        /// </summary>
        TreeViewValidateCellValueEventArgs validateCellValueEventArgs;
    
        /// <summary>
        /// Returns null without raising anything when no validation handler is subscribed.
        /// Otherwise it reads the node through a cast to TreeListRowControl, runs the handler, and
        /// returns the handler's ErrorContent as the validation result.
        /// </summary>
        protected override object RaiseValidateEditorCore(ColumnBase column, RowControlBase rowControl, object editorValue) {
            if (ValidateCellValue == null)
                return null;
            if (validateCellValueEventArgs == null)
                validateCellValueEventArgs = new TreeViewValidateCellValueEventArgs(((TreeListRowControl)rowControl).Node, editorValue);
            else
                validateCellValueEventArgs.SetArgs(((TreeListRowControl)rowControl).Node, editorValue);
            ValidateCellValue(this, validateCellValueEventArgs);
            return validateCellValueEventArgs.ErrorContent;
        }
        /// <summary>
        /// No editor can open without a focused node. Otherwise ShowingEditor is raised with new
        /// args, and the editor opens unless a handler set Cancel.
        /// </summary>
        protected override bool RaiseCanShowEditor() {
            if (FocusedNode == null)
                return false;
            var e = new TreeViewShowingEditorEventArgs(FocusedNode) { RoutedEvent = ShowingEditorEvent };
            RaiseEvent(e);
            return !e.Cancel;
        }
        /// <summary>
        /// Like RaiseEditorHidden, this raises nothing when no node is focused, so handlers always
        /// receive a non-null node.
        /// </summary>
        protected internal override void RaiseEditorShown(Control editor) {
            if (FocusedNode == null)
                return;
            var e = new TreeViewEditorEventArgs(editor, FocusedNode) { RoutedEvent = ShownEditorEvent };
            RaiseEvent(e);
        }
        protected internal override void RaiseEditorHidden(Control editor) {
            if (FocusedNode == null)
                return;
            var e = new TreeViewEditorEventArgs(editor, FocusedNode) { RoutedEvent = HiddenEditorEvent };
            RaiseEvent(e);
        }

        /// <summary>
        /// The column argument is not passed on, since there is only one column; the args take the
        /// new value before the old value.
        /// </summary>
        protected internal override void RaiseCellValueChanging(TreeListNode node, ColumnBase column, object oldValue, object value) {
            RaiseEvent(new TreeViewCellValueChangedEventArgs(node, value, oldValue) { RoutedEvent = CellValueChangingEvent });
        }
        protected internal override void RaiseCellValueChanged(TreeListNode node, ColumnBase column, object oldValue, object value) {
            RaiseEvent(new TreeViewCellValueChangedEventArgs(node, value, oldValue) { RoutedEvent = CellValueChangedEvent });
        }
        internal CellControl GetCellControl(TreeListNode node) {
            return GetCellControl(node, TreeViewColumn);
        }
        /// <summary>
        /// Changes made before initialization stop at the IsInitialized check, and
        /// InitTreeViewColumn applies them all at once later. After that, each property is pushed
        /// to TreeViewColumn as it changes.
        /// </summary>
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            base.OnPropertyChanged(change);
            if (!IsInitialized)
                return;
            if (change.Property == DataFieldNameProperty)
                TreeViewColumn.FieldName = DataFieldName ?? DefaultDataFieldName;
            if (change.Property == SortDirectionProperty)
                TreeViewColumn.SortDirection = SortDirection;
            if (change.Property == SortModeProperty)
                TreeViewColumn.SortMode = SortMode;
            if (change.Property == EditorPropertiesProperty)
                TreeViewColumn.EditorProperties = EditorProperties;
            // A new template makes the column's cell editor and data rebuild through
            // UpdateCellEditorAndData.
            if (change.Property == CellTemplateProperty) {
                if (IsInitialized) 
                    UpdateCellEditorAndData(TreeViewColumn);
            }
            if (change.Property == CellWidthProperty) {
                UpdateTreeViewColumnWidth();
            }
            // Refreshes only the visible rows, casting each one to TreeViewRowControl, which
            // CreateRowControl always produces.
            if (change.Property == UseSvgPalettesForNodeImagesProperty) {
                UpdateVisibleRows(x => ((TreeViewRowControl)x).UpdateAdditionalElements(), false);
            }
        }
        /// <summary>
        /// Navigation is handled by a tree-view-specific controller rather than the base one.
        /// </summary>
        protected override INavigationController CreateNavigationController() {
            return new TreeViewNavigationController(this);
        }
        /// <summary>
        /// While an editor is active, Left, Right, Home and End are not treated as navigation, so
        /// those keys stay with the editor. With no editor they fall through to the base rules, for
        /// example to expand, collapse or jump rows.
        /// </summary>
        protected internal override bool IsNavigationKey(Key key, KeyModifiers keyModifiers) {
            if ((key == Key.Left || key == Key.Right || key == Key.Home || key == Key.End) && ActiveEditor != null)
                return false;
            return base.IsNavigationKey(key, keyModifiers);
        }
        /// <summary>
        /// No header text is appended, and best fit is a no-op, matching AllowBestFitCore returning
        /// false.
        /// </summary>
        protected override void AppendHeaderText(StringBuilder stringBuilder) { }
        protected override void UpdateCellControlForBestFit(CellControl cellControl, object item) { }
    }
}
