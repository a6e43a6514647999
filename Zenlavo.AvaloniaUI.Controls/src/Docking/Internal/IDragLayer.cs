/*
 * Internal view of a layer a drag passes over: root control, state flags, z-order and screen-pixel
 * hit tests.
 */
using Avalonia;
using Avalonia.Controls;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
    interface IDragLayer {
        Control Root { get; }
        bool IsFloating { get; }
        bool IsAutoHidden { get; }
        int ZIndex { get; }

        bool AcceptPoint(PixelPoint screenPoint);
        DockHitResult HitTestFirst(PixelPoint screenPoint);
        void InvalidateZIndex();
    }
}
