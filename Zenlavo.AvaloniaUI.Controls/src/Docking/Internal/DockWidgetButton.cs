/*
 * A button with the dock-widget style class whose hover look can be forced on or off from code.
 */
using Avalonia.Controls;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal; 

public class DockWidgetButton : Button {
    public DockWidgetButton() {
        Classes.Add(DockingClasses.DockWidgetButton);
    }
    
    public void SetActive(bool active) {
        // The :pointerover pseudo-class is forced here, so hover styles show even when the pointer
        // is elsewhere.
        PseudoClasses.Set(":pointerover", active);
    }
}
