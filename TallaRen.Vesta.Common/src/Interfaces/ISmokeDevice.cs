/*
 * Smoke device exposing a read-only EPreDust level, whose members display as 80, 90 or 100.
 */
using TallaRen.Vesta.Common.Enums;

namespace TallaRen.Vesta.Common.Interfaces
{
    public interface ISmokeDevice
    {
        /// <summary>
        /// Запыленность
        /// </summary>
        EPreDust PreDust { get; }
    }
}
