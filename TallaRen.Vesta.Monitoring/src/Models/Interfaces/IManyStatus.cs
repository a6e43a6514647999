/*
 * Declares a parameterless bool query, IsManyStatus, and a parameterless void method, IncStatus.
 */
namespace TallaRen.Vesta.Monitoring.Models.Interfaces
{
    internal interface IManyStatus
    {
        bool IsManyStatus();
        void IncStatus();
    }
}
