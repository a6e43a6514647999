/*
 * Adds one extra item to the quick access toolbar's customization menu each time the menu opens,
 * after the base opening handler has run. Its header names the opposite placement, and clicking it
 * flips the ribbon's QuickAccessToolbarLocation. The item is created once and reused on every
 * opening.
 */
using System.ComponentModel;
using Avalonia.Interactivity;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;
using Zenlavo.AvaloniaUI.Controls.Ribbon.Resources;

namespace Zenlavo.AvaloniaUI.Controls.Ribbon.Internal {
    /// <summary>
    /// The customization button of the ribbon's quick access toolbar. Besides the collapsed items
    /// its menu offers to move the toolbar above or below the ribbon.
    /// </summary>
    public class QuickAccessToolbarCustomizationButton : ToolbarCustomizationButton {
        readonly ToolbarButtonItem placeToolbarItem;

        public QuickAccessToolbarCustomizationButton() {
            placeToolbarItem = new ToolbarButtonItem { ShowSeparator = true };
            placeToolbarItem.Click += OnPlaceToolbarItemClick;
        }
        /// <summary>
        /// Null when the toolbar is not a QuickAccessToolbar or has no ribbon; both handlers then
        /// do nothing.
        /// </summary>
        protected RibbonControl Ribbon => (Toolbar as QuickAccessToolbar)?.Ribbon;

        protected override void PopupMenuOnOpening(object sender, CancelEventArgs e) {
            base.PopupMenuOnOpening(sender, e);
            if(Ribbon == null)
                return;
            // The header offers the move away from the current place, so a toolbar at Top offers
            // "below".
            placeToolbarItem.Header = Ribbon.QuickAccessToolbarLocation == QuickAccessToolbarLocation.Top
                ? RibbonResources.PlaceToolbarBelowRibbon
                : RibbonResources.PlaceToolbarAboveRibbon;
            PopupMenu.Items.Add(placeToolbarItem);
        }
        void OnPlaceToolbarItemClick(object sender, RoutedEventArgs e) {
            var ribbon = Ribbon;
            if(ribbon == null)
                return;
            // Any location other than Top switches to Top.
            ribbon.QuickAccessToolbarLocation = ribbon.QuickAccessToolbarLocation == QuickAccessToolbarLocation.Top
                ? QuickAccessToolbarLocation.Bottom
                : QuickAccessToolbarLocation.Top;
        }
    }
}
