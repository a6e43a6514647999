/*
 * Provides a tree list control on top of TreeListControlBase. It declares the Avalonia styled and
 * direct properties, routed and plain events that configure columns, bands, editing, filtering,
 * best fit, row dragging, summaries, layout saving and export. Each public setting is handed to
 * the base class through a matching "Core" override, and OnPropertyChanged sends each property
 * change to the base refresh routine it affects. Editing, sorting, unbound data, display text and
 * validation hooks build event arguments, raise the event, and return what the handlers left in
 * the arguments; some of these reuse one cached argument object per control. Total summaries live
 * in a nested helper that walks the visible nodes whenever UpdateData or ProcessDataChange runs.
 */
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Metadata;
using Avalonia.Controls.Templates;
using Avalonia.Layout;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.DataControl.Data;
using Zenlavo.AvaloniaUI.Controls.DataControl.Internal;
using Zenlavo.AvaloniaUI.Controls.DataControl.Summaries;
using Zenlavo.AvaloniaUI.Controls.DataControl.Summaries.Internal;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;
using Zenlavo.AvaloniaUI.Controls.DataGrid;
using Zenlavo.AvaloniaUI.Controls.Serialization;
using Zenlavo.AvaloniaUI.Controls.TreeList.Internal;
using Zenlavo.AvaloniaUI.Controls.TreeList.Visuals;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Avalonia.Interactivity;
#nullable enable

namespace Zenlavo.AvaloniaUI.Controls.TreeList
{
    /// <summary>
    /// The base class does not read this class's styled properties directly; it reads the "Core"
    /// overrides, each of which returns or writes one public property declared here.
    /// </summary>
    public class TreeListControl : TreeListControlBase
    {
        /// <summary>
        /// Registered with a one-way default binding. When it changes, OnPropertyChanged passes the
        /// previous menu to OnColumnContextMenuChanged.
        /// </summary>
        public static readonly StyledProperty<PopupMenu?> ColumnMenuProperty =
            AvaloniaProperty.Register<TreeListControl, PopupMenu?>(nameof(ColumnMenu), defaultBindingMode: BindingMode.OneWay);
        /// <summary>
        /// Defaults to 28. A change calls UpdateColumnPanelMinHeight, and the base reads the value
        /// through HeaderPanelMinHeightCore.
        /// </summary>
        public static readonly StyledProperty<double> HeaderPanelMinHeightProperty =
            AvaloniaProperty.Register<TreeListControl, double>(nameof(HeaderPanelMinHeight), defaultValue: 28);
        public static readonly StyledProperty<bool> ShowColumnHeadersProperty =
            AvaloniaProperty.Register<TreeListControl, bool>(nameof(ShowColumnHeaders), defaultValue: true);
        public static readonly StyledProperty<bool> ShowBandsProperty =
            AvaloniaProperty.Register<TreeListControl, bool>(nameof(ShowBands), defaultValue: true);
        public static readonly StyledProperty<bool> ShowBandSeparatorsProperty =
            AvaloniaProperty.Register<TreeListControl, bool>(nameof(ShowBandSeparators), defaultValue: false);
        public static readonly StyledProperty<bool> AllowBandResizingProperty =
            AvaloniaProperty.Register<TreeListControl, bool>(nameof(AllowBandResizing), defaultValue: true);
        /// <summary>
        /// Internal, like TotalSummaries, CustomSummary and GetTotalSummaryValue, so total
        /// summaries are not part of the public surface of this class.
        /// </summary>
        internal static readonly StyledProperty<bool> ShowTotalSummariesProperty =
            AvaloniaProperty.Register<TreeListControl, bool>(nameof(ShowTotalSummaries), defaultValue: false);
        /// <summary>
        /// Defaults to 3. A change relays out the columns through UpdateColumnsLayout.
        /// </summary>
        public static readonly StyledProperty<double> FixedColumnSeparatorWidthProperty =
            AvaloniaProperty.Register<TreeListControl, double>(nameof(FixedColumnSeparatorWidth), defaultValue: 3d);

        /// <summary>
        /// Read-only direct properties: no setter is registered, and the values change only through
        /// the private setters that the base reaches via FixedLeftColumnWidthCore and
        /// FixedRightColumnWidthCore. Either change invalidates the measure of VirtualizingControl.
        /// </summary>
        public static readonly DirectProperty<TreeListControl, double> FixedLeftColumnWidthProperty =
            AvaloniaProperty.RegisterDirect<TreeListControl, double>(nameof(FixedLeftColumnWidth), x => x.FixedLeftColumnWidth);
        public static readonly DirectProperty<TreeListControl, double> FixedRightColumnWidthProperty =
            AvaloniaProperty.RegisterDirect<TreeListControl, double>(nameof(FixedRightColumnWidth), x => x.FixedRightColumnWidth);
        public static readonly StyledProperty<bool> ExtendScrollbarToFixedColumnsProperty =
            AvaloniaProperty.Register<TreeListControl, bool>(nameof(ExtendScrollbarToFixedColumns));
        public static readonly StyledProperty<bool> ShowColumnMenuFixedItemProperty =
            AvaloniaProperty.Register<TreeListControl, bool>(nameof(ShowColumnMenuFixedItem));
        /// <summary>
        /// Defaults to true and reaches the base through AutoMoveRowFocusCore.
        /// </summary>
        public static readonly StyledProperty<bool> AutoMoveRowFocusProperty =
            AvaloniaProperty.Register<TreeListControl, bool>(nameof(AutoMoveRowFocus), true);
        public static readonly StyledProperty<bool> AllowSortingProperty =
            AvaloniaProperty.Register<TreeListControl, bool>(nameof(AllowSorting), true);
        public static readonly StyledProperty<bool> AllowColumnResizingProperty =
            AvaloniaProperty.Register<TreeListControl, bool>(nameof(AllowColumnResizing), true);
        public static readonly StyledProperty<bool> AllowColumnMovingProperty =
            AvaloniaProperty.Register<TreeListControl, bool>(nameof(AllowColumnMoving), true);
        /// <summary>
        /// Defaults to Cell. IsCellNavigation is also true while the auto-filter row is focused, so
        /// filter cells stay reachable in row navigation mode.
        /// </summary>
        public static readonly StyledProperty<NavigationMode> NavigationModeProperty =
            AvaloniaProperty.Register<TreeListControl, NavigationMode>(nameof(NavigationMode), NavigationMode.Cell);
        public static readonly StyledProperty<IDataTemplate?> CellTemplateProperty =
            AvaloniaProperty.Register<TreeListControl, IDataTemplate?>(nameof(CellTemplate));
        public static readonly StyledProperty<bool> ShowAutoFilterRowProperty =
            AvaloniaProperty.Register<TreeListControl, bool>(nameof(ShowAutoFilterRow));
        public static readonly StyledProperty<bool> ShowHorizontalLinesProperty =
            AvaloniaProperty.Register<TreeListControl, bool>(nameof(ShowHorizontalLines), true);
        public static readonly StyledProperty<bool> ShowVerticalLinesProperty =
            AvaloniaProperty.Register<TreeListControl, bool>(nameof(ShowVerticalLines), true);
        public static readonly StyledProperty<bool> ShowCheckAllNodesCheckBoxProperty =
            AvaloniaProperty.Register<TreeListControl, bool>(nameof(ShowCheckAllNodesCheckBox));
        /// <summary>
        /// Defaults to 2 and reaches the base through HeaderDropIndicatorWidthCore.
        /// </summary>
        public static readonly StyledProperty<double> HeaderDropIndicatorWidthProperty =
            AvaloniaProperty.Register<TreeListControl, double>(nameof(HeaderDropIndicatorWidth), 2);
        /// <summary>
        /// Defaults to false. When it is false, CanPopulateColumn rejects the key, parent, check
        /// box, node image, expand state, children and has-children fields during auto-generation.
        /// </summary>
        public static readonly StyledProperty<bool> AutoGenerateServiceColumnsProperty =
           AvaloniaProperty.Register<TreeListControl, bool>(nameof(AutoGenerateServiceColumns));
        /// <summary>
        /// Defaults to false, while AutoGenerateBands defaults to true. Turning either one on after
        /// initialization repopulates the columns.
        /// </summary>
        public static readonly StyledProperty<bool> AutoGenerateColumnsProperty =
           AvaloniaProperty.Register<TreeListControl, bool>(nameof(AutoGenerateColumns));
        public static readonly StyledProperty<bool> AutoGenerateBandsProperty =
           AvaloniaProperty.Register<TreeListControl, bool>(nameof(AutoGenerateBands), true);
        public static readonly StyledProperty<bool> AllowHorizontalVirtualizationProperty =
           AvaloniaProperty.Register<TreeListControl, bool>(nameof(AllowHorizontalVirtualization), true);
        public static readonly StyledProperty<bool> AllowColumnFilteringProperty =
            AvaloniaProperty.Register<TreeListControl, bool>(nameof(AllowColumnFiltering), true);
        public static readonly StyledProperty<bool> ClipboardCopyHeadersProperty =
            AvaloniaProperty.Register<TreeListControl, bool>(nameof(ClipboardCopyHeaders), true);
        public static readonly StyledProperty<ColumnFilterButtonDisplayMode> ColumnFilterButtonDisplayModeProperty =
            AvaloniaProperty.Register<TreeListControl, ColumnFilterButtonDisplayMode>(nameof(ColumnFilterButtonDisplayMode), ColumnFilterButtonDisplayMode.Auto);
        public static readonly StyledProperty<FilterPopupMode> ColumnFilterPopupModeProperty =
            AvaloniaProperty.Register<TreeListControl, FilterPopupMode>(nameof(ColumnFilterPopupMode), FilterPopupMode.List);
        /// <summary>
        /// The editor and cell value events use Direct routing, so only handlers attached to this
        /// control receive them; they do not bubble or tunnel.
        /// </summary>
        public static readonly RoutedEvent<TreeListShowingEditorEventArgs> ShowingEditorEvent =
            RoutedEvent.Register<TreeListControl, TreeListShowingEditorEventArgs>(nameof(ShowingEditor), RoutingStrategies.Direct);
        public static readonly RoutedEvent<TreeListEditorEventArgs> ShownEditorEvent =
            RoutedEvent.Register<TreeListControl, TreeListEditorEventArgs>(nameof(ShownEditor), RoutingStrategies.Direct);
        public static readonly RoutedEvent<TreeListEditorEventArgs> HiddenEditorEvent =
            RoutedEvent.Register<TreeListControl, TreeListEditorEventArgs>(nameof(HiddenEditor), RoutingStrategies.Direct);
        public static readonly RoutedEvent<TreeListCellValueChangedEventArgs> CellValueChangingEvent =
            RoutedEvent.Register<TreeListControl, TreeListCellValueChangedEventArgs>(nameof(CellValueChanging), RoutingStrategies.Direct);
        public static readonly RoutedEvent<TreeListCellValueChangedEventArgs> CellValueChangedEvent =
            RoutedEvent.Register<TreeListControl, TreeListCellValueChangedEventArgs>(nameof(CellValueChanged), RoutingStrategies.Direct);
        /// <summary>
        /// Has a setter, but the FocusedColumn setter can reject a value; see the rules there.
        /// </summary>
        public static readonly DirectProperty<TreeListControl, TreeListColumn?> FocusedColumnProperty =
            AvaloniaProperty.RegisterDirect<TreeListControl, TreeListColumn?>(nameof(FocusedColumn), x => x.FocusedColumn, (o, v) => o.FocusedColumn = v);

        /// <summary>
        /// When set to a non-empty name, UpdateHierarchyColumn picks the tree column by field name
        /// instead of using the base choice.
        /// </summary>
        public static readonly DirectProperty<TreeListControl, string?> TreeColumnFieldNameProperty =
            AvaloniaProperty.RegisterDirect<TreeListControl, string?>(nameof(TreeColumnFieldName), x => x.TreeColumnFieldName, (o, v) => o.TreeColumnFieldName = v);

        /// <summary>
        /// Changing this or ColumnTemplate reruns InitializeColumnsSourceColumns, whatever
        /// IsInitialized is.
        /// </summary>
        public static readonly DirectProperty<TreeListControl, IEnumerable?> ColumnsSourceProperty =
            AvaloniaProperty.RegisterDirect<TreeListControl, IEnumerable?>(nameof(ColumnsSource),
            x => x.ColumnsSource, (o, v) => o.ColumnsSource = v);

        public static readonly DirectProperty<TreeListControl, ITemplate<object?, TreeListColumn?>?> ColumnTemplateProperty =
            AvaloniaProperty.RegisterDirect<TreeListControl, ITemplate<object?, TreeListColumn?>?>(nameof(ColumnTemplate),
            x => x.ColumnTemplate, (o, v) => o.ColumnTemplate = v);

        public static readonly DirectProperty<TreeListControl, IEnumerable?> BandsSourceProperty =
            AvaloniaProperty.RegisterDirect<TreeListControl, IEnumerable?>(nameof(BandsSource),
            x => x.BandsSource, (o, v) => o.BandsSource = v);

        public static readonly DirectProperty<TreeListControl, ITemplate<object?, TreeListBand?>?> BandTemplateProperty =
            AvaloniaProperty.RegisterDirect<TreeListControl, ITemplate<object?, TreeListBand?>?>(nameof(BandTemplate),
            x => x.BandTemplate, (o, v) => o.BandTemplate = v);
        /// <summary>
        /// Read-only from outside. The base sets it through IsFilterPanelVisibleCore, and its
        /// default binding mode is one-way.
        /// </summary>
        public static readonly DirectProperty<TreeListControl, bool> IsFilterPanelVisibleProperty =
                    AvaloniaProperty.RegisterDirect<TreeListControl, bool>(nameof(IsFilterPanelVisible), o => o.IsFilterPanelVisible, defaultBindingMode: BindingMode.OneWay);
        public static readonly StyledProperty<FilterPanelDisplayMode> FilterPanelDisplayModeProperty =
            AvaloniaProperty.Register<TreeListControl, FilterPanelDisplayMode>(nameof(FilterPanelDisplayMode), FilterPanelDisplayMode.Auto);
        public static readonly DirectProperty<TreeListControl, string?> FilterPanelTextProperty =
            AvaloniaProperty.RegisterDirect<TreeListControl, string?>(nameof(FilterPanelText), o => o.FilterPanelText);
        public static readonly StyledProperty<bool> ShowConditionInAutoFilterRowProperty =
            AvaloniaProperty.Register<TreeListControl, bool>(nameof(ShowConditionInAutoFilterRow));
        public static readonly StyledProperty<bool> AllowBestFitProperty =
            AvaloniaProperty.Register<TreeListControl, bool>(nameof(AllowBestFit), true);
        public static readonly StyledProperty<BestFitMode?> BestFitModeProperty =
            AvaloniaProperty.Register<TreeListControl, BestFitMode?>(nameof(BestFitMode));
        public static readonly StyledProperty<bool> AllowResetColumnWidthProperty =
            AvaloniaProperty.Register<TreeListControl, bool>(nameof(AllowResetColumnWidth), true);
        public static readonly StyledProperty<RowDragMode> RowDragModeProperty =
            AvaloniaProperty.Register<TreeListControl, RowDragMode>(nameof(RowDragMode), RowDragMode.Row);
        public static readonly StyledProperty<double> RowIndicatorWidthProperty =
            AvaloniaProperty.Register<TreeListControl, double>(nameof(RowIndicatorWidth), 17);
        /// <summary>
        /// Read-only. Its value is derived in OnPropertyChanged from AllowDragDrop and RowDragMode
        /// and is never set from outside.
        /// </summary>
        public static readonly DirectProperty<TreeListControl, bool> ShowRowIndicatorProperty =
            AvaloniaProperty.RegisterDirect<TreeListControl, bool>(nameof(ShowRowIndicator), o => o.ShowRowIndicator);
        /// <summary>
        /// Backing fields for the direct properties above; each is written only through
        /// SetAndRaise, so every real change raises a property change.
        /// </summary>
        private TreeListColumn? focusedColumn;
        private string? treeColumnFieldName;
        private string? filterPanelText;
        private bool showRowIndicator;
        private bool isFilterPanelVisible;
        private IEnumerable? columnsSource;
        private IEnumerable? bandsSource;
        private ITemplate<object?, TreeListColumn?>? columnTemplate;
        private ITemplate<object?, TreeListBand?>? bandTemplate;
        private double fixedLeftColumnWidth;
        private double fixedRightColumnWidth;
        /// <summary>
        /// Created on the first validation and refilled with SetArgs on each later call, so one
        /// instance serves every validation; a handler that keeps a reference sees it overwritten
        /// by the next call.
        /// </summary>
        private TreeListValidateCellValueEventArgs? validateCellValueEventArgs;
        /// <summary>
        /// Reused in the same way by RaiseCustomColumnSort, and cleared by
        /// ResetCustomColumnSortArgs.
        /// </summary>
        internal TreeListCustomColumnSortEventArgs? sortEventArgs;
        /// <summary>
        /// Reused by RaiseCustomColumnDisplayText. It is created only once a
        /// CustomColumnDisplayText handler exists.
        /// </summary>
        internal TreeListCustomColumnDisplayTextEventArgs? customColumnDisplayTextEventArgs;
        /// <summary>
        /// Created in the constructor and holds the accumulated total summary values for this
        /// control.
        /// </summary>
        private readonly SummaryHelper summaryHelper;

        /// <summary>
        /// Routed events are wrapped as CLR events. AddHandler and RemoveHandler register with the
        /// routed event system, and the null-forgiving operator only silences the nullable warning
        /// on the handler.
        /// </summary>
        public event EventHandler<TreeListCellValueChangedEventArgs>? CellValueChanging
        {
            add { AddHandler(CellValueChangingEvent, value!); }
            remove { RemoveHandler(CellValueChangingEvent, value!); }
        }

        public event EventHandler<TreeListCellValueChangedEventArgs>? CellValueChanged
        {
            add { AddHandler(CellValueChangedEvent, value!); }
            remove { RemoveHandler(CellValueChangedEvent, value!); }
        }

        public event EventHandler<TreeListShowingEditorEventArgs>? ShowingEditor
        {
            add { AddHandler(ShowingEditorEvent, value!); }
            remove { RemoveHandler(ShowingEditorEvent, value!); }
        }

        public event EventHandler<TreeListEditorEventArgs>? ShownEditor
        {
            add { AddHandler(ShownEditorEvent, value!); }
            remove { RemoveHandler(ShownEditorEvent, value!); }
        }

        public event EventHandler<TreeListEditorEventArgs>? HiddenEditor
        {
            add { AddHandler(HiddenEditorEvent, value!); }
            remove { RemoveHandler(HiddenEditorEvent, value!); }
        }

        /// <summary>
        /// These are plain CLR events, not routed ones. They are invoked directly on this control
        /// and only when a subscriber exists.
        /// </summary>
        public event EventHandler<TreeListCustomColumnSortEventArgs>? CustomColumnSort;
        public event EventHandler<TreeListUnboundColumnDataEventArgs>? CustomUnboundColumnData;
        public event EventHandler<TreeListCustomColumnDisplayTextEventArgs>? CustomColumnDisplayText;
        public event EventHandler? AutoGeneratedColumns;
        public event EventHandler<TreeListAutoGeneratingColumnEventArgs>? AutoGeneratingColumn;
        public event EventHandler<TreeListValidateCellValueEventArgs>? ValidateCellValue;
        /// <summary>
        /// Raised once for each custom summary item each time total summaries are rebuilt; the
        /// handler's SummaryValue becomes the summary input.
        /// </summary>
        internal event EventHandler<TreeListCustomSummaryEventArgs>? CustomSummary;

        /// <summary>
        /// Casts ColumnsCore, which CreateColumns fills with a TreeListColumnCollection. The
        /// Content attribute makes child elements in markup become columns.
        /// </summary>
        [Content]
        public TreeListColumnCollection Columns => (TreeListColumnCollection)ColumnsCore;
        public TreeListBandCollection Bands => (TreeListBandCollection)BandsCore;
        /// <summary>
        /// The summary helper keeps a reference back to this control, so it can read Nodes,
        /// TotalSummariesCore and cell values when it rebuilds.
        /// </summary>
        public TreeListControl()
        {
            summaryHelper = new SummaryHelper(this);
        }

        /// <summary>
        /// Lets the base read the column and band sources without knowing this class's property
        /// names.
        /// </summary>
        protected internal override IEnumerable? BandsSourceCore => BandsSource;
        protected internal override IEnumerable? ColumnsSourceCore => ColumnsSource;
        /// <summary>
        /// Turns one ColumnsSource item into a column. A TreeListColumn item is used as it is; a
        /// GridColumn item gives null, so grid columns in a shared source are skipped; any other
        /// item is built by ColumnTemplate, and with no template it also gives null. Example: a
        /// view-model item plus a set template gives the template's column.
        /// </summary>
        protected override ColumnBase? CreateColumnFromSourceItemCore(object? item) =>
            item switch
            {
                TreeListColumn column => column,
                GridColumn => null,
                _ => ColumnTemplate?.Build(item),
            };
        /// <summary>
        /// Same rules for BandsSource items: a TreeListBand is taken as is, a GridBand is skipped
        /// as null, and other items go through BandTemplate.
        /// </summary>
        protected override DataControlBandBase? CreateBandFromSourceItemCore(object? item) =>
            item switch
            {
                TreeListBand band => band,
                GridBand => null,
                _ => BandTemplate?.Build(item),
            };
        /// <summary>
        /// Setting a column that is not a TreeListColumn stores null, because of the "as" cast; the
        /// value still passes through the FocusedColumn setter checks.
        /// </summary>
        protected internal override ColumnBase? FocusedColumnCore
        {
            get => FocusedColumn;
            set => FocusedColumn = value as TreeListColumn;
        }

        public TreeListColumn? FocusedColumn
        {
            get => focusedColumn;
            // CloseEditor runs first, and if it returns false the focus stays where it is. A
            // non-null column is also rejected when it disallows focus or navigation is by row,
            // unless the auto-filter row is focused. Example: NavigationMode Row, a data row
            // focused, and a column with AllowFocus true are rejected, because IsCellNavigation is
            // false. Null is accepted whenever the editor closes.
            set
            {
                if (!CloseEditor() || (value != null && (!value.AllowFocus || !IsCellNavigation) && !IsAutoFilterRowFocused))
                {
                    return;
                }
                // SetAndRaise raises only when the value differs. OnPropertyChanged then calls
                // OnFocusedColumnChanged, but only after initialization.
                SetAndRaise(FocusedColumnProperty, ref focusedColumn, value);
            }
        }
        /// <summary>
        /// Editing requires cell navigation as well as the base permission, so row navigation mode
        /// turns off editing outside the auto-filter row.
        /// </summary>
        protected internal override bool ActualAllowEditing => IsCellNavigation && base.ActualAllowEditing;
        protected override DataControlBandBase CreateBand() => new TreeListBand();
        protected override IColumnCollection CreateColumns() => new TreeListColumnCollection(this);
        protected override IList CreateBands() => new TreeListBandCollection(this);
        /// <summary>
        /// FocusedColumnChangedEvent comes from the base class. The old column is cast with "as",
        /// so a non-tree-list column is reported as null.
        /// </summary>
        protected void RaiseFocusedColumnChanged(ColumnBase? oldColumn)
        {
            RaiseEvent(new TreeListFocusedColumnChangedEventArgs(oldColumn as TreeListColumn, FocusedColumn) { RoutedEvent = FocusedColumnChangedEvent });
        }
        protected override double HeaderPanelMinHeightCore => HeaderPanelMinHeight;

        /// <summary>
        ///   Gets or sets the minimum height of the column headers panel.
        ///   This is a dependency property.
        /// </summary>
        public double HeaderPanelMinHeight
        {
            get => GetValue(HeaderPanelMinHeightProperty);
            set => SetValue(HeaderPanelMinHeightProperty, value);
        }
        /// <summary>
        ///   This member supports the internal infrastructure and is not intended to be used directly from your code.
        /// </summary>
        protected virtual void OnFocusedColumnChanged(ColumnBase? oldColumn)
        {
            RaiseFocusedColumnChanged(oldColumn);
            MakeColumnVisible(FocusedColumnCore);
            UpdateVisibleRow(
                FocusedNode,
                x => x.UpdateSelectionState());
            FocusedElementAdornerPanel?.UpdateFocusedElements();
        }
        protected internal override bool ShowColumnHeadersCore => ShowColumnHeaders;
        /// <summary>
        /// With a non-empty TreeColumnFieldName, the first visible column whose FieldName matches
        /// becomes HierarchyColumn. If no visible column matches, HierarchyColumn becomes null and
        /// there is no fallback to the base choice. Example: "Name" set while the Name column is
        /// hidden gives null. Null or empty delegates to the base.
        /// </summary>
        protected override void UpdateHierarchyColumn()
        {
            if (!string.IsNullOrEmpty(TreeColumnFieldName))
            {
                HierarchyColumn = VisibleColumns.FirstOrDefault(c => c.FieldName == TreeColumnFieldName);
            }
            else
            {
                base.UpdateHierarchyColumn();
            }
        }

        /// <summary>
        ///   Gets or sets whether to show the column headers.
        ///   This is a dependency property.
        /// </summary>
        public bool ShowColumnHeaders
        {
            get => GetValue(ShowColumnHeadersProperty);
            set => SetValue(ShowColumnHeadersProperty, value);
        }
        internal bool ShowTotalSummaries
        {
            get => GetValue(ShowTotalSummariesProperty);
            set => SetValue(ShowTotalSummariesProperty, value);
        }
        internal SummaryCollection TotalSummaries => TotalSummariesCore;
        protected internal override bool AutoGenerateColumnsCore => AutoGenerateColumns;
        protected internal override bool AutoGenerateBandsCore => AutoGenerateBands;
        /// <summary>
        /// Generates columns from the data source through the base. CanPopulateColumn and the
        /// AutoGeneratingColumn event decide which columns are kept.
        /// </summary>
        public void PopulateColumns()
        {
            PopulateColumnsCore();
        }
        /// <summary>
        /// Compares exact field names against the seven service field properties. A match on any
        /// one makes the field a service field.
        /// </summary>
        protected bool IsServiceColumnFieldName(string fieldName) =>
            fieldName == KeyFieldName ||
            fieldName == ParentFieldName ||
            fieldName == CheckBoxFieldName ||
            fieldName == NodeImageFieldName ||
            fieldName == ExpandStateFieldName ||
            fieldName == ChildrenFieldName ||
            fieldName == HasChildrenFieldName;
        /// <summary>
        /// Service fields are excluded first. Everything else, including service fields when
        /// AutoGenerateServiceColumns is true, goes on to the base rules.
        /// </summary>
        protected override bool CanPopulateColumn(DataColumnInfo dataColumn)
        {
            if (!AutoGenerateServiceColumns && IsServiceColumnFieldName(dataColumn.Name))
            {
                return false;
            }
            return base.CanPopulateColumn(dataColumn);
        }
        protected override void RaiseAutoGeneratedColumns() =>
            AutoGeneratedColumns?.Invoke(this, EventArgs.Empty);
        /// <summary>
        /// The cast assumes the base generated a TreeListColumn. Returning false, when a handler
        /// sets Cancel, tells the base to drop the column.
        /// </summary>
        protected override bool RaiseAutoGeneratingColumn(ColumnBase column)
        {
            var e = new TreeListAutoGeneratingColumnEventArgs((TreeListColumn)column);
            AutoGeneratingColumn?.Invoke(this, e);
            return !e.Cancel;
        }

        /// <summary>
        ///   Gets or sets a template applied to cell containers in tree list rows.
        ///   This is a dependency property.
        /// </summary>
        public IDataTemplate? CellTemplate
        {
            get => GetValue(CellTemplateProperty);
            set => SetValue(CellTemplateProperty, value);
        }
        protected internal override IDataTemplate? CellTemplateCore => CellTemplate;
        /// <summary>
        /// With no ValidateCellValue subscriber it returns null without building arguments.
        /// Otherwise the cached arguments are filled with the column, the row's node and the editor
        /// value, and the handler's ErrorContent is returned. The Node access assumes the row
        /// control is bound to a node.
        /// </summary>
        protected override object? RaiseValidateEditorCore(ColumnBase column, RowControlBase rowControl, object? editorValue)
        {
            if (ValidateCellValue == null)
            {
                return null;
            }

            if (validateCellValueEventArgs == null)
            {
                validateCellValueEventArgs = new TreeListValidateCellValueEventArgs((TreeListColumn)column, ((TreeListRowControl)rowControl).Node!, editorValue);

            }
            else
            {
                validateCellValueEventArgs.SetArgs((TreeListColumn)column, ((TreeListRowControl)rowControl).Node!, editorValue);
            }
            ValidateCellValue(this, validateCellValueEventArgs);
            return validateCellValueEventArgs.ErrorContent;
        }
        /// <summary>
        /// With no focused column or no focused node there is no cell to edit, so it returns false.
        /// Otherwise a ShowingEditor handler can veto the editor by setting Cancel.
        /// </summary>
        protected override bool RaiseCanShowEditor()
        {
            if (FocusedColumn == null || FocusedNode == null)
            {
                return false;
            }
            var e = new TreeListShowingEditorEventArgs(FocusedNode, FocusedColumn)
            {
                RoutedEvent = ShowingEditorEvent
            };
            RaiseEvent(e);
            return !e.Cancel;
        }
        /// <summary>
        /// Shown and hidden notifications are silently skipped when no cell is focused, so handlers
        /// always receive a non-null node and column.
        /// </summary>
        protected internal override void RaiseEditorShown(Avalonia.Controls.Control editor)
        {
            if (FocusedColumn == null || FocusedNode == null)
            {
                return;
            }
            var e = new TreeListEditorEventArgs(editor, FocusedNode, FocusedColumn)
            {
                RoutedEvent = ShownEditorEvent
            };
            RaiseEvent(e);
        }
        protected internal override void RaiseEditorHidden(Avalonia.Controls.Control editor)
        {
            if (FocusedColumn == null || FocusedNode == null)
            {
                return;
            }
            var e = new TreeListEditorEventArgs(editor, FocusedNode, FocusedColumn)
            {
                RoutedEvent = HiddenEditorEvent
            };
            RaiseEvent(e);
        }
        /// <summary>
        /// Note the constructor order: the new value comes before the old value, the reverse of
        /// this method's parameters. CellValueChanging and CellValueChanged build their arguments
        /// the same way.
        /// </summary>
        protected internal override void RaiseCellValueChanging(TreeListNode node, ColumnBase column, object? oldValue, object? value)
        {
            var e = new TreeListCellValueChangedEventArgs(node, (TreeListColumn)column, value, oldValue)
            {
                RoutedEvent = CellValueChangingEvent
            };
            RaiseEvent(e);
        }
        protected internal override void RaiseCellValueChanged(TreeListNode node, ColumnBase column, object? oldValue, object? value)
        {
            var e = new TreeListCellValueChangedEventArgs(node, (TreeListColumn)column, value, oldValue)
            {
                RoutedEvent = CellValueChangedEvent
            };
            RaiseEvent(e);
        }
        protected override bool AllowSortingCore => AllowSorting;
        /// <summary>
        ///   Gets or sets whether users are allowed to sort data.
        ///   This is a dependency property.
        /// </summary>
        public bool AllowSorting
        {
            get => GetValue(AllowSortingProperty);
            set => SetValue(AllowSortingProperty, value);
        }
        /// <summary>
        /// Fills the cached sort arguments with the two nodes and their values, runs any
        /// CustomColumnSort handlers, and returns Result. The base can check
        /// HasCustomSortingHandler before calling this for each comparison.
        /// </summary>
        internal protected override int? RaiseCustomColumnSort(TreeListColumn column, TreeListNode node1, TreeListNode node2, object? value1, object? value2)
        {
            if (sortEventArgs == null)
            {
                sortEventArgs = new TreeListCustomColumnSortEventArgs(column, node1, node2, value1, value2);
            }
            else
            {
                sortEventArgs.SetArgs(column, node1, node2, value1, value2);
            }
            CustomColumnSort?.Invoke(this, sortEventArgs);
            return sortEventArgs.Result;
        }
        /// <summary>
        /// Clears the cached sort arguments when the base calls it; the object itself is kept for
        /// reuse.
        /// </summary>
        protected override void ResetCustomColumnSortArgs()
        {
            sortEventArgs?.Clear();
        }
        protected internal override bool HasCustomSortingHandler => CustomColumnSort != null;
        public bool AllowColumnResizing
        {
            get => GetValue(AllowColumnResizingProperty);
            set => SetValue(AllowColumnResizingProperty, value);
        }
        public bool AllowColumnMoving
        {
            get => GetValue(AllowColumnMovingProperty);
            set => SetValue(AllowColumnMovingProperty, value);
        }
        public bool ShowBands
        {
            get => GetValue(ShowBandsProperty);
            set => SetValue(ShowBandsProperty, value);
        }
        public bool ShowBandSeparators
        {
            get => GetValue(ShowBandSeparatorsProperty);
            set => SetValue(ShowBandSeparatorsProperty, value);
        }
        public bool AllowBandResizing
        {
            get => GetValue(AllowBandResizingProperty);
            set => SetValue(AllowBandResizingProperty, value);
        }
        /// <summary>
        /// Cell navigation is in effect in Cell mode, or in any mode while the auto-filter row is
        /// focused.
        /// </summary>
        protected internal override bool IsCellNavigation => NavigationMode == NavigationMode.Cell || IsAutoFilterRowFocused;
        protected internal override bool AutoMoveRowFocusCore => AutoMoveRowFocus;
        protected internal override PopupMenu? ColumnMenuCore => ColumnMenu;
        /// <summary>
        /// These public accessors go straight to the base "Core" routines; the string overloads
        /// look the value up by field name instead of by column object.
        /// </summary>
        public object? GetCellValue(TreeListNode node, TreeListColumn column) => GetCellValueCore(node, column);
        public object? GetCellValue(TreeListNode node, string fieldName) => GetCellValueCore(node, fieldName);
        public string? GetCellDisplayText(TreeListNode node, TreeListColumn column) => GetCellDisplayTextCore(node, column);
        public string? GetCellDisplayText(TreeListNode node, string fieldName) => GetCellDisplayTextCore(node, fieldName);
        public void SetCellValue(TreeListNode node, TreeListColumn column, object? value)
        {
            SetCellValueCore(node, column, value);
        }
        public void SetCellValue(TreeListNode node, string fieldName, object? value)
        {
            SetCellValueCore(node, fieldName, value);
        }
        /// <summary>
        /// Resolves the column by field name through the Columns indexer. A missing column or a
        /// null node returns null without raising the event. Otherwise the arguments start with a
        /// null value and the get flag set to true, and whatever a handler stores in Value is
        /// returned.
        /// </summary>
        protected internal override object? GetUnboundData(TreeListNode node, string propertyName)
        {
            var column = Columns[propertyName];
            if (column == null || node == null)
            {
                return null;
            }
            var e = new TreeListUnboundColumnDataEventArgs(node, column, null, true);
            CustomUnboundColumnData?.Invoke(this, e);
            return e.Value;
        }
        /// <summary>
        /// The same lookup, but the arguments carry the new value with the flag false, so a handler
        /// can store it. A missing column or node makes the call a no-op.
        /// </summary>
        protected internal override void SetUnboundData(TreeListNode node, string propertyName, object? value)
        {
            var column = Columns[propertyName];
            if (column == null || node == null)
            {
                return;
            }
            CustomUnboundColumnData?.Invoke(this, new TreeListUnboundColumnDataEventArgs(node, column, value, false));
        }
        protected internal override bool HasCustomColumnDisplayTextHandler => CustomColumnDisplayText != null;
        /// <summary>
        /// Without a handler the incoming display text is returned unchanged and no arguments are
        /// allocated. Otherwise the cached arguments are filled, handlers run, Clear is called, and
        /// then DisplayText is read as the result.
        /// </summary>
        protected internal override string? RaiseCustomColumnDisplayText(TreeListNode node, TreeListColumn column, object? value, string? displayText)
        {
            if (!HasCustomColumnDisplayTextHandler)
            {
                return displayText;
            }
            if (customColumnDisplayTextEventArgs == null)
            {
                customColumnDisplayTextEventArgs = new TreeListCustomColumnDisplayTextEventArgs(node, column, value, displayText);
            }
            else
            {
                customColumnDisplayTextEventArgs.SetArgs(node, column, value, displayText);
            }
            CustomColumnDisplayText?.Invoke(this, customColumnDisplayTextEventArgs);
            customColumnDisplayTextEventArgs.Clear();
            return customColumnDisplayTextEventArgs.DisplayText;
        }
        public double FixedColumnSeparatorWidth
        {
            get => GetValue(FixedColumnSeparatorWidthProperty);
            set => SetValue(FixedColumnSeparatorWidthProperty, value);
        }
        /// <summary>
        ///   Gets the combined width of all visible columns fixed to the left within the horizontal scroll area.
        ///   This is a dependency property.
        /// </summary>
        public double FixedLeftColumnWidth
        {
            get => fixedLeftColumnWidth;
            private set => SetAndRaise(FixedLeftColumnWidthProperty, ref fixedLeftColumnWidth, value);
        }
        /// <summary>
        ///   Gets the combined width of all visible columns fixed to the right within the horizontal scroll area.
        ///   This is a dependency property.
        /// </summary>
        public double FixedRightColumnWidth
        {
            get => fixedRightColumnWidth;
            private set => SetAndRaise(FixedRightColumnWidthProperty, ref fixedRightColumnWidth, value);
        }
        /// <summary>
        ///   Gets or sets whether the horizontal scroll bar should stretch to the right and left edges of the grid control.
        ///   This is a dependency property.
        /// </summary>
        public bool ExtendScrollbarToFixedColumns
        {
            get => GetValue(ExtendScrollbarToFixedColumnsProperty);
            set => SetValue(ExtendScrollbarToFixedColumnsProperty, value);
        }
        public bool ShowColumnMenuFixedItem
        {
            get => GetValue(ShowColumnMenuFixedItemProperty);
            set => SetValue(ShowColumnMenuFixedItemProperty, value);
        }
        public bool AutoMoveRowFocus
        {
            get => GetValue(AutoMoveRowFocusProperty);
            set => SetValue(AutoMoveRowFocusProperty, value);
        }
        /// <summary>
        /// NavigationMode also controls editing through ActualAllowEditing and focus through the
        /// FocusedColumn setter; a change calls OnNavigationModeChanged.
        /// </summary>
        public NavigationMode NavigationMode
        {
            get => GetValue(NavigationModeProperty);
            set => SetValue(NavigationModeProperty, value);
        }

        public PopupMenu? ColumnMenu
        {
            get => GetValue(ColumnMenuProperty);
            set => SetValue(ColumnMenuProperty, value);
        }


        /// <summary>
        /// Hiding this row while it holds focus moves focus to the first visible node; see
        /// OnPropertyChanged.
        /// </summary>
        public bool ShowAutoFilterRow
        {
            get => GetValue(ShowAutoFilterRowProperty);
            set => SetValue(ShowAutoFilterRowProperty, value);
        }
        protected override bool ShowAutoFilterRowCore => ShowAutoFilterRow;

        /// <summary>
        ///   Gets or sets the name of a node column that displays a tree.
        ///   This is a dependency property.
        /// </summary>
        public string? TreeColumnFieldName
        {
            get => treeColumnFieldName;
            set => SetAndRaise(TreeColumnFieldNameProperty, ref treeColumnFieldName, value);
        }
        /// <summary>
        ///   Gets or sets whether to draw horizontal lines between rows.
        ///   This is a dependency property.
        /// </summary>
        public bool ShowHorizontalLines
        {
            get => GetValue(ShowHorizontalLinesProperty);
            set => SetValue(ShowHorizontalLinesProperty, value);
        }
        /// <summary>
        ///   Gets or sets whether to draw vertical lines between columns.
        ///   This is a dependency property.
        /// </summary>
        public bool ShowVerticalLines
        {
            get => GetValue(ShowVerticalLinesProperty);
            set => SetValue(ShowVerticalLinesProperty, value);
        }
        /// <summary>
        ///   Specifies whether to show a check box in the tree column header that checks or unchecks all nodes.
        ///   This is a dependency property.
        /// </summary>
        public bool ShowCheckAllNodesCheckBox
        {
            get => GetValue(ShowCheckAllNodesCheckBoxProperty);
            set => SetValue(ShowCheckAllNodesCheckBoxProperty, value);
        }
        /// <summary>
        ///   Gets or sets the width of the indicator that appears between columns when users drag a column header.
        ///   This is a dependency property.
        /// </summary>
        public double HeaderDropIndicatorWidth
        {
            get => GetValue(HeaderDropIndicatorWidthProperty);
            set => SetValue(HeaderDropIndicatorWidthProperty, value);
        }
        /// <summary>
        ///   Gets or sets whether columns are also generated automatically for service fields (key, parent, check box, node image, expand state and children fields).
        ///   This is a dependency property.
        /// </summary>
        public bool AutoGenerateServiceColumns
        {
            get => GetValue(AutoGenerateServiceColumnsProperty);
            set => SetValue(AutoGenerateServiceColumnsProperty, value);
        }

        /// <summary>
        ///   Gets or sets whether to automatically create columns based on the list of properties of items in the data control's Source.
        ///   This is a dependency property.
        /// </summary>
        public bool AutoGenerateColumns
        {
            get => GetValue(AutoGenerateColumnsProperty);
            set => SetValue(AutoGenerateColumnsProperty, value);
        }
        /// <summary>
        ///   Gets or sets whether to automatically create bands that repeat the structure of grid columns used at the current moment.
        ///   This is a dependency property.
        /// </summary>
        public bool AutoGenerateBands
        {
            get => GetValue(AutoGenerateBandsProperty);
            set => SetValue(AutoGenerateBandsProperty, value);
        }

        /// <summary>
        ///   Gets or sets whether horizontal virtualization is enabled.
        ///   This is a dependency property.
        /// </summary>
        public bool AllowHorizontalVirtualization
        {
            get => GetValue(AllowHorizontalVirtualizationProperty);
            set => SetValue(AllowHorizontalVirtualizationProperty, value);
        }
        /// <summary>
        ///   Gets or sets an IEnumerable collection that contains column descriptors.
        ///   This is a dependency property.
        /// </summary>
        public IEnumerable? ColumnsSource
        {
            get => columnsSource;
            set => SetAndRaise(ColumnsSourceProperty, ref columnsSource, value);
        }

        /// <summary>
        ///   Gets or sets a template used to create tree list columns for objects in the ColumnsSource collection.
        ///   This is a dependency property.
        /// </summary>
        public ITemplate<object?, TreeListColumn?>? ColumnTemplate
        {
            get => columnTemplate;
            set => SetAndRaise(ColumnTemplateProperty, ref columnTemplate, value);
        }

        /// <summary>
        ///   Gets or sets an IEnumerable collection that contains band descriptors.
        ///   This is a dependency property.
        /// </summary>
        public IEnumerable? BandsSource
        {
            get => bandsSource;
            set => SetAndRaise(BandsSourceProperty, ref bandsSource, value);
        }

        /// <summary>
        ///   Gets or sets a template used to create tree list bands for objects in the BandsSource collection.
        ///   This is a dependency property.
        /// </summary>
        public ITemplate<object?, TreeListBand?>? BandTemplate
        {
            get => bandTemplate;
            set => SetAndRaise(BandTemplateProperty, ref bandTemplate, value);
        }
        /// <summary>
        ///   Gets whether the filter panel is currently visible. This is a dependency property.
        /// </summary>
        public bool IsFilterPanelVisible
        {
            get => isFilterPanelVisible;
            private set => SetAndRaise(IsFilterPanelVisibleProperty, ref isFilterPanelVisible, value);
        }

        /// <summary>
        /// This member overrides the Avalonia.AvaloniaObject.OnPropertyChanged.
        /// </summary>
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);
            if (change.Property == NavigationModeProperty)
            {
                OnNavigationModeChanged();
            }
            if (change.Property == ShowHorizontalLinesProperty)
            {
                // Only row appearance depends on horizontal lines, so visible rows are refreshed
                // in place.
                UpdateVisibleRows(x => x.UpdateAppearanceProperties(), false);
            }
            // Vertical lines and band separators share one refresh: band separators, header line
            // visibility and the appearance of the cells in visible rows.
            if (change.Property == ShowVerticalLinesProperty || change.Property == ShowBandSeparatorsProperty)
            {
                UpdateBandsSeparators();
                UpdateColumnHeaders(c => c.UpdateVerticalLineVisibility());
                UpdateVisibleRows(x => x.UpdateCellsAppearance(), false);
            }
            if (change.Property == ShowCheckAllNodesCheckBoxProperty)
            {
                UpdateColumnHeaderCheckBox();
            }
            // If the auto-filter row is hidden while it holds focus, focus moves to the first
            // visible node so it does not stay on a row that is gone.
            if (change.Property == ShowAutoFilterRowProperty && IsInitialized && FocusedNode == AutoFilterNode && !ShowAutoFilterRow)
            {
                SetFirstVisibleNodeFocused();
            }
            if (change.Property == HeaderPanelMinHeightProperty)
            {
                UpdateColumnPanelMinHeight();
            }
            if (change.Property == ColumnMenuProperty)
            {
                OnColumnContextMenuChanged(change.GetOldValue<PopupMenu>());
            }
            // Forwarded only after initialization, with the old value cast to ColumnBase (null if
            // absent).
            if (change.Property == FocusedColumnProperty && IsInitialized)
            {
                OnFocusedColumnChanged(change.OldValue as ColumnBase);
            }
            // A new cell template needs every visible column to rebuild its cell editor and data.
            if (change.Property == CellTemplateProperty && IsInitialized)
            {
                VisibleColumns.ForEach(column => UpdateCellEditorAndData(column));
            }
            if (change.Property == AllowColumnResizingProperty)
            {
                UpdateColumnsLayout();
            }
            if (change.Property == TreeColumnFieldNameProperty && IsInitialized)
            {
                UpdateHierarchyColumn();
                UpdateColumnsLayout();
            }
            // Repopulates only when AutoGenerateColumns is true afterwards. Turning
            // AutoGenerateColumns off does not remove columns here. Example: enabling
            // AutoGenerateServiceColumns with auto-generation on adds the service columns.
            if (change.Property == AutoGenerateServiceColumnsProperty || change.Property == AutoGenerateColumnsProperty)
            {
                if (AutoGenerateColumns && IsInitialized)
                {
                    PopulateColumnsCore(false);
                }
            }
            // Turning AutoGenerateBands on after initialization repopulates columns, so bands are
            // regenerated along with them.
            if (change.Property == AutoGenerateBandsProperty && AutoGenerateBands && IsInitialized)
            {
                PopulateColumnsCore(false);
            }
            if (change.Property == ColumnsSourceProperty || change.Property == ColumnTemplateProperty)
            {
                InitializeColumnsSourceColumns();
            }
            if (change.Property == BandsSourceProperty || change.Property == BandTemplateProperty)
            {
                InitializeBandsSourceBands();
            }
            if (change.Property == AllowHorizontalVirtualizationProperty)
            {
                OnAllowHorizontalVirtualizationChanged();
            }
            if (change.Property == ShowBandsProperty)
            {
                UpdateBandControlVisibility();
            }
            if (change.Property == AllowBandResizingProperty)
            {
                UpdateBandsSizeGripVisibility();
            }
            if (change.Property == FilterPanelDisplayModeProperty)
            {
                UpdateFilterPanel();
            }
            if (change.Property == AllowColumnFilteringProperty)
            {
                OnAllowColumnFilteringChanged();
            }
            if (change.Property == ColumnFilterButtonDisplayModeProperty)
            {
                OnColumnFilterButtonDisplayModeChanged();
            }
            if (change.Property == ColumnFilterPopupModeProperty)
            {
                OnColumnFilterPopupModeChanged();
            }
            if (change.Property == ShowConditionInAutoFilterRowProperty)
            {
                UpdateShowConditionInAutoFilterRow();
            }
            if (change.Property == FixedColumnSeparatorWidthProperty)
            {
                UpdateColumnsLayout();
            }
            // Fixed column widths take part in the virtualizing panel's measure, so a change
            // schedules a new measure pass.
            if (change.Property == FixedLeftColumnWidthProperty || change.Property == FixedRightColumnWidthProperty)
            {
                VirtualizingControl?.InvalidateMeasure();
            }
            // True only when drag and drop is allowed and rows are dragged by a handle. Example:
            // AllowDragDrop true with RowDragMode Row gives false. AllowDragDropProperty comes
            // from the base class.
            if (change.Property == RowDragModeProperty || change.Property == AllowDragDropProperty)
            {
                // SetAndRaise raises a change of ShowRowIndicatorProperty, which comes back into
                // this method and reaches the branch below when the value actually changed.
                ShowRowIndicator = AllowDragDrop && RowDragMode == RowDragMode.DragHandle;
            }
            if (change.Property == ShowRowIndicatorProperty || change.Property == RowIndicatorWidthProperty)
            {
                OnRowIndicatorPropertyChangedCore();
            }
        }
        /// <summary>
        /// Column headers go into copied clipboard text only when ClipboardCopyHeaders is true;
        /// otherwise nothing is appended.
        /// </summary>
        protected override void AppendHeaderText(StringBuilder stringBuilder)
        {
            if (!ClipboardCopyHeaders)
            {
                return;
            }
            base.AppendHeaderText(stringBuilder);
        }
        /// <summary>
        /// During best fit the item is a node. The row control is initialized with that node before
        /// the cell takes the node's content, index and the column's value, so measurement sees the
        /// cell as a real row would show it.
        /// </summary>
        protected override void UpdateCellControlForBestFit(CellControl cellControl, object item)
        {
            var node = (TreeListNode)item;
            cellControl.RowControl.Initialize(node);
            cellControl.UpdateDataFromRow(node.Content, node.Index, GetCellValue(node, (TreeListColumn)cellControl.Column));
        }
        /// <summary>
        /// BestFit, BestFitAllColumns and ResetColumnWidth are public entry points to the base
        /// routines and add no checks of their own.
        /// </summary>
        public void BestFit(TreeListColumn column)
        {
            BestFitCore(column);
        }
        public void BestFitAllColumns()
        {
            BestFitAllColumnsCore();
        }
        public void ResetColumnWidth()
        {
            ResetColumnWidthCore();
        }
        /// <summary>
        /// Unwraps the first visible node to its data item; a null node gives null.
        /// </summary>
        protected override object? GetFirstVisibleRow() => ((TreeListNode?)base.GetFirstVisibleRow())?.Content;
        /// <summary>
        /// For the tree column, TotalIndentWidth is taken off the base width. Example: a base width
        /// of 180 with an indent total of 40 gives 140; other columns keep the base width.
        /// </summary>
        protected override double GetCellDesiredWidth(CellControl cellControl)
        {
            var result = base.GetCellDesiredWidth(cellControl);
            if (IsHierarchyColumn(cellControl.Column))
                result -= TotalIndentWidth;
            return result;
        }
        /// <summary>
        /// Only when neither the control nor the column sets a mode does the tree column default to
        /// Full. The enum is fully qualified because the BestFitMode property hides its type name
        /// in this class.
        /// </summary>
        protected override BestFitMode GetActualBestFitMode(ColumnBase column)
        {
            if (!BestFitMode.HasValue && !column.BestFitMode.HasValue)
            {
                if (IsHierarchyColumn(column))
                {
                    return Zenlavo.AvaloniaUI.Controls.DataControl.BestFitMode.Full;
                }
            }
            return base.GetActualBestFitMode(column);
        }

        /// <summary>
        /// Specifies whether to allow filtering columns of a tree list control via UI.
        /// This is a dependency property.
        /// </summary>
        public bool AllowColumnFiltering
        {
            get => GetValue(AllowColumnFilteringProperty);
            set => SetValue(AllowColumnFilteringProperty, value);
        }
        /// <summary>
        /// Specifies whether to include column headers when data that is selected from a tree list control is copied to the clipboard.
        /// This is a dependency property.
        /// </summary>
        public bool ClipboardCopyHeaders
        {
            get => GetValue(ClipboardCopyHeadersProperty);
            set => SetValue(ClipboardCopyHeadersProperty, value);
        }
        /// <summary>
        /// Gets or sets a column filter button display mode. This is a dependency property.
        /// </summary>
        public ColumnFilterButtonDisplayMode ColumnFilterButtonDisplayMode
        {
            get => GetValue(ColumnFilterButtonDisplayModeProperty);
            set => SetValue(ColumnFilterButtonDisplayModeProperty, value);
        }
        /// <summary>
        /// Gets or sets whether a column filter should be popup containing a list of distinct values, a text editor for specifying a filter condition, or both. This is a dependency property.
        /// </summary>
        public FilterPopupMode ColumnFilterPopupMode
        {
            get => GetValue(ColumnFilterPopupModeProperty);
            set => SetValue(ColumnFilterPopupModeProperty, value);
        }

        /// <summary>
        /// Specifies the mode in which the filter panel is displayed.
        /// This is a dependency property.
        /// </summary>
        public FilterPanelDisplayMode FilterPanelDisplayMode
        {
            get => GetValue(FilterPanelDisplayModeProperty);
            set => SetValue(FilterPanelDisplayModeProperty, value);
        }

        /// <summary>
        /// Gets the filter panel text. This is a dependency property.
        /// </summary>
        public string? FilterPanelText
        {
            get => filterPanelText;
            private set => SetAndRaise(FilterPanelTextProperty, ref filterPanelText, value);
        }

        /// <summary>
        /// Gets or sets whether a filter condition for each data row is displayed in the auto-filter row. 
        /// This is a dependency property.
        /// </summary>
        public bool ShowConditionInAutoFilterRow
        {
            get { return GetValue(ShowConditionInAutoFilterRowProperty); }
            set { SetValue(ShowConditionInAutoFilterRowProperty, value); }
        }
        override protected internal bool ShowConditionInAutoFilterRowCore => ShowConditionInAutoFilterRow;

        /// <summary>
        /// Gets or sets whether users are allowed to reset a column to its best size by double-clicking on the right part of the column header.
        /// This is a dependency property.
        /// </summary>
        public bool AllowBestFit
        {
            get { return GetValue(AllowBestFitProperty); }
            set { SetValue(AllowBestFitProperty, value); }
        }
        protected internal override bool AllowBestFitCore => AllowBestFit;
        /// <summary>
        /// Specifies the mode in which a best fit calculation is calculated.
        /// This is a dependency property.
        /// </summary>
        public BestFitMode? BestFitMode
        {
            get { return GetValue(BestFitModeProperty); }
            set { SetValue(BestFitModeProperty, value); }
        }
        protected override BestFitMode? BestFitModeCore => BestFitMode;
        /// <summary>
        /// Gets or sets whether users are allowed to reset column widths to their default values during interactive resizing (by double-clicking column headers).
        /// This is a dependency property.
        /// </summary>
        public bool AllowResetColumnWidth
        {
            get { return GetValue(AllowResetColumnWidthProperty); }
            set { SetValue(AllowResetColumnWidthProperty, value); }
        }
        protected internal override bool AllowResetColumnWidthCore => AllowResetColumnWidth;
        /// <summary>
        /// Gets or sets how rows are dragged: by the whole row or by a drag handle in the row indicator.
        /// This is a dependency property.
        /// </summary>
        public RowDragMode RowDragMode
        {
            get { return GetValue(RowDragModeProperty); }
            set { SetValue(RowDragModeProperty, value); }
        }
        protected internal override RowDragMode RowDragModeCore => RowDragMode;
        /// <summary>
        /// Gets or sets the width of the row indicator.
        /// This is a dependency property.
        /// </summary>
        public double RowIndicatorWidth
        {
            get { return GetValue(RowIndicatorWidthProperty); }
            set { SetValue(RowIndicatorWidthProperty, value); }
        }
        /// <summary>
        /// Reserves RowIndicatorWidth only in DragHandle mode and 0 otherwise. Example: DragHandle
        /// with the default 17 gives 17, Row gives 0.
        /// </summary>
        protected internal override double ActualRowIndicatorWidth => RowDragMode == RowDragMode.DragHandle ? RowIndicatorWidth : 0;
        /// <summary>
        /// Indicates whether the row indicator is shown.
        /// This is a dependency property.
        /// </summary>
        public bool ShowRowIndicator
        {
            get { return showRowIndicator; }
            private set { SetAndRaise(ShowRowIndicatorProperty, ref showRowIndicator, value); }
        }
        protected internal override bool ShowBandsCore => ShowBands;
        /// <summary>
        /// Both node check boxes and the check-all option must be on for the header check box to
        /// appear.
        /// </summary>
        private bool ActualShowCheckAllNodesCheckBox => ShowNodeCheckBoxes && ShowCheckAllNodesCheckBox;
        /// <summary>
        /// The check-all box is offered only in the header of the tree column; other columns follow
        /// the base rules.
        /// </summary>
        protected internal override bool CanShowCheckBoxInColumnHeader(ColumnBase column)
        {
            if (IsHierarchyColumn(column) && ActualShowCheckAllNodesCheckBox)
            {
                return true;
            }
            return base.CanShowCheckBoxInColumnHeader(column);
        }
        /// <summary>
        /// Walks the nodes with the iterator and skips null entries. The first node's IsChecked
        /// becomes the result; the first node that differs makes it null (mixed) and stops the
        /// walk. Example: true, true, false gives null, and true, true gives true. With no nodes
        /// the result is null.
        /// </summary>
        protected internal override bool? GetCheckAllCheckBoxState(ColumnBase column)
        {
            var result = (bool?)null;
            foreach (var node in new TreeListNodeIterator(Nodes, false))
            {
                if (node == null)
                {
                    continue;
                }
                var prevResult = result;
                result = node.IsChecked;
                if (prevResult.HasValue && prevResult != result)
                {
                    result = null;
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// True checks every node and false unchecks every node; there is no mixed setting from the
        /// header.
        /// </summary>
        protected internal override void SetCheckAllCheckBoxState(ColumnBase column, bool value)
        {
            if (value)
            {
                CheckAllNodes();
            }
            else
            {
                UncheckAllNodes();
            }
        }
        /// <summary>
        /// After the base records the change, the tree column header refreshes its check box, so
        /// the mixed state computed by GetCheckAllCheckBoxState stays current.
        /// </summary>
        protected internal override void OnNodeCheckStateChanged(TreeListNode node, bool updateData)
        {
            base.OnNodeCheckStateChanged(node, updateData);
            if (ActualShowCheckAllNodesCheckBox)
            {
                ColumnHeadersPanel?.UpdateContainer(HierarchyColumn, c => c.UpdateCheckBoxCheckState());
            }
        }
        /// <summary>
        /// Moves the cell focus forward or back through the base routine; the false argument is
        /// passed on as it stands.
        /// </summary>
        public void MoveNextCell()
        {
            MoveNextCellCore(false);
        }
        public void MovePrevCell()
        {
            MovePrevCellCore(false);
        }
        /// <summary>
        /// Exposes the base class serializationInfo field. OnSerializePropertiesCore registers it
        /// as content, so saved layouts include it.
        /// </summary>
        public object? SerializationInfo
        {
            get { return serializationInfo; }
        }
        protected override void OnSerializePropertiesCore(SerializePropertiesEventArgs e)
        {
            base.OnSerializePropertiesCore(e);
            e.AddSerializableProperty(nameof(SerializationInfo), SerializationVisibility.Content);
        }
        /// <summary>
        /// Uses SerializationSettings.Default and writes under the root name "TreeListControl".
        /// </summary>
        public void SaveLayout(Stream stream)
        {
            SaveLayout(stream, SerializationSettings.Default);
        }
        public void SaveLayout(Stream stream, SerializationSettings? settings)
        {
            SerializationManager.Serialize(this, stream, "TreeListControl", settings);
        }
        public void RestoreLayout(Stream stream)
        {
            RestoreLayout(stream, SerializationSettings.Default);
        }
        /// <summary>
        /// Reads a layout from the stream back into this control through SerializationManager.
        /// </summary>
        public void RestoreLayout(Stream stream, SerializationSettings settings)
        {
            SerializationManager.Deserialize(this, stream, settings);
        }


        /// <summary>
        /// FileMode.Create replaces any existing file. FileShare.Read lets other readers open it
        /// during the write, and the using declaration closes the file after the export returns or
        /// throws.
        /// </summary>
        public void ExportToXlsx(string fileName, XlsxExportOptions? options = null)
        {
            using var stream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Read);
            ExportToXlsx(stream, options);
        }
        /// <summary>
        /// Null options are replaced by newly built defaults before the base export runs;
        /// ExportToImages, by contrast, passes its options through as given.
        /// </summary>
        public void ExportToXlsx(Stream stream, XlsxExportOptions? options = null)
        {
            ExportToXlsxCore(stream, options ?? new XlsxExportOptions());
        }
        public void ExportToPdf(string fileName, PageExportOptions? options = null)
        {
            using var stream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Read);
            ExportToPdf(stream, options);
        }
        public void ExportToPdf(Stream stream, PageExportOptions? options = null)
        {
            ExportToPdfCore(stream, options ?? new PageExportOptions());
        }
        public void ExportToImages(string directory, string fileNameFormat, ImageExportOptions? options = null)
        {
            ExportToImagesCore(directory, fileNameFormat, options);
        }
        /// <summary>
        /// Export uses a tree-list-specific exporter that the base creates through this factory.
        /// </summary>
        protected override DataControlExporter CreateExporter() =>
            new TreeListExporter(this);
        /// <summary>
        /// These Core properties let the base write the read-only public properties, whose private
        /// setters raise the property change notifications.
        /// </summary>
        protected internal override bool IsFilterPanelVisibleCore
        {
            get => IsFilterPanelVisible;
            set => IsFilterPanelVisible = value;
        }
        protected internal override string? FilterPanelTextCore
        {
            get => FilterPanelText;
            set => FilterPanelText = value;
        }
        protected internal override double FixedLeftColumnWidthCore
        {
            get => FixedLeftColumnWidth;
            set => FixedLeftColumnWidth = value;
        }
        protected internal override double FixedRightColumnWidthCore
        {
            get => FixedRightColumnWidth;
            set => FixedRightColumnWidth = value;
        }
        protected internal override FilterPanelDisplayMode FilterPanelDisplayModeCore => FilterPanelDisplayMode;
        /// <summary>
        /// Order matters: nodes are sorted and filtered first, so summaries and footers are
        /// computed over the new visible set; then visible nodes and layout are rebuilt; then cells
        /// are reread.
        /// </summary>
        protected override void UpdateData(bool restoreState = true)
        {
            SortAndFilterNodes(Nodes);
            ProcessDataChange();
            UpdateVisibleNodesAndLayout(true);
            // Item changes made while updates were locked reached no row, so the visible rows read their cells again.
            UpdateVisibleRows(row => row.UpdateCellsData());
        }
        /// <summary>
        /// With a field name only the summaries on that field are rebuilt; without one all are.
        /// Footers are refreshed either way.
        /// </summary>
        protected override void ProcessDataChange(string? fieldName = null)
        {
            summaryHelper.UpdateTotalSummaries(fieldName);
            RefreshFooterCells();
        }
        protected override object? GetTotalSummaryValueCore(SummaryItem item) => summaryHelper.GetTotalSummaryValue(item);
        /// <summary>
        /// Maps each SummaryItem to its accumulated Summary. It is keyed by the item instance, so
        /// values are found only through the same item objects that were accumulated.
        /// </summary>
        class SummaryHelper
        {
            readonly TreeListControl treeList;
            readonly Dictionary<SummaryItem, Summary> totalSummaries;
            public SummaryHelper(TreeListControl treeList)
            {
                this.treeList = treeList;
                totalSummaries = new Dictionary<SummaryItem, Summary>();
            }
            /// <summary>
            /// An item that has not been accumulated yet, or was dropped by a full rebuild, gives
            /// null.
            /// </summary>
            public object? GetTotalSummaryValue(SummaryItem item)
            {
                if (!totalSummaries.TryGetValue(item, out var summary))
                {
                    return null;
                }
                return summary.GetValue();
            }
            /// <summary>
            /// A field name rebuilds only the items for that field and overwrites their entries,
            /// leaving the others as they were. No field name clears the dictionary first, so items
            /// removed from the collection disappear.
            /// </summary>
            public void UpdateTotalSummaries(string? fieldName)
            {
                if (!string.IsNullOrEmpty(fieldName))
                {
                    BuildTotalSummaries(treeList.TotalSummariesCore.Where(x => x.FieldName == fieldName));
                }
                else
                {
                    totalSummaries.Clear();
                    BuildTotalSummaries(treeList.TotalSummariesCore);
                }
            }
            /// <summary>
            /// An empty item set returns early, so a field name that matches no summary item leaves
            /// the dictionary unchanged.
            /// </summary>
            void BuildTotalSummaries(IEnumerable<SummaryItem> sumItems)
            {
                if (!sumItems.Any())
                {
                    return;
                }
                var summaries = AccumulateTotalSummaries(sumItems);
                foreach (var pair in summaries)
                {
                    totalSummaries[pair.Item1] = pair.Item2;
                }
            }
            /// <summary>
            /// Creates one fresh Summary per item from its SummaryType. The visible nodes are
            /// walked once, and each non-custom item accumulates that node's value for its field.
            /// Example: two visible nodes and one Sum item on "Price" give two Accumulate calls.
            /// </summary>
            List<(SummaryItem, Summary)> AccumulateTotalSummaries(IEnumerable<SummaryItem> sumItems)
            {
                var summaries = sumItems.Select(x => (x, Summary.CreateInstance(x.SummaryType))).ToList();
                foreach (var node in (new TreeListNodeIterator(treeList.Nodes, false)).Where(x => x != null && x.IsVisible).OfType<TreeListNode>())
                {
                    foreach (var summary in summaries.Where(x => !x.Item1.IsCustom))
                    {
                        var value = treeList.GetCellValueCore(node, summary.Item1.FieldName!);
                        summary.Item2.Accumulate(value);
                    }
                }
                // Each custom item accumulates once, with the value its CustomSummary handler
                // returns, instead of once per node.
                foreach (var summary in summaries.Where(x => x.Item1.IsCustom))
                {
                    // The node sequence passed to the handler is lazy, so nodes are filtered for
                    // visibility only as the handler enumerates them.
                    var customSummaryValue = treeList.RaiseCustomSummary(
                        summary.Item1,
                        new TreeListNodeIterator(treeList.Nodes, false).Where(x => x != null && x.IsVisible).OfType<TreeListNode>());
                    summary.Item2.Accumulate(customSummaryValue);
                }
                return summaries;
            }
        }
        /// <summary>
        /// Returns whatever SummaryValue holds after the handlers run; that single value feeds the
        /// custom item's Summary.
        /// </summary>
        object? RaiseCustomSummary(SummaryItem summaryItem, IEnumerable<TreeListNode> nodes)
        {
            var e = new TreeListCustomSummaryEventArgs(summaryItem, nodes);
            CustomSummary?.Invoke(this, e);
            return e.SummaryValue;
        }
        /// <summary>
        /// Internal entry point that returns the same value as GetTotalSummaryValueCore for one
        /// summary item.
        /// </summary>
        internal object? GetTotalSummaryValue(SummaryItem item) => GetTotalSummaryValueCore(item);
        protected internal override bool AllowHorizontalVirtualizationCore => AllowHorizontalVirtualization;
        protected internal override bool ShowHorizontalLinesCore => ShowHorizontalLines;
        protected internal override bool ShowVerticalLinesCore => ShowVerticalLines;
        protected internal override bool ShowBandSeparatorsCore => ShowBandSeparators;
        protected internal override bool AllowBandResizingCore => AllowBandResizing;
        protected internal override double FixedColumnSeparatorWidthCore => FixedColumnSeparatorWidth;
        /// <summary>
        /// The base reads the left fixed area width from the same value as FixedLeftColumnWidth.
        /// </summary>
        protected internal override double ActualFixedLeftWidth => FixedLeftColumnWidthCore;
        protected internal override bool AllowColumnMovingCore => AllowColumnMoving;
        protected internal override bool AllowColumnResizingCore => AllowColumnResizing;
        protected internal override double HeaderDropIndicatorWidthCore => HeaderDropIndicatorWidth;
        protected internal override bool AllowColumnFilteringCore => AllowColumnFiltering;
        protected internal override ColumnFilterButtonDisplayMode ColumnFilterButtonDisplayModeCore => ColumnFilterButtonDisplayMode;
        protected internal override FilterPopupMode ColumnFilterPopupModeCore => ColumnFilterPopupMode;
    }
}
