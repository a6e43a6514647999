using TallaRen.Vesta.Common.Enums;

namespace TallaRen.Vesta.Common.Attribute
{
    /// <summary>
    /// Аттрибут для устройства - предназначен для распределения по группам существующих
    /// устройств. Данные группы - это группы используемые на панели устройств в менеджере
    /// устройств. Таким образом сгруппированы устройства на панели можно не путаться при
    /// построение визуальной схемы версталки.
    /// </summary>
    public sealed class DeviceGroupAttribute : System.Attribute
    {
        /// <summary>
        /// Group and Priority are stored as given. No range check is made on Priority.
        /// </summary>
        public DeviceGroupAttribute(EDeviceGroup group, int priority)
        {
            Group = group;
            Priority = priority;
        }

        public EDeviceGroup Group { get; }

        public int Priority { get; }
    }
}
