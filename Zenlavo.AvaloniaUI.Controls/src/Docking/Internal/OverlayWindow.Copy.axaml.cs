/*
 * A Window with its default title overridden to null, which serves as the separate overlay
 * surface.
 */
using Avalonia;
using Avalonia.Controls;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal;

public partial class OverlayWindow : Window {
    static OverlayWindow() {
        TitleProperty.OverrideDefaultValue<OverlayWindow>(null);
    }
    public OverlayWindow() {
        InitializeComponent();
    }
}
