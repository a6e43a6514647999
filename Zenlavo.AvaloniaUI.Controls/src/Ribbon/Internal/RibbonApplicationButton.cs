using System;
using Avalonia.Interactivity;
using Zenlavo.AvaloniaUI.Controls.Bars;

namespace Zenlavo.AvaloniaUI.Controls.Ribbon.Internal {
    /// <summary>
    /// The application button left of the page headers. It shows the ribbon's ApplicationButton*
    /// values and reports its clicks and presses to the ribbon as ApplicationButtonClick and
    /// ApplicationButtonPress. A press anywhere on it opens the application menu: it shows no split
    /// arrow, whose content part would leave the menu shut.
    /// </summary>
    public class RibbonApplicationButton : ToolbarButtonItem {
        public RibbonApplicationButton() {
            IsInternal = true;
            DropDownArrowVisibility = DropDownArrowVisibility.Hide;
            Click += OnButtonClick;
            Press += OnButtonPress;
        }
        void OnButtonClick(object sender, RoutedEventArgs e) {
            Ribbon?.OnApplicationButtonClick(e);
        }
        void OnButtonPress(object sender, EventArgs e) {
            Ribbon?.OnApplicationButtonPress(e);
        }
    }
}
