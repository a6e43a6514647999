/*
 * Gives the fixed IDeviceInfo description of a device kind that, unlike AMR_1 and AMS_1, may have
 * up to eight children and has no exit modes and a MaxAddress of 0. Every member returns a literal
 * through an expression-bodied getter, so there are no fields, no shared state and no required
 * call order; list members are rebuilt on every read.
 */
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate
{
    public sealed class AMZ1_44 : IDeviceInfo
    {
        /// <summary>
        /// Serials run from 16200000 to 16299997, a span of 99998 values; the View strings repeat
        /// these digits as text and must match the ints.
        /// </summary>
        public int MinSerialNumber => 16200000;

        public string ViewMinSerialNumber => "16200000";

        public int MaxSerialNumber => 16299997;

        public string ViewMaxSerialNumber => "16299997";

        /// <summary>
        /// HasChildrenDevice true goes with a MaxChildrenDevice of 8, where kinds without children
        /// use 0.
        /// </summary>
        public bool HasChildrenDevice => true;

        public int MaxChildrenDevice => 8;

        public EDeviceMode Mode => EDeviceMode.None;

        /// <summary>
        /// Both no-address counts are 0, and IsNeedCheckNoAddressDevice is false.
        /// </summary>
        public int MinCountNoAddressDevice => 0;

        public int MaxCountNoAddressDevice => 0;

        public string TypeString => null;

        public string SensorType => null;

        public string SvgSourse => "Module";

        /// <summary>
        /// This Mask is nine characters, eight # then X, while NullMask is eight characters that
        /// keep the 162 prefix of both serial bounds and end in five X.
        /// </summary>
        public string Mask => "########X";

        public string NullMask => "162XXXXX";

        public bool EnabledState => true;

        public bool EditEntrySignal => true;

        public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.Fire;

        public bool EditTypeEntry => true;

        public ETypeEntry DefaultTypeEntry => ETypeEntry.Firefighter;

        public bool EditExitSignal => true;

        public EExitTypeSignal DefaultExitTypeSignal => EExitTypeSignal.OnStart;

        /// <summary>
        /// Device activity is editable here and defaults to false, whereas AMR_1 and AMS_1 have
        /// EditDeviceActive false and a default of true.
        /// </summary>
        public bool EditDeviceActive => true;

        public bool DefaultDeviceActive => false;

        public bool VisibleAutoRearm => true;

        public bool DefaultAutoRearm => false;

        public bool VisibleResetShl => true;

        public bool VisibleInvertAlarm => true;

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

        public bool VisibleAlarmAfterBad => false;

        public bool DefaultEnableAlarmAfterBad => false;

        public bool IsNeedCheckDeviceInRayA => false;

        public bool DragDeviceInRayA => true;

        public bool IsNeedCheckDeviceInRayC => false;

        public bool DragDeviceInRayC => false;

        public bool DropDeviceInGeneralGroup => true;

        public bool EntryKeyboardDevice => true;

        public bool EntryAccessKeyDevice => true;

        public bool ExitKeyboardDevice => true;

        public bool ExitAccessKeyDevice => true;

        public bool PowerKeyboardDevice => false;

        public bool FailureKeyboardDevice => true;

        /// <summary>
        /// An empty list built fresh on each read; together with MaxAddress 0 this kind offers no
        /// exit modes and no address.
        /// </summary>
        public System.Collections.Generic.List<EExitMode> ExitModes => new System.Collections.Generic.List<EExitMode>() { };

        public int MaxAddress => 0;

        public bool BlockedRay => true;

        public System.Collections.Generic.List<EDeviceType> DeviceTypes => new System.Collections.Generic.List<EDeviceType>() { EDeviceType.AMZ1_44 };

        public System.Collections.Generic.List<EDeviceType> UnknownDeviceTypes => new System.Collections.Generic.List<EDeviceType>() { EDeviceType.AMZ1_44 };

        public EDeviceType ExDeviceType => EDeviceType.AMZ1_44;

        public bool IsNeedCheckNoAddressDevice => false;

        public int MinTempFire => 0;

        public int MaxTempFire => 0;

        public int TempFireDefault => 0;

        public bool EditNoBadNet => false;

        public byte SubType => 0;

        public bool IsChildrenPanel => false;

        /// <summary>
        /// NeedsDeviceType is true and IsChildrenPanel false, the reverse of AMR_1 and AMS_1.
        /// </summary>
        public bool NeedsDeviceType => true;

        public bool CanEditDescription => false;

        public bool IsSerialNumberEditable => false;

        public bool IsChildrenReadOnly => false;

        public decimal ConsumptionValue => 1.5m;

        public bool EditOnPowerOff => false;

        public bool EditPreDust => false;

        public ESlowComp SlowComp => ESlowComp.Fast;

        public int MaxFlowRate => 0;

        public double MaxFlowSensitivity => 0;

        public bool InternalLedOff => false;

        public bool NeedsPowerOnAndActiveModeValidation => false;
        public bool EditActiveMode => false;
        public bool EditPassiveMode => false;

        public ELightMode DefaultLightMode => ELightMode.Off;

        /// <summary>
        /// A new list of None and Fire2 on each read; DefaultAlarm None is its first entry.
        /// </summary>
        public System.Collections.Generic.List<EAlarm> AlarmResponseModes => new System.Collections.Generic.List<EAlarm>() { EAlarm.None, EAlarm.Fire2 };
    }
}
