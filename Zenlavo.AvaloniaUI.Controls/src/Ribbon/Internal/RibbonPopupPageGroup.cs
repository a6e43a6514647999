using System;
using System.Collections.Generic;
using Avalonia.Controls;
using Avalonia.Input;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.Bars.Helpers;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;

namespace Zenlavo.AvaloniaUI.Controls.Ribbon.Internal {
    /// <summary>
    /// The copy of a collapsed page group shown in its popup. It has its own keyboard navigation
    /// (Escape or moving up from the first row returns to the ribbon) and uses the look of
    /// RibbonPageGroup.
    /// </summary>
    public class RibbonPopupPageGroup : RibbonPageGroup, INavigatable {
        RibbonPopupPageGroupNavigation navigation;

        protected override Type StyleKeyOverride => typeof(RibbonPageGroup);

        protected internal RibbonPopupPageGroupNavigation Navigation {
            get {
                if(navigation == null)
                    navigation = new RibbonPopupPageGroupNavigation(this);
                return navigation;
            }
        }
        List<INavigationItem> NavigatableList => Navigation.Items;

        protected override INavigatable NavigatableCore => this;

        public override void ResetNavigation() {
            Navigation.ResetNavigationInfo();
        }

        int INavigatable.ItemCount => NavigatableList.Count;
        int INavigatable.IndexOf(INavigationItem item) => NavigatableList.IndexOf(item);
        INavigationItem INavigatable.GetItem(int index) => NavigatableList[index];
        SelectionManager INavigatable.SelectionManager => Page?.Ribbon?.Manager?.SelectionManager;
        KeyTipManager INavigatable.KeyTipManager => Page?.Ribbon?.Manager?.KeyTipManager;
        NavigationBase INavigatable.Navigation => Navigation;
        bool INavigatable.IsMainMenu => false;
        KeyboardNavigationMode INavigatable.ContainerKeyboardNavigationMode => KeyboardNavigationMode.Continue;
        Control INavigatable.Control => this;
    }
}
