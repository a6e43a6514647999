/*
 * Tab control that shows a TabbedGroup's items in TabbedGroupItem containers. When attached it
 * binds its tab panel visibility and, two-way, its SelectedIndex to the group, and each container
 * receives its dock item, a wrapped header and a close command from the DockManager's command
 * service. TabControl's SelectedContent and SelectedContentTemplate are set through reflection, to
 * clear content when nothing is selected and to fall back to ContentTemplate. The headers panel is
 * registered for context menus from template/load until unload, and each layout pass copies the
 * headers panel size back to the group.
 */
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.VisualTree;
using Zenlavo.AvaloniaUI.Controls.Internal;
using System;
using System.Linq;
using System.Collections.Generic;
using Avalonia.LogicalTree;
using Zenlavo.AvaloniaUI.Controls.Utils;
using System.Reactive.Disposables;
using System.Windows.Input;
using System.Reflection;
using Avalonia;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
	public class TabbedGroupItemsControl : MxTabControl {
		ContentPresenter contentPresenter;
		PropertyInfo selectedContentAccessor;
		PropertyInfo selectedContentTemplateAccessor;
		IDisposable? tabbedGroupDisposable;
		IDisposable? pointerEventsSubscription;
		public TabbedGroupItemsControl() : base() {
			SelectionChanged += OnSelectionChanged;
			Classes.Add(DockingClasses.TabbedGroupItemsControl);
			RenderMode = TabControlRenderMode.Light;
			LayoutUpdated += OnLayoutUpdated;
		}
		void OnLayoutUpdated(object? sender, EventArgs e) {
			if(DockManager.GetDockItem(this) is TabbedGroup group && HeadersPanel != null) {
				// Stores the headers panel's desired size on the group so the group knows the
				// space its tab headers take.
				group.DecorationsSize = HeadersPanel.DesiredSize;
			}
		}
		void OnSelectionChanged(object? sender, SelectionChangedEventArgs e) {
			// When selection becomes empty after a presenter was registered, SelectedContent is
			// reset to null through reflection.
			if(SelectedIndex == -1 && contentPresenter != null) {
				SelectedContentAccessor?.SetValue(this, null);
			}
		}
		/// <summary>
		/// Looked up by name once and cached; a lookup that returns null is retried on the next
		/// access, and callers tolerate null with ?.
		/// </summary>
		PropertyInfo SelectedContentAccessor => selectedContentAccessor ??= typeof(TabControl).GetProperty("SelectedContent");
		PropertyInfo SelectedContentTemplateAccessor => selectedContentTemplateAccessor ??= typeof(TabControl).GetProperty("SelectedContentTemplate");
		protected override bool RegisterContentPresenter(ContentPresenter presenter) {
			contentPresenter = presenter;
			return base.RegisterContentPresenter(presenter);
		}
		protected override void PrepareContainerForItemOverride(Control element, object item, int index) {
			// Runs before the base prepares the container, so a missing selected-content template
			// falls back to ContentTemplate first.
			if(SelectedContentTemplate == null) {
				SelectedContentTemplateAccessor?.SetValue(this, ContentTemplate);
			}
			base.PrepareContainerForItemOverride(element, item, index);
			var dockItem = item as DockItemBase;
			if(element is TabbedGroupItem tabbedGroupItem) {
				DockManager.SetDockItem(tabbedGroupItem, dockItem);
				if(dockItem != null) {
					// The close command comes from the DockManager found from this control and is
					// null when there is none.
					tabbedGroupItem.Header = new TabItemControlWrapper(dockItem);
					tabbedGroupItem.CloseCommand = CreateCloseCommand(dockItem);
				}
			}
			element.Classes.Add(DockingClasses.TabbedGroupItem);
		}
		protected override void ClearContainerForItemOverride(Control element) {
			base.ClearContainerForItemOverride(element);
			if(element is TabbedGroupItem control) {
				// Undoes what preparation set, so a recycled container carries no content, header,
				// dock item, data context or close command into its next item.
				control.SetValue(ContentControl.ContentProperty, null, BindingPriority.Style);
				control.ClearValue(Avalonia.Controls.Primitives.HeaderedContentControl.HeaderProperty);
				DockManager.SetDockItem(control, null);
				control.Presenter?.SetValue(DataContextProperty, null, BindingPriority.LocalValue);
				control.ClearValue(MxTabItem.CloseCommandProperty);
				// Descendants are captured once; any ItemsControl from this control upward whose
				// remembered tab-once element is the container or inside it has that value
				// cleared.
				var visualDescendants = control.GetVisualDescendants().ToList();
				this.GetSelfAndVisualAncestors().OfType<ItemsControl>().ForEach(x => {
					if(KeyboardNavigation.GetTabOnceActiveElement(x) is Visual visual) {
						if(control == visual || visualDescendants.Contains(visual))
							x.ClearValue(KeyboardNavigation.TabOnceActiveElementProperty);
					}
				});
			}
		}
		protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
			base.OnAttachedToVisualTree(e);
			tabbedGroupDisposable?.Dispose();
			if(DockManager.GetDockItem(this) is TabbedGroup tabbedGroup) {
				tabbedGroupDisposable = new CompositeDisposable(
					Bind(IsTabPanelVisibleProperty, new PropertySubscriber<bool>(this, tabbedGroup, TabbedGroup.IsTabPanelVisibleProperty)),
					Bind(SelectedIndexProperty, new Binding(nameof(SelectedIndex)) { Source = tabbedGroup, Mode = BindingMode.TwoWay })
				);
				// When the group's index differs from the control's after binding, a change
				// notification is raised for SelectedIndex with its current value as both old and
				// new.
				if(tabbedGroup.SelectedIndex != SelectedIndex) {
					RaisePropertyChanged(
						SelectedIndexProperty, SelectedIndex, SelectedIndex);
				}
			}
			// Close commands depend on the DockManager found from this position, so realized
			// containers get them again on each attach.
			UpdateContainers(GetRealizedContainers());
		}
		protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
			base.OnApplyTemplate(e);
			if(HeadersPanel != null)
				DockManagerEventSource.SetSource(HeadersPanel,
					new DockManagerEventSource(HeadersPanel) { HitTestType = DragSourceHitTestType.TabHeader });
			// Also called from OnLoaded: registration returns early unless the control is loaded
			// and HeadersPanel exists, so whichever of the two comes second registers.
			SubscribePointerEvents();
		}
		protected override void OnLoaded(RoutedEventArgs e) {
			base.OnLoaded(e);
			SubscribePointerEvents();
		}
		protected override void OnUnloaded(RoutedEventArgs e) {
			base.OnUnloaded(e);
			UnsubscribePointerEvents();
		}
		protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e) {
			base.OnDetachedFromVisualTree(e);
			tabbedGroupDisposable?.Dispose();
		}
		protected override bool NeedsContainerOverride(object? item, int index, out object? recycleKey) => NeedsContainer<TabbedGroupItem>(item, out recycleKey);
		protected override Control CreateContainerForItemOverride(object? item, int index, object? recycleKey) => new TabbedGroupItem();
		private protected override void MoveItemOnDrag(Control container, int oldIndex, int newIndex) {
			// A using on null is allowed, so without a DockManager the move runs with no update
			// scope.
			using(DockManager.GetDockManager(this)?.BeginUpdate(true)) {
				base.MoveItemOnDrag(container, oldIndex, newIndex);
			}
		}
		/// <summary>
		/// Only TabbedGroupItem containers whose item is a DockItemBase get a new close command;
		/// others are skipped.
		/// </summary>
		void UpdateContainers(IEnumerable<Control> containers) {
			foreach(Control control in containers) {
				if(control is TabbedGroupItem tabbedGroupItem) {
					if(ItemFromContainer(control) is DockItemBase dockItem) {
						tabbedGroupItem.CloseCommand = CreateCloseCommand(dockItem);
					}
				}
			}
		}
		ICommand? CreateCloseCommand(DockItemBase item) => DockManager.GetDockManager(this)?.CommandService.GetOrCreateCommand(item, DockManagerCommandType.Close);
		void SubscribePointerEvents() {
			// The previous registration is disposed first, so repeated calls leave at most one
			// context-menu registration.
			pointerEventsSubscription?.Dispose();
			if(!IsLoaded || HeadersPanel == null) {
				return;
			}
			if(DockManager.GetDockManager(this) is { } manager) {
				pointerEventsSubscription = manager.PointerEventHandler.RegisterContextMenu(HeadersPanel);
			}
		}
		void UnsubscribePointerEvents() {
			pointerEventsSubscription?.Dispose();
		}
	}
}
