/*
 * A toolbar for a ribbon's page header items that shares the ribbon's command layout property and
 * passes navigation to its owning ribbon.
 */
using Avalonia;
using Avalonia.Controls;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;

namespace Zenlavo.AvaloniaUI.Controls.Ribbon.Internal {
    public class PageHeaderItemsControl : Toolbar {
        public static readonly DirectProperty<PageHeaderItemsControl, RibbonCommandLayout> RibbonCommandLayoutProperty;
        private RibbonCommandLayout ribbonCommandLayout;

        public RibbonCommandLayout RibbonCommandLayout { get => ribbonCommandLayout; internal set => SetAndRaise(RibbonCommandLayoutProperty, ref ribbonCommandLayout, value); }
        protected override INavigatable NavigatableCore => Ribbon;

        public RibbonControl Ribbon { get; internal set; }
        protected override bool ShouldSetContainerByDockType => false;

        static PageHeaderItemsControl() {
            // The setter lambda ignores incoming values, so only the internal setter changes the
            // layout; the default is Classic.
            RibbonCommandLayoutProperty = RibbonControl.CommandLayoutProperty.AddOwner<PageHeaderItemsControl>(
                g => g.RibbonCommandLayout,
                (g, value) => { }, RibbonCommandLayout.Classic);

            // A command layout change triggers a new measure pass.
            AffectsMeasure<PageHeaderItemsControl>(RibbonCommandLayoutProperty);
        }
    }
}
