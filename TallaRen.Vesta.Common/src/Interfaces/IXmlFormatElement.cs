using System.Collections.Generic;

namespace TallaRen.Vesta.Common.Interfaces
{
    /// <summary>
    /// Internal, so only this assembly implements it; the format is an unsigned XML format version
    /// number.
    /// </summary>
    internal interface IXmlFormatElement
    {
        /// <summary>
        /// Получение имен параметров элемента с не подходящим форматом версии для указанного формата.
        /// </summary>
        /// <param name="format"> Версия формата XML. </param>
        /// <returns> Множество имен. </returns>
        public HashSet<string> GetIncorrectFormat(uint format);
    }
}
