/*
 * An items control that shows the items of a ToolbarItemGroup, creating and clearing containers
 * through a generator tied to the group. The generator is built on first use through an
 * overridable factory. Items that are already ToolbarItem act as their own containers. Each
 * ToolbarItem container gets the group's Manager before preparation, then the group's Ribbon and
 * the current RibbonCommandLayout afterwards, after which the group validates its items. Changing
 * the command layout pushes it to every realized container and remeasures the layout panel. The
 * key down and up overrides are empty, so the base ItemsControl keyboard handling does not run.
 */
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;
using Avalonia.Input;
using Zenlavo.AvaloniaUI.Controls.Ribbon;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal
{
    public class ToolbarItemGroupItemsControl : ItemsControl
    {
        /// <summary>
        /// Shares RibbonControl's command layout property, with Classic as the default. The
        /// registered setter ignores values, so only the internal property setter changes it.
        /// </summary>
        public static readonly DirectProperty<ToolbarItemGroupItemsControl, RibbonCommandLayout> RibbonCommandLayoutProperty =
            RibbonControl.CommandLayoutProperty.AddOwner<ToolbarItemGroupItemsControl>(
                g => g.RibbonCommandLayout,
                (g, value) => { },
                RibbonCommandLayout.Classic);
        private RibbonCommandLayout ribbonCommandLayout;
        private ToolbarItemGroup group;
        private IContainerGenerator containerGenerator;

        static ToolbarItemGroupItemsControl() {
            // A layout change triggers a new arrange, and OnCommandLayoutChanged also remeasures
            // LayoutPanel.
            AffectsArrange<ToolbarItemGroupItemsControl>(RibbonCommandLayoutProperty);
        }

        public ToolbarItemGroupItemsControl(ToolbarItemGroup group)
        {
            this.group = group;
        }
        public ToolbarItemGroup Group
        {
            get { return group; }
            set
            {
                if (Group == value) return;
                group = value;
                OnGroupChanged();
            }
        }
        public RibbonCommandLayout RibbonCommandLayout
        {
            get { return ribbonCommandLayout; }
            internal set { SetAndRaise(RibbonCommandLayoutProperty, ref ribbonCommandLayout, value); }
        }

        protected override void OnKeyDown(KeyEventArgs e) {
        }

        protected override void OnKeyUp(KeyEventArgs e) {
        }

        /// <summary>
        /// Reading ContainerGenerator creates the generator if needed. Only a
        /// ToolbarItemContainerGenerator has its Holder moved to the new group.
        /// </summary>
        protected virtual void OnGroupChanged()
        {
            var generator = ContainerGenerator as ToolbarItemContainerGenerator;
            if (generator != null)
                generator.Holder = Group;
        }
        internal IContainerGenerator ContainerGenerator
        {
            get
            {
                // The virtual factory runs on first access rather than in the constructor, so
                // subclasses such as the check group version can supply their own generator.
                if (containerGenerator == null)
                    containerGenerator = CreateContainerGenerator();
                return containerGenerator;
            }
        }
        internal ToolbarItemGroupLayoutPanel LayoutPanel { get; set; }

        protected override bool NeedsContainerOverride(object item, int index, out object recycleKey)
        {
            recycleKey = DefaultRecycleKey;
            return !(item is ToolbarItem);
        }
        /// <summary>
        /// Group.Manager is read here, so Group must be set before any container is prepared.
        /// </summary>
        protected override void PrepareContainerForItemOverride(Control container, object item, int index)
        {
            var ti = container as ToolbarItem;
            if (ti != null)
                ti.Manager = Group.Manager;
            base.PrepareContainerForItemOverride(container, item, index);
        }

        protected override Control CreateContainerForItemOverride(object item, int index, object recycleKey) {
            return ContainerGenerator.CreateContainer(item);
        }

        protected override void ClearContainerForItemOverride(Control container) {
            ContainerGenerator.ClearContainer(container);
        }

        /// <summary>
        /// Ribbon and command layout are applied after the base preparation. ValidateItems then
        /// runs once for each prepared container.
        /// </summary>
        protected override void ContainerForItemPreparedOverride(Control container, object item, int index) {
            base.ContainerForItemPreparedOverride(container, item, index);

            var ti = container as ToolbarItem;
            if(ti != null) {
                ti.Ribbon = Group.Ribbon;
                ti.RibbonCommandLayout = RibbonCommandLayout;
            }
            Group.ValidateItems();
        }

        protected virtual IContainerGenerator CreateContainerGenerator()
        {
            return new ToolbarItemContainerGenerator(this, Group);
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            // When ItemsSource changes, generated containers are cleared before
            // base.OnPropertyChanged handles the change.
            if (change.Property == ItemsSourceProperty) {
                OnItemsSourcePropertyChanged(change);
            }
            if(change.Property == RibbonCommandLayoutProperty) {
                OnCommandLayoutChanged();
            }
            base.OnPropertyChanged(change);
        }

        /// <summary>
        /// Every realized container is cast to ToolbarItem and given the new layout. The panel is
        /// then remeasured if one is set.
        /// </summary>
        private void OnCommandLayoutChanged() {
            foreach(var item in GetRealizedContainers()) {
                ((ToolbarItem)item).RibbonCommandLayout = RibbonCommandLayout;
            }
            LayoutPanel?.InvalidateMeasure();
        }

        /// <summary>
        /// Only containers flagged IsGeneratedContainer are cleared. Items that serve as their own
        /// containers are left as they are.
        /// </summary>
        private void OnItemsSourcePropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            foreach (var realized in GetRealizedContainers()) {
                var item = (ToolbarItem)realized;
                if(item.IsGeneratedContainer) {
                    item.ClearGeneratedItem();
                }
            }
        }

        public ToolbarItem GetItem(int index)
        {
            return ToolbarItemsHelper.GetItem(ContainerGenerator, Group.Items, index);
        }
        /// <summary>
        /// Returns only realized containers, so items without a container yet are not included.
        /// </summary>
        public IEnumerable<ToolbarItem> GetItems()
        {
            return GetRealizedContainers().OfType<ToolbarItem>();
        }
        /// <summary>
        /// Updates only realized containers. Containers prepared later pick up Group.Ribbon
        /// instead.
        /// </summary>
        public void OnRibbonChanged(RibbonControl ribbon)
        {
            foreach(var item in GetItems()) {
                item.Ribbon = ribbon;
            }
        }
    }
}
