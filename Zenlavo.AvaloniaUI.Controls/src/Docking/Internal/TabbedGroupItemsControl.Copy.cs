/*
 * Tab control for a TabbedGroup: it creates TabbedGroupItem containers and gives each its dock
 * item, a header wrapper and a close command from the DockManager's command service, then undoes
 * all of this when a container is cleared. On attach it binds its SelectedIndex two-way and its
 * tab-panel visibility to the TabbedGroup stored on it. After each layout pass it writes the
 * header panel's size back to that group. Because TabControl's SelectedContent and
 * SelectedContentTemplate are set here through reflection, the content can be cleared when nothing
 * is selected. Context-menu registration on the header panel is made once the control is both
 * loaded and templated, and it is dropped on unload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reflection;
using System.Windows.Input;

using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.VisualTree;

using Zenlavo.AvaloniaUI.Controls.Docking.Commands;
using Zenlavo.AvaloniaUI.Controls.Docking.EventHandling.DragAndDropStateWatchers;
using Zenlavo.AvaloniaUI.Controls.Docking.Views;
using Zenlavo.AvaloniaUI.Controls.Internal;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
    public class TabbedGroupItemsControl : MxTabControl {
        #region Fields & Properties
        /// <summary>
        /// Set in RegisterContentPresenter; until a presenter exists, OnSelectionChanged leaves
        /// SelectedContent alone.
        /// </summary>
        private ContentPresenter contentPresenter;
        private PropertyInfo selectedContentAccessor;
        private PropertyInfo selectedContentTemplateAccessor;
        /// <summary>
        /// Bindings to the TabbedGroup, remade on every attach and disposed on detach.
        /// </summary>
        private IDisposable tabbedGroupDisposable;
        private IDisposable pointerEventsSubscription;
        #endregion

        public TabbedGroupItemsControl() {
            SelectionChanged += OnSelectionChanged;
            Classes.Add(DockingClasses.TabbedGroupItemsControl);
            RenderMode = TabControlRenderMode.Light;
            LayoutUpdated += OnLayoutUpdated;
        }

        void OnLayoutUpdated(object sender, EventArgs e)
        {
            // Runs only when the DockItem is a TabbedGroup and the template supplied a headers
            // panel; the group then sees the header strip's DesiredSize.
            if (DockManager.GetDockItem(this) is TabbedGroup tabbedGroup && HeadersPanel != null)
                tabbedGroup.DecorationsSize = HeadersPanel.DesiredSize;
        }

        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex -1 means no tab is selected, so SelectedContent is set to null and the
            // previous tab's content is no longer presented.
            if (SelectedIndex == -1 && contentPresenter != null)
                SelectedContentAccessor?.SetValue(this, null);
        }

        /// <summary>
        /// Lazy reflection lookups of TabControl's properties by name; a null result is not cached,
        /// so the lookup repeats and callers skip the set through ?..
        /// </summary>
        PropertyInfo SelectedContentAccessor => selectedContentAccessor ?? (selectedContentAccessor = typeof(TabControl).GetProperty("SelectedContent"));
        PropertyInfo SelectedContentTemplateAccessor => selectedContentTemplateAccessor ?? (selectedContentTemplateAccessor = typeof(TabControl).GetProperty("SelectedContentTemplate"));

        protected override bool RegisterContentPresenter(ContentPresenter presenter)
        {
            contentPresenter = presenter;
            return base.RegisterContentPresenter(presenter);
        }

        protected override void PrepareContainerForItemOverride(Control element, object item, int index)
        {
            // Fills the selected-content template from ContentTemplate before the base prepares
            // the first container.
            if (SelectedContentTemplate == null)
                SelectedContentTemplateAccessor?.SetValue(this, base.ContentTemplate);
            base.PrepareContainerForItemOverride(element, item, index);

            // For an item that is not a DockItemBase, the container's DockItem is set to null and
            // its header and close command are left untouched.
            var dockItem = item as DockItemBase;
            if (element is TabbedGroupItem tabbedItem)
            {
                DockManager.SetDockItem(tabbedItem, dockItem);
                if (dockItem != null)
                {
                    tabbedItem.Header = new TabItemControlWrapper(dockItem);
                    tabbedItem.CloseCommand = CreateCloseCommand(dockItem);
                }
            }
            // Added to every container, whether or not it is a TabbedGroupItem.
            element.Classes.Add(DockingClasses.TabbedGroupItem);
        }

        protected override void ClearContainerForItemOverride(Control element) {
            base.ClearContainerForItemOverride(element);
            if (element is TabbedGroupItem tabbedItem) {
                // Content is reset at Style priority and the presenter's DataContext at local
                // priority; header, dock item and close command are cleared so a recycled
                // container carries nothing over.
                tabbedItem.SetValue(ContentControl.ContentProperty, null, BindingPriority.Style);
                tabbedItem.ClearValue(HeaderedContentControl.HeaderProperty);
                DockManager.SetDockItem(tabbedItem, null);
                tabbedItem.Presenter?.SetValue(StyledElement.DataContextProperty, null, BindingPriority.LocalValue);
                tabbedItem.ClearValue(MxTabItem.CloseCommandProperty);
                // The descendants are collected once; for this control and each ItemsControl
                // ancestor, a remembered tab-once element that is this container or lies inside it
                // is cleared so that keyboard focus does not return into a cleared container.
                var visualDescendants = tabbedItem.GetVisualDescendants().ToList();
                this.GetSelfAndVisualAncestors()
                    .OfType<ItemsControl>()
                    .ForEach(x => {
                        if (KeyboardNavigation.GetTabOnceActiveElement(x) is Visual activeElement && (tabbedItem == activeElement || visualDescendants.Contains(activeElement)))
                            x.ClearValue(KeyboardNavigation.TabOnceActiveElementProperty);
                    });
            }
        }

        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
        {
            base.OnAttachedToVisualTree(e);
            tabbedGroupDisposable?.Dispose();
            if(DockManager.GetDockItem(this) is TabbedGroup tabbedGroup)
            {
                // IsTabPanelVisible follows the group's value, and SelectedIndex is bound two-way
                // to the group's SelectedIndex.
                tabbedGroupDisposable = new CompositeDisposable(
                    Bind(IsTabPanelVisibleProperty, new PropertySubscriber<bool>(this, tabbedGroup, TabbedGroup.IsTabPanelVisibleProperty)),
                    Bind(SelectedIndexProperty, new Binding(nameof(SelectedIndex), BindingMode.Default) { Source = tabbedGroup, Mode = BindingMode.TwoWay }));
                //the TabbedGroup.SelectedIndex can be restored from serialization before the IDockItemOwner adds this TabbedGroup to the visual tree. 
                //So, set the proper TabbedGroupItemsControl.SelectedIndex here:
                if (tabbedGroup.SelectedIndex != SelectedIndex)
                    SelectedIndex = tabbedGroup.SelectedIndex;
            }
            // Close commands are rebuilt for the realized containers, because CreateCloseCommand
            // yields null when no DockManager was found at prepare time.
            UpdateContainers(GetRealizedContainers());
        }

        protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
        {
            base.OnApplyTemplate(e);
            if (HeadersPanel != null)
                DockManagerEventSource.SetSource(HeadersPanel, new DockManagerEventSource(HeadersPanel) { HitTestType = DragSourceHitTestType.TabHeader });
            // Called from both template application and Loaded, because it needs both a headers
            // panel and IsLoaded; whichever happens last makes the registration.
            SubscribePointerEvents();
        }

        protected override void OnLoaded(RoutedEventArgs e)
        {
            base.OnLoaded(e);
            SubscribePointerEvents();
        }

        protected override void OnUnloaded(RoutedEventArgs e)
        {
            base.OnUnloaded(e);
            UnsubscribePointerEvents();
        }

        protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
        {
            base.OnDetachedFromVisualTree(e);
            tabbedGroupDisposable?.Dispose();
        }

        protected override bool NeedsContainerOverride(object item, int index, out object recycleKey) {
            return NeedsContainer<TabbedGroupItem>(item, out recycleKey);
        }

        protected override Control CreateContainerForItemOverride(object item, int index, object recycleKey)
        {
            return new TabbedGroupItem();
        }

        private protected override void MoveItemOnDrag(Control container, int oldIndex, int newIndex)
        {
            // BeginUpdate(true) wraps the move; when there is no DockManager, the using gets null
            // and the move runs without that scope.
            using (DockManager.GetDockManager(this)?.BeginUpdate(true))
                base.MoveItemOnDrag(container, oldIndex, newIndex);
        }

        private void UpdateContainers(IEnumerable<Control> containers)
        {
            // Only TabbedGroupItem containers whose item is a DockItemBase get a new command.
            foreach (var container in containers)
                if (container is TabbedGroupItem tabbedGroupItem && ItemFromContainer(container) is DockItemBase dockItem)
                    tabbedGroupItem.CloseCommand = CreateCloseCommand(dockItem);
        }

        private ICommand CreateCloseCommand(DockItemBase item)
        {
            // Returns null when no DockManager is found, which leaves the tab without a close
            // command.
            return DockManager.GetDockManager(this)?.CommandService.GetOrCreateCommand(item, DockManagerCommandType.Close);
        }

        private void SubscribePointerEvents()
        {
            pointerEventsSubscription?.Dispose();
            // The old registration is disposed even on an early return, so an unloaded or
            // untemplated control keeps none.
            if (!IsLoaded || HeadersPanel == null)
                return;
            var dockManager = DockManager.GetDockManager(this);
            if(dockManager != null)
                pointerEventsSubscription = dockManager.PointerEventHandler.RegisterContextMenu(HeadersPanel);
        }

        private void UnsubscribePointerEvents()
        {
            pointerEventsSubscription?.Dispose();
        }
    }
}
