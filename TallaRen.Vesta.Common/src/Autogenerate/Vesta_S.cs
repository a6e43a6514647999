/*
 * Describes the smoke detector kind through constant IDeviceInfo values. It matches Vesta_FDM in
 * serial range 1 to 60, TypeString and every editing and visibility flag. It differs in
 * SensorType, SvgSourse, DefaultEntryTypeSignal and ExDeviceType, in the order of
 * UnknownDeviceTypes, and in DeviceTypes, where it lists three detector types instead of one.
 * There are no fields, so instances are interchangeable, and each list property returns a newly
 * built list.
 */
using System.Collections.Generic;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate
{
    /// <summary>
    /// Дымовой извещатель
    /// </summary>
    public sealed class Vesta_S : IDeviceInfo
    {
        public int MinSerialNumber => 1;

        /// <summary>
        /// Text copy of MinSerialNumber. Together with Mask D2 and NullMask XX it fits the
        /// two-digit upper bound of 60.
        /// </summary>
        public string ViewMinSerialNumber => "1";

        public int MaxSerialNumber => 60;

        public string ViewMaxSerialNumber => "60";

        public bool HasChildrenDevice => false;

        public int MaxChildrenDevice => 0;

        public EDeviceMode Mode => EDeviceMode.Detector;

        public int MinCountNoAddressDevice => 0;

        public int MaxCountNoAddressDevice => 0;

        /// <summary>
        /// Shared with Vesta_FDM; SensorType is the string that separates the two.
        /// </summary>
        public string TypeString => "mc2_leo";

        public string SensorType => "smoke";

        public string SvgSourse => "SmokeDetector";

        public string Mask => "D2";

        public string NullMask => "XX";

        public bool EnabledState => true;

        public bool EditEntrySignal => false;

        /// <summary>
        /// Plain Fire rather than the FireIpr that Vesta_FDM uses. The flags on either side mark
        /// both the entry signal and the entry type as not editable.
        /// </summary>
        public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.Fire;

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

        public bool VisibleAlarmAfterBad => true;

        public bool DefaultEnableAlarmAfterBad => false;

        public bool IsNeedCheckDeviceInRayA => false;

        /// <summary>
        /// True for both rays while the matching IsNeedCheck flags are false, as in Vesta_FDM;
        /// SHU_OUT has all four flags false.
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

        public List<EExitMode> ExitModes => [];

        public int MaxAddress => 255;

        public bool BlockedRay => true;

        /// <summary>
        /// Three types, Vesta_T, Vesta_ST and Vesta_S, map to this class, while ExDeviceType names
        /// only Vesta_S.
        /// </summary>
        public List<EDeviceType> DeviceTypes => [EDeviceType.Vesta_T, EDeviceType.Vesta_ST, EDeviceType.Vesta_S];

        /// <summary>
        /// Adds Vesta_FDM to the three types above; Vesta_FDM lists the same four types in a
        /// different order.
        /// </summary>
        public List<EDeviceType> UnknownDeviceTypes => [EDeviceType.Vesta_T, EDeviceType.Vesta_ST, EDeviceType.Vesta_S, EDeviceType.Vesta_FDM];

        public EDeviceType ExDeviceType => EDeviceType.Vesta_S;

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

        public decimal ConsumptionValue => 0.0m;

        public bool EditOnPowerOff => false;

        public bool EditPreDust => false;

        /// <summary>
        /// Fast, as in the other two classes; MaxFlowRate and MaxFlowSensitivity stay zero here as
        /// well.
        /// </summary>
        public ESlowComp SlowComp => ESlowComp.Fast;

        public int MaxFlowRate => 0;

        public double MaxFlowSensitivity => 0.0;

        public bool InternalLedOff => false;

        public bool NeedsPowerOnAndActiveModeValidation => false;

        public bool EditActiveMode => false;

        public bool EditPassiveMode => false;

        public ELightMode DefaultLightMode => ELightMode.Off;

        /// <summary>
        /// The same two modes as in the other classes; DefaultAlarm is None, which is the first
        /// entry.
        /// </summary>
        public List<EAlarm> AlarmResponseModes => [EAlarm.None, EAlarm.Fire2];
    }
}
