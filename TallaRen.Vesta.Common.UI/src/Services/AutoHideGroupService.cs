/*
 * Keeps the AutoHideGroup passed to Attach so it can be fetched through the interface. It is null
 * until Attach runs, and each Attach replaces the previous group.
 */
using TallaRen.Vesta.Common.UI.Services.Interfaces;
using Zenlavo.AvaloniaUI.Controls.Docking;

namespace TallaRen.Vesta.Common.UI.Services;

public sealed class AutoHideGroupService : IAutoHideGroupService
{
    private AutoHideGroup? autoHideGroup;

    public AutoHideGroup? GetAutoHideGroup()
    {
        return autoHideGroup;
    }
    
    internal void Attach(AutoHideGroup autoHide)
    {
        autoHideGroup = autoHide;
    }
}
