/*
 * Shows a searchable list of the data control's column-chooser columns that also serves as a drop
 * target for dragged column headers. A predicate built from SearchText filters the data control's
 * ColumnChooserColumns through a DynamicData change set bound into Items. Items feeds the items
 * control found when the template is applied. That subscription is created in OnApplyTemplate and
 * disposed on unload. During a drag, callers set HeaderDropIndex to show or hide the drop
 * indicator and call ScrollVertically or StopScrolling to drive the auto-scroll helper.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using DynamicData;
using DynamicData.Binding;
using System;
using System.Linq;
using System.Reactive.Linq;
using Avalonia.Interactivity;
using Zenlavo.AvaloniaUI.Controls.DataControl.Internal;
using Zenlavo.AvaloniaUI.Controls.DataGrid;
using Zenlavo.AvaloniaUI.Controls.DataGrid.Internal;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;

public class ColumnChooserControl : TemplatedControl {
    private const string ColumnItemsControlElementName = "PART_ColumnItemsControl";
    private const string HeaderDropIndicatorElementName = "PART_HeaderDropIndicator";
    private const string ScrollViewerElementName = "PART_ScrollViewer";
    private const string SearchEditorElementName = "PART_SearchEditor";
    private AutoScrollHelper autoScrollHelper;
    public static readonly DirectProperty<ColumnChooserControl, string> SearchTextProperty =
            AvaloniaProperty.RegisterDirect<ColumnChooserControl, string>(nameof(SearchText),
                    o => o.SearchText,
                    (o, v) => o.SearchText = v);
    private string searchText;
    /// <summary>
    /// Emits a new predicate on every SearchText change; with ClearAndReplace the bound Items list
    /// is cleared and refilled each time.
    /// </summary>
    private IObservable<Func<ColumnChooserColumnData, bool>>? filter;

    public string SearchText {
        get => searchText;
        set => SetAndRaise(SearchTextProperty, ref searchText, value);
    }
    protected ColumnChooser ColumnChooser { get; set; }
    public ColumnChooserControl(ColumnChooser columnChooser) {
        Items = [];

        ColumnChooser = columnChooser;
        // WhenValueChanged also emits the initial null value, so the first predicate accepts every
        // column.
        filter = this.WhenValueChanged(x => x.SearchText).Select(CreateFilterPredicate);
    }

    /// <summary>
    /// Prefix match after trimming and lowercasing: " Na" matches caption "Name" but not "Order
    /// Name". Items with a null column or caption are kept.
    /// </summary>
    private Func<ColumnChooserColumnData, bool> CreateFilterPredicate(string text) {
        if (string.IsNullOrWhiteSpace(text)) {
            return _ => true;
        }
        return x => x.Column?.ColumnChooserCaption?.ToLower().StartsWith(text.Trim().ToLower()) ?? true;
    }

    public DataControlBase? DataControl {
        get => ColumnChooser.DataControl;
    }

    protected internal ItemsControl ColumnItemsControl { get; private set; }

    protected ButtonEditor? SearchEditor { get; private set; }

    protected ScrollViewer? ScrollViewer { get; private set; }

    protected internal Border? HeaderDropIndicator { get; private set; }

    public ObservableCollectionExtended<ColumnChooserColumnData> Items { get; }

    protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
        base.OnApplyTemplate(e);
        SearchEditor = e.NameScope.Find<ButtonEditor>(SearchEditorElementName);

        ColumnItemsControl = e.NameScope.Find<ItemsControl>(ColumnItemsControlElementName)!;
        // If the part or data control is missing, Items stays empty and no subscription is made.
        if (ColumnItemsControl != null && DataControl != null) {
            ColumnHeaderControl.SetColumnHeaderPlacement(ColumnItemsControl, ColumnHeaderPlacement.ColumnChooser);
            DropTargetBase.SetDropTarget(ColumnItemsControl,
                new ColumnChooserDropTarget(DataControl,
                        new Lazy<Panel?>(() =>
                                ColumnItemsControl.FindVisualChild<Panel>(x => x.Name == "PART_Panel"))));
            ColumnItemsControl.ItemsSource = Items;
            
            disposable = DataControl.ColumnChooserColumns.ToObservableChangeSet()
                    .Filter(filter!, ListFilterPolicy.ClearAndReplace)
                    .Bind(Items)
                    .Subscribe();
        }
        ScrollViewer = e.NameScope.Find<ScrollViewer>(ScrollViewerElementName);
        if (ScrollViewer != null) {
            autoScrollHelper = new AutoScrollHelper(ScrollViewer);
        }
        HeaderDropIndicator = e.NameScope.Find<Border>(HeaderDropIndicatorElementName);
    }
    protected override void OnUnloaded(RoutedEventArgs e) {
        base.OnUnloaded(e);
        disposable?.Dispose();
    }
    /// <summary>
    /// Only realized containers are reached, because ContainerFromIndex returns null for items
    /// without a container.
    /// </summary>
    public void UpdateContainers(Action<ColumnHeaderControl> updateAction) {
        if (ColumnItemsControl == null) return;
        for (int i = 0; i < ColumnItemsControl.ItemCount; i++) {
            var container = ColumnItemsControl.ContainerFromIndex(i);
            var header = container?.FindVisualChild<ColumnHeaderControl>();
            if (header != null)
                updateAction(header);
        }
    }

    public void UpdateContainer(ColumnBase column, Action<ColumnHeaderControl> updateAction) {
        if (ColumnItemsControl == null) return;

        // Searches the unfiltered source, so a column hidden by the search finds no container
        // below and nothing is updated.
        var data = DataControl?.ColumnChooserColumns.FirstOrDefault(x => x.Column == column);

        if (data == null) return;

        var container = ColumnItemsControl.ContainerFromItem(data);
        var header = container?.FindVisualChild<ColumnHeaderControl>();
        if (header != null)
            updateAction(header);
    }

    internal void StopScrolling() {
        autoScrollHelper?.StopScrolling();
    }
    internal void ScrollVertically(Point position) {
        if (autoScrollHelper == null) return;
        // Null when the two visuals share no common ancestor.
        var point = this.TranslatePoint(position, ScrollViewer);
        if (point == null) return;
        // The indicator's margin was computed from the scroll offset when it was shown, so it is
        // hidden once scrolling moves the content.
        if (autoScrollHelper.IsScrollingVertically)
            HideHeaderIndicator();
        autoScrollHelper.ScrollVertically(point.Value.Y);
    }

    protected override void OnKeyDown(KeyEventArgs e) {
        base.OnKeyDown(e);

        // HasFlag also accepts Ctrl+F with extra modifiers such as Shift.
        if (SearchEditor != null && e.Key == Key.F && e.KeyModifiers.HasFlag(KeyModifiers.Control)) {
            SearchEditor.Focus();
        }
    }

    /// <summary>
    /// Any value of -1 or less hides the indicator. Re-setting the same index does not reposition
    /// the indicator.
    /// </summary>
    public int HeaderDropIndex {
        get => headerDropIndex;
        set {
            if (HeaderDropIndex == value)
                return;
            headerDropIndex = value;
            if (headerDropIndex > -1)
                ShowHeaderDropIndicator();
            else
                HideHeaderIndicator();
        }
    }
    private void ShowHeaderDropIndicator() {
        if (ColumnItemsControl == null || HeaderDropIndicator == null) return;
        HeaderDropIndicator.Margin = new Thickness(0, GetHeaderDropIndicatorOffset(HeaderDropIndex), 0, 0);
        HeaderDropIndicator.IsVisible = true;
    }
    private void HideHeaderIndicator() {
        if (HeaderDropIndicator == null) return;
        HeaderDropIndicator.IsVisible = false;
    }
    /// <summary>
    /// Uses the first container's height for every row. Example: height 30, index 3, scroll 20,
    /// indicator width 4 gives offset 70 and a result of 68. Results near the top clamp to 0, and
    /// near the bottom to control height minus width. With no container or no scroll viewer, the
    /// result is 0.
    /// </summary>
    private double GetHeaderDropIndicatorOffset(int dropIndex) {
        var headerHeight = ColumnItemsControl.ContainerFromIndex(0)?.Bounds.Height ?? 0;
        var offset = (headerHeight * dropIndex - ScrollViewer?.Offset.Y) ?? 0;
        if (offset - HeaderDropIndicatorWidthCore <= 0)
            return 0;
        if (offset + HeaderDropIndicatorWidthCore >= ColumnItemsControl.Bounds.Height)
            return ColumnItemsControl.Bounds.Height - HeaderDropIndicatorWidthCore;
        return offset - HeaderDropIndicatorWidthCore / 2;
    }
    /// <summary>
    /// Falls back to 0 when there is no data control.
    /// </summary>
    double HeaderDropIndicatorWidthCore { get => DataControl?.HeaderDropIndicatorWidthCore ?? 0; }

    /// <summary>
    /// Subscription that keeps Items in sync; it is disposed in OnUnloaded.
    /// </summary>
    private IDisposable? disposable;
    private int headerDropIndex = 0;
}
