/*
 * Internal contract that takes any DockItemBase-derived docking item to dock.
 */
using Zenlavo.AvaloniaUI.Controls.Docking;

namespace TallaRen.Vesta.Common.UI.Services.Interfaces
{
    internal interface IDockLayoutManagerService
    {
        void Dock(DockItemBase item);
    }
}
