/*
 * Internal contract with a single call that forces the ribbon layout to update.
 */
namespace TallaRen.Vesta.Common.UI.Services.Interfaces
{
    internal interface IRibbonService
    {
        void ForceUpdateRibbonLayout();
    }
}
