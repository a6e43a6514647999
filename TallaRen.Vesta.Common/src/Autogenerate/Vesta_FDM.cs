/*
 * Describes a detector-mode device kind as fixed read-only IDeviceInfo values. It has serial
 * numbers 1 to 60, no children, entry-side keyboard and access-key roles, and an empty exit-mode
 * list. Nothing is stored: each property returns a literal, and the list properties build a new
 * list on every read. It shares TypeString with Vesta_S, so the two are told apart by SensorType,
 * SvgSourse, DefaultEntryTypeSignal, DeviceTypes and ExDeviceType.
 */
using System.Collections.Generic;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate
{
    /// <summary>
    /// Ручной пожарный извещатель
    /// </summary>
    public sealed class Vesta_FDM : IDeviceInfo
    {
        public int MinSerialNumber => 1;

        public string ViewMinSerialNumber => "1";

        public int MaxSerialNumber => 60;

        /// <summary>
        /// Must read the same as MaxSerialNumber. The bound has two digits, which is why Mask is D2
        /// and NullMask has two characters.
        /// </summary>
        public string ViewMaxSerialNumber => "60";

        public bool HasChildrenDevice => false;

        public int MaxChildrenDevice => 0;

        public EDeviceMode Mode => EDeviceMode.Detector;

        public int MinCountNoAddressDevice => 0;

        public int MaxCountNoAddressDevice => 0;

        /// <summary>
        /// Same value as in Vesta_S, so a lookup by this string alone cannot tell the two classes
        /// apart.
        /// </summary>
        public string TypeString => "mc2_leo";

        public string SensorType => "mcp";

        public string SvgSourse => "ManualCallPoint";

        public string Mask => "D2";

        public string NullMask => "XX";

        public bool EnabledState => true;

        public bool EditEntrySignal => false;

        /// <summary>
        /// FireIpr here, where Vesta_S uses plain Fire. EditEntrySignal and EditTypeEntry are both
        /// false, so neither this default nor DefaultTypeEntry is marked editable.
        /// </summary>
        public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.FireIpr;

        public bool EditTypeEntry => false;

        public ETypeEntry DefaultTypeEntry => ETypeEntry.Firefighter;

        public bool EditExitSignal => false;

        public EExitTypeSignal DefaultExitTypeSignal => EExitTypeSignal.OnStart;

        public bool EditDeviceActive => false;

        public bool DefaultDeviceActive => true;

        public bool VisibleAutoRearm => false;

        public bool DefaultAutoRearm => false;

        public bool VisibleResetShl => false;

        public bool VisibleInvertAlarm => false;

        public bool VisibleDeviceBreak => false;

        public bool VisibleDeviceShort => false;

        public bool VisibleEditAlarm => true;

        public bool EditDeviceAlarm => false;

        public EAlarm DefaultAlarm => EAlarm.None;

        public bool VisibleActiveTime => false;

        public bool VisibleNoFailureIfOff => false;

        public bool DefaultNoFailureIfOff => false;

        public bool VisibleNoFailureIfOn => false;

        public bool EditNoFailureIfOn => false;

        public bool DefaultNoFailureIfOn => false;

        public bool VisibleNoFailureIfZoneAlarm => false;

        /// <summary>
        /// True in both detector classes and false in SHU_OUT. DefaultEnableAlarmAfterBad starts
        /// the option switched off.
        /// </summary>
        public bool VisibleAlarmAfterBad => true;

        public bool DefaultEnableAlarmAfterBad => false;

        public bool IsNeedCheckDeviceInRayA => false;

        /// <summary>
        /// DragDeviceInRayA and DragDeviceInRayC are true while their IsNeedCheck counterparts are
        /// false, the same as in Vesta_S.
        /// </summary>
        public bool DragDeviceInRayA => true;

        public bool IsNeedCheckDeviceInRayC => false;

        public bool DragDeviceInRayC => true;

        public bool DropDeviceInGeneralGroup => false;

        public bool EntryKeyboardDevice => true;

        public bool EntryAccessKeyDevice => true;

        public bool ExitKeyboardDevice => false;

        public bool ExitAccessKeyDevice => false;

        public bool PowerKeyboardDevice => false;

        public bool FailureKeyboardDevice => false;

        /// <summary>
        /// Empty list, consistent with ExitKeyboardDevice and ExitAccessKeyDevice being false. A
        /// new empty list is built on each read, so this never returns null.
        /// </summary>
        public List<EExitMode> ExitModes => [];

        public int MaxAddress => 255;

        public bool BlockedRay => true;

        /// <summary>
        /// Only this type, whereas Vesta_S maps three types here.
        /// </summary>
        public List<EDeviceType> DeviceTypes => [EDeviceType.Vesta_FDM];

        /// <summary>
        /// The same four types as Vesta_S.UnknownDeviceTypes, but with Vesta_FDM first; a
        /// comparison that depends on order would treat the two lists as different.
        /// </summary>
        public List<EDeviceType> UnknownDeviceTypes => [EDeviceType.Vesta_FDM, EDeviceType.Vesta_T, EDeviceType.Vesta_ST, EDeviceType.Vesta_S];

        public EDeviceType ExDeviceType => EDeviceType.Vesta_FDM;

        public bool IsNeedCheckNoAddressDevice => false;

        public int MinTempFire => 0;

        public int MaxTempFire => 0;

        public int TempFireDefault => 0;

        public bool EditNoBadNet => false;

        public byte SubType => 0;

        public bool IsChildrenPanel => false;

        public bool NeedsDeviceType => false;

        public bool CanEditDescription => true;

        public bool IsSerialNumberEditable => false;

        public bool IsChildrenReadOnly => false;

        /// <summary>
        /// Zero, as in Vesta_S; SHU_OUT returns 2.0.
        /// </summary>
        public decimal ConsumptionValue => 0.0m;

        public bool EditOnPowerOff => false;

        public bool EditPreDust => false;

        public ESlowComp SlowComp => ESlowComp.Fast;

        public int MaxFlowRate => 0;

        public double MaxFlowSensitivity => 0.0;

        public bool InternalLedOff => false;

        public bool NeedsPowerOnAndActiveModeValidation => false;

        /// <summary>
        /// Both mode-edit flags are false here and in Vesta_S, and both are true in SHU_OUT.
        /// </summary>
        public bool EditActiveMode => false;

        public bool EditPassiveMode => false;

        public ELightMode DefaultLightMode => ELightMode.Off;

        public List<EAlarm> AlarmResponseModes => [EAlarm.None, EAlarm.Fire2];
    }
}
