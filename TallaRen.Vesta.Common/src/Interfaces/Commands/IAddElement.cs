/*
 * Add-element command as an awaitable action plus a synchronous can-execute check.
 */
using System.Threading.Tasks;

namespace TallaRen.Vesta.Common.Interfaces.Commands
{
    public interface IAddElement
    {
        Task OnShowAddElementCommandExecuted();
        bool CanAddElementViewCommandExecute();
    }
}
