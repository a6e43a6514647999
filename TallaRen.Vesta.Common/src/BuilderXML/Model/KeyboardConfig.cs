using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using TallaRen.Vesta.Common.Attribute;
using TallaRen.Vesta.Common.BuilderXML.Model.Base;

namespace TallaRen.Vesta.Common.BuilderXML.Model
{
    /// <summary>
    /// Represents a keyboard setup configuration.
    /// </summary>
    public sealed class KeyboardConfig : LineRootConfig
    {
        /// <summary>
        /// These are fixed start indices kept as public constants. StartIndexDCWF is 44 and
        /// StartIndexDC3232 is 32, and other code reads them as they are, so changing them shifts
        /// every index counted from them.
        /// </summary>
        public const int StartIndexDCWF = 44;
        public const int StartIndexDC3232 = 32;

        /// <summary>
        /// Получает или устанавливает требуется ли дублировать индикацию локального события. Диапазон 0-1.
        /// </summary>
        /// <value>Признак, что требуется задублировать индицикацию локального события.</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string LedBadIsLocal { get; set; }
        
        /// <summary>
        /// Получает или устанавливает требуется ли дублировать индикацию локального события. Диапазон 0-1.
        /// </summary>
        /// <value>Признак, что требуется задублировать индицикацию локального события.</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string LedFireIsLocal { get; set; }

        /// <summary>
        /// Получает или устанавливает требуется ли дублировать индикацию локального события. Диапазон 0-1.
        /// </summary>
        /// <value>Признак, что требуется задублировать индицикацию локального события.</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string LedStartIsLocal { get; set; }
        
        /// <summary>
        /// Получает или устанавливает требуется ли дублировать индикацию локального события. Диапазон 0-1.
        /// </summary>
        /// <value>Признак, что требуется задублировать индицикацию локального события.</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string LedStartStopIsLocal { get; set; }
        
        /// <summary>
        /// Получает или устанавливает требуется ли дублировать индикацию локального события. Диапазон 0-1.
        /// </summary>
        /// <value>Признак, что требуется задублировать индицикацию локального события.</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string LedBlockIsLocal { get; set; }

        /// <summary>
        /// Получает или устанавливает требуется ли дублировать индикацию локального события. Диапазон 0-1.
        /// </summary>
        /// <value>Признак, что требуется задублировать индицикацию локального события.</value>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public string LedAutoOffIsLocal { get; set; }

        /// <summary>
        /// The keypad always reports 62 as its password index. This overrides the value used by the
        /// base LineRootConfig for this configuration type.
        /// </summary>
        protected override int GetIndexPassword()
        {
            // This is a constant for every KeyboardConfig instance. No property of the instance
            // affects it.
            return 62;
        }

        /// <summary>
        /// Получает список светодиодов.
        /// </summary>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public List<XmlLed> Leds { get; } = new List<XmlLed>();
        
        /// <summary>
        /// Получает список ключей.
        /// </summary>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public List<XmlKey> Keys { get; } = new List<XmlKey>();
        
        /// <summary>
        /// Получает список локальных публичных светодиодов.
        /// </summary>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public List<XmlPublicLed> PublicLeds { get; } = new List<XmlPublicLed>();
               
        /// <summary>
        /// Получает список разделов.
        /// </summary>
        [Format(Format = XmlDataFormat.UnsignedDecimal)]
        public List<XmlSection> Sections { get; } = new List<XmlSection>();

        /// <summary>
        /// Получает или устанавливает информационное поле - только для DeviceManager.
        /// Информационное поле - только для DeviceManager
        /// length - 64
        /// mimeType - application/octet-stream
        /// </summary>
        [Format(Format = XmlDataFormat.Binary)]
        [Display(Name = nameof(ResManager.AuxData), ResourceType = typeof(ResManager))]
        public byte[] AuxDate { get; } = new byte[64];
        
        /// <summary>
        /// DataVersion is a plain DateTime with no Format attribute. It is left at
        /// default(DateTime) unless it is set.
        /// </summary>
        public DateTime DataVersion { get; set; }
    }
}
