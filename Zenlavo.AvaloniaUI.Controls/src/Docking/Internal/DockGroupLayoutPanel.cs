/*
 * Lays out a dock group's children along the group's orientation by building one
 * `LayoutDefinition` per child that has a dock item. Each definition's length, minimum and maximum
 * are bound to that item's actual sizes, adjusted for visibility and splitter size. Attaching
 * subscribes to the group. Child changes or group changes to `VisibleItems` or `Orientation` set a
 * dirty flag. The next measure then rebuilds the definitions before the base measures.
 */
namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal;

using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.VisualTree;
using Zenlavo.AvaloniaUI.Controls.Common.Internal;
using Zenlavo.AvaloniaUI.Controls.Docking;
using Avalonia.Layout;

public class DockGroupLayoutPanel : SplitPanelBase {
    /// <summary>
    /// Set on attach, on child changes and on relevant group changes. It is cleared only after a
    /// rebuild in `MeasureOverride`.
    /// </summary>
    bool isDirty;
    /// <summary>
    /// Owns the bindings of the current definitions. It is disposed on every rebuild and on detach.
    /// </summary>
    CompositeDisposable? definitionsDisposable;
    /// <summary>
    /// Owns the group `PropertyChanged` handler and the `Orientation` binding.
    /// </summary>
    IDisposable? groupDisposable;

    static GridLength ZeroLength => new GridLength(0);

    protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
        base.OnAttachedToVisualTree(e);
        isDirty = true;
        // Drops any earlier subscription first, so reattaching never leaves two handlers on the
        // group.
        groupDisposable?.Dispose();
        var dockItem = DockManager.GetDockItem(this);
        if (dockItem is DockGroup group) {
            // The handler is kept in a local so the same delegate can be removed later.
            EventHandler<AvaloniaPropertyChangedEventArgs> groupOnPropertyChanged = (_, evt) => OnGroupPropertyChanged(evt);
            group.PropertyChanged += groupOnPropertyChanged;
            groupDisposable =
                new CompositeDisposable(
                    Disposable.Create(() => group.PropertyChanged -= groupOnPropertyChanged),
                    Bind(OrientationProperty, group.GetObservable(DockGroup.OrientationProperty))
                );
        }
    }

    protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e) {
        groupDisposable?.Dispose();
        definitionsDisposable?.Dispose();
        base.OnDetachedFromVisualTree(e);
    }

    protected override Size MeasureOverride(Size availableSize) {
        // Rebuilding here, before the base measure, means the base always measures with
        // definitions that match the current children and orientation.
        if (isDirty) {
            UpdateDefinitions();
            isDirty = false;
        }

        return base.MeasureOverride(availableSize);
    }

    void UpdateDefinitions() {
        // Old definitions and their bindings go first. Without a group, the panel is left with no
        // definitions.
        Definitions.Clear();
        definitionsDisposable?.Dispose();
        var group = DockManager.GetDockItem(this) as DockGroup;
        if (group == null) {
            return;
        }

        definitionsDisposable = [];
        // On a horizontal group, the definition's width properties carry item widths. On a
        // vertical group, they carry heights, so `Width` means length along the axis.
        var widthProperty = Orientation == Orientation.Horizontal
            ? DockItemBase.ActualDockWidthProperty
            : DockItemBase.ActualDockHeightProperty;
        var minWidthProperty = Orientation == Orientation.Horizontal
            ? DockItemBase.ActualMinWidthProperty
            : DockItemBase.ActualMinHeightProperty;
        var maxWidthProperty = Orientation == Orientation.Horizontal
            ? DockItemBase.ActualMaxWidthProperty
            : DockItemBase.ActualMaxHeightProperty;
        // Children without a dock item get no definition.
        foreach (var childControl in Children) {
            var item = DockManager.GetDockItem(childControl);
            if (item != null) {
                var layoutDefinition = new LayoutDefinition();
                var actualLengthObservable = GetActualLengthObservable(
                    item.GetObservable(widthProperty),
                    group.GetObservable(DockGroupItemsControl.SplitterSizeProperty),
                    item.GetObservable(DockItemBase.ActualIsVisibleProperty),
                    item.GetObservable(DockGroup.IsFirstProperty));
                var actualMinWidthObservable = GetActualConstraintObservable(
                    item.GetObservable(minWidthProperty),
                    group.GetObservable(DockGroupItemsControl.SplitterSizeProperty),
                    item.GetObservable(DockItemBase.ActualIsVisibleProperty),
                    item.GetObservable(DockGroup.IsFirstProperty));
                var actualMaxWidthObservable = GetActualConstraintObservable(
                    item.GetObservable(maxWidthProperty),
                    group.GetObservable(DockGroupItemsControl.SplitterSizeProperty),
                    item.GetObservable(DockItemBase.ActualIsVisibleProperty),
                    item.GetObservable(DockGroup.IsFirstProperty));
                definitionsDisposable.Add(layoutDefinition.Bind(LayoutDefinition.WidthProperty, actualLengthObservable));
                definitionsDisposable.Add(layoutDefinition.Bind(LayoutDefinition.MinWidthProperty, actualMinWidthObservable));
                definitionsDisposable.Add(layoutDefinition.Bind(LayoutDefinition.MaxWidthProperty, actualMaxWidthObservable));
                Definitions.Add(layoutDefinition);
            }
        }

        // Avalonia property observables emit their current value on subscribe, so the bound widths
        // are already set here. If exactly one definition is not collapsed, it becomes `Star` and
        // fills the panel. For example, with three items of which two are hidden, the visible one
        // becomes `Star` whatever its own length is.
        var nonCollapsedDefinitions = Definitions.Where(x => x.Width != ZeroLength).ToList();
        if (nonCollapsedDefinitions.Count == 1) {
            nonCollapsedDefinitions[0].Width = GridLength.Star;
        }
    }

    static IObservable<GridLength> GetActualLengthObservable(IObservable<GridLength> lengthObservable, IObservable<double> splitterSizeObservable, IObservable<bool> isVisibleObservable, IObservable<bool> isFirstObservable) {
        // Examples: an absolute 200 with splitter size 4 on a non-first item gives 204. On the
        // first item it gives 200. A hidden item gives 0. `Star` and `Auto` lengths pass through
        // unchanged.
        GridLength ResultSelector(GridLength length, double splitterSize, bool isVisible, bool isFirst) {
            if (!isVisible) {
                return ZeroLength;
            }

            if (!length.IsAbsolute) {
                return length;
            }

            return new GridLength(length.Value + (isFirst ? 0 : splitterSize));
        }

        // `CombineLatest` emits once every source has a value, then again whenever any source
        // changes.
        return lengthObservable.CombineLatest(splitterSizeObservable, isVisibleObservable, isFirstObservable, ResultSelector);
    }

    static IObservable<double> GetActualConstraintObservable(IObservable<double> constraintObservable, IObservable<double> splitterSizeObservable, IObservable<bool> isVisibleObservable, IObservable<bool> isFirstObservable) {
        // Examples: a minimum of 50 with splitter size 4 on a non-first item gives 54. A hidden
        // item gives 0, so it imposes no constraint.
        double ResultSelector(double constraint, double splitterSize, bool isVisible, bool isFirst) {
            if (!isVisible) {
                return 0;
            }

            return constraint + (isFirst ? 0 : splitterSize);
        }

        return constraintObservable.CombineLatest(splitterSizeObservable, isVisibleObservable, isFirstObservable, ResultSelector);
    }

    protected override void ChildrenChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e) {
        base.ChildrenChanged(sender, e);
        isDirty = true;
    }

    void OnGroupPropertyChanged(AvaloniaPropertyChangedEventArgs e) {
        // Other group property changes are ignored. `InvalidateMeasure` makes sure
        // `MeasureOverride` runs and performs the rebuild.
        if (e.Property == DockGroup.VisibleItemsProperty ||
            e.Property == DockGroup.OrientationProperty) {
            isDirty = true;
            InvalidateMeasure();
        }
    }
}
