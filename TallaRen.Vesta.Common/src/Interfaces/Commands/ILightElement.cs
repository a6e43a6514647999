/*
 * A single read-only flag saying whether an element can be lit.
 */
namespace TallaRen.Vesta.Common.Interfaces.Commands
{
    public interface ILightElement
    {
        bool CanLightElement { get; }
    }
}
