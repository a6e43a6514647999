/*
 * A single settable integer Address for elements sorted by address.
 */
namespace TallaRen.Vesta.Common.Interfaces
{
    public interface ISortAddress
    {
        int Address { get; set; }
    }
}
