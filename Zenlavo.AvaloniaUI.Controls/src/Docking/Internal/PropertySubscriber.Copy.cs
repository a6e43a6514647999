/*
 * Wraps one source visual's property as an observable with a single subscriber. Subscribing starts
 * listening to the property and forwards each value, and listening stops when the subscriber
 * leaves or when the owner visual is detached from the visual tree.
 */
using System;
using Avalonia;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal;

internal class PropertySubscriber<T>(Visual owner, Visual sourceVisual, AvaloniaProperty<T> sourceProperty) :
	SingleSubscriberObservableBase<T> {
	private readonly Visual owner = owner;
	private readonly Visual sourceVisual = sourceVisual;
	private readonly AvaloniaProperty<T> sourceProperty = sourceProperty;
	private IDisposable? subscription;

	protected override void Unsubscribed() {
		owner.DetachedFromVisualTree -= OwnerOnDetachedFromVisualTree;
		subscription?.Dispose();
	}

	protected override void Subscribed() {
		owner.DetachedFromVisualTree += OwnerOnDetachedFromVisualTree;
		subscription = sourceVisual.GetObservable(sourceProperty).Subscribe(PublishNext);
	}

	/// <summary>
	/// Runs the same teardown as unsubscribing; the subscriber is not completed, it just stops
	/// receiving values.
	/// </summary>
	private void OwnerOnDetachedFromVisualTree(object? sender, VisualTreeAttachmentEventArgs e) {
		Unsubscribed();
	}
}
