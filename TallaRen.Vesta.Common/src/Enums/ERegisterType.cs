using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums
{
    /// <summary>
    /// Текущий уровень регистрации. Зависит от DeviceTypeFlag
    /// ${DeviceTypeFlagDevice} = 0x0080 - этот уровень регистрации появляется у устройства,
    /// если сработает тактика, ссылающаяся на это устройство
    /// </summary>
    public enum ERegisterType
    {
        /// <summary>
        /// Нет регистрации
        /// </summary>
        [Display(Name = nameof(ResManager.No), ResourceType = typeof(ResManager))]
        None = 0,
        /// <summary>
        /// Уровень регистрации <see cref="TallaRen.Vesta.Common.Enums.EAddressType.Panel"/>
        /// ${DeviceTypeFlagRootDevice} = 0x0100
        /// </summary>
        [Display(Name = nameof(ResManager.RootDevice), ResourceType = typeof(ResManager))]
        Panel,
        /// <summary>
        /// Уровень регистрации <see cref="TallaRen.Vesta.Common.Enums.EAddressType.ZoneOrGroup"/>
        /// ${DeviceTypeFlagRayAndGroup} = 0x0200
        /// </summary>
        [Display(Name = nameof(ResManager.RayAndGroup), ResourceType = typeof(ResManager))]
        Zone,
        /// <summary>
        /// Уровень регистрации <see cref="TallaRen.Vesta.Common.Enums.EAddressType.Device"/> и <see cref="TallaRen.Vesta.Common.Enums.EAddressType.GlobalPartition"/>
        /// ${DeviceTypeFlagDevice} = 0x0080
        /// </summary>
        [Display(Name = nameof(ResManager.Device), ResourceType = typeof(ResManager))]
        Device,

        // Names the Configurator uses, appended so earlier members keep their numbers.
        AlarmZoneReadableCoil = 4,
        ExternalZone = 5,
        InternalZone = 6,
        State = 7,
        WriteableReadableCoil = 8,

        // Names ModbusMonitoring uses for the same values.
        Undefined = None,
        NotDefined = None,
        ControlPanel = Panel,
        Pi = Device
    }
}
