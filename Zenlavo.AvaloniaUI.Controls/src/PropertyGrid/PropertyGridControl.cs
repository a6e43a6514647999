/*
 * Shows the properties of one or more selected objects as a virtualized list of expandable rows,
 * and writes edited values back to those objects. Rows form a tree in Rows and come either from
 * property descriptors of SelectedObjects or from RowsSource items; each row gets a row data
 * entry, kept in rowDataCache and in the flat depth-first list items, and the visible subset
 * visibleItems feeds the virtualizing control's index callbacks. Selection, search text, expansion
 * and row collection changes recompute visibility, nesting levels and separators, then refresh the
 * realized containers. Editing goes through EditorOwner; values pass through type converters and
 * property descriptors, may rebuild the parent value, and raise change events. Several Locker
 * fields suppress re-entrant work: bulk row rebuilds, focus and paging changes, and the batching
 * of property notifications caused by the grid's own writes.
 */
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Avalonia.Metadata;
using Avalonia.Utilities;
using Avalonia.VisualTree;
using DynamicData;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.PropertyGrid.Model;
using Zenlavo.AvaloniaUI.Controls.PropertyGrid.Visuals;
using Zenlavo.AvaloniaUI.Controls.TrialWatermark;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Zenlavo.AvaloniaUI.Editors.InplaceEditing;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid
{
    /// <summary>
    /// Represents a component that displays the properties of given objects using a scrollable list containing expandable categories and rows.
    /// </summary>
    public class PropertyGridControl : TemplatedControl, IPropertyGridRowsOwner, IPropertyGridEditableNode {

        /// <summary>
        /// Setting this is routed by OnSelectedObjectChanged into SelectedObjects, so single and
        /// multiple selection share one processing path.
        /// </summary>
        public static readonly DirectProperty<PropertyGridControl, object?> SelectedObjectProperty =
            AvaloniaProperty.RegisterDirect<PropertyGridControl, object?>(nameof(SelectedObject),
                o => o.SelectedObject, (o, v) => o.SelectedObject = v);

        /// <summary>
        /// Changes are handled by OnSelectedObjectsChanged, which rebuilds or updates rows and
        /// moves the collection change subscription from the old list to the new one.
        /// </summary>
        public static readonly DirectProperty<PropertyGridControl, IList?> SelectedObjectsProperty =
            AvaloniaProperty.RegisterDirect<PropertyGridControl, IList?>(nameof(SelectedObjects),
                o => o.SelectedObjects, (o, v) => o.SelectedObjects = v);

        public static readonly StyledProperty<bool> AutoGenerateRowsProperty =
            AvaloniaProperty.Register<PropertyGridControl, bool>(nameof(AutoGenerateRows), true);

        /// <summary>
        /// Items of this source are mirrored into Rows by syncCollectionHelper, each converted by
        /// CreateRowFromSourceItem.
        /// </summary>
        public static readonly DirectProperty<PropertyGridControl, IEnumerable?> RowsSourceProperty =
            AvaloniaProperty.RegisterDirect<PropertyGridControl, IEnumerable?>(nameof(RowsSource),
                o => o.RowsSource, (o, v) => o.RowsSource = v);

        /// <summary>
        /// A change makes every realized row control rebuild its editor.
        /// </summary>
        public static readonly StyledProperty<IDataTemplate?> CellTemplateProperty =
            AvaloniaProperty.Register<PropertyGridControl, IDataTemplate?>(nameof(CellTemplate));

        /// <summary>
        /// A change is forwarded to EditorOwner and refreshes editor button visibility on realized
        /// rows.
        /// </summary>
        public static readonly StyledProperty<bool> AllowEditingProperty =
            AvaloniaProperty.Register<PropertyGridControl, bool>(nameof(AllowEditing), true);

        /// <summary>
        /// Templates are tried in collection order by FindRowTemplate; the first match builds the
        /// row for a source item.
        /// </summary>
        public static readonly StyledProperty<DataTemplates?> RowsDataTemplatesProperty =
            AvaloniaProperty.Register<PropertyGridControl, DataTemplates?>(nameof(RowsDataTemplates));

        public static readonly StyledProperty<bool> ShowSearchPanelProperty =
            AvaloniaProperty.Register<PropertyGridControl, bool>(nameof(ShowSearchPanel), true);

        /// <summary>
        /// When false, GetDataError reports no error; a change re-evaluates errors on realized row
        /// controls.
        /// </summary>
        public static readonly StyledProperty<bool> ShowDataErrorsProperty =
            AvaloniaProperty.Register<PropertyGridControl, bool>(nameof(ShowDataErrors), true);

        /// <summary>
        /// Decides which path raises ValidateRowValue: true raises it from GetDataError when values
        /// are shown or updated, false raises it from ValidateEditor for values typed into an
        /// editor.
        /// </summary>
        public static readonly StyledProperty<bool> ValidateRowValuesOnShowAndUpdateProperty =
            AvaloniaProperty.Register<PropertyGridControl, bool>(nameof(ValidateRowValuesOnShowAndUpdate));

        /// <summary>
        /// Defaults to ShowOnlyInEditor; with ShowForFocusedRow, every focus change also refreshes
        /// editor button visibility.
        /// </summary>
        public static readonly StyledProperty<EditorButtonShowMode> EditorButtonShowModeProperty =
            AvaloniaProperty.Register<PropertyGridControl, EditorButtonShowMode>(nameof(EditorButtonShowMode), EditorButtonShowMode.ShowOnlyInEditor);

        public static readonly StyledProperty<EditorShowMode> EditorShowModeProperty =
            AvaloniaProperty.Register<PropertyGridControl, EditorShowMode>(nameof(EditorShowMode), EditorShowMode.PointerPressed);

        public static readonly StyledProperty<bool?> AllowImmediateEditorValuePostingProperty =
            AvaloniaProperty.Register<PropertyGridControl, bool?>(nameof(AllowImmediateEditorValuePosting));

        /// <summary>
        /// Default is one star against the editor column's two stars, so captions get one third of
        /// the row width.
        /// </summary>
        public static readonly StyledProperty<GridLength> CaptionColumnWidthProperty =
            AvaloniaProperty.Register<PropertyGridControl, GridLength>(nameof(CaptionColumnWidth), GridLength.Star);

        public static readonly StyledProperty<GridLength> EditorColumnWidthProperty =
            AvaloniaProperty.Register<PropertyGridControl, GridLength>(nameof(EditorColumnWidth), new GridLength(2, GridUnitType.Star));

        public static readonly StyledProperty<bool> AllowResizingProperty =
            AvaloniaProperty.Register<PropertyGridControl, bool>(nameof(AllowResizing), true);

        /// <summary>
        /// Read-only from outside; changed only through UpdateIsResizerVisible.
        /// </summary>
        public static readonly DirectProperty<PropertyGridControl, bool> IsResizerVisibleProperty =
            AvaloniaProperty.RegisterDirect<PropertyGridControl, bool>(nameof(IsResizerVisible), o => o.IsResizerVisible);

        /// <summary>
        /// The setter closes any open editor first; the change itself is handled by
        /// OnFocusedRowChanged.
        /// </summary>
        public static readonly DirectProperty<PropertyGridControl, PropertyGridRowBase?> FocusedRowProperty =
            AvaloniaProperty.RegisterDirect<PropertyGridControl, PropertyGridRowBase?>(nameof(FocusedRow),
                o => o.FocusedRow, (o, v) => o.FocusedRow = v);

        /// <summary>
        /// Any change reruns UpdateRowData, which recomputes row visibility through
        /// FitSearchCriteria.
        /// </summary>
        public static readonly StyledProperty<string?> SearchTextProperty =
            AvaloniaProperty.Register<PropertyGridControl, string?>(nameof(SearchText));

        /// <summary>
        /// Publicly read-only; assigned by the editor handling code inside the assembly.
        /// </summary>
        public static readonly DirectProperty<PropertyGridControl, Control?> ActiveEditorProperty =
            AvaloniaProperty.RegisterDirect<PropertyGridControl, Control?>(nameof(ActiveEditor), o => o.ActiveEditor);

        public static readonly StyledProperty<HorizontalAlignment> CaptionHorizontalAlignmentProperty =
            AvaloniaProperty.Register<PropertyGridControl, HorizontalAlignment>(nameof(CaptionHorizontalAlignment));

        /// <summary>
        /// Direct routing, so only handlers attached to this control receive it; raised with the
        /// row's current value as the old value before the new value is written.
        /// </summary>
        public static readonly RoutedEvent<CellValueChangedEventArgs> CellValueChangingEvent =
            RoutedEvent.Register<PropertyGridControl, CellValueChangedEventArgs>(nameof(CellValueChanging), RoutingStrategies.Direct);

        /// <summary>
        /// Raised after the property descriptor has written the new value and the affected rows
        /// were refreshed.
        /// </summary>
        public static readonly RoutedEvent<CellValueChangedEventArgs> CellValueChangedEvent =
            RoutedEvent.Register<PropertyGridControl, CellValueChangedEventArgs>(nameof(CellValueChanged), RoutingStrategies.Direct);

        object? selectedObject;
        IList? selectedObjects;
        IEnumerable? rowsSource;
        PropertyGridRowBase? focusedRow;
        Control? activeEditor;
        bool isResizerVisible;
        /// <summary>
        /// Descriptors for the current SelectedObjects, computed by RetrievePropertyDescriptors;
        /// used to generate rows and returned as this grid's descriptors when it acts as the root
        /// editable node.
        /// </summary>
        IEnumerable<PropertyDescriptor>? cachedPropertyDescriptors;

        /// <summary>
        /// Template part names looked up in OnApplyTemplate.
        /// </summary>
        private const string VirtualizingControlName = "PART_VirtualizingControl";
        private const string SearchControlName = "PART_SearchControl";
        private const string ScrollViewerName = "PART_ScrollViewer";

        /// <summary>
        /// Template parts stay null until the template is applied, which is why most uses go
        /// through null-conditional access.
        /// </summary>
        MxVirtualizingControl? virtualizingControl;
        SearchControl? searchControl;
        ScrollViewer? scrollViewer;
        /// <summary>
        /// One row data entry for every row in the tree, hidden ones included, in depth-first
        /// pre-order so a row's descendants occupy the contiguous slots right after it.
        /// </summary>
        ObservableCollection<PropertyGridRowDataBase> items;
        /// <summary>
        /// Snapshot of the entries in items whose IsVisible is true, rebuilt by UpdateVisibleItems;
        /// the virtualizing control addresses containers by index into this list.
        /// </summary>
        IList<PropertyGridRowDataBase> visibleItems;
        /// <summary>
        /// Index of the focused row inside visibleItems, or -1 when nothing is focused or the
        /// focused row is hidden.
        /// </summary>
        int focusedRowIndex;
        /// <summary>
        /// Maps each row to its data entry; level and visibility updates index it directly, so
        /// every row reachable from Rows must have an entry.
        /// </summary>
        Dictionary<PropertyGridRowBase, PropertyGridRowDataBase> rowDataCache;
        /// <summary>
        /// Forwards property change and error change notifications from the selected objects to the
        /// two handler methods.
        /// </summary>
        readonly PropertyChangedHandler propertyChangedHandler;
        /// <summary>
        /// Keeps Rows in step with RowsSource.
        /// </summary>
        readonly SyncCollectionHelper<PropertyGridRowBase> syncCollectionHelper;

        /// <summary>
        /// Held during bulk row changes so per-item collection and child population notifications
        /// are ignored until a single rebuild runs.
        /// </summary>
        Locker rowsCollectionLocker;
        /// <summary>
        /// Held when focus changes come from a pointer press, so OnFocusedRowChanged does not pull
        /// keyboard focus or refocus row controls.
        /// </summary>
        Locker focusLocker;
        /// <summary>
        /// Held while paging so the focus change does not scroll a second time.
        /// </summary>
        Locker scrollLocker;
        /// <summary>
        /// Held while the grid writes a value itself; notifications arriving meanwhile are queued
        /// in updatePropertyNames.
        /// </summary>
        Locker updateDataLocker;
        /// <summary>
        /// Held while SelectedObjects changes are applied; exposed through
        /// IsSelectedObjectChanging.
        /// </summary>
        Locker selectedObjectChangeLocker;
        /// <summary>
        /// Property names queued while updateDataLocker is held; an empty string stands for all
        /// properties.
        /// </summary>
        HashSet<string> updatePropertyNames;
        /// <summary>
        /// Event args object reused across RaiseValidateRowValue calls.
        /// </summary>
        ValidateRowValueEventArgs? validateRowValueEventArgs;

        /// <summary>
        /// Owns showing, posting and hiding editors and the key handling for the grid.
        /// </summary>
        internal PropertyGridEditorOwner EditorOwner;

        /// <summary>
        /// Adding or removing a row calls OnRowAdded or OnRowRemoved, which attach it as a logical
        /// child and link it to this grid.
        /// </summary>
        [Content]
        public ObservableCollection<PropertyGridRowBase> Rows { get; private set; }

        /// <summary>
        /// True only while OnSelectedObjectsChangedCore is rebuilding or updating rows.
        /// </summary>
        internal bool IsSelectedObjectChanging {
            get { return selectedObjectChangeLocker.IsLocked; }
        }

        /// <summary>
        /// Gets or sets the data object whose properties are displayed by the editor.
        /// </summary>
        public object? SelectedObject {
            get { return selectedObject; }
            set { SetAndRaise(SelectedObjectProperty, ref selectedObject, value); }
        }

        /// <summary>
        /// Gets or sets a collection of data objects whose properties are displayed by the editor.
        /// </summary>
        public IList? SelectedObjects {
            get { return selectedObjects; }
            set { SetAndRaise(SelectedObjectsProperty, ref selectedObjects, value); }
        }

        /// <summary>
        /// Gets or sets the focused row.
        /// </summary>
        public PropertyGridRowBase? FocusedRow {
            get { return focusedRow; }
            set {
                // Runs even when the new value equals the current one, so assigning the same row
                // still posts and hides the active editor.
                BeforeFocusedRowChanged();
                SetAndRaise(FocusedRowProperty, ref focusedRow, value);
            }
        }

        /// <summary>
        /// Gets the control built into the editor’s user interface in edit mode.
        /// </summary>
        public Control? ActiveEditor
        {
            get { return activeEditor; }
            internal set
            {
                SetAndRaise(ActiveEditorProperty, ref activeEditor, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the PropertyGrid automatically creates rows for the properties of the <see cref="SelectedObject"/>.
        /// </summary>
        public bool AutoGenerateRows {
            get { return GetValue(AutoGenerateRowsProperty); }
            set { SetValue(AutoGenerateRowsProperty, value); }
        }

        /// <summary>
        /// Gets or sets a data source for the <see cref="PropertyGridControl"/>.
        /// </summary>
        public IEnumerable? RowsSource {
            get { return rowsSource; }
            set { SetAndRaise(RowsSourceProperty, ref rowsSource, value); }
        }

        /// <summary>
        /// Gets or sets a template that defines the appearance of cells.
        /// </summary>
        public IDataTemplate? CellTemplate {
            get { return GetValue(CellTemplateProperty); }
            set { SetValue(CellTemplateProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether values in edit cells can be modified.
        /// </summary>
        public bool AllowEditing {
            get { return GetValue(AllowEditingProperty); }
            set { SetValue(AllowEditingProperty, value); }
        }

        /// <summary>
        /// Gets or sets the collection of data templates used to create property grid rows from (or in correspondence with) the item objects belonging to the row data source.
        /// </summary>
        public DataTemplates? RowsDataTemplates {
            get { return GetValue(RowsDataTemplatesProperty); }
            set { SetValue(RowsDataTemplatesProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether a search panel is visible.
        /// </summary>
        public bool ShowSearchPanel {
            get { return GetValue(ShowSearchPanelProperty); }
            set { SetValue(ShowSearchPanelProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether integrated error notification is enabled.
        /// </summary>
        public bool ShowDataErrors {
            get { return GetValue(ShowDataErrorsProperty); }
            set { SetValue(ShowDataErrorsProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether the PropertyGridControl validates all row values when ShowDataErrors is set to true, and a row value is changed.
        /// </summary>
        public bool ValidateRowValuesOnShowAndUpdate {
            get { return GetValue(ValidateRowValuesOnShowAndUpdateProperty); }
            set { SetValue(ValidateRowValuesOnShowAndUpdateProperty, value); }
        }

        /// <summary>
        /// Gets or sets the visibility mode of the button that opens the editor.
        /// </summary>
        public EditorButtonShowMode EditorButtonShowMode {
            get { return GetValue(EditorButtonShowModeProperty); }
            set { SetValue(EditorButtonShowModeProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether the editor appears when a user clicks a property value cell.
        /// </summary>
        public EditorShowMode EditorShowMode {
            get { return GetValue(EditorShowModeProperty); }
            set { SetValue(EditorShowModeProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether a value is instantly applied to the underlying data source as it is changed in a cell editor, have to call a method to manually update the data source.
        /// </summary>
        public bool? AllowImmediateEditorValuePosting {
            get { return GetValue(AllowImmediateEditorValuePostingProperty); }
            set { SetValue(AllowImmediateEditorValuePostingProperty, value); }
        }

        /// <summary>
        /// Gets the width of the column containing captions.
        /// </summary>
        public GridLength CaptionColumnWidth {
            get { return GetValue(CaptionColumnWidthProperty); }
            set { SetValue(CaptionColumnWidthProperty, value); }
        }

        /// <summary>
        /// Gets the width of the column containing property editors.
        /// </summary>
        public GridLength EditorColumnWidth {
            get { return GetValue(EditorColumnWidthProperty); }
            set { SetValue(EditorColumnWidthProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to allow resizing the property grid columns.
        /// </summary>
        public bool AllowResizing {
            get { return GetValue(AllowResizingProperty); }
            set { SetValue(AllowResizingProperty, value); }
        }

        /// <summary>
        /// Gets whether the column resizer is visible.
        /// </summary>
        public bool IsResizerVisible {
            get { return isResizerVisible; }
            private set { SetAndRaise(IsResizerVisibleProperty, ref isResizerVisible, value); }
        }

        /// <summary>
        /// Gets or sets the search text.
        /// </summary>
        public string? SearchText {
            get { return GetValue(SearchTextProperty); }
            set { SetValue(SearchTextProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value indicating the horizontal alignment of captions in rows.
        /// </summary>
        public HorizontalAlignment CaptionHorizontalAlignment {
            get { return GetValue(CaptionHorizontalAlignmentProperty); }
            set { SetValue(CaptionHorizontalAlignmentProperty, value); }
        }

        /// <summary>
        /// Occurs when a property value is changing.
        /// </summary>
        public event EventHandler<CellValueChangedEventArgs> CellValueChanging {
            add { AddHandler(CellValueChangingEvent, value, handledEventsToo: false); }
            remove { RemoveHandler(CellValueChangingEvent, value); }
        }

        /// <summary>
        /// Occurs after the property value has been changed.
        /// </summary>
        public event EventHandler<CellValueChangedEventArgs> CellValueChanged {
            add { AddHandler(CellValueChangedEvent, value, handledEventsToo: false); }
            remove { RemoveHandler(CellValueChangedEvent, value); }
        }

        /// <summary>
        /// Occurs before showing editor control allows users to cancel editor showing.
        /// </summary>
        public event EventHandler<ShowingEditorEventArgs>? ShowingEditor;

        /// <summary>
        /// Occurs immediately after hiding a control in cell editor.
        /// </summary>
        public event EventHandler<EditorEventArgs>? HiddenEditor;

        /// <summary>
        /// Allows providing custom presentation logic to define data bindings and their validation settings, applying DataTemplates and DataTemplateSelectors, as well as specifying which property value to use in the Caption field of that property row.
        /// </summary>
        public event EventHandler<CustomCellTemplateDataEventArgs>? CustomCellTemplateData;

        /// <summary>
        /// Occurs when the <see cref="PropertyGridControl"/> determines whether it is necessary to use a complex binding for obtaining the required value.
        /// </summary>
        public event EventHandler<UsingComplexDataContextEventArgs>? UsingComplexDataContext;

        ///<summary>
        ///Allows you to implement custom validation logic by obtaining row value error information.
        ///</summary>
        public event EventHandler<ValidateRowValueEventArgs>? ValidateRowValue;

        /// <summary>
        /// Provides custom presentation of invalid rows data.
        /// </summary>
        public event EventHandler<InvalidRowValueExceptionEventArgs>? InvalidRowValueException;


        /// <summary>
        /// Wires property changes to their handlers once per class; Focusable defaults to true so
        /// the grid can take keyboard focus for navigation.
        /// </summary>
        static PropertyGridControl() {
            SelectedObjectProperty.Changed.AddClassHandler<PropertyGridControl>((x, e) => x.OnSelectedObjectChanged(e.OldValue));
            SelectedObjectsProperty.Changed.AddClassHandler<PropertyGridControl>((x, e) => x.OnSelectedObjectsChanged(e.OldValue));
            RowsSourceProperty.Changed.AddClassHandler<PropertyGridControl>((x, e) => x.OnRowsSourceChanged());
            FocusedRowProperty.Changed.AddClassHandler<PropertyGridControl>((x, e) => x.OnFocusedRowChanged());
            CellTemplateProperty.Changed.AddClassHandler<PropertyGridControl>((x, e) => x.OnCellTemplateChanged());
            AllowEditingProperty.Changed.AddClassHandler<PropertyGridControl>((x, e) => x.OnAllowEditingChanged());
            ShowDataErrorsProperty.Changed.AddClassHandler<PropertyGridControl>((x, e) => x.UpdateDataErrors());
            ValidateRowValuesOnShowAndUpdateProperty.Changed.AddClassHandler<PropertyGridControl>((x, e) => x.UpdateDataErrors());
            EditorButtonShowModeProperty.Changed.AddClassHandler<PropertyGridControl>((x, e) => x.UpdateEditorButtonVisibility());
            SearchTextProperty.Changed.AddClassHandler<PropertyGridControl>((x, e) => x.UpdateRowData());

            FocusableProperty.OverrideDefaultValue<PropertyGridControl>(true);
        }

        /// <summary>
        /// focusedRowIndex starts at -1 because no row is focused yet.
        /// </summary>
        public PropertyGridControl() {
            this.items = new ObservableCollection<PropertyGridRowDataBase>();
            this.visibleItems = new List<PropertyGridRowDataBase>();
            this.focusedRowIndex = -1;
            this.rowDataCache = new Dictionary<PropertyGridRowBase, PropertyGridRowDataBase>();

            this.rowsCollectionLocker = new Locker();
            this.focusLocker = new Locker();
            this.scrollLocker = new Locker();
            this.updateDataLocker = new Locker();
            this.selectedObjectChangeLocker = new Locker();
            this.updatePropertyNames = new HashSet<string>();

            this.propertyChangedHandler = new PropertyChangedHandler(OnDataObjectPropertyChanged, OnDataObjectErrorsChanged);

            // The row collection reports each added or removed row so it joins or leaves the
            // logical tree.
            Rows = new PropertyGridItemsCollection<PropertyGridRowBase>(OnRowAdded, OnRowRemoved);
            // Top-level row changes go through the same path as nested row changes, with row data
            // updating enabled.
            Rows.CollectionChanged += Rows_CollectionChanged;

            // Source items become rows through CreateRowFromSourceItem; rows whose item is removed
            // are detached by OnRowSourceItemRemoved.
            syncCollectionHelper = new SyncCollectionHelper<PropertyGridRowBase>(Rows, CreateRowFromSourceItem, OnRowSourceItemRemoved);

            this.EditorOwner = new PropertyGridEditorOwner(this);

            // Tunnel routing lets the grid see key presses before child controls such as editors
            // handle them.
            AddHandler(KeyDownEvent, OnKeyDown, RoutingStrategies.Tunnel, handledEventsToo: false);
            AddHandler(KeyUpEvent, OnKeyUp, RoutingStrategies.Tunnel, handledEventsToo: false);

            TrialWatermarkManager.Register(this);
        }
        /// <summary>
        /// Combines the ChildRows of every top-level row into one sequence; used when property
        /// notifications are matched to rows by field name.
        /// </summary>
        IEnumerable<PropertyGridRow> IPropertyGridRowsOwner.ChildRows {
            get { return Rows.SelectMany(x => x.ChildRows); }
        }

        /// <summary>
        /// With zero or one selected object this is SelectedObject; with more, for example three,
        /// it is the SelectedObjects list itself.
        /// </summary>
        object? IPropertyGridRowsOwner.DataObject {
            get {
                if (SelectedObjects == null || SelectedObjects.Count <= 1) {
                    return SelectedObject;
                }
                return SelectedObjects;
            }
        }

        /// <summary>
        /// During the grid's own writes the name is queued and later processed with child row
        /// refresh forced; a null name is queued as an empty string, which updates every row.
        /// </summary>
        void OnDataObjectPropertyChanged(string? propertyName) {
            if (updateDataLocker.IsLocked) {
                updatePropertyNames.Add(propertyName ?? String.Empty);
            } else {
                OnDataObjectPropertyChangedCore(propertyName, false);
            }
        }
        /// <summary>
        /// A null or empty name updates every child row; otherwise only rows whose FieldName equals
        /// the name.
        /// </summary>
        void OnDataObjectPropertyChangedCore(string? propertyName, bool forceUpdateChildRows) {
            foreach (PropertyGridRow row in ((IPropertyGridRowsOwner)this).ChildRows) {
                if (String.IsNullOrEmpty(propertyName) || row.FieldName == propertyName) {
                    row.UpdateData(forceUpdateChildRows);
                }
            }
        }

        /// <summary>
        /// Ignored before initialization and while a bulk change holds rowsCollectionLocker, since
        /// that path rebuilds row data afterwards.
        /// </summary>
        void IPropertyGridRowsOwner.OnRowsCollectionChanged(NotifyCollectionChangedEventArgs e, IPropertyGridRowsOwner parentRow, bool updateRowData) {
            if (rowsCollectionLocker.IsLocked || !IsInitialized) { return; }

            // A reset gives no item lists, so all rows are regenerated; other actions process only
            // the added and removed items.
            if(e.Action == NotifyCollectionChangedAction.Reset) {
                UpdateRows();
            } else {
                UpdateNewRows(e.NewItems, parentRow);

                // Old entries are removed before new ones are inserted so the flat indexes
                // computed for the new rows match the current tree.
                if (updateRowData) {
                    RemoveOldRowData(e.OldItems);
                    AddNewRowData(e.NewItems);
                    UpdateRowData();

                    virtualizingControl?.RefreshItems(true);
                }
            }
        }

        /// <summary>
        /// Regenerates a single row with this grid as both generator context and parent.
        /// </summary>
        void IPropertyGridRowsOwner.UpdateRow(PropertyGridRow row) {
            RowsGenerator.UpdateRows(new[] { row }, this, this);
        }

        /// <summary>
        /// Joining the logical tree lets the row take part in logical tree features such as
        /// inherited data context and resources.
        /// </summary>
        void OnRowAdded(PropertyGridRowBase row) {
            LogicalChildren.Add(row);
            row.SetPropertyGrid(this);
        }

        void OnRowRemoved(PropertyGridRowBase row) {
            LogicalChildren.Remove(row);
            row.SetPropertyGrid(null);
        }

        /// <summary>
        /// The SelectedObjects setter triggers the real processing; a null object clears the
        /// selection list.
        /// </summary>
        void OnSelectedObjectChanged(object? oldValue) {
            SelectedObjects = selectedObject != null ? new List<object> { selectedObject } : null;
        }

        /// <summary>
        /// Flatten yields every row before its descendants; the sequence is materialized before any
        /// row is updated, and only PropertyGridRow instances re-read their values.
        /// </summary>
        public void Refresh() {
            foreach (var row in Flatten(Rows).ToList()) {
                if (row is PropertyGridRow propertyGridRow) { 
                    propertyGridRow.UpdateData();
                }
            }
        }

        public void RetrieveFields() {
            if (!IsInitialized) { return; }

            RetrievePropertyDescriptors();
            RepopulateRows();
        }

        /// <summary>
        /// Before initialization this returns early; OnInitialized calls it again with a null old
        /// value once the control is ready.
        /// </summary>
        void OnSelectedObjectsChanged(object? oldValue) {
            if (!IsInitialized) { return; }

            OnSelectedObjectsChangedCore();
            UnsubscribeCollectionChanged(oldValue);
            SubscribeCollectionChanged(SelectedObjects);
        }

        /// <summary>
        /// The editor is hidden before rows change; the source is assigned under
        /// rowsCollectionLocker so per-item collection events are skipped, then UpdateRows runs
        /// once.
        /// </summary>
        void OnRowsSourceChanged() {
            if (!IsInitialized) { return; }

            HideEditor();
            rowsCollectionLocker.DoLockedAction(() => {
                syncCollectionHelper.Source = RowsSource;
            });
            UpdateRows();
        }

        /// <summary>
        /// A source item that is already a row is used as is; otherwise the first matching
        /// RowsDataTemplate builds it, and when no template matches or its result is not a row, a
        /// PropertyGridRow with a matching data template is created.
        /// </summary>
        internal PropertyGridRowBase CreateRowFromSourceItem(object item) {
            if (item is PropertyGridRowBase row)
                return row;

            if (FindRowTemplate(item)?.Build(item) is not PropertyGridRowBase newRow) {
                newRow = new PropertyGridRow() {
                    RowTemplate = this.FindDataTemplate(item)
                };
            }

            // Both built and default rows get the source item as DataContext.
            newRow.DataContext = item;
            return newRow;
        }

        /// <summary>
        /// Detaches the removed item from its row.
        /// </summary>
        internal void OnRowSourceItemRemoved(PropertyGridRowBase row) {
            row.DataContext = null;
        }

        /// <summary>
        /// Returns the first template whose Match accepts the data, or null when there are no
        /// templates or none match.
        /// </summary>
        internal IDataTemplate? FindRowTemplate(object? data) {
            if (RowsDataTemplates != null) {
                foreach (IDataTemplate template in RowsDataTemplates) {
                    if (template.Match(data))
                        return template;
                }
            }
            return null;
        }

        /// <summary>
        /// Property changes before initialization were ignored, so both the rows source and the
        /// selection are applied now, rows source first.
        /// </summary>
        protected override void OnInitialized() {
            base.OnInitialized();

            OnRowsSourceChanged();
            OnSelectedObjectsChanged(null);
        }

        /// <summary>
        /// Hides the editor, stores the first selected object directly into the field without
        /// raising a property change, and points the notification handler at the new objects.
        /// </summary>
        void OnSelectedObjectsChangedCore() {
            HideEditor();

            selectedObject = SelectedObjects != null && SelectedObjects.Count > 0 ? SelectedObjects[0] : null;
            propertyChangedHandler.SetDataObjects(SelectedObjects);

            // Under selectedObjectChangeLocker: descriptors are recomputed, then rows are updated
            // in place when generation is off or a manual row exists, and regenerated otherwise.
            selectedObjectChangeLocker.DoLockedAction(() => {
                RetrievePropertyDescriptors();
                if (!AutoGenerateRows || Rows.Any(x => !x.IsAutoGenerated)) {
                    UpdateRows();
                } else {
                    RepopulateRows();
                }
            });
        }

        void RetrievePropertyDescriptors() {
            cachedPropertyDescriptors = RowsGenerator.GetPropertyDescriptors(SelectedObjects);
        }

        /// <summary>
        /// Rebuilds all row data; if a row was focused, focus moves to the first top-level row, or
        /// to null when there are no rows.
        /// </summary>
        void OnRowsChangedCore() {
            PopulateRowData();

            if (FocusedRow != null) {
                FocusedRow = Rows.FirstOrDefault();
            }
        }

        /// <summary>
        /// Uses weak subscriptions; INotifyCollectionChanged wins, and IBindingList is considered
        /// only when the list does not implement it.
        /// </summary>
        void UnsubscribeCollectionChanged(object? components) {
            if(components is INotifyCollectionChanged observableList) {
                WeakEventHandlerManager.Unsubscribe<NotifyCollectionChangedEventArgs, PropertyGridControl>(
                    observableList,
                    nameof(INotifyCollectionChanged.CollectionChanged),
                    OnSelectedItemsCollectionChanged);
                return;
            }

            if(components is IBindingList bindingList) {
                WeakEventHandlerManager.Unsubscribe<ListChangedEventArgs, PropertyGridControl>(
                    bindingList,
                    nameof(IBindingList.ListChanged),
                    OnSelectedItemsListChanged);
            }
        }

        /// <summary>
        /// Mirrors UnsubscribeCollectionChanged: one weak subscription, preferring
        /// INotifyCollectionChanged over IBindingList.
        /// </summary>
        void SubscribeCollectionChanged(object? components) {
            if(components is INotifyCollectionChanged observableList) {
                WeakEventHandlerManager.Subscribe<INotifyCollectionChanged, NotifyCollectionChangedEventArgs, PropertyGridControl>(
                    observableList,
                    nameof(INotifyCollectionChanged.CollectionChanged),
                    OnSelectedItemsCollectionChanged);
                return;
            }

            if (components is IBindingList bindingList) {
                WeakEventHandlerManager.Subscribe<IBindingList, ListChangedEventArgs, PropertyGridControl>(
                    bindingList,
                    nameof(IBindingList.ListChanged),
                    OnSelectedItemsListChanged);
            }
        }

        /// <summary>
        /// Any change to the selection list reapplies the whole selection.
        /// </summary>
        void OnSelectedItemsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e) {
            OnSelectedObjectsChangedCore();
        }

        void OnSelectedItemsListChanged(object? sender, ListChangedEventArgs e) {
            OnSelectedObjectsChangedCore();
        }

        void BeforeFocusedRowChanged() {
            CloseEditorForce();
        }

        /// <summary>
        /// Hides the editor whatever PostEditor returns, so a value that fails to post is dropped.
        /// </summary>
        void CloseEditorForce() {
            PostEditor();
            HideEditor();
        }

        /// <summary>
        /// Keyboard focus is pulled to the grid only when it is already inside it and no pointer
        /// press holds focusLocker; then the row is scrolled into view, focus flags and row control
        /// focus are updated, and the focused index recomputed.
        /// </summary>
        void OnFocusedRowChanged() {
            this.focusLocker.DoLockedActionIfNotLocked(
                () => { if (IsKeyboardFocusWithin) Focus(); }
            );
            ScrollItemIntoView(FocusedRow);
            UpdateRowDataIsFocused();
            UpdateRowControlFocus();
            UpdateFocusedRowIndex();
        }

        /// <summary>
        /// Updates the existing rows against the current descriptors, then rebuilds row data.
        /// </summary>
        void UpdateRows() {
            RowsGenerator.UpdateRows(Rows, this, this);
            OnRowsChangedCore();
        }

        /// <summary>
        /// FocusedRow is cleared first, closing any editor; clearing and refilling under
        /// rowsCollectionLocker avoids per-item row data work, which OnRowsChangedCore then does
        /// once.
        /// </summary>
        void RepopulateRows() {
            FocusedRow = null;
            this.rowsCollectionLocker.DoLockedAction(() => {
                Rows.Clear();
                Rows.AddRange(RowsGenerator.GetCategoriesAndRows(this, cachedPropertyDescriptors));
            });
            OnRowsChangedCore();
        }
        /// <summary>
        /// Starts from empty structures and inserts each top-level row with all its descendants,
        /// then recomputes visibility and layout.
        /// </summary>
        void PopulateRowData() {
            this.rowDataCache.Clear();
            this.items.Clear();
            foreach (PropertyGridRowBase row in Rows) {
                AddRowData(row);
            }

            UpdateRowData();
        }
        /// <summary>
        /// Rows not found in the tree return -1 and get no data; otherwise the row's entry goes to
        /// its flat index and its descendants follow it.
        /// </summary>
        void AddRowData(PropertyGridRowBase row) {
            // Example: top-level rows A with children a1 and a2, then B; Flatten gives A at 0, a1
            // at 1, a2 at 2 and B at 3.
            int index = GetRowIndex(row);
            if (index == -1) return;

            PropertyGridRowDataBase rowData = row.CreateRowData();
            this.rowDataCache[row] = rowData;
            this.items.Insert(index, rowData);

            this.items.AddOrInsertRange(GetRowData(row.RowsCore), index + 1);
        }

        private void Rows_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e) {
            ((IPropertyGridRowsOwner)this).OnRowsCollectionChanged(e, this, true);
        }

        /// <summary>
        /// Generates content only for added rows, with the given owner as their parent.
        /// </summary>
        void UpdateNewRows(IList? newItems, IPropertyGridRowsOwner parentRow) {
            if (newItems == null || newItems.Count == 0) return;
            RowsGenerator.UpdateRows(newItems.Cast<PropertyGridRowBase>(), this, parentRow);
        }

        /// <summary>
        /// Each added row is inserted with its descendants at its current flat position.
        /// </summary>
        void AddNewRowData(IList? newItems) {
            if (newItems == null) return;
            foreach (PropertyGridRowBase row in newItems) {
                AddRowData(row);
            }
        }

        /// <summary>
        /// Removes every removed row together with all its descendants.
        /// </summary>
        void RemoveOldRowData(IList? oldItems) {
            if (oldItems == null || oldItems.Count == 0) return;
            foreach (PropertyGridRowBase row in oldItems) {
                RemoveChildRowData(row, true);
            }
        }

        /// <summary>
        /// Depth-first pre-order: each row comes directly before its descendants, matching the
        /// order of items.
        /// </summary>
        IEnumerable<PropertyGridRowBase> Flatten(IEnumerable<PropertyGridRowBase> rows) {
            return rows.SelectMany(x => new[] { x }.Concat(Flatten(x.RowsCore)));
        }

        /// <summary>
        /// Linear search over the whole flattened tree; -1 when the row is not in it.
        /// </summary>
        int GetRowIndex(PropertyGridRowBase row) {
            return Flatten(Rows).IndexOf(row);
        }

        #region RowData Extensions

        /// <summary>
        /// Replaces only this row's entry, at the same slot and keeping its visibility, then
        /// rebuilds the visible list; child entries are left as they are.
        /// </summary>
        internal void OnRowTemplateChanged(PropertyGridRow row) {
            if (!IsInitialized) {
                return;
            }
            int index = GetRowDataIndex(row);

            PropertyGridRowData rowData = (PropertyGridRowData)rowDataCache[row];
            PropertyGridRowDataBase newRowData = row.CreateRowData();
            newRowData.IsVisible = rowData.IsVisible;

            rowDataCache[row] = newRowData;
            items[index] = newRowData;

            UpdateVisibleItems();
        }

        /// <summary>
        /// Inserts entries for the row's new descendants directly after the row's slot; skipped
        /// during bulk changes, which rebuild row data afterwards.
        /// </summary>
        internal void OnChildRowsPopulated(PropertyGridRowBase row) {
            if (!IsInitialized || rowsCollectionLocker.IsLocked) {
                return;
            }

            int index = GetRowDataIndex(row);
            this.items.AddOrInsertRange(GetRowData(row.RowsCore), index + 1);

            virtualizingControl?.RefreshItems(true);
        }

        /// <summary>
        /// Removes the row's descendants but keeps the row's own entry.
        /// </summary>
        internal void OnChildRowsRemoved(PropertyGridRowBase row) {
            RemoveChildRowData(row, false);
        }

        /// <summary>
        /// TotalCount covers the row and all its descendants, which sit contiguously in items.
        /// </summary>
        void RemoveChildRowData(PropertyGridRowBase row, bool removeSelf) {
            int index = GetRowDataIndex(row);

            // Example: TotalCount 4 removes four entries starting at the row; without removeSelf
            // it removes three starting one slot later.
            int count = row.TotalCount;
            if (!removeSelf) {
                index++;
                count--;
            }

            // Removing repeatedly at the same index works because later entries shift down after
            // each removal.
            for (int i = 0; i < count; i++) {
                PropertyGridRowDataBase rowData = this.items[index];
                this.items.RemoveAt(index);
                this.rowDataCache.Remove(rowData.PropertyGridRow);
            }
        }

        /// <summary>
        /// Creates a fresh entry for every row and descendant in pre-order and registers each in
        /// rowDataCache.
        /// </summary>
        IEnumerable<PropertyGridRowDataBase> GetRowData(IEnumerable<PropertyGridRowBase> rows) {
            return rows.SelectMany(x => {
                PropertyGridRowDataBase rowData = x.CreateRowData();
                this.rowDataCache[x] = rowData;
                return new PropertyGridRowDataBase[] { rowData }
                    .Concat(GetRowData(x.RowsCore));
            });
        }

        /// <summary>
        /// Skipped before initialization and during bulk changes; the editor is hidden before
        /// visibility, levels and separators are recomputed.
        /// </summary>
        internal void UpdateRowData() {
            if (!IsInitialized || this.rowsCollectionLocker.IsLocked) {
                return;
            }
            HideEditor();

            UpdateRowDataVisibility(Rows, true);
            UpdateRowDataLevel(Rows, 0);
            UpdateShowSeparator();

            UpdateVisibleItems();
        }

        /// <summary>
        /// Rebuilds the visible snapshot first, because the focused index and the container refresh
        /// both read it.
        /// </summary>
        void UpdateVisibleItems() {
            visibleItems = items.Where(x => x.IsVisible).ToList();
            UpdateFocusedRowIndex();
            virtualizingControl?.RefreshItems(false);
        }

        /// <summary>
        /// -1 when no visible entry belongs to FocusedRow.
        /// </summary>
        void UpdateFocusedRowIndex() {
            focusedRowIndex = visibleItems.IndexOf(x => x.PropertyGridRow == FocusedRow);
        }

        /// <summary>
        /// The first visible row has no separator; any later row gets one after a collapsed row
        /// with children, when it is less nested than the previous visible row, or when it has
        /// children itself.
        /// </summary>
        void UpdateShowSeparator() {
            static bool RowHasChildren(PropertyGridRowDataBase rowData) {
                return rowData is PropertyGridRowData propertyGridRowData && propertyGridRowData.HasChildren;
            }
            PropertyGridRowDataBase? previous = null;
            foreach (PropertyGridRowDataBase item in items) {
                if (item.IsVisible) {
                    if (previous == null) {
                        item.ShowSeparator = false;
                    } else {
                        // Example: previous visible row is a collapsed category at level 0 and
                        // this row is at level 0, so the separator shows.
                        bool showSeparator = RowHasChildren(previous) && !previous.PropertyGridRow.IsExpandedCore;
                        if (item.Level < previous.Level) showSeparator = true;
                        showSeparator |= RowHasChildren(item);
                        item.ShowSeparator = showSeparator;
                    }
                    previous = item;
                }
            }
        }

        /// <summary>
        /// Children receive the level their parent reports through GetInnerRowsLevel.
        /// </summary>
        void UpdateRowDataLevel(IEnumerable<PropertyGridRowBase> rows, int level) {
            foreach (var row in rows) {
                rowDataCache[row].Level = level;
                UpdateRowDataLevel(row.RowsCore, row.GetInnerRowsLevel(level));
            }
        }

        /// <summary>
        /// A row is visible only when all its ancestors are expanded and visible, it matches the
        /// search, and its own IsVisible is true; hidden rows keep their entries.
        /// </summary>
        void UpdateRowDataVisibility(IEnumerable<PropertyGridRowBase> rows, bool parentExpanded) {
            foreach (var row in rows) {
                rowDataCache[row].IsVisible = parentExpanded && FitSearchCriteria(row) && row.IsVisible;
                UpdateRowDataVisibility(row.RowsCore, parentExpanded && row.IsExpandedCore && row.IsVisible);
            }
        }

        /// <summary>
        /// Every checked row gets the search string applied even when it is empty; a row matches
        /// when the text is empty, when any descendant matches, or when its caption contains the
        /// text ignoring case.
        /// </summary>
        internal bool FitSearchCriteria(PropertyGridRowBase row) {
            row.ApplySearchString(SearchText);
            if (String.IsNullOrEmpty(SearchText)) return true;
            // Example: with search text col, a category captioned Appearance stays visible when
            // one of its rows is captioned Color.
            if (row.RowsCore.Any(x => FitSearchCriteria(x))) return true;
            return !String.IsNullOrEmpty(row.ActualCaption) && row.ActualCaption.Contains(SearchText, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Moves keyboard focus to the focused row's control unless a pointer press is changing
        /// focus.
        /// </summary>
        protected override void OnGotFocus(GotFocusEventArgs e) {
            base.OnGotFocus(e);
            focusLocker.DoIfNotLocked(UpdateRowControlFocus);
        }

        /// <summary>
        /// Marks only the entry of FocusedRow as focused.
        /// </summary>
        void UpdateRowDataIsFocused() {
            foreach (var item in this.items) {
                var rowData = item;
                item.IsFocused = rowData.IsFocused = rowData.PropertyGridRow == FocusedRow;
            }
            if (this.EditorButtonShowMode == EditorButtonShowMode.ShowForFocusedRow) {
                UpdateEditorButtonVisibility();
            }
        }

        /// <summary>
        /// Leaves focus in the search box; otherwise focuses the focused row's realized control
        /// when the grid has keyboard focus and it is not already inside that row.
        /// </summary>
        void UpdateRowControlFocus() {
            if (searchControl != null && searchControl.IsKeyboardFocusWithin) {
                return;
            }
            if (FocusedRow != null && IsKeyboardFocusWithin && !focusLocker.IsLocked) {
                PropertyGridRowControlBase? rowControl = GetRowControl(FocusedRow);
                if (rowControl != null && !rowControl.IsKeyboardFocusWithin) {
                    rowControl.Focus();
                }
            }
        }

        #endregion

        /// <summary>
        /// Only path that changes IsResizerVisible.
        /// </summary>
        internal void UpdateIsResizerVisible(bool value) {
            IsResizerVisible = value;
        }

        /// <summary>
        /// With any absolute column the new caption width is clamped to between 0 and the total,
        /// and only absolute columns get new pixel widths; with star columns the pixel position
        /// becomes a share of the total stars.
        /// </summary>
        internal void ResizeCaptionColumn(double captionWidth, double editorWidth, double delta) {
            double totalWidth = captionWidth + editorWidth;
            if (CaptionColumnWidth.IsAbsolute || EditorColumnWidth.IsAbsolute) {
                double newCaptionWidth = captionWidth + delta;
                newCaptionWidth = Math.Max(0, Math.Min(newCaptionWidth, totalWidth));

                if (CaptionColumnWidth.IsAbsolute)
                    CaptionColumnWidth = new GridLength(newCaptionWidth, GridUnitType.Pixel);
                if (EditorColumnWidth.IsAbsolute)
                    EditorColumnWidth = new GridLength(totalWidth - newCaptionWidth, GridUnitType.Pixel);
            } else {
                // Example: widths 100 and 200 pixels, stars 1 and 2, delta 30: total 300 and 3
                // stars, caption becomes 130 / 300 * 3 = 1.3 stars and the editor 1.7 stars.
                double totalStars = CaptionColumnWidth.Value + EditorColumnWidth.Value;
                double newCaptionWidth = (captionWidth + delta) / totalWidth * totalStars;
                newCaptionWidth = Math.Max(0, Math.Min(newCaptionWidth, totalStars));
                CaptionColumnWidth = new GridLength(newCaptionWidth, GridUnitType.Star);
                EditorColumnWidth = new GridLength(totalStars - newCaptionWidth, GridUnitType.Star);
            }
        }

        /// <summary>
        /// Wires the virtualizing control so every index it passes refers to visibleItems.
        /// </summary>
        protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
            base.OnApplyTemplate(e);

            virtualizingControl = e.NameScope.Find<MxVirtualizingControl>(VirtualizingControlName);
            if (virtualizingControl != null) {
                virtualizingControl.GetItemCount = () => visibleItems.Count;
                virtualizingControl.GetFocusedIndex = () => focusedRowIndex;
                virtualizingControl.GetRecycleKey = index => visibleItems[index].RecycleKey;
                // Each row data entry creates its own row control; the recycle key groups
                // containers that may be reused for other entries.
                virtualizingControl.CreateContainer = index => visibleItems[index].CreateRowControl();
                virtualizingControl.PrepareContainer = (container, index) => container.DataContext = visibleItems[index];
                // Cleared containers drop their DataContext so they no longer refer to row data.
                virtualizingControl.ClearContainer = container => container.DataContext = null;
            }
            // A missing search control part makes the focus checks that use it treat focus as
            // outside the search box.
            searchControl = e.NameScope.Find<SearchControl>(SearchControlName);
            scrollViewer = e.NameScope.Find<ScrollViewer>(ScrollViewerName);
        }

        /// <summary>
        /// EditorOwner decides whether the key is consumed.
        /// </summary>
        protected virtual void OnKeyDown(object? sender, KeyEventArgs e) {
            e.Handled = EditorOwner.ProcessKeyDown(e);
        }

        protected virtual void OnKeyUp(object? sender, KeyEventArgs e) {
            e.Handled = EditorOwner.ProcessKeyUp(e);
        }

        /// <summary>
        /// Only realized row controls rebuild their editors.
        /// </summary>
        void OnCellTemplateChanged() {
            UpdateRowControls<PropertyGridRowControl>(x => x.UpdateEditor());
        }

        /// <summary>
        /// Without a handler the row's value is used; a handler supplies the data through
        /// args.Data.
        /// </summary>
        internal object GetCellTemplateData(PropertyGridRow row) {
            if (CustomCellTemplateData == null) {
                return row.RowValue!;
            }

            var args = new CustomCellTemplateDataEventArgs(row);
            CustomCellTemplateData(this, args);
            return args.Data;
        }

        /// <summary>
        /// Complex data context is allowed by default; a handler disallows it by setting Cancel.
        /// </summary>
        internal bool GetAllowComplexDataContext(object value) {
            if (UsingComplexDataContext == null) {
                return true;
            }

            var args = new UsingComplexDataContextEventArgs(value);
            UsingComplexDataContext(this, args);
            return !args.Cancel;
        }

        /// <summary>
        /// A null or empty name refreshes errors on all realized rows; otherwise only rows with the
        /// matching field name.
        /// </summary>
        void OnDataObjectErrorsChanged(string? propertyName) {
            UpdateRowControls<PropertyGridRowControl>(x => {
                if (x.Row == null) return;
                if (string.IsNullOrEmpty(propertyName) || x.Row.FieldName == propertyName)
                    x.UpdateEditorError();
            });
        }

        void UpdateDataErrors() {
            UpdateRowControls<PropertyGridRowControl>(x => x.UpdateEditorError());
        }

        void UpdateEditorButtonVisibility() {
            UpdateRowControls<PropertyGridRowControl>(x => x.UpdateEditorButtonVisibility());
        }

        /// <summary>
        /// Runs the action on realized containers of type T only.
        /// </summary>
        void UpdateRowControls<T>(Action<T> action) where T : PropertyGridRowControlBase {
            virtualizingControl?
                .GetContainers(true)
                .OfType<T>()
                .ForEach(x => action(x));
        }

        /// <summary>
        /// Returns null when no handler is attached or the handler leaves ErrorContent null or
        /// empty; SetArgs refreshes the reused args object for each call.
        /// </summary>
        protected internal ValidationInfo? RaiseValidateRowValue(PropertyGridRow row, string? propertyName, object? value) {
            if (ValidateRowValue == null)
                return null;

            if (validateRowValueEventArgs == null)
                validateRowValueEventArgs = new ValidateRowValueEventArgs(row, propertyName, value);
            else validateRowValueEventArgs.SetArgs(row, propertyName, value);

            ValidateRowValue(this, validateRowValueEventArgs);
            if (validateRowValueEventArgs.ErrorContent is string str && string.IsNullOrEmpty(str))
                return null;
            if (validateRowValueEventArgs.ErrorContent == null)
                return null;
            return new ValidationInfo(validateRowValueEventArgs.ErrorContent);
        }

        /// <summary>
        /// No error is reported when errors are hidden, nothing is selected or more than one object
        /// is selected; descriptor and attribute validation comes first, and the custom event only
        /// when ValidateRowValuesOnShowAndUpdate is true.
        /// </summary>
        protected internal ValidationInfo? GetDataError(PropertyGridRow row, IPropertyGridRowsOwner rowsOwner, IList<ValidationAttribute> validationAttributes, string? propertyName, object? value) {
            if (!ShowDataErrors || SelectedObjects == null || SelectedObjects.Count > 1)
                return null;

            ValidationInfo? validationInfo = DataValidationHelper.GetDataError(rowsOwner.DataObject!, propertyName, validationAttributes, value);
            if (validationInfo != null)
                return validationInfo;
            if (ValidateRowValuesOnShowAndUpdate)
                return RaiseValidateRowValue(row, propertyName, value);
            return null;
        }

        /// <summary>
        /// Checks the editor value against the row's validation attributes; the custom event is
        /// raised here only when ValidateRowValuesOnShowAndUpdate is false, so for each setting it
        /// comes from one path.
        /// </summary>
        protected internal ValidationInfo? ValidateEditor(PropertyGridRow row, string propertyName, object? editorValue) {
            ValidationInfo? validationInfo = DataValidationHelper.GetValidationAttributesError(row.ParentRow!.DataObject!, propertyName, row.ValidationAttributes, editorValue);
            if (validationInfo != null)
                return validationInfo;
            if (!ValidateRowValuesOnShowAndUpdate)
                return RaiseValidateRowValue(row, propertyName, editorValue);
            return null;
        }

        public void ExpandAllRows() {
            ChangeAllRowsExpanded(true);
        }

        public void CollapseAllRows() {
            ChangeAllRowsExpanded(false);
        }

        /// <summary>
        /// Expanding under rowsCollectionLocker skips per-row child population updates; row data is
        /// then rebuilt once and focus flags refreshed.
        /// </summary>
        void ChangeAllRowsExpanded(bool expanded) {
            CloseEditorForce();

            rowsCollectionLocker.DoLockedAction(() => {
                ChangeAllRowsExpanded(Rows, expanded);
            });

            PopulateRowData();
            UpdateRowDataIsFocused();
        }

        /// <summary>
        /// Tab rows hold their rows in tab items, so recursion goes into each item's Rows instead
        /// of RowsCore.
        /// </summary>
        void ChangeAllRowsExpanded(IEnumerable<PropertyGridRowBase> rows, bool expanded) {
            foreach (var row in rows) {
                row.ChangeExpanded(expanded);

                if (row is PropertyGridTabRow tabRow) {
                    foreach (var item in tabRow.Items) {
                        ChangeAllRowsExpanded(item.Rows, expanded);
                    }
                } else {
                    ChangeAllRowsExpanded(row.RowsCore, expanded);
                }
            }
        }

        /// <summary>
        /// Shows the editor for the focused row and selects its contents.
        /// </summary>
        public bool ShowEditor() {
            return EditorOwner.ShowEditorAndSelectAll();
        }

        public void HideEditor() {
            EditorOwner.HideEditor();
        }

        public bool PostEditor() {
            return EditorOwner.PostEditor();
        }

        /// <summary>
        /// Hides the editor only when posting succeeds; returns true when no editor remains active.
        /// </summary>
        public bool CloseEditor() {
            if (PostEditor()) {
                HideEditor();
            }

            return ActiveEditor == null;
        }

        /// <summary>
        /// Assumes the focused row is a PropertyGridRow; returns false when a handler sets Cancel.
        /// </summary>
        internal bool RaiseShowingEditor() {
            var args = new ShowingEditorEventArgs((PropertyGridRow)FocusedRow!);
            ShowingEditor?.Invoke(this, args);
            return !args.Cancel;
        }

        internal void RaiseHiddenEditor(Control editor) {
            HiddenEditor?.Invoke(this, new EditorEventArgs((PropertyGridRow)FocusedRow!, editor));
        }

        /// <summary>
        /// Postponed through EditorOwner; selects all text only when the focused row's editor is a
        /// TextBox.
        /// </summary>
        internal void EnqueueSelectAll() {
            EditorOwner.EnqueuePostponedAction(
                () => {
                    if (GetRowControl(FocusedRow!)!.ActualEditor is TextBox textBox) {
                        textBox.SelectAll();
                    }
                }
            );
        }

        /// <summary>
        /// Descriptors are computed fresh for the node's object; when none has the name, the data
        /// object itself is the value.
        /// </summary>
        internal object? GetValue(IPropertyGridEditableNode node, string? propertyName) {
            var propertyDescriptor = GetPropertyDescriptor(node, propertyName);
            if (propertyDescriptor == null) {
                return node.DataObject;
            }

            return propertyDescriptor.GetValue(node.DataObject);
        }

        /// <summary>
        /// Rows without a field name are ignored; the value is converted to the property type
        /// before writing.
        /// </summary>
        internal void SetCellValue(IPropertyGridEditableNode node, string? propertyName, object? value, PropertyGridRow row) {
            if (String.IsNullOrEmpty(propertyName)) return;
            value = GetConvertedValue(node, propertyName, value);
            SetCellValueCore(node, propertyName, value, row);
        }

        /// <summary>
        /// The row's current value is passed as the old value.
        /// </summary>
        internal void RaiseCellValueChanging(object? value, PropertyGridRow row) {
            RaiseCellValueChanged(value, row.RowValue, row, row.FieldName, CellValueChangingEvent);
        }

        /// <summary>
        /// Without a handler the error content is returned unchanged; otherwise the handler may
        /// replace it.
        /// </summary>
        internal object? RaiseInvalidRowValueException(object? value, Exception e, object? errorContent) {
            if (InvalidRowValueException == null) return errorContent;

            InvalidRowValueExceptionEventArgs args = new InvalidRowValueExceptionEventArgs(
              value,
              e,
              errorContent);
            InvalidRowValueException.Invoke(this, args);
            return args.ErrorContent;
        }

        /// <summary>
        /// Does nothing when the node has no descriptor with this name or when the new value equals
        /// the old one by Object.Equals.
        /// </summary>
        void SetCellValueCore(IPropertyGridEditableNode node, string propertyName, object? value, PropertyGridRow row) {
            var propertyDescriptor = node.PropertyDescriptors?.FirstOrDefault(x => x.Name == propertyName);
            if (propertyDescriptor == null) return;

            var oldValue = propertyDescriptor.GetValue(node.DataObject);
            if (Object.Equals(oldValue, value)) return;

            // When the parent's descriptor for this node has a converter that creates instances,
            // the parent value is rebuilt with the new member value and written to the parent,
            // recursing upward, instead of setting the member in place.
            if (node.ParentNode != null) {
                var parentPropertyDescriptor = node.ParentNode.PropertyDescriptors?.FirstOrDefault(x => x.Name == node.Name);
                if (parentPropertyDescriptor != null) {
                    if (parentPropertyDescriptor.Converter?.GetCreateInstanceSupported() == true) {
                        value = GetParentValue(parentPropertyDescriptor, node, propertyName, value);

                        SetCellValueCore(node.ParentNode, node.Name, value, row);
                        node.UpdateData(value);
                        return;
                    }
                }
            }

            // Writing under updateDataLocker queues notifications raised by the object; the edited
            // name is queued too, and all are flushed before the change event is raised.
            updateDataLocker.DoLockedAction(() => {
                propertyDescriptor.SetValue(node.DataObject, value);
            });
            updatePropertyNames.Add(propertyName);
            UpdateChangedProperties();
            RaiseCellValueChanged(value, oldValue, row, propertyName, CellValueChangedEvent);
            // Lets the node update rows itself when its objects raise no notifications.
            node.ProcessNotificationIfNeeded(propertyName);
        }

        /// <summary>
        /// Each queued name updates matching rows with child rows forced to refresh; the set is
        /// cleared afterwards.
        /// </summary>
        void UpdateChangedProperties() {
            foreach(var propertyName in updatePropertyNames) {
                OnDataObjectPropertyChangedCore(propertyName, true);
            }
            updatePropertyNames.Clear();
        }

        protected void RaiseCellValueChanged(object? value, object? oldValue, PropertyGridRow row, string? fieldName, RoutedEvent routedEvent) {
            var args = new CellValueChangedEventArgs(this, row, value, oldValue, fieldName, routedEvent);
            RaiseEvent(args);
        }

        /// <summary>
        /// Null passes through; a descriptor converter is used when it accepts the value's type and
        /// the data object exists; otherwise a value not assignable to the property type goes
        /// through Convert.ChangeType to the type, unwrapped when nullable.
        /// </summary>
        internal object? GetConvertedValue(IPropertyGridEditableNode node, string propertyName, object? value) {
            if (value == null) return null;

            var propertyDescriptor = node.PropertyDescriptors?.FirstOrDefault(x => x.Name == propertyName);
            if(propertyDescriptor == null) 
                return value;

            if(propertyDescriptor.Converter != null && propertyDescriptor.Converter.CanConvertFrom(value.GetType())) {
                if (node.DataObject != null) {
                    var descriptorContext = GetDescriptorContext(node.DataObject, propertyDescriptor);
                    return propertyDescriptor.Converter.ConvertFrom(descriptorContext, CultureInfo.CurrentCulture, value);
                }
            }
            // Example: a long 5 for an int property whose converter does not accept long becomes
            // int 5.
            if (!value.GetType().IsAssignableTo(propertyDescriptor.PropertyType)) {
                var underlyingType = Nullable.GetUnderlyingType(propertyDescriptor.PropertyType) ?? propertyDescriptor.PropertyType;
                return Convert.ChangeType(value, underlyingType);
            }
            return value;
        }

        /// <summary>
        /// Collects all current property values of the node's object into a table, overwrites the
        /// edited property and lets the parent's converter create a new instance from it.
        /// </summary>
        object? GetParentValue(PropertyDescriptor parentPropertyDescriptor, IPropertyGridEditableNode node, string? propertyName, object? value) {
            // With several objects, one table and one new instance are made per object, and the
            // list of new instances is returned.
            if (node.DataObject is IList initList) {
                List<Hashtable> tables = new List<Hashtable>(initList.Count);
                for (int i = 0; i < initList.Count; i++) {
                    tables.Add(new Hashtable());
                }
                var allPropertyDescriptors = RowsGenerator.GetPropertyDescriptors(initList)
                    .ToDictionary(x => x.Name).Values;
                foreach (MultiObjectPropertyDescriptor propertyDescriptor in allPropertyDescriptors) {
                    List<object?> values = propertyDescriptor.GetAllValues(initList);
                    for (int i = 0; i < values.Count; i++) {
                        tables[i][propertyDescriptor.Name] = values[i];
                    }
                }
                for (int i = 0; i < tables.Count; i++) {
                    tables[i][propertyName!] = value;
                }
                List<object?> newObjects = new List<object?>(initList.Count);
                for (int i = 0; i < tables.Count; i++) {
                    newObjects.Add(parentPropertyDescriptor.Converter!.CreateInstance(tables[i]));
                }
                return newObjects;
            } else {
                // Example: current values X 1 and Y 2 with Y edited to 5 give a table of X 1 and Y
                // 5 for CreateInstance.
                var table = new Hashtable();
                var allPropertyDescriptors = RowsGenerator.GetPropertyDescriptors(new object[] { node.DataObject })
                    .ToDictionary(x => x.Name).Values;
                foreach (var propertyDescriptor in allPropertyDescriptors) {
                    table[propertyDescriptor.Name] = propertyDescriptor.GetValue(node.DataObject);
                }
                table[propertyName!] = value;
                return parentPropertyDescriptor.Converter!.CreateInstance(table);
            }
        }

        /// <summary>
        /// A single object is wrapped in a one-element array so descriptors are computed the same
        /// way as for a list.
        /// </summary>
        PropertyDescriptor? GetPropertyDescriptor(IPropertyGridEditableNode node, string? propertyName) {
            var dataObject = node.DataObject;
            IList? items = dataObject as IList ?? new[] { dataObject };
            return RowsGenerator.GetPropertyDescriptors(items).FirstOrDefault(x => x.Name == propertyName);
        }
        /// <summary>
        /// The context carries the instance and descriptor that converters receive during
        /// conversion.
        /// </summary>
        internal static ITypeDescriptorContext GetDescriptorContext(object dataObject, PropertyDescriptor propertyDescriptor) {
            return new DescriptorContext(dataObject, propertyDescriptor);
        }

        /// <summary>
        /// Lets EditorOwner react first, then refreshes editor buttons on realized rows.
        /// </summary>
        internal void OnAllowEditingChanged() {
            EditorOwner.OnAllowEditingChanged();
            UpdateEditorButtonVisibility();
        }

        /// <summary>
        /// Closes the editor when focus leaves, unless EditorOwner keeps it open or focus moved
        /// into the search box.
        /// </summary>
        protected override void OnLostFocus(RoutedEventArgs e) {
            base.OnLostFocus(e);
            if (!EditorOwner.ShouldCloseEditor(this))
                return;
            if (this.searchControl?.IsKeyboardFocusWithin ?? false)
                return;

            EditorOwner.CloseEditor();
        }

        /// <summary>
        /// Same rule as the rows owner: one object when zero or one is selected, otherwise the
        /// list.
        /// </summary>
        object IPropertyGridEditableNode.DataObject {
            get {
                if (SelectedObjects == null || SelectedObjects.Count <= 1) {
                    return SelectedObject!;
                }
                return SelectedObjects;
            }
        }
        /// <summary>
        /// The grid is the root node, with no parent and an empty name, so the parent rebuild
        /// branch of SetCellValueCore never runs for it.
        /// </summary>
        IPropertyGridEditableNode? IPropertyGridEditableNode.ParentNode {
            get { return null; }
        }
        string IPropertyGridEditableNode.Name {
            get { return string.Empty; }
        }
        /// <summary>
        /// When every selected object raises property change notifications, those notifications
        /// update the rows; otherwise the grid updates them directly.
        /// </summary>
        void IPropertyGridEditableNode.ProcessNotificationIfNeeded(string? propertyName) {
            if (HasNotifications)
                return;
            OnDataObjectPropertyChanged(propertyName);
        }

        /// <summary>
        /// True only when every selected object implements INotifyPropertyChanged; an empty list
        /// yields true.
        /// </summary>
        bool HasNotifications {
            get {
                foreach (var item in SelectedObjects!) {
                    if (!(item is INotifyPropertyChanged))
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// The root node has no stored value to refresh.
        /// </summary>
        void IPropertyGridEditableNode.UpdateData(object? value) {
        }
        IEnumerable<PropertyDescriptor>? IPropertyGridEditableNode.PropertyDescriptors {
            get { return cachedPropertyDescriptors; }
        }

        internal Visual? RenderRoot => V11CompatibilityExtensions.GetVisualRoot(this);

        #region Navigation logic
        /// <summary>
        /// Down and Up move one visible row; Right and Left first expand or collapse a focused
        /// category row; Home and End go to the ends; Tab and Shift+Tab behave like Down and Up.
        /// </summary>
        internal void ProcessNavigationKey(KeyEventArgs e) {
            switch (e.Key) {
                case Key.Down:
                    this.DoNavigationNext(false);
                    break;
                case Key.Right:
                    this.DoNavigationNext(true);
                    break;
                case Key.Up:
                    this.DoNavigationPrevious(false);
                    break;
                case Key.Left:
                    this.DoNavigationPrevious(true);
                    break;
                case Key.Home:
                    this.DoNavigationFirst();
                    break;
                case Key.End:
                    this.DoNavigationLast();
                    break;
                case Key.PageDown:
                    this.DoNavigationNextPage();
                    break;
                case Key.PageUp:
                    this.DoNavigationPrevPage();
                    break;
                case Key.Tab:
                    if (e.KeyModifiers.HasFlag(KeyModifiers.Shift)) {
                        DoNavigationPrevious(false);
                    } else {
                        DoNavigationNext(false);
                    }
                    break;
            }
        }
        /// <summary>
        /// Scans items after the focused row's slot for the next visible entry; with no focused row
        /// the scan starts at 0, and focus stays when no visible row follows.
        /// </summary>
        void DoNavigationNext(bool allowExpand) {
            if(allowExpand) {
                if(FocusedRow is PropertyGridCategoryRow propertyGridCategoryRow && !propertyGridCategoryRow.IsExpanded) {
                    propertyGridCategoryRow.IsExpanded = true;
                    return;
                }
            }
            for (int i = GetRowDataIndex(FocusedRow) + 1; i < items.Count; i++) {
                if (items[i].IsVisible) {
                    FocusedRow = items[i].PropertyGridRow;
                    break;
                }
            }
        }

        /// <summary>
        /// Scans backwards for the previous visible entry; with no focused row the start index is
        /// -2, so nothing changes.
        /// </summary>
        void DoNavigationPrevious(bool allowCollapse) {
            if (allowCollapse) {
                if(FocusedRow is PropertyGridCategoryRow propertyGridCategoryRow && propertyGridCategoryRow.IsExpanded) {
                    propertyGridCategoryRow.IsExpanded = false;
                    return;
                }
            }
            for (int i = GetRowDataIndex(FocusedRow) - 1; i >= 0; i--) {
                if (items[i].IsVisible) {
                    FocusedRow = items[i].PropertyGridRow;
                    break;
                }
            }
        }

        /// <summary>
        /// Focuses the first visible entry, if any.
        /// </summary>
        void DoNavigationFirst() {
            for (int i = 0; i < items.Count; i++) {
                if (items[i].IsVisible) {
                    FocusedRow = items[i].PropertyGridRow;
                    break;
                }
            }
        }

        /// <summary>
        /// Focuses the last visible entry, if any.
        /// </summary>
        void DoNavigationLast() {
            for (int i = items.Count - 1; i >= 0; i--) {
                if (items[i].IsVisible) {
                    FocusedRow = items[i].PropertyGridRow;
                    break;
                }
            }
        }

        /// <summary>
        /// The virtualizing control scrolls a page and returns an index into visibleItems; focus is
        /// set under scrollLocker so no second scroll happens.
        /// </summary>
        void DoNavigationNextPage() {
            int newFocusedRow = virtualizingControl!.MoveNextPage();
            this.scrollLocker.DoLockedAction(() => FocusedRow = visibleItems[newFocusedRow].PropertyGridRow);
        }

        void DoNavigationPrevPage() {
            int newFocusedRow = virtualizingControl!.MovePrevPage();
            this.scrollLocker.DoLockedAction(() => FocusedRow = visibleItems[newFocusedRow].PropertyGridRow);
        }

        /// <summary>
        /// Ignored when there is no row or control, and while paging holds scrollLocker.
        /// </summary>
        internal void ScrollItemIntoView(PropertyGridRowBase? propertyGridRow) {
            if (propertyGridRow == null || virtualizingControl == null || this.scrollLocker.IsLocked)
                return;

            int index = visibleItems.IndexOf(x => x.PropertyGridRow == propertyGridRow);
            virtualizingControl.ScrollIntoView(index);
        }

        /// <summary>
        /// Searches all entries, hidden ones included; -1 for null or unknown rows.
        /// </summary>
        int GetRowDataIndex(PropertyGridRowBase? row) {
            if (row == null)
                return -1;
            for (int i = 0; i < this.items.Count; i++) {
                if (items[i].PropertyGridRow == row)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Looks the row up among visible entries, so a hidden row yields index -1.
        /// </summary>
        internal PropertyGridRowControlBase? GetRowControl(PropertyGridRowBase row) {
            int index = visibleItems.IndexOf(x => x.PropertyGridRow == row);
            return GetRowControl(index);
        }

        PropertyGridRowControlBase? GetRowControl(int index) {
            return (PropertyGridRowControlBase?)virtualizingControl!.ContainerFromIndex(index);
        }

        /// <summary>
        /// Presses inside a cell editor are left to the editor; when committing the active editor
        /// fails, focus does not move.
        /// </summary>
        internal void ProcessPointerPressed(PropertyGridRowControlBase rowControl, PointerPressedEventArgs e) {
            if ((e.Source as Visual).FindLogicalParent<PropertyGridCellEditor>(rowControl) != null)
                return;
            if (!EditorOwner.TryCommitActiveEditor(e))
                return;

            UpdateFocusedRow(rowControl);
        }

        /// <summary>
        /// Under focusLocker, so the focus change does not pull keyboard focus or refocus row
        /// controls.
        /// </summary>
        internal void UpdateFocusedRow(PropertyGridRowControlBase rowControl) {
            this.focusLocker.DoLockedAction(
                () => FocusedRow = rowControl.RowDataBase!.PropertyGridRow
            );
        }
        #endregion
    }
}
