using System;
using System.Reactive.Disposables;
using Avalonia;
using Avalonia.Controls;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
    /// <summary>
    /// Container that DockGroupItemsControl wraps around each item of a group; its content is the
    /// item (a pane or a nested group). FloatGroupItem derives from it. It carries its item's index in
    /// the group (which DockGroupLayoutSplitter reads on the panel's children) and shows ":first" for
    /// the group's first visible item, which has no splitter before it.
    /// </summary>
    public class DockGroupItem : ContentControl {
        IDisposable? itemDisposable;

        static DockGroupItem() {
            DockManager.DockItemProperty.Changed.AddClassHandler<DockGroupItem>((x, e) => x.OnDockItemChanged(e));
        }

        void OnDockItemChanged(AvaloniaPropertyChangedEventArgs e) {
            itemDisposable?.Dispose();
            itemDisposable = null;
            if (e.NewValue is DockItemBase item)
                itemDisposable = new CompositeDisposable(
                    Bind(DockGroup.IndexProperty, item.GetObservable(DockGroup.IndexProperty)),
                    item.GetObservable(DockGroup.IsFirstProperty).Subscribe(new Action<bool>(x => PseudoClasses.Set(":first", x))));
        }
    }
}
