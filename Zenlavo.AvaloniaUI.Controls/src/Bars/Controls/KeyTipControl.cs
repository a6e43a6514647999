/*
 * Content control that shows the key tip for one navigation item; at arrange time it ignores the
 * slot it is offered and places itself at bounds computed from the item's key-tip area, anchor and
 * alignment.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Zenlavo.AvaloniaUI.Controls.Bars.Helpers;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Controls;

public class KeyTipControl : ContentControl {
    public KeyTipControl(INavigationItem item) {
        Item = item;
    }


    public INavigationItem Item { get; set; }
    protected override void ArrangeCore(Rect finalRect) {
        var rect =KeyTipManager.CalculateKeyTipBounds(Item.KeyTipAreaBounds, DesiredSize, Item.KeyTipAnchor, Item.KeyTipAlignment);
        base.ArrangeCore(rect);
    }

    internal void SetClass(string name, bool value) {
        PseudoClasses.Set(name, value);
    }
}
