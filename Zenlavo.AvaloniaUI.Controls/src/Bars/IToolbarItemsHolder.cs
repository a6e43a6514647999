/*
 * Declares what a container of toolbar items exposes: its manager, kind and display mode, its item
 * collection and containers, add and remove notifications, and drop-target indicator control.
 */
using System.Collections.Generic;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;
using Zenlavo.AvaloniaUI.Controls.Bars.Items;
using Zenlavo.AvaloniaUI.Controls.Ribbon;
namespace Zenlavo.AvaloniaUI.Controls.Bars
{
    public interface IToolbarItemsHolder
    {
        ToolbarManager Manager { get; }
        /// <summary>
        /// Ribbon is nullable, so a holder may exist outside any ribbon.
        /// </summary>
        RibbonControl? Ribbon { get; }
        ToolbarItemsHolderType Type { get; }
        ToolbarDisplayMode ToolbarDisplayMode { get; }
        ToolbarItemCollection Items { get; }
        void UpdateItems();
        INavigatable Navigatable { get; }
        void ShowDropTarget(bool show);
        void ShowDropTarget(ToolbarItem item, bool show);
        DropTargetIndicatorControl DropIndicator { get; }
        string Name { get; }
        bool IsVisible { get; }
        IEnumerable<ToolbarItem> Containers { get; }
        void OnItemRemoved(ToolbarItem toolbarItem);
        void OnItemAdded(ToolbarItem toolbarItem);
    }
}
