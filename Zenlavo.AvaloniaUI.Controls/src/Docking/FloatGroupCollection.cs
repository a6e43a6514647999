/*
 * Collection of FloatGroup items bound to a DockManager, adding nothing to BaseGroupCollection.
 */
namespace Zenlavo.AvaloniaUI.Controls.Docking;

public class FloatGroupCollection : BaseGroupCollection<FloatGroup>
{
    public FloatGroupCollection(DockManager dockManager) : base(dockManager)
    {
    }
}
