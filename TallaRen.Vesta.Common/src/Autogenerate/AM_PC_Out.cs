/*
 * Supplies one fixed device profile through the IDeviceInfo contract, so code that handles devices
 * generically can read serial bounds, display masks, editor visibility and edit flags, and default
 * settings without branching on the concrete type. Every member is a read-only getter with no
 * field behind it, so instances hold no state, need no setup, and can be read in any order. Scalar
 * members return constants. Each list member builds a new List on every read, so a caller that
 * changes a returned list does not affect later reads or other callers.
 */
using System.Collections.Generic;

using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate
{
    public sealed class AM_PC_Out : IDeviceInfo
    {
        public int MinSerialNumber { get => 1; }

        /// <summary>
        /// The displayed bounds 11300000 and 11399999 are both eight digits wide and share the 113
        /// prefix that NullMask repeats, with X standing for each of the five digits that vary.
        /// </summary>
        public string ViewMinSerialNumber { get => "11300000"; }

        public int MaxSerialNumber { get => 1; }

        public string ViewMaxSerialNumber { get => "11399999"; }

        public bool HasChildrenDevice { get => false; }

        public int MaxChildrenDevice { get => 0; }

        public EDeviceMode Mode { get => EDeviceMode.EntryExit; }

        public int MinCountNoAddressDevice { get => 0; }

        public int MaxCountNoAddressDevice { get => 0; }

        public string TypeString { get => "ukp_net"; }

        public string? SensorType { get => null; }

        public string SvgSourse { get => "FailPowerSupply"; }

        /// <summary>
        /// D8 is also the standard .NET numeric format string for a decimal padded with leading
        /// zeros to eight digits, the same width as the displayed serial bounds.
        /// </summary>
        public string Mask { get => "D8"; }

        public string NullMask { get => "113XXXXX"; }

        public bool EnabledState { get => false; }

        public bool EditEntrySignal { get => false; }

        /// <summary>
        /// EditEntrySignal and EditTypeEntry are both false, so the Failure entry signal and the
        /// Defect entry type are defaults paired with flags that report them as not editable.
        /// </summary>
        public EEntryTypeSignal DefaultEntryTypeSignal { get => EEntryTypeSignal.Failure; }

        public bool EditTypeEntry { get => false; }

        public ETypeEntry DefaultTypeEntry { get => ETypeEntry.Defect; }

        public bool EditExitSignal { get => false; }

        public EExitTypeSignal DefaultExitTypeSignal { get => EExitTypeSignal.OnStart; }

        public bool EditDeviceActive { get => true; }

        public bool DefaultDeviceActive { get => true; }

        public bool VisibleAutoRearm { get => true; }

        public bool DefaultAutoRearm { get => true; }

        public bool VisibleResetShl { get => true; }

        public bool VisibleInvertAlarm { get => false; }

        public bool VisibleDeviceBreak { get => false; }

        public bool VisibleDeviceShort { get => false; }

        public bool VisibleEditAlarm { get => true; }

        public bool EditDeviceAlarm { get => true; }

        public EAlarm DefaultAlarm { get => EAlarm.None; }

        public bool VisibleActiveTime { get => false; }

        public bool VisibleNoFailureIfOff { get => false; }

        public bool DefaultNoFailureIfOff { get => false; }

        public bool VisibleNoFailureIfOn { get => false; }

        public bool EditNoFailureIfOn { get => false; }

        public bool DefaultNoFailureIfOn { get => false; }

        public bool VisibleNoFailureIfZoneAlarm { get => false; }

        public bool VisibleAlarmAfterBad { get => true; }

        public bool DefaultEnableAlarmAfterBad { get => false; }

        public bool IsNeedCheckDeviceInRayA { get => false; }

        public bool DragDeviceInRayA { get => false; }

        public bool IsNeedCheckDeviceInRayC { get => false; }

        public bool DragDeviceInRayC { get => false; }

        public bool DropDeviceInGeneralGroup { get => false; }

        public bool EntryKeyboardDevice { get => false; }

        public bool EntryAccessKeyDevice { get => false; }

        public bool ExitKeyboardDevice { get => true; }

        public bool ExitAccessKeyDevice { get => true; }

        public bool PowerKeyboardDevice { get => false; }

        public bool FailureKeyboardDevice { get => false; }

        /// <summary>
        /// Returns a new empty list on each read, so this profile offers no exit modes, and
        /// anything a caller adds to the result is gone on the next read.
        /// </summary>
        public List<EExitMode> ExitModes { get => new List<EExitMode>(); }

        public int MaxAddress { get => 255; }

        public bool BlockedRay { get => true; }

        /// <summary>
        /// DeviceTypes and UnknownDeviceTypes hold the same single entry, which is also
        /// ExDeviceType; each getter allocates its own list, so changing one returned list leaves
        /// the other unchanged.
        /// </summary>
        public List<EDeviceType> DeviceTypes { get => new List<EDeviceType>() { EDeviceType.AM_PC_Out }; }

        public List<EDeviceType> UnknownDeviceTypes { get => new List<EDeviceType>() { EDeviceType.AM_PC_Out }; }

        public EDeviceType ExDeviceType { get => EDeviceType.AM_PC_Out; }

        public bool IsNeedCheckNoAddressDevice { get => false; }

        public int MinTempFire { get => 0; }

        public int MaxTempFire { get => 0; }

        public int TempFireDefault { get => 0; }

        public bool EditNoBadNet { get => false; }

        public byte SubType { get => 0; }

        public bool IsChildrenPanel { get => false; }

        public bool NeedsDeviceType { get => false; }

        public bool CanEditDescription { get => true; }

        public bool IsSerialNumberEditable { get => false; }

        public bool IsChildrenReadOnly { get => true; }

        /// <summary>
        /// A decimal zero, where the other two profiles in this group report 5.0 and 2.0.
        /// </summary>
        public decimal ConsumptionValue { get => 0.0m; }

        public bool EditOnPowerOff { get => false; }

        public bool EditPreDust { get => false; }

        public ESlowComp SlowComp { get => ESlowComp.Fast; }

        public int MaxFlowRate { get => 0; }

        public double MaxFlowSensitivity { get => 0; }

        public bool InternalLedOff { get => false; }

        public bool NeedsPowerOnAndActiveModeValidation { get => false; }

        public bool EditActiveMode { get => false; }

        public bool EditPassiveMode { get => false; }

        public ELightMode DefaultLightMode { get => ELightMode.Off; }

        /// <summary>
        /// The two response options are None and Fire2, and DefaultAlarm (None) is the first of
        /// them.
        /// </summary>
        public List<EAlarm> AlarmResponseModes { get => new List<EAlarm>() { EAlarm.None, EAlarm.Fire2 }; }
    }
}
