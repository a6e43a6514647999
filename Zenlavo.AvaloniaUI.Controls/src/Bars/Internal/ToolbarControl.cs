/*
 * An ItemsControl that hosts a Toolbar's items and wraps any item that is not already a
 * ToolbarItem in a container made by a lazily created ToolbarItemContainerGenerator. Any change to
 * the Items collection makes the owning Toolbar rebuild its navigation list, container layout and
 * layout panel. Creating and clearing containers go through the generator, and each prepared
 * ToolbarItem is given the Toolbar's Manager. The template's drop indicator part is found when the
 * template is applied, and its orientation follows the Toolbar's IsVertical once the control is
 * attached to the visual tree.
 */
using System;
using System.Collections.Specialized;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Avalonia.Styling;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Avalonia.Metadata;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal
{
    /// <summary>
    ///  Represents the standard Avalonia ItemsControl customized for custom drag and drop operations.
    /// </summary>
    [TemplatePart("PART_ContentPresenter", typeof(ContentPresenter))]
    [TemplatePart("PART_DropIndicator", typeof(DropTargetIndicatorControl))]
    public class ToolbarControl : ItemsControl
    {
        IContainerGenerator containerGenerator;

        /// <summary>
        /// The toolbar must not be null, because the collection handler and the overrides
        /// dereference it; subscribing here means edits to Items are seen from construction on.
        /// </summary>
        public ToolbarControl(Toolbar toolbar)
        {
            Toolbar = toolbar;
            Items.CollectionChanged += ItemsCollectionChanged;
        }

        /// <summary>
        /// The three Toolbar calls run in this order: navigation list first, then container layout,
        /// then the panel.
        /// </summary>
        protected void ItemsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            Toolbar.ResetNavigatableList();
            Toolbar.UpdateContainerLayout();
            Toolbar.UpdateLayoutPanel();
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            if (change.Property == ItemsSourceProperty)
            {
                OnItemsSourcePropertyChanged(change);
            }

            base.OnPropertyChanged(change);
        }

        /// <summary>
        /// When ItemsSource is replaced, realized containers that were generated for data items
        /// drop their generated item. The foreach casts each realized container to ToolbarItem, so
        /// every container is expected to be one.
        /// </summary>
        private void OnItemsSourcePropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            foreach (ToolbarItem container in GetRealizedContainers())
            {
                if (container.IsGeneratedContainer)
                    container.ClearGeneratedItem();
            }
        }

        private Toolbar Toolbar { get; set; }

        internal IContainerGenerator ContainerGenerator
        {
            get
            {
                // The generator is created on first access and then reused, so CreateContainer,
                // ClearContainer and the helper calls all share one instance.
                return containerGenerator ?? (containerGenerator = new ToolbarItemContainerGenerator(this, Toolbar));
            }
        }

        /// <summary>
        /// An item that is already a ToolbarItem serves as its own container. Every other item gets
        /// a generated container, and all of them share DefaultRecycleKey.
        /// </summary>
        protected override bool NeedsContainerOverride(object item, int index, out object recycleKey)
        {
            recycleKey = DefaultRecycleKey;
            return !(item is ToolbarItem);
        }

        protected override Control CreateContainerForItemOverride(object item, int index, object recycleKey)
        {
            return ContainerGenerator.CreateContainer(item);
        }

        /// <summary>
        /// Manager is assigned before the base preparation runs. A container that is not a
        /// ToolbarItem passes through unchanged.
        /// </summary>
        protected override void PrepareContainerForItemOverride(Control container, object item, int index)
        {
            var toolbarItem = container as ToolbarItem;
            if (toolbarItem != null)
                toolbarItem.Manager = Toolbar.Manager;
            base.PrepareContainerForItemOverride(container, item, index);
        }
        /// <summary>
        /// The base method is not called, so the generator does all of the cleanup.
        /// </summary>
        protected override void ClearContainerForItemOverride(Control container)
        {
            ContainerGenerator.ClearContainer(container);
        }

        protected internal virtual void SetItemsManager(ToolbarManager manager)
        {
            Zenlavo.AvaloniaUI.Controls.Bars.Internal.ToolbarItemsHelper.SetItemsManager(Toolbar.Items, ContainerGenerator, manager);
        }

        internal void SetPseudoClasses(string name, bool value)
        {
            PseudoClasses.Set(name, value);
        }

        public ToolbarItem GetItem(int index)
        {
            return ToolbarItemsHelper.GetItem(ContainerGenerator, Toolbar.Items, index);
        }

        public int IndexOf(ToolbarItem ti)
        {
            return Zenlavo.AvaloniaUI.Controls.Bars.Internal.ToolbarItemsHelper.IndexOf(ContainerGenerator, Toolbar.Items, ti);
        }

        internal DropTargetIndicatorControl? DropIndicator { get; set; }

        protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
        {
            base.OnApplyTemplate(e);
            // Get throws if the template has no PART_DropIndicator, so every template must supply
            // it.
            DropIndicator = e.NameScope.Get<DropTargetIndicatorControl>("PART_DropIndicator");
            DropIndicator.TargetControl = this;
        }
        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
        {
            base.OnAttachedToVisualTree(e);
            // Orientation is set only on attach. If the control is attached before its template is
            // applied, DropIndicator is still null and this step is skipped.
            if (DropIndicator is not null)
                DropIndicator.Orientation = Toolbar.IsVertical ? Orientation.Vertical : Orientation.Horizontal;
        }
    }
}
