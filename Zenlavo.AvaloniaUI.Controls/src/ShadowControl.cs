/*
 * A content host that turns on a ":no-shadow" pseudo-class when the platform reports no
 * transparency support, so styles can drop the shadow.
 */
using Avalonia;
using Avalonia.Controls;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls {
    public class ShadowControl : ContentControl {
        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
            base.OnAttachedToVisualTree(e);
            // This is evaluated again each time the control is attached to a visual tree, not once
            // at construction.
            PseudoClasses.Set(":no-shadow", !PlatformHelper.SupportsTransparency);
        }
    }
}
