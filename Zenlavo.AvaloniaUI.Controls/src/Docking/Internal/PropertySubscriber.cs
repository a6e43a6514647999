/*
 * Forwards each value of one property on a source visual to a single observer, but only while an
 * owner visual stays in the visual tree. Subscribing hooks the owner's detach event and the
 * property stream; detaching the owner runs the same teardown as unsubscribing, so values stop
 * even though the observer is still attached.
 */
using Avalonia;
using System;
using System.Reactive.Subjects;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal;
internal class PropertySubscriber<T> : SingleSubscriberObservableBase<T> {
    readonly Visual owner;
    readonly Visual sourceVisual;
    readonly AvaloniaProperty<T> sourceProperty;
    IDisposable? subscription;

    public PropertySubscriber(Visual owner, Visual sourceVisual, AvaloniaProperty<T> sourceProperty) {
        this.owner = owner;
        this.sourceProperty = sourceProperty;
        this.sourceVisual = sourceVisual;
    }
    protected override void Unsubscribed() {
        owner.DetachedFromVisualTree -= OwnerOnDetachedFromVisualTree;
        subscription?.Dispose();
    }
    protected override void Subscribed() {
        owner.DetachedFromVisualTree += OwnerOnDetachedFromVisualTree;
        subscription = sourceVisual.GetObservable(sourceProperty).Subscribe(PublishNext);
    }
    void OwnerOnDetachedFromVisualTree(object? sender, VisualTreeAttachmentEventArgs e) {
        Unsubscribed();
    }
}
