/*
 * A content control that sets the :no-shadow pseudo-class on attaching to the visual tree when the
 * platform lacks transparency support.
 */
using Avalonia;
using Avalonia.Controls;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls {
    public class ShadowControl : ContentControl
    {
        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
        {
            base.OnAttachedToVisualTree(e);
            PseudoClasses.Set(":no-shadow", !PlatformHelper.SupportsTransparency);
        }
    }
}
