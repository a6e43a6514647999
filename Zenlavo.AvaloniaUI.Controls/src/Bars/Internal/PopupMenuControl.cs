/*
 * An items control that shows the entries of a PopupMenu and hands container creation and clearing
 * to a ToolbarItemContainerGenerator tied to that menu. The generator is built on first use. Items
 * that are already ToolbarItem act as their own containers, and every ToolbarItem container gets
 * the menu's Manager before it is prepared. Any change to Items makes the menu rebuild its
 * navigation list. When a layout panel registers itself through PanelCore, the menu is told the
 * old and new panel. Lookups by index, containment and visibility go through ToolbarItemsHelper
 * over PopupMenu.Items and the generator.
 */
using System.Collections.Specialized;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Zenlavo.AvaloniaUI.Controls.Common;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal {
    public class PopupMenuControl : ItemsControl {
        internal PopupMenu PopupMenu { get; private set; }
        /// <summary>
        /// The generator is created on first access with this control and PopupMenu. The
        /// constructor sets PopupMenu, so the menu is already known by then.
        /// </summary>
        internal IContainerGenerator ContainerGenerator {
            get {
                if(containerGenerator == null)
                    containerGenerator = new ToolbarItemContainerGenerator(this, PopupMenu); ;
                return containerGenerator;
            }
        }
        protected internal DropTargetIndicatorControl DropTargetIndicator { get; private set; }
        PopupMenuItemsLayoutPanel panelCore;
        internal PopupMenuItemsLayoutPanel PanelCore {
            get { return panelCore; }
            set {
                // Assigning the same panel again does nothing, so PopupMenu.OnPanelChanged runs
                // only on a real change.
                if(PanelCore == value)
                    return;
                var prev = PanelCore;
                panelCore = value;
                OnPanelChanged(prev);
            }
        }

        public PopupMenuControl(PopupMenu popupMenu) {
            PopupMenu = popupMenu;
            Items.CollectionChanged += ItemsOnCollectionChanged;
        }
    
        void ItemsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            PopupMenu.ResetNavigatableList();
        }

        protected void OnPanelChanged(PopupMenuItemsLayoutPanel prev)
        {
            PopupMenu.OnPanelChanged(prev, PanelCore);
        }
        /// <summary>
        /// A ToolbarItem is used as its own container, and any other item needs one from
        /// CreateContainerForItemOverride. All of them share the default recycle key.
        /// </summary>
        protected override bool NeedsContainerOverride(object item, int index, out object recycleKey)
        {
            recycleKey = DefaultRecycleKey;
            return !(item is ToolbarItem);
        }
        protected override void PrepareContainerForItemOverride(Control container, object item, int index)
        {
            var ti = container as ToolbarItem;
            if (ti != null)
                ti.Manager = PopupMenu.Manager;
            base.PrepareContainerForItemOverride(container, item, index);
        }

        protected override Control CreateContainerForItemOverride(object item, int index, object recycleKey) {
            return ContainerGenerator.CreateContainer(item);
        }

        protected override void ClearContainerForItemOverride(Control container) {
            ContainerGenerator.ClearContainer(container);
        }
        protected internal virtual void SetItemsManager(ToolbarManager manager)
        {
            ToolbarItemsHelper.SetItemsManager(PopupMenu.Items, ContainerGenerator, manager);
        }

        IContainerGenerator containerGenerator;

        public ToolbarItem GetItem(int index)
        {
            return ToolbarItemsHelper.GetItem(ContainerGenerator, PopupMenu.Items, index);
        }
        /// <summary>
        /// Always true in customization mode. Otherwise it is true as soon as a visible ToolbarItem
        /// is found, either the item itself or, for a plain data item, the container at the same
        /// index. For example, items [data with hidden container, hidden ToolbarItem] give false.
        /// </summary>
        public bool GetCanOpenPopup()
        {
            if (PopupMenu.Manager != null && PopupMenu.Manager.CustomizationMode)
                return true;
            bool isToolbarItem = false;
            int i = 0;
            foreach (var item in Items)
            {
                var ti = item as ToolbarItem;
                if (ti != null)
                {
                    isToolbarItem = true;
                    // Hidden ToolbarItems still advance i, so i keeps matching the container index
                    // of later data items.
                    if (!ti.IsVisible) { i++; continue; }
                    return true;
                }
                var container = ContainerGenerator.ContainerFromIndex(i) as ToolbarItem;
                if (container != null && container.IsVisible)
                    return true;
                i++;
            }
            // Reached only when nothing visible was found. If any item was a ToolbarItem, the
            // answer is false and the full container scan below is skipped.
            if (isToolbarItem) return false;
            // This fallback covers menus made only of plain data items and checks every generated
            // container.
            foreach (var container in ContainerGenerator.Containers)
            {
                var container2 = container as ToolbarItem;
                if (container2 != null && container2.IsVisible)
                    return true;
            }
            return false;
        }
        public int IndexOf(ToolbarItem ti)
        {
            return ToolbarItemsHelper.IndexOf(ContainerGenerator, PopupMenu.Items, ti);
        }
        public bool ContainsItem(ToolbarItem item)
        {
            return ToolbarItemsHelper.ContainsItem(ContainerGenerator, PopupMenu.Items, item);
        }
        protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
        {
            base.OnApplyTemplate(e);
            // The drop indicator part may be missing from the template. When it is present, it
            // starts hidden.
            DropTargetIndicator = e.NameScope.Find<DropTargetIndicatorControl>("PART_DropIndicator");
            if (DropTargetIndicator != null)
                DropTargetIndicator.IsVisible = false;
        }
    }
}
