/*
 * Version request as an awaitable action plus a synchronous can-execute check.
 */
using System.Threading.Tasks;

namespace TallaRen.Vesta.Common.Interfaces.Commands
{
    public interface IGetVersion
    {
        Task GetVersion();
        bool CanGetVersion();
    }
}
