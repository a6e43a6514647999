/*
 * Base class for docking guides: SetHitTestType forwards to each subclass's own highlighting
 * logic.
 */
using Avalonia.Controls.Primitives;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal; 

public abstract class DockWidgetBase : TemplatedControl {
    protected abstract void SetHitTestTypeCore(DockWidgetHitTestType hitTest);
    
    public void SetHitTestType(DockWidgetHitTestType hitTest) => SetHitTestTypeCore(hitTest);
}
