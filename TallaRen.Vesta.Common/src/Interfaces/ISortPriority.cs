/*
 * A single read-only integer Priority that, unlike IAddress's priority, is never null.
 */
namespace TallaRen.Vesta.Common.Interfaces
{
    public interface ISortPriority
    {
        int Priority { get; }
    }
}
