/*
 * Provides the column header context menu, the search panel with its keys, the auto-filter row,
 * sort permissions, layout serialization, pointer and focus handling, column drag-and-drop and the
 * column chooser. OnPropertyChanged is the main dispatcher: once the control is initialized, each
 * watched property change goes to one handler, and many of the handlers below are reached only
 * that way. For example, changing SearchText rebuilds SearchFilterExpression, refilters the data
 * and raises FilterChanged. Serialization events share the serializationInfo field: it is created
 * when serializing or deserializing starts, applied when deserializing ends, then released.
 */
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Avalonia.Threading;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.DataControl.Internal;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;
using Zenlavo.AvaloniaUI.Controls.DataGrid;
using Zenlavo.AvaloniaUI.Controls.Serialization;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Zenlavo.AvaloniaUI.Editors.InplaceEditing;
using Zenlavo.Common.Contracts.Internal.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.DataControl;

public abstract partial class DataControlBase : TemplatedControl, ISortedInfoCollectionOwner, IBandsOwner {
    #region ColumnContextMenu
    /// <summary>
    /// Unhooks the old menu and clears its DataContext so it keeps no column, then hooks the
    /// current ColumnMenuCore and refreshes every header container's menu.
    /// </summary>
    protected void OnColumnContextMenuChanged(PopupMenu? oldMenu) {
        if(oldMenu != null) {
            oldMenu.Opening -= OnColumnMenuOpening;
            oldMenu.DataContext = null;
        }
        if(ColumnMenuCore != null) {
            ColumnMenuCore.Opening += OnColumnMenuOpening;
        }
        UpdateColumnContextMenu();
    }
    /// <summary>
    /// One menu serves all headers, so its DataContext is set on each opening to the column of the
    /// header control found among the menu's logical parents, or null when there is none.
    /// </summary>
    void OnColumnMenuOpening(object? sender, CancelEventArgs e) {
        ColumnMenuCore!.DataContext = ColumnMenuCore
            .FindLogicalParent<ColumnHeaderControl>(this)?.Column;
    }
    protected virtual void UpdateColumnContextMenu() {
        ColumnHeadersPanel?.UpdateContainers(container => container.UpdateContextMenu());
    }
    /// <summary>
    /// Empty in this class; derived controls override it to provide row cell menus.
    /// </summary>
    protected virtual void UpdateRowCellContextMenu() {

    }
    protected virtual void ShowRowCellContextMenu() {

    }
    /// <summary>
    /// True when the key event matches any gesture in the platform's OpenContextMenu hotkey list,
    /// and false when no application or platform settings are available.
    /// </summary>
    bool IsContextMenuKey(KeyEventArgs e) {
        var contextMenuShortcut = Application.Current?.PlatformSettings?.HotkeyConfiguration.OpenContextMenu;
        if(contextMenuShortcut == null)
            return false;
        return contextMenuShortcut.Any(x => x.Matches(e));
    }
    /// <summary>
    /// Suppresses the menu only when an editor is active, the request comes from outside that
    /// editor and the commit fails. CommitEditing runs only when the first two checks pass, so
    /// right-clicking inside the editor never commits.
    /// </summary>
    void OnContextMenuRequested(object? sender, ContextRequestedEventArgs e) {
        e.Handled = ActiveEditor is not null && e.Source is StyledElement source
            && !source.IsLogicalChildOf(ActiveEditor) && !CommitEditing();
    }
    #endregion

    protected internal bool HasAutoFilter => ColumnsCore.Cast<ColumnBase>().Any(c => c.AutoFilterValue != null);
    /// <summary>
    /// The base class counts only a custom filter handler; derived controls can widen this.
    /// </summary>
    protected internal virtual bool HasFilter => HasCustomFilterHandler;

    protected bool IsSearchPanelActualVisible => SearchPanel?.IsVisible ?? false;
    /// <summary>
    /// The Enter, Escape and Down handlers use this, so those keys are consumed only while the user
    /// is in the search panel.
    /// </summary>
    protected internal bool IsSearchPanelVisibleAndContainsFocus => IsSearchPanelActualVisible && SearchPanel.IsKeyboardFocusWithin;
    /// <summary>
    /// Showing needs an existing panel that is hidden and a HotKey or Always mode, so Never mode
    /// blocks it.
    /// </summary>
    protected internal bool CanShowSearchPanel => SearchPanel != null && !IsSearchPanelActualVisible &&
        (SearchPanelDisplayMode == SearchPanelDisplayMode.HotKey || SearchPanelDisplayMode == SearchPanelDisplayMode.Always);
    /// <summary>
    /// In Always mode the panel can never be hidden.
    /// </summary>
    protected internal bool CanHideSearchPanel => IsSearchPanelActualVisible && SearchPanelDisplayMode != SearchPanelDisplayMode.Always;
    protected internal void ShowSearchPanel(bool focus = true) {
        if(!CanShowSearchPanel)
            return;
        IsSearchPanelVisible = true;
        // The focus move is skipped when the active editor refuses to close. It is posted at
        // Loaded priority so it runs after the visibility change is processed.
        if(focus && CloseEditor()) {
            Dispatcher.UIThread.Post(() => { SearchPanel?.FocusSearchEditor(); }, DispatcherPriority.Loaded);
        }
    }
    protected internal void HideSearchPanel() {
        if(!CanHideSearchPanel)
            return;
        IsSearchPanelVisible = false;
    }
    void InitSearchPanel() {
        UpdateSearchPanelCloseButtonVisibility();
        // Always mode shows the panel at startup without taking focus.
        if(SearchPanelDisplayMode == SearchPanelDisplayMode.Always) {
            ShowSearchPanel(false);
        }
    }
    void UpdateSearchPanelCloseButtonVisibility() {
        if(SearchPanel == null)
            return;
        // The close button appears only when the panel can be closed (mode other than Always) and
        // the option is on.
        SearchPanel.ShowCloseButton = SearchPanelDisplayMode != SearchPanelDisplayMode.Always && ShowSearchPanelCloseButton;
    }
    void OnSearchPanelCloseRequested() {
        HideSearchPanel();
        // Clearing SearchText removes the search filter through OnPropertyChanged, so closing the
        // panel also drops the search.
        SearchText = string.Empty;
    }
    /// <summary>
    /// Returns whether the key was consumed; keys not listed here return false.
    /// </summary>
    protected virtual bool ProcessSearchPanelKey(KeyEventArgs e) {
        switch(e.Key) {
            case Key.F:
                return OnSearchKeyPressed(e.KeyModifiers);
            case Key.Enter:
                return OnSearchPanelEnterPressed();
            case Key.Escape:
                return OnSearchPanelEscapePressed();
            case Key.Down:
                return OnSearchPanelKeyDownPressed();
        }
        return false;
    }
    bool OnSearchPanelEnterPressed() {
        // Enter is swallowed while the panel has focus but triggers nothing else here.
        return IsSearchPanelVisibleAndContainsFocus;
    }
    bool OnSearchPanelKeyDownPressed() {
        if(!IsSearchPanelVisibleAndContainsFocus)
            return false;
        // Down moves focus from the search editor back to the control, so row navigation
        // continues.
        Focus();
        return true;
    }
    /// <summary>
    /// Escape works in two steps. With text in the panel, the first press clears SearchText; the
    /// next press finds it empty and hides the panel. In Always mode that hide does nothing, but
    /// the key is still reported as handled.
    /// </summary>
    bool OnSearchPanelEscapePressed() {
        if(!IsSearchPanelVisibleAndContainsFocus)
            return false;

        if(string.IsNullOrEmpty(SearchPanel.SearchText)) {
            HideSearchPanel();
            return true;
        }

        SearchText = string.Empty;
        return true;
    }
    internal bool OnSearchKeyPressed(KeyModifiers keyModifiers) {
        // Only plain Ctrl+F counts, so Ctrl+Shift+F returns false. An editor that refuses to close
        // also leaves the key unhandled.
        if(keyModifiers != KeyModifiers.Control || !CloseEditor())
            return false;

        // A panel that is already visible only gets focus back.
        if(IsSearchPanelActualVisible) {
            SearchPanel!.FocusSearchEditor();
            return true;
        }

        if(CanShowSearchPanel) {
            ShowSearchPanel();
            return true;
        }

        return false;
    }
    void OnSearchTextChanged() {
        // The expression must be rebuilt before FilterData, which filters with it; FilterChanged
        // is raised last, after the data is up to date.
        UpdateSearchFilterExpression();
        FilterData(updateFocusedItem: true);
        OnFilterChanged();
    }
    void UpdateSearchFilterExpression() {
        SearchFilterExpression = GetSearchFilterExpressionFromSearchText();
    }
    /// <summary>
    /// Applies a mode change: Always shows without focus, Never hides, and HotKey keeps the current
    /// visibility.
    /// </summary>
    void UpdateSearchPanelVisibility() {
        UpdateSearchPanelCloseButtonVisibility();
        if(SearchPanelDisplayMode == SearchPanelDisplayMode.Always) {
            ShowSearchPanel(false);
            return;
        }
        if(SearchPanelDisplayMode == SearchPanelDisplayMode.Never) {
            HideSearchPanel();
        }
    }
    void OnSearchPanelVisiblityChanged() {
        if(!IsSearchPanelVisible) {
            // Hiding the panel would leave keyboard focus nowhere, so it goes back to the control.
            Focus();
        }
    }
    protected internal void OnFilterChanged() {
        RaiseEvent(new RoutedEventArgs(FilterChangedEvent));
    }

    /// <summary>
    /// Requires both the row to be enabled and its control to be actually visible.
    /// </summary>
    protected internal bool IsAutoFilterRowVisible => ShowAutoFilterRowCore && (AutoFilterRowControl?.IsVisible ?? false);

    public void ClearAllColumnsFilter() {
        bool filterCleared = false;
        // Clears every column that has a value, and records whether any did.
        foreach(ColumnBase column in ColumnsCore) {
            if(column.AutoFilterValue != null) {
                column.SetAutoFilterValueCore(null);
                if(!filterCleared) {
                    filterCleared = true;
                }
            }
        }

        // With no column filtered, FilterExpression and the editor are left untouched.
        if(!filterCleared) {
            return;
        }

        // The filter row's cells are refreshed once after all columns are cleared.
        if(IsAutoFilterRowVisible) {
            AutoFilterRowControl?.UpdateCellsData();
        }

        HideEditor();
        FilterExpression = null;
    }
    protected void UpdateShowConditionInAutoFilterRow() {
        AutoFilterRowControl?.UpdateAdditionalElements();
    }

    protected internal void UpdateShowConditionInAutoFilterRow(ColumnBase column) {
        AutoFilterRowControl?.UpdateAdditionalElements(column);
    }
    /// <summary>
    /// AutoFilterRowControl must be assigned before this call, because it is used without a null
    /// check.
    /// </summary>
    void InitAutoFilterRowControl() {
        AutoFilterRowControl.DataControl = this;
        AutoFilterRowControl.UpdateAppearanceProperties();
    }
    internal void OnFilterPropertyChanged(ColumnBase column, AvaloniaProperty property) {
        // Only an AutoFilterValue change refreshes that column's cell in a visible filter row.
        if(property == ColumnBase.AutoFilterValueProperty) {
            if(IsAutoFilterRowVisible) {
                AutoFilterRowControl?.UpdateCellData(column);
            }
        }

        if(IsEditing) {
            // The editor is kept open while the filter row itself posts the value. With no filter
            // row control the comparison is false, so the editor also stays open.
            if(AutoFilterRowControl?.IsPostingAutoFilterValue == false) {
                HideEditor();
            }
        }

        // While updateFilterLocker is held, refiltering is skipped so batched changes do not
        // refilter one column at a time.
        if(updateFilterLocker.IsLocked)
            return;
        UpdateColumnAutoFilter(new ColumnBase[] { column });
    }
    void ProcessAutoFilterRowKey(KeyEventArgs e) {
        // Ctrl+Delete in the focused filter row clears the focused column's filter.
        if(IsAutoFilterRowFocused && e.Key == Key.Delete && e.KeyModifiers == KeyModifiers.Control && FocusedColumnCore != null)
            FocusedColumnCore.AutoFilterValue = null;
    }
    protected DataControlCommands CommandsCore { get; }
    protected virtual DataControlCommands CreateCommands() {
        return new DataControlCommands(this);
    }
    /// <summary>
    /// A null column passes whenever sorting is allowed. A column already sorted ascending cannot
    /// be sorted ascending again, but one sorted descending can.
    /// </summary>
    internal bool CanSortColumnAscending(ColumnBase? column) {
        if(!CanSortColumn(column))
            return false;
        return column == null || column.SortDirection != ListSortDirection.Ascending;
    }
    internal bool CanSortColumnDescending(ColumnBase? column) {
        if(!CanSortColumn(column))
            return false;
        return column == null || column.SortDirection != ListSortDirection.Descending;
    }
    internal bool CanClearColumnSorting(ColumnBase? column) {
        if(!CanSortColumn(column))
            return false;
        // Clearing needs a real column that has a sort direction and is not grouped, so grouped
        // columns keep their sort.
        return column != null && column.SortDirection != null && !column.IsGrouped;
    }

    /// <summary>
    /// By default headers show no check box; the state is null and setting it does nothing.
    /// </summary>
    protected internal virtual bool CanShowCheckBoxInColumnHeader(ColumnBase column) {
        return false;
    }
    protected internal virtual bool? GetCheckAllCheckBoxState(ColumnBase column) {
        return null;
    }
    protected internal virtual void SetCheckAllCheckBoxState(ColumnBase column, bool value) {
    }

    protected void UpdateColumnHeaderCheckBox() {
        ColumnHeadersPanel?.UpdateContainers(headerControl => headerControl.UpdateCheckBoxVisibility());
    }

    void OnStartSerializing(object? sender, RoutedEventArgs e) {
        // Takes a snapshot of the current column state that the serializer can read.
        serializationInfo = CreateSerializationInfo();
        InitializeSerializationInfo(serializationInfo);
    }
    internal virtual void InitializeSerializationInfo(DataControlSerializationInfo serializationInfo) {
        // Adds one entry per column, in ColumnsCore order.
        serializationInfo.Columns.AddRange(ColumnsCore.Cast<ColumnBase>().Select(x => new ColumnSerializationInfo(x)));
    }
    internal virtual DataControlSerializationInfo CreateSerializationInfo() {
        return new DataControlSerializationInfo();
    }

    void OnEndSerializing(object? sender, RoutedEventArgs e) {
        serializationInfo = null;
    }
    void OnStartDeserializing(object? sender, RoutedEventArgs e) {
        // Creates an empty info object, held in the field until OnEndDeserializing applies it.
        serializationInfo = CreateSerializationInfo();
    }
    void OnEndDeserializing(object? sender, EndSerializationEventArgs e) {
        // Applying runs inside a data update, and the finally block ends the update even if
        // applying throws.
        BeginDataUpdate();
        try {
            if(serializationInfo != null)
                ApplySerializationInfo(serializationInfo);
        }
        finally {
            EndDataUpdate();
        }
        serializationInfo = null;
    }

    internal virtual void ApplySerializationInfo(DataControlSerializationInfo serializationInfo) {
        ApplyColumnsSerializationInfo(serializationInfo);
    }
    void ApplyColumnsSerializationInfo(DataControlSerializationInfo serializationInfo) {
        // Columns without a Name are left out of the lookup. ToDictionary throws on duplicate
        // names, so named columns must be unique.
        var columnLookup = ColumnsCore.Cast<ColumnBase>().Where(c => !string.IsNullOrEmpty(c.Name)).ToDictionary(c => c.Name, c => c);

        // Batches the column changes into one update, which the finally block always ends.
        ColumnsCore.BeginUpdate();
        try {
            foreach(var columnInfo in serializationInfo.Columns) {
                // Matches by Name first and falls back to FieldName. An entry with a null Name
                // looks up "", which no key can be, so it goes straight to FieldName; entries that
                // match no column are skipped.
                ColumnBase column = columnLookup.GetValueOrDefault(columnInfo.Name ?? "") ??
                    ColumnsCore.Cast<ColumnBase>().FirstOrDefault(c => c.FieldName == columnInfo.FieldName);
                if(column != null)
                    ColumnSerializationInfo.UpdateColumnFromSerializationInfo(column, columnInfo);
            }
        }
        finally {
            ColumnsCore.EndUpdate();
        }
    }
    void OnSerializeProperties(object? sender, SerializePropertiesEventArgs e) {
        // Reacts only to requests raised for this control, not to ones that bubble up from child
        // elements.
        if(e.OriginalSource == this) {
            OnSerializePropertiesCore(e);
        }
    }
    protected virtual void OnSerializePropertiesCore(SerializePropertiesEventArgs e) { }

    public void ResizeColumn(ColumnBase column, double newWidth) {
        ColumnLayoutCalculator.ResizeColumn(column, newWidth);
    }
    public void ResizeBand(BandInfo bandInfo, double newWidth) {
        // Resizes the band's columns starting at its first one, so the band must hold at least one
        // column.
        ColumnLayoutCalculator.ResizeColumns(bandInfo.Columns[0], bandInfo.Columns.Count, newWidth);
    }

    internal RowControlBase? GetRowControl(Visual? source) {
        if(source == null)
            return null;
        // Finds the nearest RowControlBase among the source's logical ancestors.
        return source.FindLogicalParent<RowControlBase>();
    }
    internal bool IsDataAreaElement(Visual? source) {
        if(source == null)
            return false;
        // An element is in the data area when it is a logical descendant of the ScrollViewer.
        return source.IsLogicalChildOf(ScrollViewer);
    }

    protected virtual void OnFocusedItemChanged() {
        SelectionController.OnFocusedItemChanged();
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
        base.OnPropertyChanged(change);
        // Changes made before initialization are ignored, so setting properties during setup
        // triggers no filtering, sorting or panel updates.
        if(!IsInitialized)
            return;

        if(change.Property == FocusedItemProperty) {
            OnFocusedItemChanged();
        }
        if(change.Property == ItemsSourceProperty) {
            OnItemsSourceChanged();
        }
        if(change.Property == SearchTextProperty) {
            OnSearchTextChanged();
        }
        if(change.Property == FilterStringProperty) {
            OnFilterStringChanged();
        }
        if(change.Property == SearchPanelDisplayModeProperty) {
            UpdateSearchPanelVisibility();
        }
        if(change.Property == ShowSearchPanelCloseButtonProperty) {
            UpdateSearchPanelCloseButtonVisibility();
        }
        if(change.Property == IsSearchPanelVisibleProperty) {
            OnSearchPanelVisiblityChanged();
        }
        if(change.Property == EditorButtonShowModeProperty || change.Property == AllowEditingProperty) {
            UpdateEditorButtonVisibility();
        }
        if(change.Property == ShowItemsSourceErrorsProperty ||
            change.Property == ValidateCellValuesOnShowAndUpdateProperty ||
            change.Property == SearchPanelHighlightResultsProperty) {
            // These options change how cells display, so each visible row re-reads its cell data.
            UpdateVisibleRows((rowControl) => rowControl.UpdateCellsData(), false);
        }
        if(change.Property == IsColumnChooserVisibleProperty) {
            OnIsColumnChooserVisibleChanged();
        }
        if(change.Property == IsVisibleProperty) {
            // Lets the column chooser follow the control when the control is shown or hidden.
            UpdateColumnChooserOnVisibilityChanged();
        }
        if(change.Property == IsFilterEnabledProperty) {
            OnIsFilterEnabledChanged();
        }

        if(change.Property == TextSortModeProperty) {
            // A new text sort mode re-sorts the data at once.
            SortData(true);
        }
    }
    internal void ProcessPointerPressedOnCell(PointerPressedEventArgs e, InplaceEditorBase editor) {
        var cell = editor.FindLogicalParent<CellControl>(this);
        ProcessPointerPressedOnCell(e, cell.RowControl.Index, cell.Column);
    }
    protected internal virtual void ProcessPointerPressedOnCell(PointerPressedEventArgs e, int visibleRowIndex, ColumnBase column) {
        var properties = e.GetCurrentPoint(this).Properties;
        // Middle and other buttons are ignored. The controller learns whether the left button was
        // used and the click count, for example to tell a double-click.
        if(!properties.IsLeftButtonPressed && !properties.IsRightButtonPressed)
            return;
        NavigationController.ProcessPointerPressedOnRowCell(e.KeyModifiers, visibleRowIndex, column, properties.IsLeftButtonPressed, e.ClickCount);
        // Unlike row presses, cell presses also move focus to the control.
        Focus();
    }
    protected internal virtual void ProcessPointerPressedOnRow(PointerPressedEventArgs e, int visibleRowIndex) {
        var properties = e.GetCurrentPoint(this).Properties;
        if(!properties.IsLeftButtonPressed && !properties.IsRightButtonPressed)
            return;
        NavigationController.ProcessPointerPressedOnRow(e.KeyModifiers, visibleRowIndex, e.Source as Interactive, properties.IsLeftButtonPressed, e.ClickCount);
    }
    protected override void OnLostFocus(RoutedEventArgs e) {
        base.OnLostFocus(e);
        // IsFocusWithin is set to the negation of ShouldCloseEditor. When that is true and the
        // search panel lacks focus, the method returns without committing; in every other case the
        // edit is committed.
        bool focusDoesNotContainsEditor = !EditorOwner.ShouldCloseEditor(this);
        SetIsFocusWithin(this, focusDoesNotContainsEditor);
        if(focusDoesNotContainsEditor && !IsSearchPanelVisibleAndContainsFocus)
            return;
        CommitEditing();
    }
    protected override void OnGotFocus(GotFocusEventArgs e) {
        base.OnGotFocus(e);
        // The flag also stays set while a column filter popup is open.
        SetIsFocusWithin(this, IsKeyboardFocusWithin || IsColumnFilterPopupOpened);
    }
    protected internal virtual bool CanUseRowIndent(int visibleIndex) {
        // Maps a visible index to its column; the base class allows no row indent.
        return CanUseRowIndent(VisibleColumns[visibleIndex]);
    }
    protected internal virtual bool CanUseRowIndent(ColumnBase column) {
        return false;
    }
    /// <summary>
    /// The base class reports only a pending scroll panel update.
    /// </summary>
    protected internal virtual bool HasPostponedUpdateActions => updateScrollPanelEnqueued;
    protected internal virtual void OnVisibleColumnsCollectionChanged() {
        // Rebuilds the chooser list and bands at once. The adorner re-arrange is posted so it runs
        // after the current change has been processed.
        RebuildColumnChooserColumnsIfNeeded();
        BuildActualBands();
        Dispatcher.UIThread.Post(() => {
            FocusedElementAdornerPanel?.InvalidateArrange();
        });
    }
    protected internal virtual void OnSortedColumnsCollectionChanged() {
        UpdateColumnHeaderSortIndicator();
    }

    internal void AddLogicalChild(ILogical child) {
        LogicalChildren.Add(child);
    }
    internal void RemoveLogicalChild(ILogical child) {
        LogicalChildren.Remove(child);
    }

    #region Drag & Drop
    internal ColumnBase? DragColumn { get; set; }
    /// <summary>
    /// Created on first use and cached.
    /// </summary>
    internal IDropTarget EmptyAreaDropTarget => emptyAreaDropTarget ??= new EmptyAreaDropTarget(this);
    /// <summary>
    /// Equal values are ignored; an index of 0 or more shows the drop indicator and -1 or less
    /// hides it.
    /// </summary>
    public virtual int HeaderDropIndex {
        get => headerDropIndex;
        set {
            if(HeaderDropIndex == value)
                return;
            headerDropIndex = value;
            OnHeaderDropIndexChanged();
        }
    }
    void OnHeaderDropIndexChanged() {
        if(HeaderDropIndicator is null)
            return;
        if(HeaderDropIndex > -1) {
            ShowHeaderDropIndicator();
            return;
        }
        HideHeaderIndicator();
    }
    void ShowHeaderDropIndicator() {
        // Nothing is drawn while auto-scrolling horizontally, because the offsets are still
        // moving.
        if(ColumnHeadersPanel is null || HeaderDropIndicator is null || autoScrollHelper?.IsScrollingHorizontally == true)
            return;

        HeaderDropIndicator.Margin = new Thickness(GetHeaderDropIndicatorOffset(), 0, 0, 0);
        HeaderDropIndicator.IsVisible = true;
    }
    void HideHeaderIndicator() {
        if(HeaderDropIndicator is null)
            return;
        HeaderDropIndicator.IsVisible = false;
    }
    protected internal virtual double HeaderDropIndicatorWidthCore => 0;
    /// <summary>
    /// Returns the indicator's left margin. DragColumn must be set before calling this.
    /// </summary>
    double GetHeaderDropIndicatorOffset() {
        double GetActualDropIndicatorOffset() {
            double result = ActualRowIndicatorWidth;
            // Right-fixed columns are measured back from the panel's right edge, subtracting the
            // widths from the last column down to the drop index.
            if(DragColumn!.FixedMode == FixedMode.Right) {
                result = ColumnHeadersPanel!.Bounds.Width;
                for(int i = VisibleColumns.Count - 1; i >= HeaderDropIndex; i--) {
                    result -= VisibleColumns[i].HeaderWidth;
                }
            }
            else {
                // Left and unfixed columns add the widths before the drop index. With a row
                // indicator of 20 and widths 100 and 80, index 2 gives 200; unfixed columns then
                // subtract the scroll offset and add the separator when left-fixed columns exist.
                for(int i = 0; i < HeaderDropIndex; i++) {
                    result += VisibleColumns[i].HeaderWidth;
                }
                if(DragColumn.FixedMode == FixedMode.None) {
                    result -= ScrollViewer.Offset.X;
                    if(FixedLeftColumnWidthCore > 0) {
                        result += FixedColumnSeparatorWidthCore;
                    }
                }
            }
            return result;
        }

        double value = GetActualDropIndicatorOffset();
        // Clamps the value to the header area and otherwise centres the indicator on it. With
        // width 4, a panel width of 500 and a value of 200, the margin is 198; a value of 21
        // clamps to 20.
        if(value - HeaderDropIndicatorWidthCore <= ActualRowIndicatorWidth) {
            return ActualRowIndicatorWidth;
        }
        if(value + HeaderDropIndicatorWidthCore >= ColumnHeadersPanel!.Bounds.Width + ActualRowIndicatorWidth) {
            return ColumnHeadersPanel.Bounds.Width + ActualRowIndicatorWidth - HeaderDropIndicatorWidthCore;
        }
        return value - HeaderDropIndicatorWidthCore / 2;
    }
    internal IDragElement CreateDragElement(ColumnHeaderControl columnHeaderControl, Point initialOffset) {
        // The popup shows a copy of the header (the header itself stays in its panel), sized alike.
        var header = CreateColumnHeaderControl();
        header.Initialize(columnHeaderControl.Column!);
        (header.Width, header.Height) = (columnHeaderControl.Bounds.Width, columnHeaderControl.Bounds.Height);
        return new ColumnHeaderDragElement(this, header, initialOffset);
    }
    internal DragElementBase CreateRowDragElement(RowControlBase rowControl, Point initialOffset) {
        return new RowDragElement(this, rowControl, initialOffset);
    }
    internal void ScrollHorizontally(double x) {
        // If horizontal auto-scrolling is already running, the indicator is hidden because its
        // position is outdated.
        if(autoScrollHelper?.IsScrollingHorizontally == true) {
            HideHeaderIndicator();
        }
        autoScrollHelper?.ScrollHorizontally(x);
    }
    internal void StopScrolling() {
        autoScrollHelper?.StopScrolling();
    }
    protected internal virtual void MoveColumnTo(ColumnBase column, int index, ColumnHeaderPlacement? moveFrom, ColumnHeaderPlacement? moveTo) {
        // A negative drop into the chooser, or onto no target, hides the column. The last visible
        // column is never hidden.
        if(moveTo == ColumnHeaderPlacement.ColumnChooser || moveTo == null) {
            if(index < 0) {
                if(VisibleColumns.Count > 1) {
                    column.IsVisible = false;
                }
                return;
            }
        }
        int oldIndex = column.VisibleIndex;
        // Moving right shifts the later columns down by one when the column leaves its slot: a
        // column at 1 dropped at 4 ends at 3.
        if(index > oldIndex)
            index--;
        column.VisibleIndex = index;
        // Dragging a column from the chooser to the header panel also makes it visible again.
        if(moveFrom == ColumnHeaderPlacement.ColumnChooser && moveTo == ColumnHeaderPlacement.HeaderPanel) {
            column.IsVisible = true;
        }
    }
    #endregion

    #region Column Chooser
    /// <summary>
    /// Filled when the chooser opens and emptied when it closes.
    /// </summary>
    internal LockableObservableCollection<ColumnChooserColumnData> ColumnChooserColumns { get; } = new();
    protected internal ColumnChooser ColumnChooser => columnChooser ??= CreateColumnChooser();
    protected virtual ColumnChooser CreateColumnChooser() {
        return new ColumnChooser(this);
    }
    public void ShowColumnChooser() {
        IsColumnChooserVisible = true;
    }
    public void HideColumnChooser() {
        IsColumnChooserVisible = false;
    }
    protected void RebuildColumnChooserColumns() {
        // Replaces the whole list with the columns allowed in the chooser, ordered by
        // VisibleIndex.
        ColumnChooserColumns.ClearAndAddRange(ColumnsCore
            .Cast<ColumnBase>()
            .Where(x => x.ShowInColumnChooser)
            .OrderBy(x => x.VisibleIndex)
            .Select(x => new ColumnChooserColumnData(x)));
    }
    void OnIsColumnChooserVisibleChanged() {
        // Changes made before the control is loaded are ignored.
        if(!IsLoaded || ColumnChooser == null)
            return;
        if(IsColumnChooserVisible) {
            RebuildColumnChooserColumns();
            RestoreColumnChooserSettings();
            ColumnChooser.Show();
        }
        else {
            // Settings are saved before hiding so the next show can restore them.
            SaveColumnChooserSettings();
            ColumnChooser.Hide();
            ColumnChooserColumns.Clear();
        }
        (CommandsCore.ShowColumnChooser as IDelegateCommand)?.NotifyCanExecuteChanged();
        (CommandsCore.HideColumnChooser as IDelegateCommand)?.NotifyCanExecuteChanged();
    }

    protected virtual void SaveColumnChooserSettings() {
        if(ColumnChooser == null)
            return;
        columnChooserSettings = ColumnChooser.SaveSettings();
    }

    protected virtual void RestoreColumnChooserSettings() {
        if(ColumnChooser == null)
            return;

        // Defaults are created on the first restore, when nothing has been saved yet.
        columnChooserSettings ??= CreateDefaultColumnChooserSettings();

        ColumnChooser.ApplySettings(columnChooserSettings);
    }
    #endregion
}
