/*
 * Hosts the switcher control in a window with border-only decorations and no caption.
 * ShowDocumentSwitcherWindow builds the window and its control, then shows it owned by the dock
 * manager's window when that window exists, activating the owner first on Linux. Otherwise it
 * shows the window unowned.
 */
using System;
using Avalonia.Controls;
using Avalonia.Input;
using Zenlavo.AvaloniaUI.Controls.Common;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal;

public class DocumentSwitcherWindow : MxWindow {
    private DocumentSwitcherWindow() {
        this.SetCurrentValue(SystemDecorationsProperty, SystemDecorations.BorderOnly);
        this.SetCurrentValue(ExtendClientAreaTitleBarHeightHintProperty, 1d);
    }


    /// <summary>
    /// Styles are matched against this type rather than the base window type.
    /// </summary>
    protected override Type StyleKeyOverride => typeof(DocumentSwitcherWindow);

    private protected override bool ShowCaptionCore => false;

    public static DocumentSwitcherWindow ShowDocumentSwitcherWindow(
        DockManager dockManager, KeyEventArgs? e = null) {
        var window = new DocumentSwitcherWindow();
        window.Content = DocumentSwitcherControl.Create(window, dockManager, e);
        if (TopLevel.GetTopLevel(dockManager) is Window owner) {
            if (OperatingSystem.IsLinux()) {
                owner.Activate();
            }

            window.Show(owner);
        }
        else {
            window.Show();
        }

        return window;
    }
}
