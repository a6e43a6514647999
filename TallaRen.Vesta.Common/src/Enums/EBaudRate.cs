/*
 * Names serial line speeds with values 0 to 5. Each Display name is the literal rate, so E9600,
 * with value 1, is shown as "9600".
 */
using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums
{
    /// <summary>
    /// Скорость передачи системной линии
    /// </summary>
    public enum EBaudRate
    {
        [Display(Name = "1200")]
        E1200 = 0,

        [Display(Name = "9600")]
        E9600 = 1,

        [Display(Name = "19200")]
        E19200 = 2,

        [Display(Name = "38400")]
        E38400 = 3,

        [Display(Name = "57600")]
        E57600 = 4,

        [Display(Name = "115200")]
        E115200 = 5,

        // The names ModbusMonitoring uses for the same values.
        BautRate1200 = E1200,
        /// <summary>
        /// Each alias shares its number with an E member, so the stored value cannot tell which
        /// name was used.
        /// </summary>
        BautRate9600 = E9600,
        BautRate19200 = E19200,
        BautRate38400 = E38400,
        BautRate57600 = E57600,
        BautRate115200 = E115200,
    }
}
