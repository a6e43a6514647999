/*
 * Sets up an Avalonia window for a borderless look. Attach picks the system decorations and the
 * client-area extension for the current operating system, sets a title-bar height hint and asks
 * for a transparent background.
 */
using Avalonia.Controls;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Common;
internal static class BorderlessWindowMixin {
    public static void Attach(Window window) {
        window.SetCurrentValue(Window.SystemDecorationsProperty, GetDefaultSystemDecorations());
        // Extends the client area on every platform except Linux, the same result
        // GetDefaultExtendClientAreaToDecorationsHint returns.
        window.SetCurrentValue(Window.ExtendClientAreaToDecorationsHintProperty, System.OperatingSystem.IsLinux() == false);
        window.SetCurrentValue(Window.ExtendClientAreaTitleBarHeightHintProperty, OperatingSystem.IsWindows() ? -1 : 1);
        window.SetCurrentValue(TopLevel.TransparencyLevelHintProperty, new[] { WindowTransparencyLevel.Transparent });
    }

    public static SystemDecorations GetDefaultSystemDecorations() {
        if(OperatingSystem.IsWindows())
            return SystemDecorations.BorderOnly;
        if(OperatingSystem.IsLinux()) {
            // Linux keeps full native decorations only under X11 forwarding.
            if(!NativeHelper.IsX11Forwarding)
                return SystemDecorations.BorderOnly;
            return SystemDecorations.Full;
        }
        return SystemDecorations.BorderOnly;
    }
    public static bool GetDefaultExtendClientAreaToDecorationsHint() {
        return OperatingSystem.IsLinux() == false;
    }

}
