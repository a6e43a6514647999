/*
 * Window for the docking overlay; its static constructor changes the Title default to null for
 * this type only.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Media;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal;

public partial class OverlayWindow : Window {
    static OverlayWindow() {
        TitleProperty.OverrideDefaultValue<OverlayWindow>(null);
    }
    public OverlayWindow() {
        InitializeComponent();
    }
}
