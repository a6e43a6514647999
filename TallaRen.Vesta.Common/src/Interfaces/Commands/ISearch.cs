/*
 * A single parameterless Search action with no result and no can-execute check.
 */
namespace TallaRen.Vesta.Common.Interfaces.Commands
{
    public interface ISearch
    {
        void Search();
    }
}
