/*
 * Static helpers that keep toolbar items consistent between a holder's ToolbarItemCollection and
 * the containers its generator produced. Lookups check both sources, and manager assignment covers
 * both.
 */
using System.Linq;
using Avalonia.Controls;
using Zenlavo.AvaloniaUI.Controls.Bars.Items;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal {
    public class ToolbarItemsHelper {
        static ToolbarItemsHelper() {
            Instance = new ToolbarItemsHelper();
        }
        public static ToolbarItemsHelper Instance { get; set; }
        public static void OnAddToHolder(IToolbarItemsHolder holder, ToolbarItem item) {
            // An item belongs to one holder at a time. It is removed from a different previous
            // holder's Items before being reassigned, and re-adding it to the same holder skips
            // the removal.
            item.Manager = holder.Manager;
            if(!ReferenceEquals(item.Holder, holder) && item.Holder != null)
                item.Holder.Items.Remove(item);
            item.Holder = holder;
        }
        public static ToolbarItem GetItem(IContainerGenerator generator, ToolbarItemCollection items, int index) {
            // A generated container at the index takes priority over the collection. An
            // out-of-range index returns null instead of throwing, so index 5 with three items and
            // no container gives null.
            var item = generator?.ContainerFromIndex(index) as ToolbarItem;
            if(item != null) return item;
            if(index < 0 || index >= items.Count)
                return null;
            return items[index];
        }
        public static bool ContainsItem(IContainerGenerator generator, ToolbarItemCollection items, ToolbarItem item) {
            if(items.Contains(item)) return true;
            return generator?.Containers.FirstOrDefault(x => x == item) != null;
        }
        public static int IndexOf(IContainerGenerator generator, ToolbarItemCollection items, ToolbarItem item) {
            if(items.Contains(item)) return items.IndexOf(item);
            // The generator is dereferenced without a null check here, so it must be non-null
            // whenever the item is not in the collection.
            return generator.Containers.IndexOf(c => Equals(c, item));
        }
        internal static void SetItemsManager(ToolbarItemCollection items, IContainerGenerator itemContainerGenerator, ToolbarManager manager) {
            foreach(var item in items) {
                if(item != null)
                    item.Manager = manager;
            }
            foreach(var child in itemContainerGenerator.Containers) {
                var toolbarItemContainer = child as ToolbarItem;
                if(toolbarItemContainer != null)
                    toolbarItemContainer.Manager = manager;
            }
        }
    }
}
