/*
 * Defines the abstract base for the library's templated, data-bound row-and-column controls.
 * Derived controls supply the data work, such as sorting, filtering, building columns, bands and
 * rows, and reading cell values, through the abstract members. This base owns the shared state:
 * column and band collections, sort, search and filter settings, the focused item, the active
 * editor and the template parts it finds. The constructor must build the collections and
 * controllers first, because the property and input handlers rely on them. Template parts are then
 * found in two passes: OnApplyTemplate finds the scroll viewer and virtualizing host in this
 * control's own template, and ScrollViewer_TemplateApplied finds the headers, footer, search,
 * filter and adorner parts inside the scroll viewer's template. The measured viewport width flows
 * back through ViewportWidth to drive column layout.
 */
#nullable enable
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Threading;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.DataControl.Data;
using Zenlavo.AvaloniaUI.Controls.DataControl.Internal;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;
using Zenlavo.AvaloniaUI.Controls.DataGrid;
using Zenlavo.AvaloniaUI.Controls.Serialization;
using Zenlavo.AvaloniaUI.Controls.TrialWatermark;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Zenlavo.AvaloniaUI.Controls.Data.Filtering;
using Zenlavo.AvaloniaUI.Editors.InplaceEditing;

namespace Zenlavo.AvaloniaUI.Controls.DataControl {
    public abstract partial class DataControlBase : TemplatedControl, ISortedInfoCollectionOwner, IBandsOwner {
        public const int AutoFilterRowIndex = -2147483548;

        const char BandNameSeparator = '/';
        /// <summary>
        /// Part names looked up through the template name scopes. A template that uses another name
        /// leaves the matching property null, and that part's setup is skipped. The search panel,
        /// header, band header, footer, auto filter row, drop indicator, filter panel and adorner
        /// names are looked up in the ScrollViewer's template, not in this control's template.
        /// </summary>
        private const string ScrollViewerElementName = "PART_ScrollViewer";
        private const string HeadersControlElementName = "PART_HeadersControl";
        private const string FooterControlElementName = "PART_FooterControl";
        private const string BandHeadersControlElementName = "PART_BandHeadersControl";
        private const string VirtualizingControlElementName = "PART_VirtualizingControl";
        private const string SearchPanelElementName = "PART_SearchPanel";
        private const string AutoFilterRowElementName = "PART_AutoFilterRow";
        private const string HeaderDropIndicatorElementName = "PART_HeaderDropIndicator";
        private const string FilterPanelElementName = "PART_FilterPanel";
        const string FocusedElementAdornerPanelName = "PART_FocusedElementAdornerPanel";
        internal const string UnboundColumnExistingFieldNameException = "The unbound column's FieldName conflicts with the bound object's property name. Use a unique FieldName value for the unbound column.";
        internal const string SearchColumnPrefix = "_SrcPrf";
        internal const ListSortDirection DefaultSortDirection = ListSortDirection.Ascending;
        internal const double DefaultHeaderPanelMinHeight = 28;
        internal const double DefaultRowMinHeight = 29;
        internal const double DefaultHeaderDropIndicatorWidth = 2;
        internal const double DefaultAutoExpandDelayOnDrag = 2000;
        /// <summary>
        /// Backing field for the ItemsSource direct property. It is written only through
        /// SetAndRaise, so the property change is raised whenever it is replaced.
        /// </summary>
        IEnumerable itemsSource;
        int focusedVisibleIndex;
        protected object focusedItem;
        readonly Locker updateLocker;
        readonly Locker updateFilterStringLocker;
        ISelectionController selectionController;
        Control activeEditor;
        string searchText;
        string filterString;
        IList selectedItems;
        /// <summary>
        /// Created empty in the constructor, so code that queues actions never sees null.
        /// </summary>
        List<Action> postponedActions;
        ColumnChooser columnChooser;
        bool updateScrollPanelEnqueued;
        bool scrollIntoViewEnqueued;
        SyncCollectionHelper<ColumnBase> syncCollectionHelper;
        SyncCollectionHelper<DataControlBandBase> bandsSyncCollectionHelper;
        /// <summary>
        /// viewportWidth holds the floored width last reported by the virtualizing control's
        /// measure pass. It is written only through the ViewportWidth setter.
        /// </summary>
        double viewportWidth, totalVisibleColumnsWidth, fixedNoneColumnWidth;
        ExpressionNode? filterExpression;
        Locker updateFilterLocker;
        Locker columnsLayoutUpdateLocker;
        NotificationController selectedItemsNotificationController;
        internal DataControlSerializationInfo serializationInfo;
        EmptyAreaDropTarget emptyAreaDropTarget;
        AutoScrollHelper autoScrollHelper;
        int headerDropIndex;

        protected abstract bool AllowSortingCore { get; }
        protected internal abstract ColumnBase FocusedColumnCore { get; set; }
        protected internal abstract bool AutoMoveRowFocusCore { get; }
        protected abstract double HeaderPanelMinHeightCore { get; }
        protected abstract BestFitMode? BestFitModeCore { get; }
        protected internal abstract double TotalIndentWidth { get; }
        protected internal abstract int VisibleRowCountCore { get; }
        protected internal abstract bool IsCellNavigation { get; }
        protected abstract INavigationController CreateNavigationController();
        protected internal abstract double FixedLeftColumnWidthCore { get; set; }
        protected internal abstract double ActualFixedLeftWidth { get; }
        protected internal abstract double FixedRightColumnWidthCore { get; set; }
        protected abstract IColumnCollection CreateColumns();
        protected abstract IList CreateBands();
        protected abstract System.ComponentModel.PropertyDescriptor CreateUnboundColumnPropertyDescriptor(string columnName, Type columnType);
        protected abstract void PopulateDataColumns();
        protected abstract DataColumnInfoCollection DataColumns { get; }
        protected abstract ColumnBase CreateColumn();
        protected internal abstract bool SortData(bool autoScroll = true);
        protected internal abstract bool HasCustomSortingHandler { get; }
        protected abstract void UpdateData(bool restoreState = true);
        ColumnChooser.ColumnChooserSettings columnChooserSettings;
        RowDragAndDropController dragDropController;


        protected internal abstract bool HasCustomColumnDisplayTextHandler { get; }
        protected abstract string GetDisplayTextFromValue(ColumnBase column, object value);
        protected abstract ISelectionController CreateSelectionController();
        protected internal abstract IDataTemplate CellTemplateCore { get; }
        protected abstract bool RaiseCanShowEditor();
        protected abstract object RaiseValidateEditorCore(ColumnBase column, RowControlBase rowControl, object editorValue);
        protected internal abstract PopupMenu RowCellMenuCore { get; }
        protected internal abstract PopupMenu ColumnMenuCore { get; }

        protected abstract bool HasCustomFilterHandler { get; }

        protected internal abstract void FilterData(bool updateFocusedItem);
        protected abstract bool ShowAutoFilterRowCore { get; }
        protected internal abstract bool ShowConditionInAutoFilterRowCore { get; }
        protected internal abstract bool AllowBestFitCore { get; }
        protected internal abstract bool AllowResetColumnWidthCore { get; }
        protected internal abstract RowDragMode RowDragModeCore { get; }

        protected internal abstract double ActualRowIndicatorWidth { get; }
        protected internal abstract bool ShowHorizontalLinesCore { get; }
        protected internal abstract bool ShowVerticalLinesCore { get; }
        protected internal abstract bool ShowBandSeparatorsCore { get; }
        protected internal abstract bool AllowColumnResizingCore { get; }
        protected internal abstract bool AllowBandResizingCore { get; }
        protected internal abstract double FixedColumnSeparatorWidthCore { get; }
        protected internal abstract bool AllowColumnMovingCore { get; }
        protected internal abstract bool AllowColumnFilteringCore { get; }
        protected internal abstract ColumnFilterButtonDisplayMode ColumnFilterButtonDisplayModeCore { get; }
        protected internal abstract FilterPopupMode ColumnFilterPopupModeCore { get; }
        protected abstract bool AllowDragDropCore { get; }
        protected internal abstract bool UsePlatformRowDragDropCore { get; }
        protected abstract DataControlXlsxExporter CreateXlsxExporter();
        protected abstract DataControlExporter CreateExporter();
        protected internal abstract IEnumerable<ColumnFilterItem> GetColumnFilterItems(string fieldName, bool getAllSourceValues, bool roundDateTime, bool filterByDisplayText);
        protected internal abstract IEnumerable GetColumnUniqueValues(string fieldName);
        DataControlBandBase defaultBand;
        protected internal abstract bool IsFilterPanelVisibleCore { get; set; }
        protected internal abstract string FilterPanelTextCore { get; set; }
        protected internal abstract FilterPanelDisplayMode FilterPanelDisplayModeCore { get; }
        protected abstract DataRowControlBase CreateRowControl();
        protected abstract object GetItemByVisibleIndex(int visibleIndex);
        protected abstract void UpdateCellControlForBestFit(CellControl cellControl, object item);
        protected abstract DataControlBandBase CreateBand();
        protected internal abstract void UpdateFilter();
        protected abstract IEnumerable GetSelectedItems();
        protected abstract string GetSelectedItemDisplayText(object item, ColumnBase column);
        protected abstract IEnumerable GetAllItems();
        protected abstract object GetCellValue(object item, ColumnBase column, TextExportMode textExportNode);
        protected abstract bool IsItemVisible(object item);
        protected internal abstract IList<object> GetDragSelectedItems();
        protected internal abstract RowControlBase? CreateDragRow(object item);
        public double RowLevelIndent {
            get => GetValue(RowLevelIndentProperty);
            set => SetValue(RowLevelIndentProperty, value);
        }

        public double RowMinHeight {
            get => GetValue(RowMinHeightProperty);
            set => SetValue(RowMinHeightProperty, value);
        }

        /// <summary>
        /// ItemsSource is a direct property backed by itemsSource rather than a styled value.
        /// </summary>
        public IEnumerable ItemsSource {
            get => itemsSource;
            set {
                // IEnumerable has no equality operator, so this compares references. Assigning the
                // same collection instance again is a no-op and does not run
                // BeforeItemsSourceChanged a second time.
                if (ItemsSource == value) {
                    return;
                }
                // Runs before the field is replaced, so BeforeItemsSourceChanged still sees the
                // old source through ItemsSource.
                BeforeItemsSourceChanged();
                SetAndRaise(ItemsSourceProperty, ref itemsSource, value);
            }
        }

        public object? FocusedItem {
            get => focusedItem;
            // SetAndRaise raises FocusedItemProperty only when the new value differs from the
            // stored one, so setting the same item again notifies nobody.
            set => SetAndRaise(FocusedItemProperty, ref focusedItem, value);
        }

        public Control? ActiveEditor {
            get => activeEditor;
            // The setter is internal, so outside code can read the active editor but only this
            // assembly can set or clear it.
            internal set => SetAndRaise(ActiveEditorProperty, ref activeEditor, value);
        }

        public bool AllowEditing {
            get => GetValue(AllowEditingProperty);
            set => SetValue(AllowEditingProperty, value);
        }

        public string SearchText {
            get => searchText;
            // SearchText and FilterString are direct properties over plain fields, so their change
            // notifications come from SetAndRaise, not from the styled property system.
            set => SetAndRaise(SearchTextProperty, ref searchText, value);
        }

        public string FilterString {
            get => filterString;
            set => SetAndRaise(FilterStringProperty, ref filterString, value);
        }

        public bool AutoScrollToFocusedRow {
            get => GetValue(AutoScrollToFocusedRowProperty);
            set => SetValue(AutoScrollToFocusedRowProperty, value);
        }

        public SearchPanelDisplayMode SearchPanelDisplayMode {
            get => GetValue(SearchPanelDisplayModeProperty);
            set => SetValue(SearchPanelDisplayModeProperty, value);
        }

        public bool IsSearchPanelVisible {
            get => GetValue(IsSearchPanelVisibleProperty);
            set => SetValue(IsSearchPanelVisibleProperty, value);
        }

        public bool ShowSearchPanelCloseButton {
            get => GetValue(ShowSearchPanelCloseButtonProperty);
            set => SetValue(ShowSearchPanelCloseButtonProperty, value);
        }

        public bool SearchPanelHighlightResults {
            get => GetValue(SearchPanelHighlightResultsProperty);
            set => SetValue(SearchPanelHighlightResultsProperty, value);
        }

        public EditorShowMode EditorShowMode {
            get => GetValue(EditorShowModeProperty);
            set => SetValue(EditorShowModeProperty, value);
        }

        public EditorButtonShowMode EditorButtonShowMode {
            get => GetValue(EditorButtonShowModeProperty);
            set => SetValue(EditorButtonShowModeProperty, value);
        }

        public bool? AllowImmediateEditorValuePosting {
            get => GetValue(AllowImmediateEditorValuePostingProperty);
            set => SetValue(AllowImmediateEditorValuePostingProperty, value);
        }

        public bool ShowItemsSourceErrors {
            get => GetValue(ShowItemsSourceErrorsProperty);
            set => SetValue(ShowItemsSourceErrorsProperty, value);
        }

        public bool ValidateCellValuesOnShowAndUpdate {
            get => GetValue(ValidateCellValuesOnShowAndUpdateProperty);
            set => SetValue(ValidateCellValuesOnShowAndUpdateProperty, value);
        }

        public bool IsColumnChooserVisible {
            get => GetValue(IsColumnChooserVisibleProperty);
            set => SetValue(IsColumnChooserVisibleProperty, value);
        }

        public RowSelectionMode SelectionMode {
            get => GetValue(SelectionModeProperty);
            set => SetValue(SelectionModeProperty, value);
        }

        public bool KeepSelectedOnClick {
            get => GetValue(KeepSelectedOnClickProperty);
            set => SetValue(KeepSelectedOnClickProperty, value);
        }

        public bool IsFilterEnabled {
            get => GetValue(IsFilterEnabledProperty);
            set => SetValue(IsFilterEnabledProperty, value);
        }

        public TextSortMode TextSortMode {
            get => GetValue(TextSortModeProperty);
            set => SetValue(TextSortModeProperty, value);
        }

        /// <summary>
        /// The sorting and filter events are routed events wired through AddHandler and
        /// RemoveHandler, so handlers on ancestors can also observe them.
        /// </summary>
        public event EventHandler<RoutedEventArgs> StartSorting {
            add => AddHandler(StartSortingEvent, value);
            remove => RemoveHandler(StartSortingEvent, value);
        }

        public event EventHandler<RoutedEventArgs> EndSorting {
            add => AddHandler(EndSortingEvent, value);
            remove => RemoveHandler(EndSortingEvent, value);
        }

        public event EventHandler<RoutedEventArgs> FilterChanged {
            add => AddHandler(FilterChangedEvent, value);
            remove => RemoveHandler(FilterChangedEvent, value);
        }
        /// <summary>
        /// Unlike the routed events above, this is a plain CLR event that only direct subscribers
        /// receive; it may be null when nobody is subscribed.
        /// </summary>
        public event EventHandler<InvalidCellValueExceptionEventArgs>? InvalidCellValueException;

        protected internal ColumnHeaderPanel? ColumnHeadersPanel { get; set; }
        protected internal ColumnHeadersControl? ColumnHeadersControl { get; set; }
        protected internal FooterPanel? FooterPanel { get; set; }
        /// <summary>
        /// The footer control is private and the band headers control internal, while the other
        /// parts are visible to derived controls.
        /// </summary>
        FooterControl? FooterControl { get; set; }
        protected internal BandHeadersPanel? BandHeadersPanel { get; set; }
        internal BandHeadersControl? BandHeadersControl { get; set; }
        protected internal SearchPanel? SearchPanel { get; set; }
        protected internal MxVirtualizingControl? VirtualizingControl { get; set; }
        /// <summary>
        /// Defaults to false; a derived control overrides this to opt into horizontal
        /// virtualization.
        /// </summary>
        protected internal virtual bool AllowHorizontalVirtualizationCore => false;

        /// <summary>
        /// ViewportWidth feeds column layout. Only the virtualizing control's measure callback sets
        /// it, within this assembly.
        /// </summary>
        protected internal double ViewportWidth {
            get => viewportWidth;
            internal set {
                // The guard keeps repeated measure passes with an unchanged width from rerunning
                // UpdateColumnsLayout. Because the width is floored before it arrives, measures of
                // 812.2 and 812.9 both give 812 and cause only one layout update.
                if (viewportWidth == value) return;
                viewportWidth = value;
                UpdateColumnsLayout();
            }
        }

        protected internal ScrollViewer? ScrollViewer { get; set; }
        protected internal AutoFilterRowControl? AutoFilterRowControl { get; set; }
        protected internal Border? HeaderDropIndicator { get; set; }
        protected internal FocusedElementAdornerPanel? FocusedElementAdornerPanel { get; set; }
        /// <summary>
        /// Yields null while the control is not attached to a visual tree.
        /// </summary>
        internal Visual? RenderRoot => this.GetVisualRoot();

        /// <summary>
        /// Reads the attached IsFocusWithin flag from any control. Writing it is internal, so only
        /// this assembly decides which elements are marked.
        /// </summary>
        public static bool GetIsFocusWithin(Control element) {
            return element.GetValue(IsFocusWithinProperty);
        }

        internal static void SetIsFocusWithin(Control element, bool value) {
            element.SetValue(IsFocusWithinProperty, value);
        }

        internal InplaceEditorOwnerBase EditorOwner { get; }

        /// <summary>
        /// Order matters here. ColumnsCore and BandsCore must exist before the sync helpers and
        /// VisibleColumns, which wrap them. The factories called here are overrides that run before
        /// the derived constructor body, so they must not rely on state that body sets.
        /// </summary>
        protected DataControlBase() {
            updateLocker = new(); updateFilterStringLocker = new(); updateFilterLocker = new(); columnsLayoutUpdateLocker = new(); postponedActions = new();
            ColumnsCore = CreateColumns();
            // Only the event args are forwarded, so OnColumnCollectionChanged always acts on this
            // control's own column collection.
            ColumnsCore.CollectionChanged += (s, e) => OnColumnCollectionChanged(e);
            // The helper keeps ColumnsCore in step with a source list: it builds columns through
            // CreateColumnFromSourceItem and reports removals to OnColumnSourceItemRemoved. The
            // band helper below works the same way on BandsCore.
            syncCollectionHelper = new(ColumnsCore, CreateColumnFromSourceItem, OnColumnSourceItemRemoved);

            BandsCore = CreateBands();
            bandsSyncCollectionHelper = new(BandsCore, CreateBandFromSourceItem, OnBandSourceItemRemoved);

            // VisibleColumns is built over ColumnsCore and reports its own changes through
            // OnVisibleColumnsCollectionChanged.
            VisibleColumns = new VisibleColumnCollection(ColumnsCore, OnVisibleColumnsCollectionChanged);
            // Receives this control as its ISortedInfoCollectionOwner.
            SortedColumns = new SortInfoCollection(this);
            ColumnChooserColumns = new LockableObservableCollection<ColumnChooserColumnData>();
            ColumnLayoutCalculator = CreateColumnLayoutCalculator();
            NavigationController = CreateNavigationController();
            // The cell editor owner gets this control, which it uses as the owner of in-place cell
            // editors.
            EditorOwner = new CellEditorOwner(this);
            CommandsCore = CreateCommands();
            // These handlers use the tunnel strategy, so this control sees key, text, pointer and
            // context-menu input before the cells and editors inside it.
            AddHandler(KeyDownEvent, OnKeyDown, RoutingStrategies.Tunnel);
            AddHandler(KeyUpEvent, OnKeyUp, RoutingStrategies.Tunnel);
            AddHandler(TextInputEvent, OnTextInput, RoutingStrategies.Tunnel);
            AddHandler(PointerPressedEvent, OnPointerPressed, RoutingStrategies.Tunnel);
            AddHandler(ContextRequestedEvent, OnContextMenuRequested, RoutingStrategies.Tunnel);
            LayoutUpdated += OnLayoutUpdated;
            // Direct and Bubble together mean the serialization handlers run whether the
            // serialization manager raises these events on this control or on an element inside
            // it.
            AddHandler(SerializationManager.StartDeserializingEvent , OnStartDeserializing , RoutingStrategies.Direct | RoutingStrategies.Bubble);
            AddHandler(SerializationManager.EndDeserializingEvent, OnEndDeserializing, RoutingStrategies.Direct | RoutingStrategies.Bubble);
            AddHandler(SerializationManager.StartSerializingEvent , OnStartSerializing , RoutingStrategies.Direct | RoutingStrategies.Bubble);
            AddHandler(SerializationManager.EndSerializingEvent , OnEndSerializing , RoutingStrategies.Direct | RoutingStrategies.Bubble);
            AddHandler(SerializationManager.SerializePropertiesEvent , OnSerializeProperties , RoutingStrategies.Direct | RoutingStrategies.Bubble);
            TrialWatermarkManager.Register(this);
        }

        /// <summary>
        /// A template can be applied more than once. Each handler is detached from the previous
        /// part before the new part is looked up, so an old part stops calling into this control
        /// and a reused part is not subscribed twice.
        /// </summary>
        protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
            base.OnApplyTemplate(e);
            if (VirtualizingControl != null) {
                VirtualizingControl.PointerWheelChanged -= OnPointerWheelChangedCore;
            }
            // Find returns null when the template has no part with this name, and every use below
            // is guarded for that case.
            VirtualizingControl = e.NameScope.Find<MxVirtualizingControl>(VirtualizingControlElementName);
            if (VirtualizingControl != null) {
                // The new virtualizing control is initialised before the measure, wheel and
                // arrange callbacks are attached.
                InitVirtualizingControl();
                // OnMeasure is assigned, not added to, so a later template replaces the callback
                // rather than stacking another one. The floored width goes through ViewportWidth,
                // whose equality guard decides whether columns are laid out again.
                VirtualizingControl.OnMeasure = x => {
                    ViewportWidth = Math.Floor(x.Width);
                };
                VirtualizingControl.PointerWheelChanged += OnPointerWheelChangedCore;
                // After each arrange pass, the adorner panel recomputes its focused elements and
                // rearranges, so the focus visuals follow rows that have moved or been recycled.
                VirtualizingControl.OnArranged = () => {
                    FocusedElementAdornerPanel?.UpdateFocusedElements();
                    FocusedElementAdornerPanel?.InvalidateArrange();
                };
            }

            if (ScrollViewer != null) {
                ScrollViewer.PropertyChanged -= ScrollViewer_PropertyChanged;
                ScrollViewer.TemplateApplied -= ScrollViewer_TemplateApplied;
            }
            // When the ScrollViewer's own template is applied, ScrollViewer_TemplateApplied
            // resolves the inner parts. If no ScrollViewer is found, none of those parts are set
            // up.
            ScrollViewer = e.NameScope.Find<ScrollViewer>(ScrollViewerElementName);
            if (ScrollViewer != null) {
                ScrollViewer.PropertyChanged += ScrollViewer_PropertyChanged;
                ScrollViewer.TemplateApplied += ScrollViewer_TemplateApplied;
                // Each newly found ScrollViewer gets a new AutoScrollHelper bound to it.
                autoScrollHelper = new AutoScrollHelper(ScrollViewer);
            }
        }

        /// <summary>
        /// Runs each time the ScrollViewer's template is applied; e.NameScope is the ScrollViewer's
        /// scope, not this control's. Virtual, so a derived control can change how the inner parts
        /// are wired. As in OnApplyTemplate, each part is unhooked from its previous instance
        /// before the lookup.
        /// </summary>
        protected virtual void ScrollViewer_TemplateApplied(object? sender, TemplateAppliedEventArgs e) {
            if (SearchPanel != null)
                SearchPanel.RequestClose -= OnSearchPanelCloseRequested;
            SearchPanel = e.NameScope.Find<SearchPanel>(SearchPanelElementName);
            if (SearchPanel != null) {
                SearchPanel.RequestClose += OnSearchPanelCloseRequested;
                // InitSearchPanel runs only after the close handler is attached, and only when a
                // search panel exists.
                InitSearchPanel();
            }

            if (BandHeadersControl != null) {
                BandHeadersControl.TemplateApplied -= OnBandHeadersControlTemplateApplied;
            }
            BandHeadersControl = e.NameScope.Find<BandHeadersControl>(BandHeadersControlElementName);
            if (BandHeadersControl != null) {
                BandHeadersControl.TemplateApplied += OnBandHeadersControlTemplateApplied;
            }
            // Runs even when no band headers control was found, so band visibility is brought up
            // to date either way.
            UpdateBandControlVisibility();

            // Column headers and footer take part in a third stage: their template-applied
            // handlers run when their own templates are applied.
            if (ColumnHeadersControl != null) { 
                ColumnHeadersControl.TemplateApplied -= OnColumnHeadersControlTemplateApplied;
            }
            ColumnHeadersControl = e.NameScope.Find<ColumnHeadersControl>(HeadersControlElementName);
            if (ColumnHeadersControl != null) {
                ColumnHeadersControl.TemplateApplied += OnColumnHeadersControlTemplateApplied;
            }

            if (FooterControl != null) {
                FooterControl.TemplateApplied -= OnFooterControlTemplateApplied;
            }
            FooterControl = e.NameScope.Find<FooterControl>(FooterControlElementName);
            if (FooterControl != null) {
                FooterControl.TemplateApplied += OnFooterControlTemplateApplied;
            }

            // The auto filter row has no event subscriptions, so it is simply replaced and
            // initialised when present.
            AutoFilterRowControl = e.NameScope.Find<AutoFilterRowControl>(AutoFilterRowElementName);
            if (AutoFilterRowControl != null) {
                InitAutoFilterRowControl();
            }
            HeaderDropIndicator = e.NameScope.Find<Border>(HeaderDropIndicatorElementName);
            FocusedElementAdornerPanel = e.NameScope.Find<FocusedElementAdornerPanel>(FocusedElementAdornerPanelName);
            if (FocusedElementAdornerPanel is not null) {
                // Gives the adorner panel its data control, which is the only thing set on it
                // here; the arrange callback above then asks it to update.
                FocusedElementAdornerPanel.DataControl = this;
            }
            if (FilterPanel != null)
                FilterPanel.RequestClose -= OnFilterPanelCloseRequested;
            FilterPanel = e.NameScope.Find<FilterPanel>(FilterPanelElementName);
            if (FilterPanel != null) {
                // The close handler is attached before UpdateFilterPanel, so the panel starts out
                // showing the current filter state.
                FilterPanel.RequestClose += OnFilterPanelCloseRequested;
                UpdateFilterPanel();
            }

        }
    }
}
