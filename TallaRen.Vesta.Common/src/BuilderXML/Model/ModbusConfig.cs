using System.Collections.Generic;
using TallaRen.Vesta.Common.BuilderXML.Model.Base;

namespace TallaRen.Vesta.Common.BuilderXML.Model
{
    /// <summary>
    /// Represents the configuration settings for Modbus module XML.
    /// </summary>
    public sealed class ModbusConfig : RootConfig
    {
        /// <summary>
        /// Получает значение конфигурации Modbus.
        /// </summary>
        /// <value>transparent при shouldConvertToRS равно true и modbus при false.</value>
        public string Mode { get; }

        /// <summary>
        /// Получает или устанавливает адрез модуля в системе Modbus.
        /// </summary>
        public string ModbusAddress { get; set; }

        /// <summary>
        /// Получает или устанавливает скорость подключения в системе Modbus.
        /// </summary>
        public string ModbusBaud { get; set; }

        /// <summary>
        /// Получает или устанавливает протокол приема/передачи в системе Modbus.
        /// </summary>
        public string ModbusParity { get; set; }

        /// <summary>
        /// Получает список тегов Modbus.
        /// </summary>
        public List<Tag> Tags { get; }
        /// <summary>
        /// The constructor fixes Format to "1" and Type to "21" for every Modbus module. Mode is
        /// get-only, so it can be chosen only here: "transparent" when shouldConvertToRS is true,
        /// otherwise "modbus".
        /// </summary>
        public ModbusConfig(bool shouldConvertToRS = false)
        {
            // Tags has no setter, so this list is the only instance, and callers add tags to it.
            Tags = new List<Tag>();
            Format = "1";
            Type = "21";
            // Mode cannot be changed after construction. To switch between "transparent" and
            // "modbus", create a new ModbusConfig.
            Mode = shouldConvertToRS ? "transparent" : "modbus";
        }
    }
}
