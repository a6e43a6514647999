/*
 * Lays out the selected ribbon page's groups in one row and keeps them in step with the ribbon's
 * command layout. RibbonPanelControl turns each item into a RibbonPageGroup container and wires it
 * to the ribbon, the selected page and the current layout when it is prepared, then unwires it
 * when the container is cleared. A layout change reaches realized groups at once and later groups
 * as they are prepared. One popup menu, built once, backs whichever layout switch button the
 * current template supplies. RibbonPageGroupsPanel measures the groups at their natural width and
 * asks their item panels to reduce, rightmost first, until the row fits.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.Ribbon.Resources;

namespace Zenlavo.AvaloniaUI.Controls.Ribbon.Internal {
    /// <summary>
    /// Shows the page groups of the ribbon's selected page (RibbonPageGroup items, or groups
    /// generated for the items of GroupsSource) side by side. When they do not fit, the groups
    /// are reduced from the right (RibbonPageGroupItemsPanel.Reduce); when more room comes, the
    /// reductions are undone. Template parts: PART_BottomQuickAccessToolbarPresenter and
    /// PART_DropDownButton (the command layout switch).
    /// </summary>
    public class RibbonPanelControl : ItemsControl {
        /// <summary>
        /// The setter lambda ignores its value, so setting the property through the property system
        /// has no effect; only the internal CLR setter changes it, which leaves the ribbon in
        /// charge of the layout. The default is Classic.
        /// </summary>
        public static readonly DirectProperty<RibbonPanelControl, RibbonCommandLayout> RibbonCommandLayoutProperty =
            RibbonControl.CommandLayoutProperty.AddOwner<RibbonPanelControl>(
                g => g.RibbonCommandLayout,
                (g, value) => { },
                RibbonCommandLayout.Classic);

        /// <summary>
        /// The template creates a new RibbonPageGroupsPanel each time it is built, so every
        /// instance gets its own panel.
        /// </summary>
        static readonly FuncTemplate<Panel?> DefaultPanel = new(() => new RibbonPageGroupsPanel());

        RibbonCommandLayout ribbonCommandLayout;
        readonly PopupMenu dropDownMenu;
        readonly ToolbarButtonItem switchLayoutItem;

        static RibbonPanelControl() {
            ItemsPanelProperty.OverrideDefaultValue<RibbonPanelControl>(DefaultPanel);
            // A layout change makes the control measure again under the new layout.
            AffectsMeasure<RibbonPanelControl>(RibbonCommandLayoutProperty);
        }
        public RibbonPanelControl() {
            // The menu and its single switch item are built once here and outlive template
            // changes; OnApplyTemplate only moves the menu to the button the current template
            // provides.
            switchLayoutItem = new ToolbarButtonItem();
            switchLayoutItem.Click += OnSwitchLayoutItemClick;
            dropDownMenu = new PopupMenu { IsInternal = true };
            dropDownMenu.Items.Add(switchLayoutItem);
        }
        public RibbonControl Ribbon { get; internal set; }
        public RibbonCommandLayout RibbonCommandLayout {
            get => ribbonCommandLayout;
            internal set => SetAndRaise(RibbonCommandLayoutProperty, ref ribbonCommandLayout, value);
        }
        internal ContentControl BottomQuickAccessToolbarPresenter { get; private set; }
        internal ToolbarButtonItem DropDownButton { get; private set; }
        internal Panel PanelCore => ItemsPanelRoot;

        protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
            // The menu is detached from the previous template's button first, so at most one
            // button holds it.
            if(DropDownButton != null)
                DropDownButton.DropDownControl = null;
            base.OnApplyTemplate(e);
            BottomQuickAccessToolbarPresenter = e.NameScope.Find<ContentControl>("PART_BottomQuickAccessToolbarPresenter");
            DropDownButton = e.NameScope.Find<ToolbarButtonItem>("PART_DropDownButton");
            if(DropDownButton != null)
                DropDownButton.DropDownControl = dropDownMenu;
            // This runs even when the part is missing, so the switch item's header still matches
            // the layout.
            UpdateDropDownButton();
        }
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            base.OnPropertyChanged(change);
            // On a layout change only realized containers are updated here; containers prepared
            // later take the layout in PrepareContainerForItemOverride.
            if(change.Property == RibbonCommandLayoutProperty) {
                UpdateDropDownButton();
                // The groups shown lay their items out in the new layout.
                foreach(var container in GetRealizedContainers())
                    if(container is RibbonPageGroup group)
                        group.RibbonCommandLayout = RibbonCommandLayout;
            }
        }
        /// <summary>
        /// Shows the command layout switch only when the ribbon allows it; its menu offers the
        /// layout not in use.
        /// </summary>
        internal void UpdateDropDownButton() {
            switchLayoutItem.Header = RibbonCommandLayout == RibbonCommandLayout.Simplified
                ? RibbonResources.SwitchToClassicCommandLayout
                : RibbonResources.SwitchToSimplifiedCommandLayout;
            // Without a Ribbon the button stays hidden.
            if(DropDownButton != null)
                DropDownButton.IsVisible = Ribbon != null && Ribbon.IsCommandLayoutSelectionButtonVisible;
        }
        void OnSwitchLayoutItemClick(object sender, RoutedEventArgs e) {
            if(Ribbon == null) return;
            // This changes the ribbon's layout rather than this control's, because
            // RibbonCommandLayout has only an internal setter here. The click is ignored when no
            // ribbon is attached.
            Ribbon.CommandLayout = Ribbon.CommandLayout == RibbonCommandLayout.Simplified ? RibbonCommandLayout.Classic : RibbonCommandLayout.Simplified;
        }
        protected override bool NeedsContainerOverride(object item, int index, out object recycleKey) {
            recycleKey = DefaultRecycleKey;
            // A RibbonPageGroup item is its own container, and any other item gets a generated
            // one. All generated containers share the default recycle key.
            return !(item is RibbonPageGroup);
        }
        /// <summary>
        /// A data item gets the group its data template builds, else a plain RibbonPageGroup.
        /// </summary>
        protected override Control CreateContainerForItemOverride(object item, int index, object recycleKey) {
            IDataTemplate template = this.FindDataTemplate(item, ItemTemplate);
            // When no template is found, or the template builds something other than a
            // RibbonPageGroup, the built control is dropped and an empty RibbonPageGroup is used.
            RibbonPageGroup group = template?.Build(item) as RibbonPageGroup ?? new RibbonPageGroup();
            // The flag marks groups this control made, so Prepare and Clear set and reset Page
            // only on them and leave a declared group's own Page alone.
            group.IsGeneratedContainer = true;
            group.DataContext = item;
            return group;
        }
        protected override void PrepareContainerForItemOverride(Control container, object item, int index) {
            base.PrepareContainerForItemOverride(container, item, index);
            if(container is RibbonPageGroup group) {
                group.RibbonCore = Ribbon;
                // Every group, declared or generated, gets the ribbon and the current layout.
                group.RibbonCommandLayout = RibbonCommandLayout;
                if(group.IsGeneratedContainer) {
                    // A generated group belongs to the page that is selected when it is prepared;
                    // with no ribbon, Page is null.
                    group.Page = Ribbon?.SelectedPage;
                    group.TrySetItemsManager(Ribbon);
                }
            }
        }
        protected override void ClearContainerForItemOverride(Control container) {
            base.ClearContainerForItemOverride(container);
            if(container is RibbonPageGroup group) {
                group.RibbonCore = null;
                if(group.IsGeneratedContainer)
                    group.Page = null;
            }
        }
    }

    /// <summary>
    /// Items panel of RibbonPanelControl: page groups left to right at their desired widths.
    /// </summary>
    public class RibbonPageGroupsPanel : Panel {
        /// <summary>
        /// Width from the previous measure. It is NaN until the first measure, so the first pass
        /// always starts from unreduced groups.
        /// </summary>
        double lastAvailableWidth = double.NaN;

        protected override Size MeasureOverride(Size availableSize) {
            var childConstraint = new Size(double.PositiveInfinity, availableSize.Height);
            // More room than last time: undo the reductions and reduce again from the start.
            if(double.IsNaN(lastAvailableWidth) || availableSize.Width > lastAvailableWidth) {
                // When the width is wider than last time, or on the first pass, every group's
                // reductions are undone and reduction restarts from full size. For example, after
                // a measure at 500, a measure at 480 goes on from the reduced state, while one at
                // 600 resets every group.
                foreach(var child in Children)
                    GetItemsPanel(child)?.ResetReduceState();
            }
            lastAvailableWidth = availableSize.Width;
            // Children get unlimited width, so the sum is the width the groups want, not the width
            // that fits.
            double width = MeasureChildren(childConstraint);
            // An unbounded available width never triggers reduction.
            if(!double.IsInfinity(availableSize.Width)) {
                // Walks from the rightmost group leftward. Each successful Reduce measures the
                // whole row again and tries the same group once more; a group that cannot reduce,
                // or has no items panel, moves the index left. Example: with 500 available, groups
                // of 300 and 250 sum to 550, so the second group is reduced until the sum is at
                // most 500 or it gives up, then the first group. If every group gives up, the
                // returned width stays above the available width.
                for(int i = Children.Count - 1; i >= 0 && width > availableSize.Width;) {
                    var panel = GetItemsPanel(Children[i]);
                    if(panel != null && panel.Reduce())
                        width = MeasureChildren(childConstraint);
                    else
                        i--;
                }
            }
            // The height is the tallest group's.
            double height = 0;
            foreach(var child in Children)
                height = Math.Max(height, child.DesiredSize.Height);
            return new Size(width, height);
        }
        double MeasureChildren(Size constraint) {
            double width = 0;
            foreach(var child in Children) {
                child.Measure(constraint);
                width += child.DesiredSize.Width;
            }
            return width;
        }
        protected override Size ArrangeOverride(Size finalSize) {
            double x = 0;
            foreach(var child in Children) {
                // Each group is placed right after the previous one at its desired width and the
                // full panel height; groups past the right edge are still arranged.
                child.Arrange(new Rect(x, 0, child.DesiredSize.Width, finalSize.Height));
                x += child.DesiredSize.Width;
            }
            return finalSize;
        }
        static RibbonPageGroupItemsPanel GetItemsPanel(Control child) {
            // Returns null for children that are not RibbonPageGroups or have no group control or
            // panel yet; MeasureOverride skips those.
            return (child as RibbonPageGroup)?.GroupControl?.PanelCore;
        }
    }
}
