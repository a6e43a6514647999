/*
 * Implements a grouped, virtualized data grid on top of DataControlBase. It declares the grid's
 * Avalonia styled and direct properties and routed events, and feeds them to the base class
 * through the many "Core" overrides. Row work is delegated to the GridDataController built in the
 * constructor: data source, sorting, filtering, grouping, summaries, cell values, and the mapping
 * between row, visible and source indexes. Focus is held as a row index plus a column, and both
 * setters go through editor close or commit before they change. OnPropertyChanged routes each
 * property change to a layout, row or data update. The rest covers the group panel, row drag and
 * drop, clipboard text, export and layout serialization.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Input.Platform;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Metadata;
using Avalonia.Threading;
using Avalonia.Controls.Templates;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.Data.Filtering;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.DataControl.Data;
using Zenlavo.AvaloniaUI.Controls.DataControl.Data.Utils;
using Zenlavo.AvaloniaUI.Controls.DataControl.Internal;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;
using Zenlavo.AvaloniaUI.Controls.DataGrid.Internal;
using Zenlavo.AvaloniaUI.Controls.DataGrid.Visuals;
using Zenlavo.AvaloniaUI.Controls.Serialization;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.Common.Contracts.Internal.Mvvm;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid;

/// <summary>
/// Many IDataControl members are implemented explicitly at the bottom of the class. This lets the
/// data controller call back into the grid for custom sort, group, filter, summary and display text
/// without those hooks becoming public.
/// </summary>
public class DataGridControl : DataControlBase, IDataControl {
  /// <summary>
  /// Sentinel for "no row", used for focus, failed lookups and drop targets. It differs from the -1
  /// that some DataController lookups return, and GetCustomCellDisplayText and GetSelectedItems
  /// check for that -1 separately.
  /// </summary>
  public const int InvalidRowIndex = Int32.MinValue;
  
  public static readonly StyledProperty<NavigationMode> NavigationModeProperty = AvaloniaProperty.Register<DataGridControl, NavigationMode>(nameof(NavigationMode), NavigationMode.Cell);
  
  public static readonly StyledProperty<bool> AllowColumnResizingProperty = 
    AvaloniaProperty.Register<DataGridControl, bool>(nameof(AllowColumnResizing), true);

  public static readonly StyledProperty<bool> AllowColumnMovingProperty =
    AvaloniaProperty.Register<DataGridControl, bool>(nameof(AllowColumnMoving), true);

  public static readonly StyledProperty<bool> ShowColumnHeadersProperty =
    AvaloniaProperty.Register<DataGridControl, bool>(nameof(ShowColumnHeaders), true);
  
  public static readonly StyledProperty<double> HeaderPanelMinHeightProperty =
    AvaloniaProperty.Register<DataGridControl, double>(nameof(HeaderPanelMinHeight), 28);

  internal static readonly StyledProperty<bool> ShowTotalSummariesProperty =
    AvaloniaProperty.Register<DataGridControl, bool>(nameof(ShowTotalSummaries), false);

  public static readonly StyledProperty<bool> ShowBandsProperty =
    AvaloniaProperty.Register<DataGridControl, bool>(nameof(ShowBands), true);
  
  public static readonly StyledProperty<bool> ShowBandSeparatorsProperty =
    AvaloniaProperty.Register<DataGridControl, bool>(nameof(ShowBandSeparators), false);
  
  public static readonly StyledProperty<bool> AllowBandResizingProperty =
    AvaloniaProperty.Register<DataGridControl, bool>(nameof(AllowBandResizing), true);
  
  public static readonly StyledProperty<double> FixedColumnSeparatorWidthProperty =
    AvaloniaProperty.Register<DataGridControl, double>(nameof(FixedColumnSeparatorWidth), 3d);
  
  public static readonly StyledProperty<bool> AllowSortingProperty =
    AvaloniaProperty.Register<DataGridControl, bool>(nameof(AllowSorting), true);

  public static readonly StyledProperty<bool> AllowGroupingProperty =
    AvaloniaProperty.Register<DataGridControl, bool>(nameof(AllowGrouping), true);

  public static readonly StyledProperty<bool> AutoGenerateColumnsProperty =
    AvaloniaProperty.Register<DataGridControl, bool>(nameof(AutoGenerateColumns), false);

  public static readonly StyledProperty<bool> AutoGenerateBandsProperty =
    AvaloniaProperty.Register<DataGridControl, bool>(nameof(AutoGenerateBands), true);

  public static readonly StyledProperty<bool> ShowAutoFilterRowProperty =
    AvaloniaProperty.Register<DataGridControl, bool>(nameof(ShowAutoFilterRow), false);

  public static readonly StyledProperty<int> GroupCountProperty =
    AvaloniaProperty.Register<DataGridControl, int>(nameof(GroupCount), 0);
  
  public static readonly StyledProperty<bool> AutoExpandAllGroupsProperty =
    AvaloniaProperty.Register<DataGridControl, bool>(nameof(AutoExpandAllGroups), false);
  
  public static readonly StyledProperty<double> HeaderDropIndicatorWidthProperty =
    AvaloniaProperty.Register<DataGridControl, double>(nameof(HeaderDropIndicatorWidth), 2.0);

  public static readonly StyledProperty<bool> AllowDragDropProperty =
    AvaloniaProperty.Register<DataGridControl, bool>(nameof(AllowDragDrop), false);

  public static readonly StyledProperty<bool> UsePlatformRowDragDropProperty =
    AvaloniaProperty.Register<DataGridControl, bool>(nameof(UsePlatformRowDragDrop), false);

  public static readonly StyledProperty<bool> AllowDragDropSortedRowsProperty =
    AvaloniaProperty.Register<DataGridControl, bool>(nameof(AllowDragDropSortedRows), false);

  public static readonly StyledProperty<bool> AllowScrollingOnDragProperty =
    AvaloniaProperty.Register<DataGridControl, bool>(nameof(AllowScrollingOnDrag), true);

  public static readonly StyledProperty<bool> AutoExpandOnDragProperty =
    AvaloniaProperty.Register<DataGridControl, bool>(nameof(AutoExpandOnDrag), true);

  /// <summary>
  /// The coerce callback clamps negative values to zero, so -500 is stored as 0. The default is
  /// 2000.
  /// </summary>
  public static readonly StyledProperty<double> AutoExpandDelayOnDragProperty =
    AvaloniaProperty.Register<DataGridControl, double>(nameof(AutoExpandDelayOnDrag), 2000, coerce: (s, v) => Math.Max(0, v));

  public static readonly StyledProperty<bool> AllowHorizontalVirtualizationProperty =
    AvaloniaProperty.Register<DataGridControl, bool>(nameof(AllowHorizontalVirtualization), true);
  
  public static readonly StyledProperty<bool> AllowColumnFilteringProperty =
    AvaloniaProperty.Register<DataGridControl, bool>(nameof(AllowColumnFiltering), true);
  
  public static readonly StyledProperty<ColumnFilterButtonDisplayMode> ColumnFilterButtonDisplayModeProperty =
    AvaloniaProperty.Register<DataGridControl, ColumnFilterButtonDisplayMode>(nameof(ColumnFilterButtonDisplayMode), ColumnFilterButtonDisplayMode.Auto);

  public static readonly StyledProperty<FilterPopupMode> ColumnFilterPopupModeProperty =
    AvaloniaProperty.Register<DataGridControl, FilterPopupMode>(nameof(ColumnFilterPopupMode), FilterPopupMode.List);

  public static readonly StyledProperty<bool> ShowConditionInAutoFilterRowProperty =
    AvaloniaProperty.Register<DataGridControl, bool>(nameof(ShowConditionInAutoFilterRow), false);

  public static readonly StyledProperty<bool> AllowBestFitProperty =
    AvaloniaProperty.Register<DataGridControl, bool>(nameof(AllowBestFit), true);

  public static readonly StyledProperty<BestFitMode?> BestFitModeProperty =
    AvaloniaProperty.Register<DataGridControl, BestFitMode?>(nameof(BestFitMode), null);
  
  public static readonly StyledProperty<bool> AllowResetColumnWidthProperty =
    AvaloniaProperty.Register<DataGridControl, bool>(nameof(AllowResetColumnWidth), true);
  
  public static readonly StyledProperty<RowDragMode> RowDragModeProperty =
    AvaloniaProperty.Register<DataGridControl, RowDragMode>(nameof(RowDragMode), RowDragMode.Row);

  public static readonly StyledProperty<double> RowIndicatorWidthProperty =
    AvaloniaProperty.Register<DataGridControl, double>(nameof(RowIndicatorWidth), 17.0);

  /// <summary>
  /// Read-only direct property. OnPropertyChanged recomputes it whenever AllowDragDrop or
  /// RowDragMode changes.
  /// </summary>
  public static readonly DirectProperty<DataGridControl, bool> ShowRowIndicatorProperty =
    AvaloniaProperty.RegisterDirect<DataGridControl, bool>(nameof(ShowRowIndicator),
      o => o.ShowRowIndicator);

  /// <summary>
  /// The CLR setter can refuse a value (see FocusedColumn), so a binding that writes here may read
  /// back the old column.
  /// </summary>
  public static readonly DirectProperty<DataGridControl, GridColumn> FocusedColumnProperty =
    AvaloniaProperty.RegisterDirect<DataGridControl, GridColumn>(nameof(FocusedColumn),
      o => o.FocusedColumn, (o,v) => o.FocusedColumn = v);

  /// <summary>
  /// Binds two-way by default. The setter refuses the change when editing cannot be committed,
  /// leaving the previous row focused.
  /// </summary>
  public static readonly DirectProperty<DataGridControl, int> FocusedRowIndexProperty =
    AvaloniaProperty.RegisterDirect<DataGridControl, int>(nameof(FocusedRowIndex),
      o => o.FocusedRowIndex, (o,v) => o.FocusedRowIndex = v, defaultBindingMode: BindingMode.TwoWay);

  /// <summary>
  /// Setting this, or ColumnTemplate, makes OnPropertyChanged rebuild the columns taken from the
  /// source.
  /// </summary>
  public static readonly DirectProperty<DataGridControl, IEnumerable> ColumnsSourceProperty =
    AvaloniaProperty.RegisterDirect<DataGridControl, IEnumerable>(nameof(ColumnsSource),
      o => o.ColumnsSource, (o,v) => o.ColumnsSource = v);
  
  public static readonly DirectProperty<DataGridControl, ITemplate<object, GridColumn>?> ColumnTemplateProperty =
    AvaloniaProperty.RegisterDirect<DataGridControl, ITemplate<object, GridColumn>?>(nameof(ColumnTemplate),
      o => o.ColumnTemplate, (o,v) => o.ColumnTemplate = v);
  
  /// <summary>
  /// Setting this, or BandTemplate, makes OnPropertyChanged rebuild the bands taken from the
  /// source.
  /// </summary>
  public static readonly DirectProperty<DataGridControl, IEnumerable> BandsSourceProperty =
    AvaloniaProperty.RegisterDirect<DataGridControl, IEnumerable>(nameof(BandsSource),
      o => o.BandsSource, (o,v) => o.BandsSource = v);
  
  public static readonly DirectProperty<DataGridControl, ITemplate<object, GridBand>?> BandTemplateProperty =
    AvaloniaProperty.RegisterDirect<DataGridControl, ITemplate<object, GridBand>?>(nameof(BandTemplate),
      o => o.BandTemplate, (o,v) => o.BandTemplate = v);

  /// <summary>
  /// Read-only to callers. The base class sets it through IsFilterPanelVisibleCore.
  /// </summary>
  public static readonly DirectProperty<DataGridControl, bool> IsFilterPanelVisibleProperty =
    AvaloniaProperty.RegisterDirect<DataGridControl, bool>(nameof(IsFilterPanelVisible),
      o => o.IsFilterPanelVisible);

  /// <summary>
  /// Read-only to callers. The base class writes it through FilterPanelTextCore.
  /// </summary>
  public static readonly DirectProperty<DataGridControl, string> FilterPanelTextProperty =
    AvaloniaProperty.RegisterDirect<DataGridControl, string>(nameof(FilterPanelText),
      o => o.FilterPanelText);
  
  /// <summary>
  /// Read-only. Written through FixedLeftColumnWidthCore, and a change invalidates the measure of
  /// the virtualizing control.
  /// </summary>
  public static readonly DirectProperty<DataGridControl, double> FixedLeftColumnWidthProperty =
    AvaloniaProperty.RegisterDirect<DataGridControl, double>(nameof(FixedLeftColumnWidth), o => o.FixedLeftColumnWidth);
  
  public static readonly DirectProperty<DataGridControl, double> FixedRightColumnWidthProperty =
    AvaloniaProperty.RegisterDirect<DataGridControl, double>(nameof(FixedRightColumnWidth), o => o.FixedRightColumnWidth);

  public static readonly StyledProperty<bool> ExtendScrollbarToFixedColumnsProperty =
    AvaloniaProperty.Register<DataGridControl, bool>(nameof(ExtendScrollbarToFixedColumns), false);
  
  public static readonly StyledProperty<FilterPanelDisplayMode> FilterPanelDisplayModeProperty =
    AvaloniaProperty.Register<DataGridControl, FilterPanelDisplayMode>(nameof(FilterPanelDisplayMode), FilterPanelDisplayMode.Auto);

  public static readonly StyledProperty<bool> ShowHorizontalLinesProperty =
    AvaloniaProperty.Register<DataGridControl, bool>(nameof(ShowHorizontalLines), true);
  
  public static readonly StyledProperty<bool> ShowVerticalLinesProperty =
    AvaloniaProperty.Register<DataGridControl, bool>(nameof(ShowVerticalLines), true);

  public static readonly StyledProperty<bool> ShowGroupedColumnsProperty =
    AvaloniaProperty.Register<DataGridControl, bool>(nameof(ShowGroupedColumns), false);

  public static readonly StyledProperty<bool> ShowGroupPanelProperty =
    AvaloniaProperty.Register<DataGridControl, bool>(nameof(ShowGroupPanel), true);

  public static readonly StyledProperty<bool> ClipboardCopyHeadersProperty =
    AvaloniaProperty.Register<DataGridControl, bool>(nameof(ClipboardCopyHeaders), true);

  public static readonly StyledProperty<IDataTemplate?> CellTemplateProperty =
    AvaloniaProperty.Register<DataGridControl, IDataTemplate?>(nameof(CellTemplate));
  
  public static readonly StyledProperty<PopupMenu?> ColumnMenuProperty = AvaloniaProperty.Register<DataGridControl, PopupMenu?>(nameof(ColumnMenu));
  
  public static readonly StyledProperty<bool> ShowColumnMenuFixedItemProperty = AvaloniaProperty.Register<DataGridControl, bool>(nameof(ShowColumnMenuFixedItem));
  
  public static readonly StyledProperty<PopupMenu?> RowCellMenuProperty = AvaloniaProperty.Register<DataGridControl, PopupMenu?>(nameof(RowCellMenu));
  
  /// <summary>
  /// Every routed event of this grid uses the Direct strategy, so only handlers attached to this
  /// control run; nothing bubbles or tunnels.
  /// </summary>
  public static readonly RoutedEvent<DataGridShowingEditorEventArgs> ShowingEditorEvent=
      RoutedEvent.Register<DataGridControl, DataGridShowingEditorEventArgs>(nameof(ShowingEditor), RoutingStrategies.Direct);
  
  public static readonly RoutedEvent<DataGridEditorEventArgs> ShownEditorEvent=
      RoutedEvent.Register<DataGridControl, DataGridEditorEventArgs>(nameof(ShownEditor), RoutingStrategies.Direct);
  
  public static readonly RoutedEvent<DataGridEditorEventArgs> HiddenEditorEvent=
      RoutedEvent.Register<DataGridControl, DataGridEditorEventArgs>(nameof(HiddenEditor), RoutingStrategies.Direct);
  
  public static readonly RoutedEvent<DataGridCellValueChangedEventArgs> CellValueChangingEvent=
      RoutedEvent.Register<DataGridControl, DataGridCellValueChangedEventArgs>(nameof(CellValueChanging), RoutingStrategies.Direct);
  
  public static readonly RoutedEvent<DataGridCellValueChangedEventArgs> CellValueChangedEvent=
      RoutedEvent.Register<DataGridControl, DataGridCellValueChangedEventArgs>(nameof(CellValueChanged), RoutingStrategies.Direct);

  public static readonly RoutedEvent<DataGridRowClickEventArgs> RowClickEvent =
          RoutedEvent.Register<DataGridControl, DataGridRowClickEventArgs>(nameof(RowClick), RoutingStrategies.Direct);

  public static readonly RoutedEvent<DataGridSelectionChangedEventArgs> SelectionChangedEvent =
          RoutedEvent.Register<DataGridControl, DataGridSelectionChangedEventArgs>(nameof(SelectionChanged), RoutingStrategies.Direct);

  public static readonly RoutedEvent<DataGridStartDragEventArgs> StartDragEvent =
          RoutedEvent.Register<DataGridControl, DataGridStartDragEventArgs>(
                  nameof(StartDrag),
                  RoutingStrategies.Direct
          );

  public static readonly RoutedEvent<DataGridDragEventArgs> DragOverEvent =
          RoutedEvent.Register<DataGridControl, DataGridDragEventArgs>(
                  nameof(DragOver),
                  RoutingStrategies.Direct);

  public static readonly RoutedEvent<DataGridDragEventArgs> DropEvent =
          RoutedEvent.Register<DataGridControl, DataGridDragEventArgs>(
                  nameof(Drop),
                  RoutingStrategies.Direct);
  
  public static readonly RoutedEvent<DataGridCompleteDragDropEventArgs> CompleteDragDropEvent =
          RoutedEvent.Register<DataGridControl, DataGridCompleteDragDropEventArgs>(
                  nameof(CompleteDragDrop),
                  RoutingStrategies.Direct);

  GridColumn? focusedColumn;
  /// <summary>
  /// Starts with no focused row. InitializeFocusedRowIndex later picks one once data is available.
  /// </summary>
  int focusedRowIndex = InvalidRowIndex;

  /// <summary>
  /// Breaks the two-way sync between FocusedRowIndex and FocusedItem. UpdateFocusedItem and
  /// OnFocusedItemChanged each run inside DoLockedActionIfNotLocked, so setting one from the other
  /// does not loop back.
  /// </summary>
  Locker updateFocusedItemLocker = new Locker();
  /// <summary>
  /// One entry per grouped column, with its nesting level. It is the ItemsSource of the group panel
  /// and is rebuilt by RebuildGroupedColumns. AppendSelectedItemText indexes it by a group row's
  /// level.
  /// </summary>
  internal LockableObservableCollection<GridColumnData> GroupedColumns { get; }
    string? filterPanelText;
    bool showRowIndicator;
    bool isFilterPanelVisible;

  /// <summary>
  /// The data controller is created first because the property overrides below read it. Its
  /// TotalSummariesChanged event refreshes the footer cells.
  /// </summary>
  public DataGridControl() {
    DataController = new GridDataController(this);
    DataController.TotalSummariesChanged += OnTotalSummariesChanged;
    GroupedColumns = new LockableObservableCollection<GridColumnData>();
    GroupSummaries = new SummaryCollection();
  }

  /// <summary>
  /// Total summaries are kept by the base class. Group summaries are owned by this grid.
  /// </summary>
  internal SummaryCollection TotalSummaries => TotalSummariesCore;

  internal SummaryCollection GroupSummaries { get; init; }
  public bool ShowColumnHeaders {
    get => GetValue(ShowColumnHeadersProperty);
    set => SetValue(ShowColumnHeadersProperty, value);
  }

  internal bool ShowTotalSummaries {
    get => GetValue(ShowTotalSummariesProperty);
    set => SetValue(ShowTotalSummariesProperty, value);
  }
  
  public bool ShowBands {
    get => GetValue(ShowBandsProperty);
    set => SetValue(ShowBandsProperty, value);
  }
  
  public bool ShowBandSeparators {
    get => GetValue(ShowBandSeparatorsProperty);
    set => SetValue(ShowBandSeparatorsProperty, value);
  }
  
  public bool AllowBandResizing {
    get => GetValue(AllowBandResizingProperty);
    set => SetValue(AllowBandResizingProperty, value);
  }
  
  public double FixedColumnSeparatorWidth {
    get => GetValue(FixedColumnSeparatorWidthProperty);
    set => SetValue(FixedColumnSeparatorWidthProperty, value);
  }

  public bool AutoGenerateColumns {
    get => GetValue(AutoGenerateColumnsProperty);
    set => SetValue(AutoGenerateColumnsProperty, value);
  }
  
  public bool AutoGenerateBands {
    get => GetValue(AutoGenerateBandsProperty);
    set => SetValue(AutoGenerateBandsProperty, value);
  }

  public bool ShowAutoFilterRow {
    get => GetValue(ShowAutoFilterRowProperty);
    set => SetValue(ShowAutoFilterRowProperty, value);
  }

  public int GroupCount {
    get => GetValue(GroupCountProperty);
    set => SetValue(GroupCountProperty, value);
  }

  public bool AutoExpandAllGroups {
    get => GetValue(AutoExpandAllGroupsProperty);
    set => SetValue(AutoExpandAllGroupsProperty, value);
  }
  
  public double HeaderDropIndicatorWidth {
    get => GetValue(HeaderDropIndicatorWidthProperty);
    set => SetValue(HeaderDropIndicatorWidthProperty, value);
  }
  
  public double HeaderPanelMinHeight {
    get => GetValue(HeaderPanelMinHeightProperty);
    set => SetValue(HeaderPanelMinHeightProperty, value);
  }
  
  /// <summary>
  /// The change is ignored when the value is the same, or when CloseEditor returns false. A
  /// non-null column is also refused if it disallows focus, or if row navigation is active and the
  /// auto filter row is not focused. CloseEditor runs for any new value, even one refused
  /// afterwards. Clearing to null is accepted once the editor closes. For example, in row mode
  /// setting a column is ignored, while setting null clears the focus.
  /// </summary>
  public GridColumn? FocusedColumn {
    get => focusedColumn;
    set {
      if(focusedColumn == value || !CloseEditor() || value != null && (!value.AllowFocus || !IsCellNavigation && !IsAutoFilterRowFocused)) return;
      SetAndRaise(FocusedColumnProperty, ref focusedColumn, value);
    }
  }

  /// <summary>
  /// CommitEditing must succeed before the row changes. This grid's CommitEditing override also
  /// ends row editing in the data controller. The rest of the reaction runs from OnPropertyChanged
  /// through OnFocusedRowIndexChanged.
  /// </summary>
  public int FocusedRowIndex {
    get => focusedRowIndex;
    set {
      if(FocusedRowIndex == value || !CommitEditing()) return;
      SetAndRaise(FocusedRowIndexProperty, ref focusedRowIndex, value);
    }
  }
  
  public bool ShowHorizontalLines {
    get => GetValue(ShowHorizontalLinesProperty);
    set => SetValue(ShowHorizontalLinesProperty, value);
  }
  
  public bool ShowVerticalLines {
    get => GetValue(ShowVerticalLinesProperty);
    set => SetValue(ShowVerticalLinesProperty, value);
  }
  
  public bool ShowGroupedColumns {
    get => GetValue(ShowGroupedColumnsProperty);
    set => SetValue(ShowGroupedColumnsProperty, value);
  }
  
  public bool ShowGroupPanel {
    get => GetValue(ShowGroupPanelProperty);
    set => SetValue(ShowGroupPanelProperty, value);
  }
  
  public bool ClipboardCopyHeaders {
    get => GetValue(ClipboardCopyHeadersProperty);
    set => SetValue(ClipboardCopyHeadersProperty, value);
  }

  public IDataTemplate? CellTemplate {
    get => GetValue(CellTemplateProperty);
    set => SetValue(CellTemplateProperty, value);
  }

  public bool AllowSorting {
    get => GetValue(AllowSortingProperty);
    set => SetValue(AllowSortingProperty, value);
  }

  public bool AllowGrouping {
    get => GetValue(AllowGroupingProperty);
    set => SetValue(AllowGroupingProperty, value);
  }
  
  public PopupMenu? ColumnMenu {
    get => GetValue(ColumnMenuProperty);
    set => SetValue(ColumnMenuProperty, value);
  }
  
  public bool ShowColumnMenuFixedItem {
    get => GetValue(ShowColumnMenuFixedItemProperty);
    set => SetValue(ShowColumnMenuFixedItemProperty, value);
  }
  
  public PopupMenu? RowCellMenu {
    get => GetValue(RowCellMenuProperty);
    set => SetValue(RowCellMenuProperty, value);
  }

  public NavigationMode NavigationMode {
    get => GetValue(NavigationModeProperty);
    set => SetValue(NavigationModeProperty, value);
  }

  public bool AllowColumnResizing {
    get => GetValue(AllowColumnResizingProperty);
    set => SetValue(AllowColumnResizingProperty, value);
  }

  public bool AllowColumnMoving {
    get => GetValue(AllowColumnMovingProperty);
    set => SetValue(AllowColumnMovingProperty, value);
  }

  public bool AllowDragDrop {
    get => GetValue(AllowDragDropProperty);
    set => SetValue(AllowDragDropProperty, value);
  }

  public bool UsePlatformRowDragDrop {
    get => GetValue(UsePlatformRowDragDropProperty);
    set => SetValue(UsePlatformRowDragDropProperty, value);
  }

  public bool AllowDragDropSortedRows {
    get => GetValue(AllowDragDropSortedRowsProperty);
    set => SetValue(AllowDragDropSortedRowsProperty, value);
  }

  public bool AllowScrollingOnDrag {
    get => GetValue(AllowScrollingOnDragProperty);
    set => SetValue(AllowScrollingOnDragProperty, value);
  }

  public bool AutoExpandOnDrag {
    get => GetValue(AutoExpandOnDragProperty);
    set => SetValue(AutoExpandOnDragProperty, value);
  }

  public double AutoExpandDelayOnDrag {
    get => GetValue(AutoExpandDelayOnDragProperty);
    set => SetValue(AutoExpandDelayOnDragProperty, value);
  }
  
  public bool AllowHorizontalVirtualization {
    get => GetValue(AllowHorizontalVirtualizationProperty);
    set => SetValue(AllowHorizontalVirtualizationProperty, value);
  }

  /// <summary>
  /// The same count the virtualizing control uses as its item count, so it includes group rows as
  /// well as data rows.
  /// </summary>
  public int VisibleRowCount => VisibleRowCountCore;
  
  public DataGridControlCommands Commands => (DataGridControlCommands)CommandsCore;
  
  /// <summary>
  /// Setting this raises ColumnsSourceProperty, which OnPropertyChanged answers by re-initializing
  /// the source columns.
  /// </summary>
  public IEnumerable ColumnsSource {
    get => columnsSource;
    set => SetAndRaise(ColumnsSourceProperty, ref columnsSource, value);
  }
  
  public ITemplate<object, GridColumn>? ColumnTemplate {
    get => columnTemplate;
    set => SetAndRaise(ColumnTemplateProperty, ref columnTemplate, value);
  }
  
  public IEnumerable BandsSource {
    get => bandsSource;
    set => SetAndRaise(BandsSourceProperty, ref bandsSource, value);
  }
  
  public ITemplate<object, GridBand>? BandTemplate {
    get => bandTemplate;
    set => SetAndRaise(BandTemplateProperty, ref bandTemplate, value);
  }

  /// <summary>
  /// The private setter is reached only through IsFilterPanelVisibleCore.
  /// </summary>
  public bool IsFilterPanelVisible {
    get => isFilterPanelVisible;
    private set => SetAndRaise(IsFilterPanelVisibleProperty, ref isFilterPanelVisible, value);
  }

  public double FixedLeftColumnWidth {
    get => fixedLeftColumnWidth;
    private set => SetAndRaise(FixedLeftColumnWidthProperty, ref fixedLeftColumnWidth, value);
  }

  public double FixedRightColumnWidth {
    get => fixedRightColumnWidth;
    private set => SetAndRaise(FixedRightColumnWidthProperty, ref fixedRightColumnWidth, value);
  }

  public bool ExtendScrollbarToFixedColumns {
    get => GetValue(ExtendScrollbarToFixedColumnsProperty);
    set => SetValue(ExtendScrollbarToFixedColumnsProperty, value);
  }
  
  public FilterPanelDisplayMode FilterPanelDisplayMode {
    get => GetValue(FilterPanelDisplayModeProperty);
    set => SetValue(FilterPanelDisplayModeProperty, value);
  }

  public bool AllowColumnFiltering {
    get => GetValue(AllowColumnFilteringProperty);
    set => SetValue(AllowColumnFilteringProperty, value);
  }
  
  public ColumnFilterButtonDisplayMode ColumnFilterButtonDisplayMode {
    get => GetValue(ColumnFilterButtonDisplayModeProperty);
    set => SetValue(ColumnFilterButtonDisplayModeProperty, value);
  }

  public FilterPopupMode ColumnFilterPopupMode {
    get => GetValue(ColumnFilterPopupModeProperty);
    set => SetValue(ColumnFilterPopupModeProperty, value);
  }

  public BestFitMode? BestFitMode {
    get => GetValue(BestFitModeProperty);
    set => SetValue(BestFitModeProperty, value);
  }
  
  public RowDragMode RowDragMode {
    get => GetValue(RowDragModeProperty);
    set => SetValue(RowDragModeProperty, value);
  }

  public double RowIndicatorWidth {
    get => GetValue(RowIndicatorWidthProperty);
    set => SetValue(RowIndicatorWidthProperty, value);
  }

  /// <summary>
  /// The private setter is called only from OnPropertyChanged, as AllowDragDrop &amp;&amp;
  /// RowDragMode == DragHandle.
  /// </summary>
  public bool ShowRowIndicator {
    get => showRowIndicator;
    private set => SetAndRaise(ShowRowIndicatorProperty, ref showRowIndicator, value);
  }

  public bool AllowBestFit {
    get => GetValue(AllowBestFitProperty);
    set => SetValue(AllowBestFitProperty, value);
  }

  public string? FilterPanelText {
    get => filterPanelText;
    private set => SetAndRaise(FilterPanelTextProperty, ref filterPanelText, value);
  }

  public bool ShowConditionInAutoFilterRow {
    get => GetValue(ShowConditionInAutoFilterRowProperty);
    set => SetValue(ShowConditionInAutoFilterRowProperty, value);
  }
  
  public bool AllowResetColumnWidth {
    get => GetValue(AllowResetColumnWidthProperty);
    set => SetValue(AllowResetColumnWidthProperty, value);
  }
  
  public event EventHandler<DataGridShowingEditorEventArgs> ShowingEditor {
    add => AddHandler(ShowingEditorEvent, value);
    remove => RemoveHandler(ShowingEditorEvent, value);
  }
  
  public event EventHandler<DataGridEditorEventArgs> ShownEditor {
    add => AddHandler(ShownEditorEvent, value);
    remove => RemoveHandler(ShownEditorEvent, value);
  }
  
  public event EventHandler<DataGridEditorEventArgs> HiddenEditor {
    add => AddHandler(HiddenEditorEvent, value);
    remove => RemoveHandler(HiddenEditorEvent, value);
  }

  public event EventHandler<DataGridCellValueChangedEventArgs> CellValueChanging {
    add => AddHandler(CellValueChangingEvent, value);
    remove => RemoveHandler(CellValueChangingEvent, value);
  }
  
  public event EventHandler<DataGridCellValueChangedEventArgs> CellValueChanged {
    add => AddHandler(CellValueChangedEvent, value);
    remove => RemoveHandler(CellValueChangedEvent, value);
  }

  public event EventHandler<DataGridRowClickEventArgs> RowClick {
    add => AddHandler(RowClickEvent, value);
    remove => RemoveHandler(RowClickEvent, value);
  }

  public event EventHandler<DataGridSelectionChangedEventArgs> SelectionChanged {
    add => AddHandler(SelectionChangedEvent, value);
    remove => RemoveHandler(SelectionChangedEvent, value);
  }

  public event EventHandler<DataGridStartDragEventArgs> StartDrag {
    add => AddHandler(StartDragEvent, value);
    remove => RemoveHandler(StartDragEvent, value);
  }

  public event EventHandler<DataGridDragEventArgs> DragOver {
    add => AddHandler(DragOverEvent, value);
    remove => RemoveHandler(DragOverEvent, value);
  }

  public event EventHandler<DataGridDragEventArgs> Drop {
    add => AddHandler(DropEvent, value);
    remove => RemoveHandler(DropEvent, value);
  }
  
  public event EventHandler<DataGridCompleteDragDropEventArgs> CompleteDragDrop {
    add => AddHandler(CompleteDragDropEvent, value);
    remove => RemoveHandler(CompleteDragDropEvent, value);
  }
  
  public event EventHandler<DataGridValidateCellValueEventArgs>? ValidateCellValue;
  public event EventHandler? AutoGeneratedColumns;
  public event EventHandler<DataGridControlAutoGeneratingColumnEventArgs>? AutoGeneratingColumn;
  public event EventHandler<DataGridUnboundColumnDataEventArgs>? CustomUnboundColumnData;
  public event EventHandler<DataGridCustomColumnDisplayTextEventArgs>? CustomColumnDisplayText;
  public event EventHandler<DataGridCustomGroupValueDisplayTextEventArgs>? CustomGroupValueDisplayText;
  public event EventHandler<DataGridCustomColumnSortEventArgs>? CustomColumnSort;
  public event EventHandler<DataGridCustomColumnGroupEventArgs>? CustomColumnGroup;
  public event EventHandler<DataGridCustomRowFilterEventArgs>? CustomRowFilter;
  internal event EventHandler<DataGridCustomSummaryEventArgs>? CustomSummary;

  protected internal GridDataController DataController { get; }
  bool IDataControl.HasCustomSortingHandler => HasCustomSortingHandler;

  IEnumerable? columnsSource;
  IEnumerable? bandsSource;
  ITemplate<object, GridColumn>? columnTemplate;
  ITemplate<object, GridBand>? bandTemplate;
  double fixedLeftColumnWidth, fixedRightColumnWidth;
  DataGridValidateCellValueEventArgs? validateCellValueEventArgs;
  DataGridCustomColumnDisplayTextEventArgs? customColumnDisplayTextEventArgs;
  DataGridCustomColumnSortEventArgs? sortEventArgs;
  DataGridCustomGroupValueDisplayTextEventArgs? customGroupValueDisplayTextEventArgs;
  DataGridCustomColumnGroupEventArgs? groupEventArgs;
  DataGridCustomRowFilterEventArgs? rowFilterEventArgs;

  [Content]
  public GridColumnCollection Columns => (GridColumnCollection)ColumnsCore;
  public GridBandCollection Bands => (GridBandCollection)BandsCore;

  protected internal override IEnumerable BandsSourceCore => BandsSource;
  protected override bool AllowSortingCore => AllowSorting;
  protected override double HeaderPanelMinHeightCore => HeaderPanelMinHeight;
  protected internal override double HeaderDropIndicatorWidthCore => HeaderDropIndicatorWidth;
  protected internal override int VisibleRowCountCore => DataController.VisibleRowCount;
  protected override bool ShowAutoFilterRowCore => ShowAutoFilterRow;
  protected internal override bool ShowConditionInAutoFilterRowCore => ShowConditionInAutoFilterRow;
  protected internal override bool AllowBestFitCore => AllowBestFit;
  protected override BestFitMode? BestFitModeCore => BestFitMode;
  protected internal override bool AllowResetColumnWidthCore => AllowResetColumnWidth;
  protected internal override RowDragMode RowDragModeCore => RowDragMode;

  /// <summary>
  /// The indicator column takes space only in DragHandle mode, and otherwise measures 0. Unlike
  /// ShowRowIndicator, this width does not depend on AllowDragDrop.
  /// </summary>
  protected internal override double ActualRowIndicatorWidth {
    get {
      return this.RowDragMode != RowDragMode.DragHandle ? 0.0 :this.RowIndicatorWidth;
    }
  }

  protected internal override bool ShowBandsCore => ShowBands;
  protected internal override ColumnBase? FocusedColumnCore {
    get => FocusedColumn;
    set => FocusedColumn = value as GridColumn;
  }

  /// <summary>
  /// Rows subscribe to item PropertyChanged themselves only when the data controller is not already
  /// listening to notifications.
  /// </summary>
  protected internal override bool SubscribePropertyChangedForVisibleRows => !DataController.ListensToNotifications;
  
  protected internal override bool AutoMoveRowFocusCore => true;
  
  protected internal override bool AllowHorizontalVirtualizationCore => AllowHorizontalVirtualization;

  /// <summary>
  /// Row-to-row moves here apply only to Tab navigation, and only while the focused row is a group
  /// row.
  /// </summary>
  protected override bool CanMoveNextOrPreviousRow(bool isTabNavigation) {
    if(!isTabNavigation) return false;
    return IsGroupRow(FocusedRowIndex);
  }

  /// <summary>
  /// One indent step per grouping level. For example, 2 groups with a RowLevelIndent of 20 give 40.
  /// </summary>
  protected internal override double TotalIndentWidth => GroupCount * RowLevelIndent;
  /// <summary>
  /// The auto filter row always uses cell navigation, whatever NavigationMode says.
  /// </summary>
  protected internal override bool IsCellNavigation => NavigationMode == NavigationMode.Cell || IsAutoFilterRowFocused;
  protected internal override IDataTemplate? CellTemplateCore => CellTemplate;
  protected internal override PopupMenu? RowCellMenuCore => RowCellMenu;
  protected internal override PopupMenu? ColumnMenuCore => ColumnMenu;
  protected internal override bool ShowHorizontalLinesCore => ShowHorizontalLines;
  protected internal override bool ShowVerticalLinesCore => ShowVerticalLines;
  protected internal override bool ShowBandSeparatorsCore => ShowBandSeparators;
  protected internal override bool AllowBandResizingCore => AllowBandResizing;
  protected internal override double FixedColumnSeparatorWidthCore => FixedColumnSeparatorWidth;
  /// <summary>
  /// The group indent is removed only when fixed left columns exist. With fixed left 140 and an
  /// indent of 40 the result is 100. Without fixed left columns it stays 0 instead of going
  /// negative.
  /// </summary>
  protected internal override double ActualFixedLeftWidth => FixedLeftColumnWidthCore - (FixedLeftColumnWidthCore > 0 ? TotalIndentWidth : 0);
  protected internal override bool AllowColumnResizingCore => AllowColumnResizing;
  protected internal override bool AllowColumnMovingCore => AllowColumnMoving;
  protected internal override int GroupCountCore { get => GroupCount; set => GroupCount = value; }
  protected internal override bool ShowGroupedColumnsCore => ShowGroupedColumns;
  protected internal override bool AllowColumnFilteringCore => AllowColumnFiltering;
  protected internal override ColumnFilterButtonDisplayMode ColumnFilterButtonDisplayModeCore => ColumnFilterButtonDisplayMode;
  protected internal override FilterPopupMode ColumnFilterPopupModeCore => ColumnFilterPopupMode;

  protected internal DataGridGroupPanelItemsControl? GroupPanelItemsControl { get; private set; }
  DataGridGroupPanelControl? GroupPanel { get; set; }

  const string GroupPanelElementName = "PART_GroupPanel";

  /// <summary>
  /// The setter writes the read-only public FixedLeftColumnWidth, which raises its change
  /// notification.
  /// </summary>
  protected internal override double FixedLeftColumnWidthCore { get => FixedLeftColumnWidth; set => FixedLeftColumnWidth = value; }
  protected internal override double FixedRightColumnWidthCore { get => FixedRightColumnWidth; set => FixedRightColumnWidth = value; }

  protected internal override IEnumerable? ColumnsSourceCore => ColumnsSource;
  protected internal override bool ShowColumnHeadersCore => ShowColumnHeaders;
  protected internal override bool ShowTotalSummariesCore => ShowTotalSummaries;
  
  /// <summary>
  /// GridColumn items are used as they are, and TreeListColumn items are skipped by returning null.
  /// Any other item is built through ColumnTemplate, and yields null when no template is set.
  /// </summary>
  protected override ColumnBase? CreateColumnFromSourceItemCore(object item) {
    if(item is GridColumn gridColumn) return gridColumn;
    if(item is TreeListColumn) return null;
    return ColumnTemplate?.Build(item);
  }
  
  /// <summary>
  /// Same rule as for columns: GridBand is used directly, TreeListBand is skipped, and anything
  /// else goes through BandTemplate.
  /// </summary>
  protected override DataControlBandBase? CreateBandFromSourceItemCore(object item) {
    if(item is GridBand gridBand) return gridBand;
    if(item is TreeListBand) return null;
    return BandTemplate?.Build(item);
  }
  
  public void PopulateColumns() => PopulateColumnsCore(true, true);
  protected override ColumnBase CreateColumn() => new GridColumn();
  protected override DataControlBandBase CreateBand() => new GridBand();
  protected override IColumnCollection CreateColumns() => new GridColumnCollection(this);
  protected override IList CreateBands() => new GridBandCollection(this);
  
  protected internal override bool AutoGenerateColumnsCore => AutoGenerateColumns;
  protected internal override bool AutoGenerateBandsCore => AutoGenerateBands;

  /// <summary>
  /// Unbound columns get a descriptor bound to this grid. GetUnboundData and SetUnboundData below
  /// raise CustomUnboundColumnData for them.
  /// </summary>
  protected override PropertyDescriptor CreateUnboundColumnPropertyDescriptor(string columnName, Type columnType) =>
    new DataGridUnboundColumnDataPropertyDescriptor(this, columnName, columnType);

  protected override void RaiseAutoGeneratedColumns() => AutoGeneratedColumns?.Invoke(this, EventArgs.Empty);

  /// <summary>
  /// Returns true when the column should be kept. A handler that sets Cancel drops it from the
  /// generated set.
  /// </summary>
  protected override bool RaiseAutoGeneratingColumn(ColumnBase column) {
    var e = new DataGridControlAutoGeneratingColumnEventArgs((GridColumn)column);
    AutoGeneratingColumn?.Invoke(this, e);
    return !e.Cancel;
  }

  /// <summary>
  /// Returns null when no handler exists. The row control's Index is a visible index, converted to
  /// a row index first. One args instance is reused across calls, so handlers must not keep it. The
  /// result is whatever ErrorContent the handler left.
  /// </summary>
  protected override object? RaiseValidateEditorCore(ColumnBase column, RowControlBase rowControl, object? editorValue) {
    if(ValidateCellValue == null) return null;
    int rowIndex = DataController.GetRowIndex(rowControl.Index);
    if(validateCellValueEventArgs == null) validateCellValueEventArgs = new DataGridValidateCellValueEventArgs(rowIndex, (GridColumn)column, editorValue);
    else validateCellValueEventArgs.SetArgs(rowIndex, (GridColumn)column, editorValue);
    ValidateCellValue.Invoke(this, validateCellValueEventArgs);
    return validateCellValueEventArgs.ErrorContent;
  }
  /// <summary>
  /// The handler gets the focused row and column, and setting Cancel stops the editor from opening.
  /// </summary>
  protected override bool RaiseCanShowEditor() {
    var e = new DataGridShowingEditorEventArgs(FocusedRowIndex, FocusedColumn) {
      RoutedEvent = ShowingEditorEvent
    };
    RaiseEvent(e);
    return !e.Cancel;
  }
  protected internal override void RaiseEditorShown(Control editor) {
    RaiseEvent(new DataGridEditorEventArgs(FocusedRowIndex, FocusedColumn, editor) {
      RoutedEvent = ShownEditorEvent
    });
  }
  protected internal override void RaiseEditorHidden(Control editor) {
    RaiseEvent(new DataGridEditorEventArgs(FocusedRowIndex, FocusedColumn, editor) {
      RoutedEvent = HiddenEditorEvent   
    });
  }
  /// <summary>
  /// The args constructor takes the new value before the old one, the reverse of this method's
  /// parameters.
  /// </summary>
  protected internal void RaiseCellValueChanging(int rowIndex, ColumnBase column, object oldValue, object value) {
    RaiseEvent(new DataGridCellValueChangedEventArgs(rowIndex, (GridColumn)column, value, oldValue) {
      RoutedEvent = CellValueChangingEvent
    });
  }
  protected internal void RaiseCellValueChanged(int rowIndex, ColumnBase column, object oldValue, object value) {
    RaiseEvent(new DataGridCellValueChangedEventArgs(rowIndex, (GridColumn)column, value, oldValue) {
      RoutedEvent = CellValueChangedEvent
    });
  }
  
  /// <summary>
  /// Scrolls the new column into view, refreshes the focused row's selection visuals and moves the
  /// focus adorners. OnPropertyChanged calls it only once the control is initialized.
  /// </summary>
  protected virtual void OnFocusedColumnChanged(ColumnBase oldColumn) {
    MakeColumnVisible(FocusedColumnCore);
    UpdateVisibleRow(FocusedVisibleIndex, x => x.UpdateSelectionState());
    FocusedElementAdornerPanel?.UpdateFocusedElements();
  }
  
  /// <summary>
  /// The auto filter row always uses cell navigation, so focusing it with no column forces a column
  /// to be chosen. If MakeRowVisible reports a change, the scroll panel is refreshed before the
  /// visible index is recomputed, so the lookup sees the new layout. The scroll request uses a
  /// lambda, so FocusedVisibleIndex is read when the queued action runs, not now.
  /// </summary>
  protected virtual void OnFocusedRowIndexChanged(int oldRowIndex) {
    if(FocusedRowIndex == AutoFilterRowIndex && FocusedColumnCore == null) {
      ValidateAndInitalizeFocusedColumn();
    }
    if(DataController.MakeRowVisible(FocusedRowIndex))
      UpdateScrollPanel();
    UpdateFocusedRowVisibleIndexIfNeeded();
    UpdateFocusedItem();
    if(AutoScrollToFocusedRow) {
      EnqueueScrollIntoView(() => FocusedVisibleIndex);
    }
  }

  /// <summary>
  /// Recomputes FocusedVisibleIndex only when no row is focused or when the current visible index
  /// no longer maps to FocusedRowIndex. An index that still matches is left untouched.
  /// </summary>
  internal void UpdateFocusedRowVisibleIndexIfNeeded() {
    if(FocusedRowIndex == InvalidRowIndex || DataController.GetRowIndex(FocusedVisibleIndex) != FocusedRowIndex)
      FocusedVisibleIndex = DataController.GetVisibleIndexByRowIndex(FocusedRowIndex);
  }

  /// <summary>
  /// A grouped column is ungrouped when it is dragged from the group panel or chooser to the header
  /// panel, or sent to the chooser or nowhere with a negative index. Group panel targets regroup
  /// instead, and only non-group-panel targets reach the base move. Within the panel, moving a
  /// column toward a later slot subtracts one, because its old slot is freed. For example,
  /// SortIndex 0 dropped at index 2 becomes group index 1.
  /// </summary>
  protected internal override void MoveColumnTo(ColumnBase column, int index, ColumnHeaderPlacement? moveFrom, ColumnHeaderPlacement? moveTo) {
    if(column.IsGrouped && ((moveFrom == ColumnHeaderPlacement.GroupPanel || moveFrom == ColumnHeaderPlacement.ColumnChooser) && moveTo == ColumnHeaderPlacement.HeaderPanel || (moveTo == ColumnHeaderPlacement.ColumnChooser || moveTo == null) && index < 0)) {
      UngroupByColumn(column);
    }
    if(moveFrom == ColumnHeaderPlacement.GroupPanel && moveTo == ColumnHeaderPlacement.GroupPanel) {
      GroupByColumn(column, index > column.SortIndex ? index - 1 : index);
    }
    if(moveFrom != ColumnHeaderPlacement.GroupPanel && moveTo == ColumnHeaderPlacement.GroupPanel) {
      GroupByColumn(column, index);
    }
    if(moveTo != ColumnHeaderPlacement.GroupPanel)
      base.MoveColumnTo(column, index, moveFrom, moveTo);
  }
  /// <summary>
  /// Does nothing for null or ungrouped columns. SortIndex -1 takes the column out of the sort
  /// order, and GroupCount never drops below 0. Both changes sit inside one Begin/EndDataUpdate
  /// pair, so the data is rebuilt once.
  /// </summary>
  internal void UngroupByColumn(ColumnBase column) {
    if(column == null || !column.IsGrouped) return;
    BeginDataUpdate();
    column.SortIndex = -1;
    GroupCount = Math.Max(0, GroupCount - 1);
    EndDataUpdate();
    OnAfterGroupStateChanged();
  }
  /// <summary>
  /// Makes the column visible first so its group header can show. GroupCount grows only for a
  /// column not yet grouped, so regrouping an existing column just moves it to the new SortIndex.
  /// </summary>
  internal void GroupByColumn(ColumnBase column, int index) {
    if(column == null) return;
    column.IsVisible = true;
    BeginDataUpdate();
    if(!column.IsGrouped)
      GroupCount++;
    column.SortIndex = index;
    EndDataUpdateCore(true);
    OnAfterGroupStateChanged();
  }
  /// <summary>
  /// A column's own AllowGroupingCore overrides the grid's AllowGrouping when it is non-null. The
  /// column must also be sortable.
  /// </summary>
  protected internal bool CanGroupColumn(ColumnBase column) {
    if(column == null) return false;
    return (column.AllowGroupingCore ?? AllowGrouping) && CanSortColumn(column);
  }
  /// <summary>
  /// When grouped columns stay in the header panel, layout and the column chooser must be refreshed
  /// here. Otherwise OnColumnSortChanged rebuilds VisibleColumns.
  /// </summary>
  private void OnAfterGroupStateChanged() {
    if(ShowGroupedColumns) {
      UpdateColumnsLayout();
      RebuildColumnChooserColumnsIfNeeded();
    }
  }
  /// <summary>
  /// Adds the column as the innermost group level. For example, with GroupCount 1 the new column
  /// takes index 1 and GroupCount becomes 2.
  /// </summary>
  internal void GroupByColumn(ColumnBase column) => GroupByColumn(column, GroupCount);
  
  protected internal override bool HasCustomColumnDisplayTextHandler => CustomColumnDisplayText != null;

  /// <summary>
  /// The auto filter row keeps its own index. Other visible indexes are mapped to a source index,
  /// and -1 (no source item) returns the text unchanged.
  /// </summary>
  protected internal override string? GetCustomCellDisplayText(int index, ColumnBase column, object? value, string displayText) {
    int sourceIndex = index == AutoFilterRowIndex ? AutoFilterRowIndex :  DataController.GetSourceIndexByVisibleIndex(index);
    if(sourceIndex == -1) return displayText;
    return RaiseCustomColumnDisplayText(sourceIndex, (GridColumn)column, value, displayText);
  }

  /// <summary>
  /// Returns the text unchanged without a handler. Otherwise one args instance is refilled for each
  /// call and the handler's DisplayText is returned.
  /// </summary>
  protected internal string? RaiseCustomColumnDisplayText(int sourceIndex, GridColumn column, object? value, string displayText) {
    if(!HasCustomColumnDisplayTextHandler) return displayText;
    if(customColumnDisplayTextEventArgs == null) customColumnDisplayTextEventArgs = new DataGridCustomColumnDisplayTextEventArgs(sourceIndex, column, value, displayText);
    else customColumnDisplayTextEventArgs.SetArgs(sourceIndex, column, value, displayText);
    CustomColumnDisplayText!.Invoke(this, customColumnDisplayTextEventArgs);
    return customColumnDisplayTextEventArgs.DisplayText;
  }

  /// <summary>
  /// The handler is detached from the previous group panel before the new one is looked up.
  /// Re-templating then neither leaves a handler on a stale panel nor attaches twice.
  /// </summary>
  protected override void ScrollViewer_TemplateApplied(object? sender, TemplateAppliedEventArgs e) {
    base.ScrollViewer_TemplateApplied(sender, e);

    if(GroupPanel != null) {
      GroupPanel.TemplateApplied -= OnGroupPanelTemplateApplied;
    }

    GroupPanel = e.NameScope.Find<DataGridGroupPanelControl>(GroupPanelElementName);

    if(GroupPanel != null) {
      GroupPanel.TemplateApplied += OnGroupPanelTemplateApplied;
    }
  }

  /// <summary>
  /// The group panel shows GroupedColumns. It is tagged with the GroupPanel placement, which
  /// MoveColumnTo receives as moveFrom or moveTo, and it gets a drop target. The lookup of the
  /// inner panel named PART_Panel is lazy, so it runs only when the drop target first needs it.
  /// </summary>
  void OnGroupPanelTemplateApplied(object? sender, TemplateAppliedEventArgs e) {
    GroupPanelItemsControl = GroupPanel?.GroupPanelItemsControl;
    if(GroupPanelItemsControl != null) {
      GroupPanelItemsControl!.ItemsSource = GroupedColumns;
      ColumnHeaderControl.SetColumnHeaderPlacement(GroupPanelItemsControl, ColumnHeaderPlacement.GroupPanel);
      DropTargetBase.SetDropTarget(GroupPanelItemsControl, new GroupPanelDropTarget(this, new Lazy<Panel>(() => VisualTreeHelper.FindVisualChild<Panel>(GroupPanelItemsControl, x => x.Name == "PART_Panel"))));
    }
  }

  /// <summary>
  /// ItemsSource is converted to a list for the data controller. During a locked update the focus
  /// is reset to no row.
  /// </summary>
  protected override void SetDataSource() {
    DataController.DataSource = ListTypeHelper.ExtractIList(this.ItemsSource);
    if (IsUpdateLocked)
      FocusedRowIndex = InvalidRowIndex;
  }
  protected override INavigationController CreateNavigationController() => new DataGridNavigationController(this);
  /// <summary>
  /// Refreshes selection visuals on both the old and the new row. FocusedRowIndex is then derived
  /// from the new visible index, so visible-index focus changes drive the row index here.
  /// </summary>
  protected override void OnFocusedIndexChanged(int oldIndex) {
    UpdateVisibleRow(oldIndex, x => x.UpdateSelectionState());
    UpdateVisibleRow(FocusedVisibleIndex, x => x.UpdateSelectionState());
    FocusedRowIndex = DataController.GetRowIndex(FocusedVisibleIndex);
    FocusedElementAdornerPanel?.UpdateFocusedElements();
  }
  /// <summary>
  /// Returns whether any handler marked the click as handled.
  /// </summary>
  internal bool RaiseClickOnRow(int rowIndex, int clickCount, bool isLeftButton) {
    var e = new DataGridRowClickEventArgs(rowIndex, clickCount, isLeftButton)
      { RoutedEvent = RowClickEvent };
    RaiseEvent(e);
    return e.Handled;
  }

  
  /// <summary>
  /// Group rows have no data item, so FocusedItem becomes null on them. The lock stops the
  /// resulting OnFocusedItemChanged from writing FocusedRowIndex back.
  /// </summary>
  internal void UpdateFocusedItem() {
    updateFocusedItemLocker.DoLockedActionIfNotLocked(() => {
      if(IsGroupRow(FocusedRowIndex))
        FocusedItem = null;
      else
        FocusedItem = DataController.GetItemByRowIndex(FocusedRowIndex);
    });
  }

  /// <summary>
  /// Row index of the first visible row, or InvalidRowIndex when nothing is shown.
  /// </summary>
  int GetInitialRowIndex() {
    if(VisibleRowCount <= 0) return InvalidRowIndex;
    return DataController.GetRowIndex(0);
  }
  IEnumerable<PropertyDescriptor> IDataControl.GetUnboundColumnDescriptors() => GetUnboundColumnDescriptors();
  /// <summary>
  /// Keeps focus on the same item when it is still present, and otherwise falls back to the first
  /// visible row. For example, if a filter hides the focused item, its lookup returns a negative
  /// value and row 0's row index is used. When the index is unchanged the setter would not fire, so
  /// FocusedItem is synced directly.
  /// </summary>
  protected internal override void InitializeFocusedRowIndex() {
    int focusedIndex = DataController.GetRowIndexByItem(FocusedItem);
    if(focusedIndex < 0) focusedIndex = GetInitialRowIndex();
    if(FocusedRowIndex != focusedIndex) 
      FocusedRowIndex = focusedIndex;
    else 
      UpdateFocusedItem();
  }
  void IDataControl.EnqueueUpdateScrollPanel() => EnqueueUpdateScrollPanel();
  void IDataControl.UpdateFocusedRowVisibleIndex() => UpdateFocusedRowVisibleIndexIfNeeded();
  bool IDataControl.CustomRowFilter(int index, bool calculatedResult) => RaiseCustomRowFilter(index, calculatedResult);
  public bool IsGroupRow(int rowIndex) => DataController.IsGroupRow(rowIndex);
  /// <summary>
  /// Maps the new item back to its row index under the lock, so UpdateFocusedItem does not run
  /// again in response.
  /// </summary>
  protected override void OnFocusedItemChanged() {
    updateFocusedItemLocker.DoLockedActionIfNotLocked(() => FocusedRowIndex = DataController.GetRowIndexByItem(FocusedItem));
    base.OnFocusedItemChanged();
  }
  IDataControlSelectionController IDataControl.SelectionController => SelectionController;

  /// <summary>
  /// The selection API works on row indexes, not visible indexes or source indexes.
  /// </summary>
  public bool IsRowSelected(int rowIndex) => SelectionController.IsItemSelected(rowIndex);
  public void SelectRow(int rowIndex) => SelectionController.SelectItem(rowIndex);
  public void UnselectRow(int rowIndex) => SelectionController.UnselectItem(rowIndex);
  public void SelectRange(int startRowIndex, int endRowIndex) => SelectionController.SelectRange(startRowIndex, endRowIndex);
  public List<int> GetSelectedRowIndexes() => SelectionController.GetSelectedRowIndexes().ToList();

  protected internal DataGridSelectionControllerBase SelectionController => (DataGridSelectionControllerBase)base.SelectionController;

  /// <summary>
  /// Chosen from SelectionMode. OnPropertyChanged calls UpdateSelectionController when that
  /// property changes.
  /// </summary>
  protected override ISelectionController CreateSelectionController() {
    if(SelectionMode == RowSelectionMode.Multiple) {
      return new DataGridMultipleSelectionController(this);
    }
    return new DataGridSingleSelectionController(this);
  }

  /// <summary>
  /// Raises the event and then refreshes the selection state of every realized row, not only the
  /// changed one.
  /// </summary>
  protected internal virtual void OnSelectionChanged(CollectionChangeAction changeType, int rowIndex) {
    RaiseEvent(new DataGridSelectionChangedEventArgs(rowIndex, changeType) {
      RoutedEvent = SelectionChangedEvent
    });
    UpdateVisibleRows(rowControl => rowControl.UpdateSelectionState(), false);
    FocusedElementAdornerPanel?.UpdateFocusedElements();
  }

  protected override DataControlCommands CreateCommands() => new DataGridControlCommands(this);

  /// <summary>
  /// Unlike the UpdateData override, this reloads even before initialization or during a locked
  /// update.
  /// </summary>
  public void RefreshData() {
    DataController.UpdateData(true);
    UpdateScrollPanel();
  }
  /// <summary>
  /// Row state is saved only by the outermost call. Nested calls while already locked do not
  /// overwrite the saved state.
  /// </summary>
  public override void BeginDataUpdate() {
    if (!IsUpdateLocked)
      DataController.RowsState.Save();
    base.BeginDataUpdate();
  }

  internal RowControlBase? GetRowControl(int index) => (RowControlBase?)VirtualizingControl?.ContainerFromIndex(index);
  internal CellControl? GetCellControl(int index, ColumnBase column) => (GetRowControl(index) as DataRowControlBase)?.GetCell(column);

  /// <summary>
  /// The auto filter row is not one of the virtualizer's containers, so it is handled separately
  /// and only while shown. Other rows are updated only when realized. Rows off screen are skipped,
  /// because PrepareContainer initializes them afresh when they scroll in.
  /// </summary>
  protected internal void UpdateVisibleRow(int index, Action<RowControlBase> action) {
    if(index == AutoFilterRowIndex) {
      if(IsAutoFilterRowVisible)
        action(AutoFilterRowControl!);
      return;
    }
    var rowControl = (RowControlBase?)VirtualizingControl?.ContainerFromIndex(index);
    if(rowControl != null)
        action(rowControl);
  }
  
  protected override void PopulateDataColumns() {
    DataController.PopulateDataColumns();
    OnDataColumnsPopulated();
  }
  
  /// <summary>
  /// Moves are left to the base class. Data is reloaded only when an added or removed column
  /// carries sorting, while the layout is refreshed for any other change.
  /// </summary>
  protected override void OnColumnCollectionChangedCore(NotifyCollectionChangedEventArgs e) {
    base.OnColumnCollectionChangedCore(e);
    if(e.Action == NotifyCollectionChangedAction.Move)
      return;
    if(HasColumnWithSorting(e.NewItems) || HasColumnWithSorting(e.OldItems)) {
      UpdateData();
    }
    UpdateColumnsLayout();
  }

  /// <summary>
  /// Returns false without sorting while an update is locked. The scroll panel is refreshed only
  /// when the controller reports that the order changed.
  /// </summary>
  protected internal override bool SortData(bool autoScroll = true) {
    if(IsUpdateLocked) return false;
    var result = DataController.SortData();
    if(result)
      UpdateScrollPanel();
    return result;
  }
  /// <summary>
  /// The column filter is dropped when filtering is disabled, but the search filter always applies.
  /// Focus is re-initialized unless the auto filter row has it, so typing a filter does not pull
  /// focus away.
  /// </summary>
  protected internal override void FilterData(bool updateFocusedItem) {
    var expression = IsFilterEnabled ? FilterExpression : null;
    DataController.FilterExpression = Expr.AndAlsoSafe(expression, SearchFilterExpression);
    UpdateScrollPanel();
    if(updateFocusedItem && !IsAutoFilterRowFocused) InitializeFocusedRowIndex();
  }
  /// <summary>
  /// Re-evaluates the current filter in the controller, then re-initializes focus under the same
  /// auto filter row rule as FilterData.
  /// </summary>
  protected internal override void UpdateFilter() {
    DataController.UpdateFilter();
    UpdateScrollPanel();
    if(!IsAutoFilterRowFocused) InitializeFocusedRowIndex();
  }

  protected internal override bool HasFilter => DataController.FilterExpression != null || base.HasFilter;

  /// <summary>
  /// Skipped while an update is locked or before initialization. EndDataUpdate and the property
  /// change handlers call it later.
  /// </summary>
  protected override void UpdateData(bool restoreState = true) {
    if(IsUpdateLocked || !IsInitialized) return;
    DataController.UpdateData(restoreState);
    UpdateScrollPanel();
  }

  /// <summary>
  /// GetRecycleKey and CreateContainer classify rows the same way. A recycled container is
  /// therefore reused only for a row of the same kind, group or data.
  /// </summary>
  protected override void InitVirtualizingControl() {
    base.InitVirtualizingControl();
    VirtualizingControl!.GetItemCount = () => DataController.VisibleRowCount;
    VirtualizingControl.GetRecycleKey = x => {
      int rowIndex = DataController.GetRowIndex(x);
      return IsGroupRow(rowIndex) ? ContainerType.GroupRow : ContainerType.DataRow;
    };
    VirtualizingControl.CreateContainer = x => {
      int rowIndex = DataController.GetRowIndex(x);
      var containerType = IsGroupRow(rowIndex) ? ContainerType.GroupRow : ContainerType.DataRow;
      return CreateRowControl(containerType);
    };
    // The container's Index stores the visible index. Other code, such as GetRowIndexFromElement
    // and RaiseValidateEditorCore, maps it back to a row index.
    VirtualizingControl.PrepareContainer = (control, index) => {
      var rowControl = (RowControlBase)control;
      rowControl.Index = index;
      int rowIndex = DataController.GetRowIndex(index);
      rowControl.Initialize(DataController.GetRowObject(rowIndex));
    };
    VirtualizingControl.ClearContainer = x => ((RowControlBase)x).DeInitialize();
    VirtualizingControl.GetFocusedIndex = () => FocusedVisibleIndex;
  }

  /// <summary>
  /// Group rows get a DataGridGroupRowControl, and every other row uses the overridable
  /// CreateRowControl.
  /// </summary>
  RowControlBase CreateRowControl(ContainerType containerType) {
    if(containerType == ContainerType.GroupRow)
      return new DataGridGroupRowControl() { DataControl = this };
    return CreateRowControl();
  }

  protected override DataRowControlBase CreateRowControl() => new DataGridRowControl() { DataControl = this };
  public object? GetSourceItem(int sourceItemIndex) => DataController.GetItemBySourceIndex(sourceItemIndex);
  public object? GetSourceItemValue(int sourceItemIndex, GridColumn column) => GetSourceItemValue(sourceItemIndex, column.FieldName);
  public object? GetSourceItemValue(int sourceItemIndex, string fieldName) {
    var item = GetSourceItem(sourceItemIndex);
    return DataController.GetCellValue(item, fieldName);
  }
  /// <summary>
  /// The auto filter row has no source item, so it yields null.
  /// </summary>
  public object? GetSourceItemByRowIndex(int rowIndex) {
    if(rowIndex == AutoFilterRowIndex) return null;
    return DataController.GetItemByRowIndex(rowIndex);
  }
  public object? GetSourceItemByVisibleRowIndex(int visibleRowIndex) => GetItemByVisibleIndex(visibleRowIndex);
  protected override object? GetItemByVisibleIndex(int visibleIndex) {
    if(visibleIndex == AutoFilterRowIndex) return null;
    return DataController.GetItemByVisibleIndex(visibleIndex);
  }

  public void ExpandAllGroups() {
    DataController.ExpandAllGroups();
    UpdateScrollPanel();
  }
  public void CollapseAllGroups() {
    DataController.CollapseAllGroups();
    UpdateScrollPanel();
  }
  public int GetVisibleRowIndexByRowIndex(int rowIndex) => DataController.GetVisibleIndexByRowIndex(rowIndex);
  public int GetRowIndexByVisibleRowIndex(int visibleRowIndex) => DataController.GetRowIndex(visibleRowIndex);
  public int GetSourceItemIndexByRowIndex(int rowIndex) => DataController.GetSourceIndexByRowIndex(rowIndex);
  public int GetRowIndexBySourceItemIndex(int sourceItemIndex) => DataController.GetRowIndexBySourceIndex(sourceItemIndex);
  public int GetSourceItemIndexByVisibleRowIndex(int visibleRowIndex) => DataController.GetSourceIndexByVisibleIndex(visibleRowIndex);
  public int GetVisibleRowIndexBySourceItemIndex(int sourceItemIndex) => DataController.GetVisibleIndexBySourceIndex(sourceItemIndex);
  /// <summary>
  /// Has no effect when the row is not currently realized.
  /// </summary>
  public void RefreshRow(int rowIndex) =>
    UpdateVisibleRow(DataController.GetVisibleIndexByRowIndex(rowIndex), x => x.UpdateCellsData());

  internal object? GetTotalSummaryValue(SummaryItem item) => GetTotalSummaryValueCore(item);
  
  protected override object? GetTotalSummaryValueCore(SummaryItem item) => DataController.GetTotalSummaryValue(item);

  /// <summary>
  /// Null when the row has no group node.
  /// </summary>
  internal object? GetGroupSummaryValue(int rowIndex, SummaryItem item) =>
    DataController.GetGroupNode(rowIndex)?.GetSummaryValue(item);
  
  public object? GetCellValue(int rowIndex, GridColumn column) => DataController.GetCellValue(rowIndex, column.FieldName);
  public object? GetCellValue(int rowIndex, string fieldName) => DataController.GetCellValue(rowIndex, fieldName);
  /// <summary>
  /// Returns null for a field name with no matching column.
  /// </summary>
  public string? GetCellDisplayText(int rowIndex, string fieldName) {
    var column = Columns[fieldName];
    if(column == null) return null;
    return GetCellDisplayText(rowIndex, column);
  }
  /// <summary>
  /// Null when the row has no source item, or when the item is null. The text then goes through
  /// editor formatting and the custom display text handler.
  /// </summary>
  public string? GetCellDisplayText(int rowIndex, GridColumn column) {
    int sourceItemIndex = DataController.GetSourceIndexByRowIndex(rowIndex);
    if(sourceItemIndex < 0) return null;
    var item = DataController.GetItemBySourceIndex(sourceItemIndex);
    if(item == null) return null;
    return GetCellDisplayText(sourceItemIndex, item, column);
  }
  internal object? GetCellValue(object item, GridColumn column) => DataController.GetCellValue(item, column.FieldName);
  public void SetCellValue(int rowIndex, GridColumn column, object? value) => SetCellValue(rowIndex, column.FieldName, value);
  public int GetParentRowIndex(int rowIndex) => DataController.GetParentRowIndex(rowIndex);
  public int GetRowLevel(int rowIndex) => DataController.GetRowLevel(rowIndex);
  
  /// <summary>
  /// An empty field name is ignored. The old value is read before writing. Without a matching
  /// column the value is still written, but nothing is refreshed or raised. Cells are refreshed by
  /// hand only when the item does not notify. The event carries the value read back, which can
  /// differ from the value passed.
  /// </summary>
  public void SetCellValue(int rowIndex, string fieldName, object? value) {
    if(string.IsNullOrEmpty(fieldName)) return;
    object? oldValue = DataController.GetCellValue(rowIndex, fieldName);
    DataController.SetCellValue(rowIndex, fieldName, value);
    var column = ColumnsCore[fieldName] as GridColumn;
    if(column == null) return;
    if(!ItemSupportsNotifications(GetSourceItemByRowIndex(rowIndex), column))
      RefreshCell(rowIndex, fieldName);
    RaiseCellValueChanged(rowIndex, column, oldValue, DataController.GetCellValue(rowIndex, fieldName));
  }

  /// <summary>
  /// Matches with object.Equals against each data row's item.
  /// </summary>
  public int FindRowByItem(object item) {
    return DataController.FindDataRow(rowIndex => object.Equals(item, DataController.GetItemByRowIndex(rowIndex)));
  }
  public int FindRowByValue(string fieldName, object? value) {
    return DataController.FindDataRow(rowIndex => object.Equals(value, GetCellValue(rowIndex, fieldName)));
  }
  public int FindRowByValue(GridColumn column, object? value) => FindRowByValue(column.FieldName, value);
  /// <summary>
  /// Returns InvalidRowIndex when no column has that field name, and otherwise compares the
  /// formatted text of each data row.
  /// </summary>
  public int FindRowByDisplayText(string fieldName, string displayText) {
    GridColumn? column = Columns[fieldName];
    if(column == null) return InvalidRowIndex;
    return DataController.FindDataRow(rowIndex => object.Equals(displayText, GetCellDisplayText(rowIndex, column)));
  }
  public int FindRowByDisplayText(GridColumn column, string displayText) => FindRowByDisplayText(column.FieldName, displayText);

  /// <summary>
  /// The auto filter row index is passed through, and every other row index is mapped to its
  /// visible index.
  /// </summary>
  void RefreshCell(int rowIndex, string fieldName) => 
    UpdateVisibleRow(rowIndex == AutoFilterRowIndex ? rowIndex : DataController.GetVisibleIndexByRowIndex(rowIndex), x => x.UpdateCellData(fieldName));
  
  /// <summary>
  /// Builds a "get" request with a null value. The handler fills Value, which stays null without a
  /// handler or for an unknown column.
  /// </summary>
  protected internal virtual object? GetUnboundData(object item, string propertyName) {
    var col = Columns[propertyName];
    if(col == null) return null;
    var e = new DataGridUnboundColumnDataEventArgs(item, col, null, true);
    CustomUnboundColumnData?.Invoke(this, e);
    return e.Value;
  }

  /// <summary>
  /// The "set" request carries the new value and the false flag. Unknown columns are ignored.
  /// </summary>
  protected internal virtual void SetUnboundData(object item, string propertyName, object? value) {
    var col = Columns[propertyName];
    if(col == null) return;
    CustomUnboundColumnData?.Invoke(this, new DataGridUnboundColumnDataEventArgs(item, col, value, false));
  }
  
  internal string GetCellDisplayText(int sourceIndex, object item, GridColumn column) => GetCellDisplayText(sourceIndex, column, GetCellValue(item, column));
  
  /// <summary>
  /// Editor properties format the value first, and the custom handler then gets that text and may
  /// replace it.
  /// </summary>
  string GetCellDisplayText(int sourceIndex, GridColumn column, object? value) {
    string displayText = GetDisplayTextFromEditorProperties(column, value);
    if(!HasCustomColumnDisplayTextHandler) return displayText;
    return RaiseCustomColumnDisplayText(sourceIndex, column, value, displayText)!;
  }
  /// <summary>
  /// No row is involved here, so -1 is passed as the source index.
  /// </summary>
  protected override string GetDisplayTextFromValue(ColumnBase column, object? value) =>
    GetCellDisplayText(-1, (GridColumn)column, value);

  /// <summary>
  /// Only the first visible column is indented for group levels.
  /// </summary>
  protected internal override bool CanUseRowIndent(ColumnBase column) => VisibleColumns.Count > 0 && VisibleColumns[0] == column;
  
  /// <summary>
  /// Dispatches each changed property to its own update. Several branches act only after
  /// initialization, because earlier changes are picked up when the control initializes.
  /// </summary>
  protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
    base.OnPropertyChanged(change);
    if(change.Property == NavigationModeProperty)
      OnNavigationModeChanged();
    if(change.Property == AutoGenerateColumnsProperty) {
      if(AutoGenerateColumns && IsInitialized)
        PopulateColumnsCore(false, true);
    }
    if(change.Property == AutoGenerateBandsProperty) {
      if(AutoGenerateBands && IsInitialized)
        PopulateColumnsCore(false, true);
    }
    // A new group count re-marks which sorted columns are grouped and rebuilds the group panel
    // list. The data is then reloaded into the new grouping.
    if(change.Property == GroupCountProperty) {
      if(IsInitialized) {
        OnColumnSortChanged();
        RebuildGroupedColumns();
        UpdateData();
      }
    }
    if(change.Property == HeaderPanelMinHeightProperty) {
      UpdateColumnPanelMinHeight();
    }
    // FocusedColumn reacts only once initialized, while FocusedRowIndex reacts always.
    if(change.Property == FocusedColumnProperty && IsInitialized) {
      OnFocusedColumnChanged(change.GetOldValue<GridColumn>());
    }
    if(change.Property == FocusedRowIndexProperty) {
      OnFocusedRowIndexChanged(change.GetOldValue<int>());
    }
    if(change.Property == ShowHorizontalLinesProperty) {
      UpdateVisibleRows(x => x.UpdateAppearanceProperties());
    }
    if(change.Property == ShowVerticalLinesProperty || change.Property == ShowBandSeparatorsProperty) {
      UpdateBandsSeparators();
      UpdateColumnHeaders(c => c.UpdateVerticalLineVisibility());
      UpdateVisibleRows(x => x.UpdateCellsAppearance());
    }
    if(change.Property == SelectionModeProperty) {
      UpdateSelectionController();
    }
    if(change.Property == RowLevelIndentProperty) {
      UpdateColumnsLayout();
      UpdateVisibleRows(x => x.UpdateAppearanceProperties());
    }
    if(change.Property == ShowGroupedColumnsProperty) {
      VisibleColumns.Rebuild();
      UpdateColumnsLayout();
    }
    if(change.Property == CellTemplateProperty) {
      if (IsInitialized)
        VisibleColumns.ForEach(column => UpdateCellEditorAndData(column));
    }
    if(change.Property == ColumnMenuProperty) {
      OnColumnContextMenuChanged(change.GetOldValue<PopupMenu>());
    }
    if(change.Property == RowCellMenuProperty) {
      UpdateRowCellContextMenu();
    }
    if(change.Property == AllowColumnResizingProperty) {
      UpdateColumnsLayout();
    }
    // Hiding the auto filter row while it has focus moves focus to the first row.
    if (change.Property == ShowAutoFilterRowProperty && IsInitialized) {
      if (FocusedRowIndex == AutoFilterRowIndex && !ShowAutoFilterRow)
        MoveFirstRowCore();
    }
    if(change.Property == AllowDragDropProperty) {
      UpdateDragDropController();
    }
    if(change.Property == ColumnsSourceProperty || change.Property == ColumnTemplateProperty) {
      InitializeColumnsSourceColumns();
    }
    if(change.Property == BandsSourceProperty || change.Property == BandTemplateProperty) {
      InitializeBandsSourceBands();
    }
    if(change.Property == AllowHorizontalVirtualizationProperty) {
      OnAllowHorizontalVirtualizationChanged();
    }
    if(change.Property == ShowBandsProperty) {
      UpdateBandControlVisibility();
    }
    if(change.Property == AllowBandResizingProperty) {
      UpdateBandsSizeGripVisibility();
    }
    if(change.Property == AutoExpandAllGroupsProperty) {
      UpdateDataControllerAutoExpandAllGroups();
    }
    if(change.Property == FilterPanelDisplayModeProperty) {
      UpdateFilterPanel();
    }
    if(change.Property == AllowColumnFilteringProperty) {
      OnAllowColumnFilteringChanged();
    }
    if(change.Property == ColumnFilterButtonDisplayModeProperty) {
      OnColumnFilterButtonDisplayModeChanged();
    }
    if(change.Property == ColumnFilterPopupModeProperty) {
      OnColumnFilterPopupModeChanged();
    }
    if(change.Property == ShowConditionInAutoFilterRowProperty) {
      UpdateShowConditionInAutoFilterRow();
    }
    if(change.Property == FixedColumnSeparatorWidthProperty) {
      UpdateColumnsLayout();
    }
    // Fixed widths change how rows are arranged, so the virtualized rows must be measured again.
    if(change.Property == FixedLeftColumnWidthProperty || change.Property == FixedRightColumnWidthProperty) {
      VirtualizingControl?.InvalidateMeasure();
    }
    // Writing ShowRowIndicator raises its own change, which the next branch handles on a later
    // call.
    if(change.Property == RowDragModeProperty || change.Property == AllowDragDropProperty) {
      ShowRowIndicator = this.AllowDragDrop && this.RowDragMode == RowDragMode.DragHandle;
    }
    if(change.Property == ShowRowIndicatorProperty || change.Property == RowIndicatorWidthProperty) {
      OnRowIndicatorPropertyChangedCore();
    }
  }

  void UpdateDataControllerAutoExpandAllGroups() {
    DataController.AutoExpandAllGroups = AutoExpandAllGroups;
  }

  /// <summary>
  /// When grouped columns are hidden from the header, VisibleColumns must be rebuilt so that newly
  /// grouped columns drop out.
  /// </summary>
  protected override void OnColumnSortChanged() {
    UpdateColumnsIsGrouped();
    if(!ShowGroupedColumns)
      VisibleColumns.Rebuild();
    UpdateColumnsLayout();
  }
  /// <summary>
  /// Every column is cleared first, then the first GroupCount sorted columns are marked grouped.
  /// For example, with SortedColumns [A, B, C] and GroupCount 2, A gets group index 0, B gets 1,
  /// and C stays sorted only. The expand and collapse commands are then told to re-query
  /// CanExecute.
  /// </summary>
  void UpdateColumnsIsGrouped() {
    foreach(ColumnBase column in ColumnsCore) {
      column.IsGrouped = false;
      column.GroupIndex = -1;
    }
    for(int i = 0; i < SortedColumns.Count; i++) {
      var column = SortedColumns[i];
      column.IsGrouped = i < GroupCount;
      column.GroupIndex = column.IsGrouped ? i : -1;
    }
    (Commands.ExpandAllGroups as IDelegateCommand)?.NotifyCanExecuteChanged();
    (Commands.CollapseAllGroups as IDelegateCommand)?.NotifyCanExecuteChanged();
  }
  /// <summary>
  /// Returns whatever SummaryValue the handler set on a fresh args instance.
  /// </summary>
  object? RaiseCustomSummary(SummaryItem summaryItem, IEnumerable<int> rowIndexes) {
    var e = new DataGridCustomSummaryEventArgs(summaryItem, rowIndexes);
    CustomSummary?.Invoke(this, e);
    return e.SummaryValue;
  }
  void OnTotalSummariesChanged(object sender, EventArgs e) {
    RefreshFooterCells();
  }
  /// <summary>
  /// The args instance is reused across comparisons and its Result is returned. The data controller
  /// reaches this through IDataControl.CustomCompare.
  /// </summary>
  internal int? RaiseCustomColumnSort(GridColumn column, int index1, int index2, object? value1, object? value2) {
    if(sortEventArgs == null) sortEventArgs = new DataGridCustomColumnSortEventArgs(column, index1, index2, value1, value2);
    else sortEventArgs.SetArgs(column, index1, index2, value1, value2);
    CustomColumnSort?.Invoke(this, sortEventArgs);
    return sortEventArgs.Result;       
  }

  bool IDataControl.HasAutoFilter => HasAutoFilter;
  protected internal override bool HasCustomSortingHandler => CustomColumnSort != null;

  /// <summary>
  /// Expands through the controller and refreshes the scroll panel so the child rows appear.
  /// </summary>
  public void ExpandGroupRow(int rowIndex) {
    DataController.ExpandGroupRow(rowIndex);
    UpdateScrollPanel();
  }
  /// <summary>
  /// Focus moves onto the collapsed group row, so it no longer rests on a child row that is now
  /// hidden.
  /// </summary>
  public void CollapseGroupRow(int rowIndex) {
    DataController.CollapseGroupRow(rowIndex);
    FocusedVisibleIndex = DataController.GetVisibleIndexByRowIndex(rowIndex);
    UpdateScrollPanel();
  }
  public bool IsGroupRowExpanded(int rowIndex) => DataController.IsGroupRowExpanded(rowIndex);
  public object? GetGroupRowValue(int rowIndex) => DataController.GetGroupRowValue(rowIndex);
  public int GetGroupChildRowCount(int rowIndex) => DataController.GetGroupChildCount(rowIndex);
  public int GetGroupChildRowCount() => DataController.GetGroupChildCount();
  public int GetGroupChildRowIndex(int rowIndex, int childIndex) => DataController.GetGroupChildRowIndex(rowIndex, childIndex);
  public int GetGroupChildRowIndex(int childIndex) => DataController.GetGroupChildRowIndex(childIndex);

  protected internal override void OnSortedColumnsCollectionChanged() {
    base.OnSortedColumnsCollectionChanged();
    RebuildGroupedColumns();
  }

  /// <summary>
  /// The first GroupCount sorted columns become panel entries, and each entry's Level is its
  /// position. For example, two grouped columns give levels 0 and 1.
  /// </summary>
  void RebuildGroupedColumns() {
    var items = SortedColumns.Take(GroupCount).OfType<GridColumn>().Select((x, index) => new GridColumnData {
      Column = x,
      Level = index
    });
    GroupedColumns.ClearAndAddRange(items);
  }

  internal string? GetGroupValueDisplayText(int rowIndex, string fieldName) {
    var column = Columns[fieldName];
    if(column == null) return null;
    var groupValue = GetGroupRowValue(rowIndex);
    return GetGroupValueDisplayText(rowIndex, column, groupValue);
  }

  /// <summary>
  /// Group values are formatted like cells and then passed to CustomGroupValueDisplayText when it
  /// has a handler.
  /// </summary>
  internal string GetGroupValueDisplayText(int rowIndex, GridColumn column, object? groupValue) {
    string displayText = GetDisplayTextFromEditorProperties(column, groupValue);
    if(CustomGroupValueDisplayText == null) return displayText;
    return RaiseCustomGroupValueDisplayText(rowIndex, column, groupValue, displayText)!;
  }

  protected internal string? RaiseCustomGroupValueDisplayText(int rowIndex, GridColumn column, object? value, string displayText) {
    if(customGroupValueDisplayTextEventArgs == null) customGroupValueDisplayTextEventArgs = new DataGridCustomGroupValueDisplayTextEventArgs(rowIndex, column, value, displayText);
    else customGroupValueDisplayTextEventArgs.SetArgs(rowIndex, column, value, displayText);
    CustomGroupValueDisplayText!.Invoke(this, customGroupValueDisplayTextEventArgs);
    return customGroupValueDisplayTextEventArgs.DisplayText;
  }
  /// <summary>
  /// The args instance is reused, and the handler's Result is returned to the data controller.
  /// </summary>
  internal bool? RaiseCustomColumnGroup(GridColumn column, int index1, int index2, object? value1, object? value2) {
    if(groupEventArgs == null) groupEventArgs = new DataGridCustomColumnGroupEventArgs(column, index1, index2, value1, value2);
    else groupEventArgs.SetArgs(column, index1, index2, value1, value2);
    CustomColumnGroup?.Invoke(this, groupEventArgs);
    return groupEventArgs.Result;
  }
  /// <summary>
  /// For a given column the answer is whether it is grouped. With no column it is whether any
  /// grouping exists.
  /// </summary>
  internal bool CanExpandOrCollapseAllGroups(ColumnBase column) {
    return column != null ? column.IsGrouped : GroupCount > 0;
  }
  public void MoveNextRow() => MoveNextRowCore();
  public void MovePrevRow(bool allowNavigateToAutoFilterRow = false) => MovePrevRowCore(allowNavigateToAutoFilterRow);

  public void MoveNextCell() => MoveNextCellCore(false);
  public void MovePrevCell() => MovePrevCellCore(false);

  protected override bool HasCustomFilterHandler => CustomRowFilter != null;

  /// <summary>
  /// Without a handler the computed visibility stands. Otherwise the handler can override it
  /// through the reused args.
  /// </summary>
  protected internal bool RaiseCustomRowFilter(int sourceIndex, bool visible) {
    if(!HasCustomFilterHandler) return visible;
    if (rowFilterEventArgs == null) rowFilterEventArgs = new DataGridCustomRowFilterEventArgs(sourceIndex, visible);
    else rowFilterEventArgs.SetArgs(sourceIndex, visible);
    CustomRowFilter!(this, rowFilterEventArgs);
    return rowFilterEventArgs.Visible;
  }
  protected internal override IEnumerable<ColumnFilterItem> GetColumnFilterItems(string fieldName, bool getAllSourceValues, bool roundDateTime, bool filterByDisplayText) {
    return DataController.GetColumnFilterItems(fieldName, getAllSourceValues, roundDateTime, filterByDisplayText);
  }
  protected internal override IEnumerable? GetColumnUniqueValues(string fieldName) {
    return DataController.GetColumnUniqueValues(fieldName);
  }

  /// <summary>
  /// Headers shown in the group panel get the same filter popup update as the header panel.
  /// </summary>
  protected internal override void UpdateColumnFilterPopup(ColumnBase column, bool destroyFilterControl) {
    base.UpdateColumnFilterPopup(column, destroyFilterControl);
    GroupPanelItemsControl?.UpdateContainer(column, header =>
      header.UpdateColumnFilterPopup(destroyFilterControl));
  }

  protected internal override void UpdateColumnFilterPopup(bool destroyFilterControl) {
    base.UpdateColumnFilterPopup(destroyFilterControl);
    GroupPanelItemsControl?.UpdateContainers(header =>
      header.UpdateColumnFilterPopup(destroyFilterControl));
  }

  protected internal override bool IsFilterPanelVisibleCore {
    get => IsFilterPanelVisible;
    set => IsFilterPanelVisible = value;
  }

  protected internal override string? FilterPanelTextCore {
    get => FilterPanelText;
    set => FilterPanelText = value;
  }

  protected internal override FilterPanelDisplayMode FilterPanelDisplayModeCore => FilterPanelDisplayMode;

  public object SerializationInfo => serializationInfo;
  protected override void OnSerializePropertiesCore(SerializePropertiesEventArgs e) {
    base.OnSerializePropertiesCore(e);
    e.AddSerializableProperty(nameof(SerializationInfo), SerializationVisibility.Content);
  }
  /// <summary>
  /// The layout also stores the group count.
  /// </summary>
  internal override void InitializeSerializationInfo(DataControlSerializationInfo serializationInfo) {
    base.InitializeSerializationInfo(serializationInfo);
    var info = (DataGridSerializationInfo)serializationInfo;
    info.GroupCount = GroupCount;
  }
  /// <summary>
  /// Restoring GroupCount triggers the GroupCount branch of OnPropertyChanged, which regroups the
  /// data.
  /// </summary>
  internal override void ApplySerializationInfo(DataControlSerializationInfo serializationInfo) {
    base.ApplySerializationInfo(serializationInfo);
    var info = (DataGridSerializationInfo)serializationInfo;
    GroupCount = info.GroupCount;
  }

  public void SaveLayout(Stream stream) => SaveLayout(stream, SerializationSettings.Default);
  public void SaveLayout(Stream stream, SerializationSettings settings) {
    SerializationManager.Serialize(this, stream, nameof(DataGridControl), settings);
  }
  public void RestoreLayout(Stream stream) => RestoreLayout(stream, SerializationSettings.Default);
  public void RestoreLayout(Stream stream, SerializationSettings settings) {
    SerializationManager.Deserialize(this, stream, settings);
  }
  internal override DataControlSerializationInfo CreateSerializationInfo() => new DataGridSerializationInfo();
  protected override bool AllowDragDropCore => AllowDragDrop;	
  protected internal override bool UsePlatformRowDragDropCore => UsePlatformRowDragDrop;

  protected internal override bool AllowScrollingOnDragCore => AllowScrollingOnDrag;

  protected internal override double AutoExpandDelayOnDragCore => AutoExpandDelayOnDrag;

  protected internal override bool AutoExpandOnDragCore => AutoExpandOnDrag;

  /// <summary>
  /// Created on first use through the overridable CreateDropHandler.
  /// </summary>
  DataGridDropHandler? dropHandler;
  protected DataGridDropHandler DropHandler => dropHandler ??= CreateDropHandler();
  protected virtual DataGridDropHandler CreateDropHandler() {
    return new DataGridDropHandler(this);
  }
  /// <summary>
  /// RowIndexes are the selected rows as selected. The dragged rows have group rows expanded into
  /// their data rows. The items are those rows' source objects, and OfType drops null results.
  /// </summary>
  protected internal override IRowDragData CreateDragData(RowControlBase dragRowControl) {
    var rowIndexes = GetSelectedRowIndexes().ToArray();
    var dragSelectedItems = GetDragSelectedItems().OfType<int>().ToArray();
    var items = dragSelectedItems.Select(x => GetSourceItemByRowIndex(x)).OfType<object>().ToArray();
    return new DataGridDragData(dragRowControl, rowIndexes, dragSelectedItems, items);
  }
  protected internal override IRowDropData CreateDropData(Control targetElement, DropPosition dropPosition) => 
    new DataGridDropData(this, targetElement, dropPosition);

  /// <summary>
  /// Dropping onto a group row defaults to placing inside it.
  /// </summary>
  protected internal override DropPosition? GetDefaultDropPosition(Control targetElement) {
    if(targetElement is DataGridGroupRowControl)
      return DropPosition.Inside;
    return base.GetDefaultDropPosition(targetElement);
  }

  /// <summary>
  /// Rejects drops without a position or without a writable source. With sorting active, drops
  /// require AllowDragDropSortedRows and no read-only sorted column. The auto filter row is
  /// rejected. Empty space accepts external data only when the grid is empty. External data dropped
  /// on a row moves. A single row dropped Before the row after it, or After the row before it, is
  /// rejected. For example, dropping row 4 Before row 5 changes nothing. A row also cannot drop
  /// onto itself or any group containing it.
  /// </summary>
  protected internal override DragDropEffects ValidateDropPosition(IRowDragData? dragData, DropPosition? dropPosition, Control? targetElement, DragDropData? dataObject) {
    if(!dropPosition.HasValue || DataController.DataSource == null || DataController.DataSource.IsReadOnly)
      return DragDropEffects.None;
    if (SortedColumns.Count > 0) {
      if(!AllowDragDropSortedRows || SortedColumns.Any(x => x.IsReadOnly))
        return DragDropEffects.None;
    }
    var rowIndex = GetRowIndexFromElement(targetElement);
    if(rowIndex == AutoFilterRowIndex) return DragDropEffects.None;
    if(rowIndex == InvalidRowIndex) {
      if(dragData == null && VisibleRowCount == 0 && dataObject != null)
        return DragDropEffects.Move;
      return DragDropEffects.None;
    }
    if(dragData == null && dataObject != null)
      return DragDropEffects.Move;
    var gridDragData = dragData as DataGridDragData;
    if(gridDragData == null)
      return DragDropEffects.None;
    if(gridDragData.RowIndexes.Length == 1) {
      if(dropPosition == DropPosition.Before && gridDragData.RowIndexes[0] == rowIndex - 1)
        return DragDropEffects.None;
      if(dropPosition == DropPosition.After && gridDragData.RowIndexes[0] == rowIndex + 1)
        return DragDropEffects.None;
    }
    for(int i = 0; i < gridDragData.RowIndexes.Length; i++) {
      if(gridDragData.RowIndexes[i] == rowIndex || HasAsParent(gridDragData.RowIndexes[i], rowIndex))
        return DragDropEffects.None;
    }
    return DragDropEffects.Move;
    // Walks the dragged row's parent chain. It returns true when the target is an ancestor and
    // stops at InvalidRowIndex.
    bool HasAsParent(int rowIndex, int parentRowIndex) {
      for(int i = DataController.GetParentRowIndex(rowIndex); ; i = DataController.GetParentRowIndex(i)) {
        if(i == parentRowIndex) return true;
        if(i == InvalidRowIndex) return false;
      }
    }
  }
  /// <summary>
  /// A data row is keyed by its row object. A group row's Key holds a visible index, mapped to its
  /// group node.
  /// </summary>
  protected internal override object? GetDragRowControlKey(RowControlBase rowControl) {
    if(rowControl is DataGridRowControl rc) {
      return rc.Row;
    }
    if(rowControl is DataGridGroupRowControl gc && gc.Key != null) {
      int rowIndex = GetRowIndexByVisibleRowIndex((int)gc.Key);
      return new GroupNodeKey(DataController.GetGroupNode(rowIndex));
    }
    return base.GetDragRowControlKey(rowControl);
  }
  /// <summary>
  /// Row controls store visible indexes, so the index is mapped back to a row index. Anything else
  /// gives InvalidRowIndex.
  /// </summary>
  internal int GetRowIndexFromElement(Control? targetElement) {
    if(targetElement is RowControlBase rowControlBase) {
        return GetRowIndexByVisibleRowIndex(rowControlBase.Index);
    }
    return InvalidRowIndex;
  }

  protected internal override void ExpandRowOnDrag(Control targetElement) {
    ExpandGroupRow(GetRowIndexFromElement(targetElement));
  }
  /// <summary>
  /// Only collapsed group rows expand on drag hover.
  /// </summary>
  protected internal override bool CanExpandRowOnDrag(Control targetElement) {
    var rowIndex = GetRowIndexFromElement(targetElement);
    return IsGroupRow(rowIndex) && !IsGroupRowExpanded(rowIndex);
  }
  protected internal override void DoDropRow(IRowDragData? dragData, IRowDropData? dropData, DataControlDragDropDataObject? dataObject) {
    DropHandler?.Drop(dataObject, (DataGridDragData?)dragData, (DataGridDropData?)dropData);
  }
  /// <summary>
  /// Handlers start with Copy, Move and Link allowed. They can narrow the effects or replace the
  /// data, and both are returned.
  /// </summary>
  protected internal override (DragDropEffects, DragDropData) RaiseStartDrag(object dragElement, IRowDragData dragData, DragDropData dataObject) {
    var tlDragData = (DataGridDragData)dragData;
    var ev = new DataGridStartDragEventArgs(dragElement, tlDragData.DragRowIndexes, tlDragData.Items, dataObject) {
        RoutedEvent = StartDragEvent,
        Effects = DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link
    };
    RaiseEvent(ev);
    return (ev.Effects, ev.Data);
  }
  /// <summary>
  /// The drop data is dereferenced without a check, so callers must supply it. The handler can
  /// change the effect and the drop position.
  /// </summary>
  protected internal override (DragDropEffects, DropPosition) RaiseDragOver(IRowDragData? dragData, IRowDropData? dropData, DragDropData dataObject, KeyModifiers keyModifiers, DragDropEffects effects) {
    var gridDropData = (DataGridDropData?)dropData;
    var ev = new DataGridDragEventArgs((dragData as DataGridDragData)?.Items, gridDropData!.TargetRowIndex, gridDropData.DropPosition, dataObject, keyModifiers) {
        RoutedEvent = DragOverEvent,
        Effects = effects
    };
    RaiseEvent(ev);
    return (ev.Effects, ev.DropPosition);
  }
  /// <summary>
  /// Returns the handler's effect and whether it handled the drop, so the caller can skip its own
  /// drop.
  /// </summary>
  protected internal override (DragDropEffects, bool) RaiseDropEvent(IRowDragData? dragData, IRowDropData? dropData, DragDropData dataObject, DragDropEffects effects, KeyModifiers keyModifiers) {
    var gridDropData = (DataGridDropData?)dropData;
    var ev = new DataGridDragEventArgs((dragData as DataGridDragData)?.Items, gridDropData!.TargetRowIndex, gridDropData.DropPosition, dataObject, keyModifiers) {
        RoutedEvent = DropEvent,
        Effects = effects
    };
    RaiseEvent(ev);
    return (ev.Effects, ev.Handled);
  }

  protected internal override bool RaiseCompleteDragDrop(IRowDragData dragData, DragDropEffects effects) {
    var ev = new DataGridCompleteDragDropEventArgs(((DataGridDragData)dragData).Items, effects) {
      RoutedEvent = CompleteDragDropEvent
    };
    RaiseEvent(ev);
    return ev.Handled;
  }

  /// <summary>
  /// FileMode.Create overwrites any existing file, and FileShare.Read lets others read it while it
  /// is written. The stream is disposed after the export.
  /// </summary>
  public void ExportToXlsx(string fileName, XlsxExportOptions? options = null) {
    using(var stream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Read)) {
      ExportToXlsx(
          stream, options);
    }
  }
  /// <summary>
  /// Null options fall back to default export options.
  /// </summary>
  public void ExportToXlsx(Stream stream, XlsxExportOptions? options = null) {
    ExportToXlsxCore(stream,
        options ?? new XlsxExportOptions());
  }

  public void ExportToPdf(string fileName, PageExportOptions? options = null) {
    using(var stream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Read)) {
      ExportToPdf(
          stream, options);
    }
  }

  public void ExportToPdf(Stream stream, PageExportOptions? options = null) {
    ExportToPdfCore(stream,
        options ?? new PageExportOptions());
  }
  /// <summary>
  /// Options are passed on as given, including null.
  /// </summary>
  public void ExportToImages(string directory, string fileNameFormat, ImageExportOptions? options = null) {
    ExportToImagesCore(directory, fileNameFormat, options);
  }

  protected override DataControlXlsxExporter CreateXlsxExporter() =>new DataGridXlsxExporter(this);

  protected override DataControlExporter CreateExporter() => new DataGridExporter(this);

  /// <summary>
  /// Returns formatted text or the raw value, depending on the flag.
  /// </summary>
  protected internal object? GetExportCellValue(int rowIndex, string fieldName, bool displayText) {
    if(fieldName == null) return null;
    return displayText ? GetCellDisplayText(rowIndex, fieldName) : GetCellValue(rowIndex, fieldName);
  }

  /// <summary>
  /// The controller finishes row editing only after the base commit succeeds.
  /// </summary>
  public override bool CommitEditing() {
    bool success = base.CommitEditing();
    if(success) DataController.EndFocusedRowEditing();
    return success;
  }

  /// <summary>
  /// An empty field name refreshes the whole row instead of one cell.
  /// </summary>
  internal void UpdateVisibleRowCell(int rowIndex, string? fieldName) {
    int visibleRowIndex = DataController.GetVisibleIndexByRowIndex(rowIndex);
    if(!string.IsNullOrEmpty(fieldName)) 
      UpdateVisibleRow(visibleRowIndex, x => x.UpdateCellData(fieldName));
    else
      UpdateVisibleRow(visibleRowIndex, x => x.UpdateCellsData());
  }
  IList<SummaryItem> IDataControl.TotalSummaries => TotalSummaries;
  IList<SummaryItem> IDataControl.GroupSummaries => GroupSummaries;
  bool IDataControl.HasFilter => HasFilter;
  int IDataControl.FocusedVisibleIndex { get => FocusedVisibleIndex; set => FocusedVisibleIndex = value; }
  IDataFieldInfo IDataControl.FocusedFieldInfo => FocusedColumn!;
  bool IDataControl.IsUpdateLocked => IsUpdateLocked;
  void IDataControl.OnDataColumnsPopulated() => OnDataColumnsPopulated();
  void IDataControl.PopulateFieldInfos(bool forcePopulate, bool populateDataColumns) => PopulateColumnsCore(forcePopulate, populateDataColumns);
  void IDataControl.OnStartSorting() => OnStartSorting();
  void IDataControl.OnEndSorting() => OnEndSorting();
  SortInfoCollection IDataControl.SortInfos => SortedColumns;
  int? IDataControl.CustomCompare(IDataFieldInfo info, int sourceIndex1, int sourceIndex2, object? value1, object? value2) => 
    RaiseCustomColumnSort((GridColumn)info, sourceIndex1, sourceIndex2, value1, value2);
  object? IDataControl.CustomSummary(SummaryItem summaryItem, IEnumerable<int> rowIndexes) => 
    RaiseCustomSummary(summaryItem, rowIndexes);
  DataColumnInfo IDataControl.CreateDataColumn(PropertyDescriptor pd) => CreateDataColumn(pd);
  DataController IDataControl.DataController => DataController;
  void IDataControl.InitializeFocusedItemIndex() => InitializeFocusedRowIndex();
  string? IDataControl.GetCellDisplayText(int index, object item, IDataFieldInfo info) => GetCellDisplayText(index, item, (GridColumn)info);
  object? IDataControl.GetCellValue(object item, IDataFieldInfo info) => GetCellValue(item, (GridColumn)info);
  protected override DataColumnInfoCollection DataColumns => DataController.DataColumns;
  bool? IDataControl.CustomColumnGroup(IDataFieldInfo dataFieldInfo, int sourceIndex1, int sourceIndex2, object value1, object value2) => 
    RaiseCustomColumnGroup((GridColumn)dataFieldInfo, sourceIndex1, sourceIndex2, value1, value2);
  void IDataControl.UpdateFocusedItem() => UpdateFocusedItem();
  /// <summary>
  /// Declines while postponed update actions are pending, returning false. Otherwise it passes its
  /// index to UpdateVisibleRowCell, which maps it from a row index to a visible index.
  /// </summary>
  bool IDataControl.RequestUpdateVisibleRowCell(int visibleSourceIndex, IDataFieldInfo info) {
    if(HasPostponedUpdateActions) return false;
    UpdateVisibleRowCell(visibleSourceIndex, info?.FieldName);
    return true;
  }
  bool IDataControl.HasPostponedUpdateActions => HasPostponedUpdateActions;
  IEnumerable<IDataFieldInfo> IDataControl.FieldInfos => Columns;
  IDataFieldInfo? IDataControl.GetFieldInfo(string fieldName) => Columns[fieldName];
  /// <summary>
  /// Selected rows hidden inside collapsed groups are skipped, and the rest are ordered by screen
  /// position. With nothing selected, the focused row is used. The query is lazy and is enumerated
  /// again by each consumer.
  /// </summary>
  protected override IEnumerable GetSelectedItems() {
    var selectedRows = GetSelectedRowIndexes()
    .Where(x => GetVisibleRowIndexByRowIndex(x) != -1)
    .OrderBy(x => GetVisibleRowIndexByRowIndex(x));
    if(selectedRows.Count() == 0 && FocusedRowIndex != InvalidRowIndex) {
      return new int[] { FocusedRowIndex };
    }
    return selectedRows;
  }
  protected override string GetSelectedItemDisplayText(object item, ColumnBase column) {
    return GetCellDisplayText((int)item, (GridColumn)column)!;
  }
  /// <summary>
  /// Group rows are written as "caption: value", using the grouped column at the row's level. For
  /// example, a level 1 row uses GroupedColumns[1].
  /// </summary>
  protected override void AppendSelectedItemText(object item, StringBuilder stringBuilder) {
    int rowIndex = (int)item;
    if(IsGroupRow(rowIndex)) {
        int rowLevel = GetRowLevel(rowIndex);
        var column = GroupedColumns[rowLevel].Column;
        stringBuilder.Append(column.ActualCaption?.ToString());
        stringBuilder.Append(": ");
        stringBuilder.Append(GetGroupValueDisplayText(rowIndex, column.FieldName));
        return;
    }
    base.AppendSelectedItemText(item, stringBuilder);
  }
  /// <summary>
  /// Column headers are copied only when ClipboardCopyHeaders is set.
  /// </summary>
  protected override void AppendHeaderText(StringBuilder stringBuilder) {
      if(!ClipboardCopyHeaders) return;
      base.AppendHeaderText(stringBuilder);
  }
  /// <summary>
  /// Yields the integers from 0 up to TotalVisibleRowCount minus one.
  /// </summary>
  protected override IEnumerable GetAllItems() {
      return Enumerable.Range(0, DataController.TotalVisibleRowCount);
  }
  /// <summary>
  /// Text mode copies formatted text, and any other mode copies the raw value.
  /// </summary>
  protected override object? GetCellValue(object item, ColumnBase column, TextExportMode textExportNode) {
    int rowIndex = (int)item;
    var gridColumn = (GridColumn)column;
    return textExportNode == TextExportMode.Text ? GetCellDisplayText(rowIndex, gridColumn) : GetCellValue(rowIndex, gridColumn);
  }

  protected override bool IsItemVisible(object item) {
    return true;
  }

  public void BestFit(GridColumn column) {
    BestFitCore(column);
  }
  public void BestFitAllColumns() {
    BestFitAllColumnsCore();
  }
  public void ResetColumnWidth() {
    ResetColumnWidthCore();
  }
  /// <summary>
  /// The measuring cell's row is initialized with the real source item, and the cell gets the real
  /// value. Best fit then measures actual content.
  /// </summary>
  protected override void UpdateCellControlForBestFit(CellControl cellControl, object item) {
    var rowIndex = (int)item; 
    var visibleRowIndex = GetVisibleRowIndexByRowIndex(rowIndex);
    var sourceItem = GetSourceItemByRowIndex(rowIndex);
    cellControl.RowControl!.Initialize(sourceItem);
    cellControl.UpdateDataFromRow(sourceItem, visibleRowIndex, GetCellValue(rowIndex, (GridColumn)cellControl.Column));
  }

  /// <summary>
  /// Group rows are replaced, recursively, by their data rows. The set removes duplicates when a
  /// group and one of its rows are both selected. For example, a group holding rows 3 and 4 plus
  /// row 4 gives {3, 4}. List order follows the set's enumeration, not row order.
  /// </summary>
  protected internal override IList<object> GetDragSelectedItems() {
    void AddChildRows(int rowIndex, HashSet<object> indexes) {
      if(IsGroupRow(rowIndex)) {
        int count = GetGroupChildRowCount(rowIndex);
        for(int i = 0; i < count; i++) {
          int childIndex = GetGroupChildRowIndex(rowIndex, i);
          AddChildRows(childIndex, indexes);
        }
        return;
      }
      indexes.Add(rowIndex);
    }
    var selectedRowIndexes = GetSelectedRowIndexes();
    var rows = new HashSet<object>();
    foreach(int index in selectedRowIndexes) {
      AddChildRows(index, rows);
    }
    return rows.ToList();
  }
  /// <summary>
  /// Builds a standalone data row control for the drag visual, outside the virtualizer. It is
  /// flagged IsDragElement and initialized from the row object.
  /// </summary>
  protected internal override RowControlBase CreateDragRow(object item) {
    var rowControl = CreateRowControl();
    int rowIndex = (int)item;
    rowControl!.Index = GetVisibleRowIndexByRowIndex(rowIndex);
    rowControl.IsDragElement = true;
    rowControl.Initialize(DataController.GetRowObject(rowIndex));
    return rowControl;
  }
}
