/*
 * A dropdown button that, on each opening, fills an internal PopupMenu with copies of the holder's
 * collapsed items, followed by a Customize item when customization is allowed. The menu is rebuilt
 * on Opening and emptied on Closed, so no items are kept between openings. Clones are used so the
 * originals stay in their containers, and every copied item, including items nested in groups, is
 * set not to close the menu on click. The Customize item is created once and reused; clicking it
 * asks Manager to open the customization window for this control's top-level Window.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.VisualTree;
using Avalonia.Styling;
using Zenlavo.AvaloniaUI.Controls.Bars.Customization;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal {
    public class ToolbarCustomizationButton: ToolbarButtonItem {
        private ToolbarItem customizationItem;
        public ToolbarCustomizationButton() {
            // CreatePopupMenu is virtual and called from this constructor, so an override runs
            // before the derived class's own constructor body and cannot rely on that class's
            // fields.
            PopupMenu = CreatePopupMenu();
            PopupMenu.IsInternal = true;
            PopupMenu.ContentRightIndent = 20;
            PopupMenu.Opening += PopupMenuOnOpening;
            PopupMenu.Closed += PopupMenuOnClosed;
            DropDownControl = PopupMenu;
            DropDownArrowVisibility = DropDownArrowVisibility.Hide;
            DropDownOpenMode = DropDownOpenMode.Click;
            IsInternal = true;
            customizationItem = CreateCustomizeButton();
        }

        protected virtual void PopupMenuOnOpening(object? sender, System.ComponentModel.CancelEventArgs e) {
            PopupMenu.Items.Clear();
            if(Holder == null) return;
            foreach(ToolbarItem item in Holder.Containers) if(item.Collapsed) {
                ToolbarItem toolbarItem = item.Clone();
                PopupMenu.Items.Add(toolbarItem);
            }
            ProcessItems(PopupMenu, i => i.CloseMenuOnClick = false);
            if(AllowAddCustomizeMenuItem) {
                AddCustomizeMenuItem();
            }
        }
        void PopupMenuOnClosed(object? sender, EventArgs e) {
            PopupMenu.Items.Clear();
        }

        protected virtual bool AllowAddCustomizeMenuItem { get { return true; } }
        protected virtual void AddCustomizeMenuItem() {
            // A missing Toolbar counts as allowing customization.
            if(Toolbar == null || Toolbar.GetAllowCustomization())
                PopupMenu.Items.Add(CustomizationItem);
        }


        /// <summary>
        /// Walks groups recursively, applying func to each group itself and then to its children.
        /// </summary>
        void ProcessItems(IToolbarItemsHolder holder, Action<ToolbarItem> func) {
            foreach(ToolbarItem item in holder.Items) {
                func(item);
                if(item is ToolbarItemGroup group)  
                    ProcessItems(group, func);
            }
        }
        protected ToolbarItem CustomizationItem { get { return customizationItem; } }
        ToolbarItem CreateCustomizeButton() {
            ToolbarButtonItem button = new ToolbarButtonItem() { Header = Customization.Resources.ButtonCustomize, ShowSeparator = true};
            button.Click += (d, e) => {
                ShowCustomizationWindow();
            };
            return button;
        }
        protected virtual void ShowCustomizationWindow() {
            // If the top level is not a Window, null is passed as the owner.
            Manager?.ShowCustomizationWindow(TopLevel.GetTopLevel(this) as Window);
        }
        protected virtual PopupMenu CreatePopupMenu() {
            return new PopupMenu();
        }
        protected internal PopupMenu PopupMenu { get; private set; }
    }
}
