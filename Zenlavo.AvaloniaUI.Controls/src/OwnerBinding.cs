using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.LogicalTree;

namespace Zenlavo.AvaloniaUI.Controls {
	/// <summary>
	/// Source of a container's property: the value of ownerProperty on the item's nearest logical
	/// ancestor of type TOwner (the items control that holds it). Follows the item as it is
	/// attached to or detached from an owner; nothing is published while it has none.
	/// </summary>
	internal sealed class OwnerBinding<TValue, TOwner, TItem> : IObservable<TValue>
		where TOwner : AvaloniaObject
		where TItem : Control {
		readonly TItem item;
		readonly AvaloniaProperty<TValue> ownerProperty;

		public OwnerBinding(TItem item, AvaloniaProperty<TValue> ownerProperty) {
			this.item = item;
			this.ownerProperty = ownerProperty;
		}

		public IDisposable Subscribe(IObserver<TValue> observer) => new Subscription(this, observer);

		sealed class Subscription : IDisposable {
			readonly OwnerBinding<TValue, TOwner, TItem> binding;
			readonly IObserver<TValue> observer;
			IDisposable ownerSubscription;
			bool disposed;

			public Subscription(OwnerBinding<TValue, TOwner, TItem> binding, IObserver<TValue> observer) {
				this.binding = binding;
				this.observer = observer;
				binding.item.AttachedToLogicalTree += OnAttached;
				binding.item.DetachedFromLogicalTree += OnDetached;
				Connect();
			}
			void OnAttached(object sender, LogicalTreeAttachmentEventArgs e) => Connect();
			void OnDetached(object sender, LogicalTreeAttachmentEventArgs e) {
				ownerSubscription?.Dispose();
				ownerSubscription = null;
			}
			void Connect() {
				ownerSubscription?.Dispose();
				ownerSubscription = null;
				var owner = binding.item.FindLogicalAncestorOfType<TOwner>();
				if(owner != null && !disposed)
					ownerSubscription = owner.GetObservable(binding.ownerProperty).Subscribe(observer.OnNext);
			}
			public void Dispose() {
				disposed = true;
				binding.item.AttachedToLogicalTree -= OnAttached;
				binding.item.DetachedFromLogicalTree -= OnDetached;
				ownerSubscription?.Dispose();
				ownerSubscription = null;
			}
		}
	}
}
