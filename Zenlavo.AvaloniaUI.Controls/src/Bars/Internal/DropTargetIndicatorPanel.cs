/*
 * Panel that measures its children but always reports a 1×1 desired size.
 */
using Avalonia;
using Avalonia.Controls;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal;

public class DropTargetIndicatorPanel : Panel {
    protected override Size MeasureOverride(Size availableSize) {
        base.MeasureOverride(availableSize);
        return new Size(1, 1);
    }
}
