using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums
{
    /// <summary>
    /// Display names are fixed literals, not localized; the ordinal order P80, P90, P100 follows
    /// the rising value.
    /// </summary>
    public enum EPreDust
    {
        /// <summary>
        /// 80 ~ мг/м³
        /// </summary>
        [Display(Name = "80")]
        P80,

        /// <summary>
        /// 90 ~ мг/м³
        /// </summary>
        [Display(Name = "90")]
        P90,

        /// <summary>
        /// 100 ~ мг/м³
        /// </summary>
        [Display(Name = "100")]
        P100
    }
}
