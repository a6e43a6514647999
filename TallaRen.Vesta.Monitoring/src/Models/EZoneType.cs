/*
 * Lists zone kinds, numbered 0 to 4 in declared order.
 */
namespace TallaRen.Vesta.Monitoring.Models
{
    internal enum EZoneType
    {
        /// <summary>
        /// Zero value, so an unassigned zone type reads as None.
        /// </summary>
        None,
        Ray,
        Group,
        OnOff,
        Spbz,
    }
}
