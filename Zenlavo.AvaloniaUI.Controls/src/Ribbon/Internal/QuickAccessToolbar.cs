/*
 * Toolbar used as a ribbon's quick access bar. It carries the ribbon's command layout as a
 * property that forces a new measure when it changes. It marks itself private, passes keyboard
 * navigation to its owning Ribbon, and returns false for ShouldSetContainerByDockType.
 */
using Avalonia;
using Avalonia.Layout;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;

namespace Zenlavo.AvaloniaUI.Controls.Ribbon.Internal
{
    public class QuickAccessToolbar : Toolbar
    {
        public static readonly DirectProperty<QuickAccessToolbar, RibbonCommandLayout> RibbonCommandLayoutProperty;
        static QuickAccessToolbar()
        {
            // The setter given to the property system discards its value, so only the internal
            // RibbonCommandLayout setter can change it. Classic is the default.
            RibbonCommandLayoutProperty = RibbonControl.CommandLayoutProperty.AddOwner<QuickAccessToolbar>(
                g => g.RibbonCommandLayout,
                (g, value) => { },
                RibbonCommandLayout.Classic);
            AffectsMeasure<QuickAccessToolbar>(RibbonCommandLayoutProperty);
        }

        RibbonCommandLayout ribbonCommandLayout;
        public RibbonCommandLayout RibbonCommandLayout
        {
            get { return ribbonCommandLayout; }
            internal set { SetAndRaise(RibbonCommandLayoutProperty, ref ribbonCommandLayout, value); }
        }

        public QuickAccessToolbar()
        {
            IsPrivate = true;
        }

        protected override INavigatable NavigatableCore { get { return Ribbon; } }

        protected override bool ShouldSetContainerByDockType { get { return false; } }

        /// <summary>
        /// Narrows the base button to the quick-access type. The cast throws if the base holds a
        /// button of any other type.
        /// </summary>
        protected internal new QuickAccessToolbarCustomizationButton CustomizationButton { get { return (QuickAccessToolbarCustomizationButton)base.CustomizationButton; } }

        public RibbonControl Ribbon { get; internal set; }
    }
}
