/*
 * Keeps a floating window in step with the visibility of the FloatGroup it hosts. On attach it
 * binds its own ActualIsVisible to the group's. A change to true creates the window if needed and
 * shows it over the nearest parent Window. A change to false hides the window while the group
 * still nests any DockPane, and closes it otherwise. Detaching always closes the window.
 */
using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Styling;
using Zenlavo.AvaloniaUI.Controls.Bars.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal;

public class FloatGroupItem : DockGroupItem {
	public static readonly DirectProperty<FloatGroupItem, bool> ActualIsVisibleProperty;

	private FloatWindow? floatWindow;
	private IDisposable? actualIsVisibleDisposable;
	private bool actualIsVisible;
	private FloatGroup? floatGroup;

	public bool ActualIsVisible {
		get => actualIsVisible;
		private set => SetAndRaise(ActualIsVisibleProperty, ref actualIsVisible, value);
	}

	protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
		base.OnAttachedToVisualTree(e);
		floatGroup = Content as FloatGroup;
		if (floatGroup == null) {
			// Content must be a FloatGroup; the later null-forgiving uses of floatGroup depend on
			// this check.
			throw new InvalidOperationException(nameof(floatGroup));
		}
		// Drop any earlier binding first, so that reattaching never leaves two subscriptions
		// feeding the property.
		actualIsVisibleDisposable?.Dispose();
		actualIsVisibleDisposable = Bind(ActualIsVisibleProperty, new PropertySubscriber<bool>(this, floatGroup, DockItemBase.ActualIsVisibleProperty));
	}
	protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e) {
		actualIsVisibleDisposable?.Dispose();
		// A real change here hides or closes through OnPropertyChanged. The close that follows
		// still releases a window that was only hidden.
		ActualIsVisible = false;
		CloseFloatWindow();
		base.OnDetachedFromVisualTree(e);
	}
	protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
		base.OnPropertyChanged(change);
		if (change.Property == ActualIsVisibleProperty) {
			if (ActualIsVisible) {
				var owner = this.FindParent<Window>();
				ShowWindowCore(owner);
			}
			else {
				// Hiding keeps the window for remaining panes so it can be shown again.
				if (floatGroup!.GetNestedItems<DockPane>().Any()) {
					HideFloatWindow();
				}
				else {
					CloseFloatWindow();
				}
			}
		}
	}
	void ShowWindowCore(Window? owner) {
		EnsureFloatWindow();
		floatWindow?.ShowWithBounds(owner);
	}
	void EnsureFloatWindow() {
		if (floatWindow != null) {
			return;
		}
		// Link window and group both ways and pass on this item's dock manager.
		floatWindow = new FloatWindow();
		DockManager.SetDockItem(floatWindow, floatGroup);
		floatGroup!.Window = floatWindow;
		floatWindow.Content = floatGroup;
		DockManager.SetDockManager(floatWindow, DockManager.GetDockManager(this));
	}
	void CloseFloatWindow() {
		if (floatWindow == null) {
			return;
		}
		floatGroup!.Window = null;
		floatWindow.Content = null;
		floatWindow.RequestClose();
		DockManager.SetDockItem(floatWindow, null);
		DockManager.SetDockManager(floatWindow, null);
		// Clearing the field makes the next show build a fresh window.
		floatWindow = null;
	}
	void HideFloatWindow() {
		floatWindow?.Hide();
	}

	static FloatGroupItem() {
		ActualIsVisibleProperty = AvaloniaProperty.RegisterDirect<FloatGroupItem, bool>(nameof(ActualIsVisible), o => o.ActualIsVisible, (o, v) => o.ActualIsVisible = v, false, BindingMode.OneWay);
		TemplateProperty.OverrideDefaultValue<FloatGroupItem>(default(IControlTemplate)!);
	}
}
