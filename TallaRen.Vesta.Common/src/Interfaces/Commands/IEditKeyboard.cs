/*
 * Keyboard editing as an awaitable action with a synchronous can-execute check.
 */
using System.Threading.Tasks;

namespace TallaRen.Vesta.Common.Interfaces.Commands
{
    public interface IEditKeyboard
    {
        Task EditKeyboard();
        bool CanEditKeyboard();
    }
}
