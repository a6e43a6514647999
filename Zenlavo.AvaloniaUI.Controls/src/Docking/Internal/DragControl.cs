/*
 * Tags docking controls as drag sources and connects their pointer input to the enclosing dock
 * manager. Each of the two controls creates a DockManagerEventSource in its constructor and stores
 * it through the attached Source property, marking itself as a header or a border hit-test target.
 * On attach to the visual tree it looks up its DockManager and, in a callback posted to the UI
 * thread, calls RegisterDragEventSource and RegisterContextMenu for itself, keeping both results
 * in one CompositeDisposable. Detaching disposes that composite, which disposes both
 * registrations.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using System.Reactive.Disposables;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal;

internal partial class DockManagerEventSource {
    public static DockManagerEventSource GetSource(AvaloniaObject aObject) => aObject.GetValue(SourceProperty);
    public static void SetSource(AvaloniaObject aObject, DockManagerEventSource value) => aObject.SetValue(SourceProperty, value);

    /// <summary>
    /// Attached to any AvaloniaObject; the default is null, so an element that never had a source
    /// set reads null.
    /// </summary>
    public static readonly AttachedProperty<DockManagerEventSource> SourceProperty =
        AvaloniaProperty.RegisterAttached<DockManagerEventSource, AvaloniaObject, DockManagerEventSource>(
            "Source", default);

    public DockManagerEventSource(InputElement sender) {
        Sender = sender;
    }

    public Visual? Container { get; init; }
    public DragSourceHitTestType HitTestType { get; init; }

}

public class DockItemDragControl : Decorator {
    IDisposable? pointerEventsSubscription;
    public DockItemDragControl() {
        // The header hit-test tag is set once here and is not changed anywhere in this class.
        DockManagerEventSource.SetSource(this, new DockManagerEventSource(this) {
            HitTestType = DragSourceHitTestType.Header
        });
    }
    protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
        base.OnAttachedToVisualTree(e);
        // Disposes a registration left from an earlier attach before a new one is made, so a
        // re-attached control does not keep the old registrations.
        pointerEventsSubscription?.Dispose();
        var dockManager = DockManager.GetDockManager(this);
        // Registration runs later on the UI thread, using the manager captured above; if no
        // manager was found, nothing is registered and the field keeps its previous, already
        // disposed value.
        Dispatcher.UIThread.Post(() => {
            if (dockManager is not null) {
                pointerEventsSubscription = new CompositeDisposable(
                    dockManager.PointerEventHandler.RegisterDragEventSource(this),
                    dockManager.PointerEventHandler.RegisterContextMenu(this)
                );
            }
        });
    }
    protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e) {
        base.OnDetachedFromVisualTree(e);
        // The field is not cleared, so the next attach disposes the same composite again; a
        // CompositeDisposable ignores repeated Dispose calls.
        pointerEventsSubscription?.Dispose();
    }
}

public class DockPaneResizeControl : TemplatedControl {
    IDisposable? pointerEventsSubscription;

    public ResizeControlSizeMode SizeMode {
        get => GetValue(SizeModeProperty);
        set => SetValue(SizeModeProperty, value);
    }

    public static ResizeControlHitTestType GetHitTestType(AvaloniaObject aObject) => aObject.GetValue(HitTestTypeProperty);
    public static void SetHitTestType(AvaloniaObject aObject, ResizeControlHitTestType value) => aObject.SetValue(HitTestTypeProperty, value);

    /// <summary>
    /// Attached to any AvaloniaObject and defaults to None when not set.
    /// </summary>
    public static readonly AttachedProperty<ResizeControlHitTestType> HitTestTypeProperty =
        AvaloniaProperty.RegisterAttached<DockPaneResizeControl, AvaloniaObject, ResizeControlHitTestType>(
            "HitTestType", ResizeControlHitTestType.None);

    /// <summary>
    /// Defaults to All.
    /// </summary>
    public static readonly StyledProperty<ResizeControlSizeMode> SizeModeProperty =
        AvaloniaProperty.Register<DockPaneResizeControl, ResizeControlSizeMode>(
            nameof(SizeMode), ResizeControlSizeMode.All);


    public DockPaneResizeControl() {
        // Same wiring as the header control, but tagged with the border hit-test type.
        DockManagerEventSource.SetSource(this, new DockManagerEventSource(this) {
            HitTestType = DragSourceHitTestType.Border
        });
    }
    protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
        base.OnAttachedToVisualTree(e);
        // As in the header control, this drops any earlier registration before the posted callback
        // creates a new composite.
        pointerEventsSubscription?.Dispose();
        var dockManager = DockManager.GetDockManager(this);
        Dispatcher.UIThread.Post(() => {
            if (dockManager is not null) {
                pointerEventsSubscription = new CompositeDisposable(
                    dockManager.PointerEventHandler.RegisterDragEventSource(this),
                    dockManager.PointerEventHandler.RegisterContextMenu(this)
                );
            }
        });
    }
    protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e) {
        base.OnDetachedFromVisualTree(e);
        // Disposing here ends both the drag and the context menu registrations together.
        pointerEventsSubscription?.Dispose();
    }
}
