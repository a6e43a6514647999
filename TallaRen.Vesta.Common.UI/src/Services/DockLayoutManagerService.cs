/*
 * Wraps a DockManager supplied by Attach, docking items into it and converting its layout to and
 * from a UTF-8 string.
 */
using TallaRen.Vesta.Common.UI.Services.Interfaces;
using Zenlavo.AvaloniaUI.Controls.Docking;

namespace TallaRen.Vesta.Common.UI.Services;

public sealed class DockLayoutManagerService : IDockLayoutManagerService
{
    private DockManager? dockManager;

    /// <summary>
    /// Attach must run first, or the null-forgiving call throws NullReferenceException.
    /// </summary>
    public void Dock(DockItemBase item)
    {
        dockManager!.Dock(item);
    }
    
    internal void Attach(DockManager dock)
    {
        dockManager = dock;
    }
    
    /// <summary>
    /// With no manager attached nothing is written, so an empty string comes back. The stream is
    /// rewound because writing leaves Position at the end.
    /// </summary>
    public string SaveLayout()
    {
        using (var stream = new MemoryStream())
        {
            dockManager?.SaveLayout(stream);
            stream.Position = 0;

            using (var reader = new StreamReader(stream, System.Text.Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }


    public void RestoreLayout(string layoutData)
    {
        using (var stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(layoutData)))
        {
            dockManager?.RestoreLayout(stream);
        }
    }
}
