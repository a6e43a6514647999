using Avalonia.Controls;
using Avalonia.Controls.Templates;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal {
    /// <summary>
    /// Containers of a toolbar, menu, item group or ribbon group: a ToolbarItem is its own
    /// container; any other item gets one from a data template, else a default item.
    /// </summary>
    public class ToolbarItemContainerGenerator : ContainerGeneratorBase {
        public ToolbarItemContainerGenerator(ItemsControl owner, IToolbarItemsHolder holder) : base(owner) {
            Holder = holder;
        }
        public IToolbarItemsHolder Holder { get; set; }

        protected override Control OnCreateContainer(object item) {
            if(item is ToolbarItem toolbarItem)
                return toolbarItem;
            IDataTemplate dt = Owner.FindDataTemplate(item, Owner.ItemTemplate);
            ToolbarItem container = dt?.Build(item) as ToolbarItem;
            if(container == null)
                container = CreateDefaultItem();
            container.IsGeneratedContainer = true;
            container.DataContext = item;
            if(Holder != null) {
                container.Manager = Holder.Manager;
                container.Holder = Holder;
            }
            return container;
        }
        protected override void OnClearContainer(Control container) {
            base.OnClearContainer(container);
            var toolbarItem = container as ToolbarItem;
            if(toolbarItem != null && toolbarItem.IsGeneratedContainer)
                toolbarItem.ClearGeneratedItem();
        }
        protected virtual ToolbarItem CreateDefaultItem() {
            return new ToolbarButtonItem();
        }
    }
}
