/*
 * One parameterless method producing a device type report; it returns nothing.
 */
namespace TallaRen.Vesta.Common.Interfaces.Commands
{
    public interface ISystemDevices
    {
        void GetDeviceTypeReport(); 
    }
}
