/*
 * Builds a message string for an element of type T; contravariant in T.
 */
namespace TallaRen.Vesta.Common.Interfaces
{
    public interface INoCompareMessage<in T>
    {
        string GetNoCompareMessage(T element);
    }
}
