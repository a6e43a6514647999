using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using TallaRen.Vesta.Common.Attribute;
using TallaRen.Vesta.Common.Enums;

namespace TallaRen.Vesta.Common.BuilderXML.Model.Base
{
    /// <summary>
    /// Зона.
    /// </summary>
    public class XmlZone : XmlFormatElement
    {
        [Format(Format = 1)]
        public string Id { get; set; }

        [Format(Format = 1)]
        public string Name { get; set; }

        /// <summary>
        /// The base has no rules and returns an empty string. An empty string means no errors, and
        /// subclasses such as ZKPS return a message only on failure.
        /// </summary>
        public virtual string CheckSettings()
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Устройство.
    /// </summary>
    public abstract class XmlDevice : XmlFormatElement
    {
        /// <summary>
        /// Индивидуальный ID устройства.
        /// </summary>
        [Format(Format = 1)]
        public string Id { get; set; }

        /// <summary>
        /// Серийный номер устройства.
        /// </summary>
        [Format(Format = 1)]
        public string Serial { get; set; }

        /// <summary>
        /// Тип устройства.
        /// </summary>
        [Format(Format = 1)]
        public string Type { get; set; }

        /// <summary>
        /// Зона в котором указано устройство.
        /// </summary>
        [Format(Format = 1)]
        public string Zone { get; set; }

        /// <summary>
        /// Сигнал для вывода устройства на ПЦО.
        /// </summary>
        [Format(Format = 1)]
        public string Signal { get; set; }


        /// <summary>
        /// Текст-комментарий для погрузки.
        /// </summary>
        [Format(Format = 1)]
        public string TextForLoading { get; set; }


        /// <summary>
        /// Тип устройства. Поле для отсчета согласно российскому законодательству.
        /// </summary>
        [Format(Format = 1)]
        public EDeviceType DeviceType { get; set; }

        /// <summary>
        /// Поле для отсчета согласно российскому законодательству (дополнительные компоненты системы пожарной сигнализации).
        /// </summary>
        [Format(Format = 1)]
        public int CountNoAddressDevice { get; set; }


        /// <summary>
        /// As with XmlZone, an empty string means the device settings passed.
        /// </summary>
        public virtual string CheckSettings()
        {
            return string.Empty;
        }
    }
}
