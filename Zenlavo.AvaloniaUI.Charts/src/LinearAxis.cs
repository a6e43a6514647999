/*
 * Adds the one step that linear axes share: building an axis mapping for a given viewport and
 * rotation.
 */
using Avalonia;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts
{
    public abstract class LinearAxis : Axis
    {
        internal abstract AxisMapping CreateMapping( Rect viewport, bool rotated );
    }
}
