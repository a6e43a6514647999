/*
 * Tab header container for one dock pane in a tabbed group. It binds the pane's IsSelected two-way
 * and follows the pane's IsVisible, registers with the DockManager's pointer handler as a drag
 * source and context-menu target while attached, and strips DockPane objects from its logical
 * children. A nested notifier relays pointer press, release and capture-lost events to the drag
 * system, skipping presses that start on a control-box element or that were already handled before
 * this tab's own press handling.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.VisualTree;
using Zenlavo.AvaloniaUI.Controls.Internal;
using Zenlavo.AvaloniaUI.Controls.Utils;
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Reactive.Disposables;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
	public class TabbedGroupItem : MxTabItem {
		/// <summary>
		/// Guards against re-entry, since removing children raises this same collection change
		/// again.
		/// </summary>
		readonly Locker logicalChildrenCollectionChangedLocker = new Locker();
		IDisposable? pointerEventsSubscription;
		IDisposable? paneDisposable;
		/// <summary>
		/// Set on each press to whether the event was still unhandled before base handling; the
		/// notifier listens with handledEventsToo, so it reads this flag instead of e.Handled.
		/// </summary>
		bool shouldRaisePointerPressed = true;
		static TabbedGroupItem() {
			// A class handler, so every instance rebinds its pane whenever its DockItem value
			// changes.
			DockManager.DockItemProperty.Changed.AddClassHandler<TabbedGroupItem>((x, e) => x.OnDockItemChanged(e));
		}
		protected override void OnPointerPressed(PointerPressedEventArgs e) {
			shouldRaisePointerPressed = !e.Handled;
			base.OnPointerPressed(e);
		}
		protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
			base.OnAttachedToVisualTree(e);
			// Detaching disposes the pane binding, so a reattach rebinds from the current DockItem
			// value.
			if(paneDisposable == null) {
				BindPane(GetValue(DockManager.DockItemProperty));
			}
			// The old registration is disposed first so repeated attaches keep one set of
			// handlers.
			pointerEventsSubscription?.Dispose();
			if(DockManager.GetDockManager(this) is { } manager) {
				DockManagerEventSource.SetSource(this,
					new DockManagerEventSource(this) {
						HitTestType = DragSourceHitTestType.TabHeader,
						Container = this.GetVisualAncestors().OfType<TabPanel>().FirstOrDefault()
					});
				pointerEventsSubscription = new CompositeDisposable(
					manager.PointerEventHandler.RegisterDragEventSource(this, new TabbedGroupItemDockManagerDragEventNotifier(this)),
					manager.PointerEventHandler.RegisterContextMenu(this)
				);
			}
		}
		protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e) {
			base.OnDetachedFromVisualTree(e);
			pointerEventsSubscription?.Dispose();
			paneDisposable?.Dispose();
			paneDisposable = null;
			DockManagerEventSource.SetSource(this, null);
		}
		protected override void LogicalChildrenCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e) {
			base.LogicalChildrenCollectionChanged(sender, e);
			if(logicalChildrenCollectionChangedLocker) {
				return;
			}
			using(logicalChildrenCollectionChangedLocker.Lock()) {
				// DockPane children are removed after the base has handled the change, so panes
				// never stay logical children of the tab.
				var logicalChildren = LogicalChildren.Where(x => x is DockPane).ToList();
				LogicalChildren.RemoveAll(logicalChildren);
			}
		}
		private protected override void RegisterCloseButton(Button closeButton) {
			// Marks the close button so presses on it are ignored by the drag notifier instead of
			// starting a drag.
			ControlBox.SetIsControlBox(closeButton, true);
		}
		void OnDockItemChanged(AvaloniaPropertyChangedEventArgs ea) {
			BindPane(ea.NewValue);
		}
		void BindPane(object? item) {
			paneDisposable?.Dispose();
			paneDisposable = null;
			if(item is DockPane pane) {
				// Copies selection only when true, so an unselected pane never forces the tab to
				// false here; SetCurrentValue keeps existing bindings on the tab.
				if(pane.IsSelected) {
					SetCurrentValue(IsSelectedProperty, pane.IsSelected);
				}
				// IsSelected is two-way between pane and tab; the tab's IsVisible follows the pane
				// one way at LocalValue priority. Both are undone together on the next BindPane or
				// detach.
				paneDisposable = new CompositeDisposable(
					pane.Bind(DockPane.IsSelectedProperty, new Binding(nameof(IsSelected)) { Source = this, Mode = BindingMode.TwoWay }),
					Bind(IsVisibleProperty, pane.GetObservable(IsVisibleProperty), BindingPriority.LocalValue)
				);
			}
		}
		sealed class TabbedGroupItemDockManagerDragEventNotifier : IDockManagerDragEventNotifier {
			readonly TabbedGroupItem source;
			public TabbedGroupItemDockManagerDragEventNotifier(TabbedGroupItem source) {
				this.source = source;
				// Presses arrive even when handled, with filtering left to OnPointerPressed below;
				// release and capture-lost arrive only when unhandled.
				source.AddHandler(PointerPressedEvent, OnPointerPressed, RoutingStrategies.Bubble, handledEventsToo: true);
				source.AddHandler(PointerReleasedEvent, OnPointerReleased, RoutingStrategies.Bubble, handledEventsToo: false);
				source.AddHandler(PointerCaptureLostEvent, OnPointerCaptureLost, RoutingStrategies.Bubble, handledEventsToo: false);
			}
			public event EventHandler<PointerPressedEventArgs>? PointerPressed;
			public event EventHandler<PointerReleasedEventArgs>? PointerReleased;
			public event EventHandler<PointerCaptureLostEventArgs>? PointerCaptureLost;
			/// <summary>
			/// Removes the three routed handlers; subscribers to the relay events stay attached.
			/// </summary>
			public void Dispose() {
				source.RemoveHandler(PointerPressedEvent, OnPointerPressed);
				source.RemoveHandler(PointerReleasedEvent, OnPointerReleased);
				source.RemoveHandler(PointerCaptureLostEvent, OnPointerCaptureLost);
			}
			void OnPointerPressed(object? sender, PointerPressedEventArgs e) {
				if(e.Source is AvaloniaObject avObj && ControlBox.GetIsControlBox(avObj)) {
					return;
				}
				if(source.shouldRaisePointerPressed) {
					PointerPressed?.Invoke(sender, e);
				}
			}
			void OnPointerReleased(object? sender, PointerReleasedEventArgs e) {
				PointerReleased?.Invoke(sender, e);
			}
			void OnPointerCaptureLost(object? sender, PointerCaptureLostEventArgs e) {
				PointerCaptureLost?.Invoke(sender, e);
			}
		}
	}
}
