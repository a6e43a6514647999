using System.Collections.Generic;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

#nullable disable

namespace TallaRen.Vesta.Common.Autogenerate
{
    public sealed class DisplayLight: IDeviceInfo
    {
        public int MinSerialNumber { get { return 3; } }
        public string ViewMinSerialNumber { get { return "14900000"; } }
        public int MaxSerialNumber { get { return 3; } }
        public string ViewMaxSerialNumber { get { return "14999999"; } }
        public bool HasChildrenDevice { get { return false; } }
        public int MaxChildrenDevice { get { return 0; } }
        public EDeviceMode Mode { get { return EDeviceMode.Exit; } }
        public int MinCountNoAddressDevice { get { return 0; } }
        public int MaxCountNoAddressDevice { get { return 0; } }
        public string TypeString { get { return "aso"; } }
        public string SensorType { get { return null; } }
        public string SvgSourse { get { return "SignBoard"; } }
        public string Mask { get { return "D8"; } }
        public string NullMask { get { return "149XXXX3"; } }
        public bool EnabledState { get { return true; } }
        public bool EditEntrySignal { get { return false; } }
        public EEntryTypeSignal DefaultEntryTypeSignal { get { return EEntryTypeSignal.Fire; } }
        public bool EditTypeEntry { get { return false; } }
        public ETypeEntry DefaultTypeEntry { get { return ETypeEntry.Firefighter; } }
        public bool EditExitSignal { get { return true; } }
        public EExitTypeSignal DefaultExitTypeSignal { get { return EExitTypeSignal.OnStart; } }
        public bool EditDeviceActive { get { return true; } }
        public bool DefaultDeviceActive { get { return true; } }
        public bool VisibleAutoRearm { get { return false; } }
        public bool DefaultAutoRearm { get { return false; } }
        public bool VisibleResetShl { get { return false; } }
        public bool VisibleInvertAlarm { get { return true; } }
        public bool VisibleDeviceBreak { get { return false; } }
        public bool VisibleDeviceShort { get { return false; } }
        public bool VisibleEditAlarm { get { return true; } }
        public bool EditDeviceAlarm { get { return false; } }
        public EAlarm DefaultAlarm { get { return EAlarm.None; } }
        public bool VisibleActiveTime { get { return true; } }
        public bool VisibleNoFailureIfOff { get { return false; } }
        public bool DefaultNoFailureIfOff { get { return false; } }
        public bool VisibleNoFailureIfOn { get { return false; } }
        public bool EditNoFailureIfOn { get { return false; } }
        public bool DefaultNoFailureIfOn { get { return false; } }
        public bool VisibleNoFailureIfZoneAlarm { get { return false; } }
        public bool VisibleAlarmAfterBad { get { return false; } }
        public bool DefaultEnableAlarmAfterBad { get { return false; } }
        public bool IsNeedCheckDeviceInRayA { get { return false; } }
        public bool DragDeviceInRayA { get { return false; } }
        public bool IsNeedCheckDeviceInRayC { get { return false; } }
        public bool DragDeviceInRayC { get { return false; } }
        public bool DropDeviceInGeneralGroup { get { return true; } }
        public bool EntryKeyboardDevice { get { return false; } }
        public bool EntryAccessKeyDevice { get { return false; } }
        public bool ExitKeyboardDevice { get { return true; } }
        public bool ExitAccessKeyDevice { get { return true; } }
        public bool PowerKeyboardDevice { get { return false; } }
        public bool FailureKeyboardDevice { get { return false; } }
        public List<EExitMode> ExitModes { get { return new List<EExitMode>() { EExitMode.Off, EExitMode.On, EExitMode.Blink }; } }
        public int MaxAddress { get { return 255; } }
        public bool BlockedRay { get { return true; } }
        public List<EDeviceType> DeviceTypes { get { return new List<EDeviceType>() { EDeviceType.DisplayLight }; } }
        public List<EDeviceType> UnknownDeviceTypes { get { return new List<EDeviceType>() { EDeviceType.DisplayLight }; } }
        public EDeviceType ExDeviceType { get { return EDeviceType.DisplayLight; } }
        public bool IsNeedCheckNoAddressDevice { get { return false; } }
        public int MinTempFire { get { return 0; } }
        public int MaxTempFire { get { return 0; } }
        public int TempFireDefault { get { return 0; } }
        public bool EditNoBadNet { get { return false; } }
        public byte SubType { get { return 0; } }
        public bool IsChildrenPanel { get { return false; } }
        public bool NeedsDeviceType { get { return false; } }
        public bool CanEditDescription { get { return true; } }
        public bool IsSerialNumberEditable { get { return false; } }
        public bool IsChildrenReadOnly { get { return false; } }
        public decimal ConsumptionValue { get { return 0.0m; } }
        public bool EditOnPowerOff { get { return false; } }
        public bool EditPreDust { get { return false; } }
        public ESlowComp SlowComp { get { return ESlowComp.Fast; } }
        public int MaxFlowRate { get { return 0; } }
        public double MaxFlowSensitivity { get { return 0.0; } }
        public bool InternalLedOff { get { return false; } }
        public bool NeedsPowerOnAndActiveModeValidation { get { return false; } }
        public bool EditActiveMode { get { return true; } }
        public bool EditPassiveMode { get { return true; } }
        public ELightMode DefaultLightMode { get { return ELightMode.Off; } }
        public List<EAlarm> AlarmResponseModes { get { return new List<EAlarm>() { EAlarm.None, EAlarm.Fire2 }; } }
    }
}
