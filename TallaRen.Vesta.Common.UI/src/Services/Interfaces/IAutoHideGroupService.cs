/*
 * Internal contract that hands out an AutoHideGroup from the docking library.
 */
using Zenlavo.AvaloniaUI.Controls.Docking;

namespace TallaRen.Vesta.Common.UI.Services.Interfaces
{
    internal interface IAutoHideGroupService
    {
        AutoHideGroup GetAutoHideGroup();
    }
}
