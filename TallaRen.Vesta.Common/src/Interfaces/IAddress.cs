/*
 * Address as settable text plus a read-only integer priority that may be null.
 */
namespace TallaRen.Vesta.Common.Interfaces
{
    public interface IAddress
    {
        string AddressString { get; set; }
        int? AddressPriority { get; }
    }
}
