using System;

namespace TallaRen.Vesta.Common.Attribute
{
    /// <summary>
    /// Аттрибут формата для устройства - предназначен для конвертации свойств устройств к формату 3. Формат
    /// устройств основывается на размере соответствующего свойства в битах.
    /// </summary>
    internal sealed class FormatAttribute : System.Attribute
    {
        /// <summary>
        /// This is internal, so it is invisible outside this assembly. Format stays 0 unless set.
        /// </summary>
        public uint Format { get; set; }
    }
}
