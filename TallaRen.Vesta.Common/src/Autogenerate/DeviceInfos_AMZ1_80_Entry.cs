/*
 * Describes three variants of one entry-mode module as fixed settings behind the IDeviceInfo
 * interface. Every member of every class is an expression-bodied property that returns either a
 * constant or a newly built list. The classes therefore hold no state, need no constructor
 * arguments and depend on no call order, so any instance can be shared or recreated freely. The
 * three classes match member for member except in three places: the serial number value, the last
 * character of NullMask, and the EDeviceType value reported by DeviceTypes, UnknownDeviceTypes and
 * ExDeviceType. Code reading an IDeviceInfo can tell them apart only through those members.
 */
namespace TallaRen.Vesta.Common.Autogenerate
{
    using TallaRen.Vesta.Common.Enums;
    using TallaRen.Vesta.Common.Interfaces;

    /// <summary>
    /// Variant whose serial number bounds are both 3 and whose three device-type members all report
    /// EDeviceType.AMZ1_80Entry4. It has no fields or constructor, so default construction is all
    /// it needs.
    /// </summary>
    public sealed class AMZ1_80Entry4 : IDeviceInfo
    {
        /// <summary>
        /// MinSerialNumber and MaxSerialNumber are both 3, so the inclusive range [3, 3] holds
        /// exactly one value.
        /// </summary>
        public int MinSerialNumber => 3;
        
        /// <summary>
        /// The displayed bounds are separate string literals and are not formatted from the integer
        /// bounds, so editing MinSerialNumber or MaxSerialNumber leaves this text unchanged.
        /// </summary>
        public string ViewMinSerialNumber => "16000000";
        
        public int MaxSerialNumber => 3;
        
        public string ViewMaxSerialNumber => "16099999";
        
        /// <summary>
        /// HasChildrenDevice and MaxChildrenDevice are set independently; both currently say no
        /// children, and changing one does not move the other.
        /// </summary>
        public bool HasChildrenDevice => false;
        
        public int MaxChildrenDevice => 0;
        
        public EDeviceMode Mode => EDeviceMode.Entry;

        /// <summary>
        /// The count bounds are 1 and 10. IsNeedCheckNoAddressDevice, further down, is false, and
        /// nothing here links the two.
        /// </summary>
        public int MinCountNoAddressDevice => 1;
        
        public int MaxCountNoAddressDevice => 10;
        
        public string TypeString => "am80";
        
        /// <summary>
        /// SensorType returns null, not an empty string, so any reader of this member has to handle
        /// null.
        /// </summary>
        public string SensorType => null;
        
        public string SvgSourse => "ModuleEntry";
        
        public string Mask => "D8";
        
        /// <summary>
        /// The last character of NullMask is the same digit as this class's serial number value, 3.
        /// The sibling classes differ in only that character.
        /// </summary>
        public string NullMask => "160XXXX3";
        
        public bool EnabledState => true;
        
        public bool EditEntrySignal => true;
        
        /// <summary>
        /// The entry signal and entry type each have a default paired with an Edit flag set to
        /// true.
        /// </summary>
        public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.AutoOffStop;
        
        public bool EditTypeEntry => true;
        
        public ETypeEntry DefaultTypeEntry => ETypeEntry.Technological;
        
        /// <summary>
        /// EditExitSignal is false, yet a default exit signal is still supplied. A caller reading
        /// DefaultExitTypeSignal gets OnStart regardless of this flag.
        /// </summary>
        public bool EditExitSignal => false;
        
        public EExitTypeSignal DefaultExitTypeSignal => EExitTypeSignal.OnStart;
        
        public bool EditDeviceActive => true;
        
        /// <summary>
        /// EditDeviceActive is true with a default of false, and VisibleAutoRearm is true with a
        /// default of false.
        /// </summary>
        public bool DefaultDeviceActive => false;
        
        public bool VisibleAutoRearm => true;
        
        public bool DefaultAutoRearm => false;
        
        public bool VisibleResetShl => true;
        
        public bool VisibleInvertAlarm => true;
        
        public bool VisibleDeviceBreak => true;
        
        public bool VisibleDeviceShort => true;
        
        /// <summary>
        /// VisibleEditAlarm is true while EditDeviceAlarm is false. AlarmResponseModes at the end
        /// lists only EAlarm.None, the same value as DefaultAlarm.
        /// </summary>
        public bool VisibleEditAlarm => true;
        
        public bool EditDeviceAlarm => false;
        
        public EAlarm DefaultAlarm => EAlarm.None;
        
        /// <summary>
        /// All of the NoFailure visibility, edit and default flags from here down are false.
        /// </summary>
        public bool VisibleActiveTime => false;
        
        public bool VisibleNoFailureIfOff => false;
        
        public bool DefaultNoFailureIfOff => false;
        
        public bool VisibleNoFailureIfOn => false;
        
        public bool EditNoFailureIfOn => false;
        
        public bool DefaultNoFailureIfOn => false;
        
        public bool VisibleNoFailureIfZoneAlarm => false;
        
        public bool VisibleAlarmAfterBad => true;
        
        public bool DefaultEnableAlarmAfterBad => false;
        
        public bool IsNeedCheckDeviceInRayA => true;
        
        public bool DragDeviceInRayA => true;
        
        public bool IsNeedCheckDeviceInRayC => true;
        
        public bool DragDeviceInRayC => true;
        
        public bool DropDeviceInGeneralGroup => true;
        
        public bool EntryKeyboardDevice => true;
        
        public bool EntryAccessKeyDevice => true;
        
        public bool ExitKeyboardDevice => false;
        
        public bool ExitAccessKeyDevice => false;
        
        public bool PowerKeyboardDevice => false;
        
        public bool FailureKeyboardDevice => true;

        /// <summary>
        /// Each read builds a new empty list, so a caller that adds to it changes only its own
        /// copy, and the next read is empty again.
        /// </summary>
        public System.Collections.Generic.List<EExitMode> ExitModes => new System.Collections.Generic.List<EExitMode>();
        
        public int MaxAddress => 255;
        
        public bool BlockedRay => true;
        
        /// <summary>
        /// DeviceTypes and UnknownDeviceTypes each return a new one-element list holding the same
        /// value as ExDeviceType. Two reads never return the same list object, so a reference
        /// comparison between them is always false.
        /// </summary>
        public System.Collections.Generic.List<EDeviceType> DeviceTypes => new System.Collections.Generic.List<EDeviceType>() { EDeviceType.AMZ1_80Entry4 };

        public System.Collections.Generic.List<EDeviceType> UnknownDeviceTypes => new System.Collections.Generic.List<EDeviceType>()
            { EDeviceType.AMZ1_80Entry4 };

        public EDeviceType ExDeviceType => EDeviceType.AMZ1_80Entry4;
        
        public bool IsNeedCheckNoAddressDevice => false;
        
        /// <summary>
        /// The fire temperature minimum, maximum and default are all 0, and so are MaxFlowRate and
        /// MaxFlowSensitivity further down.
        /// </summary>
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
        /// ConsumptionValue is the decimal literal 0.0m. Decimal keeps the scale of the literal, so
        /// its default ToString gives "0.0", not "0".
        /// </summary>
        public decimal ConsumptionValue => 0.0m;
        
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
        /// This list is also built anew on every read and holds the single value EAlarm.None.
        /// </summary>
        public System.Collections.Generic.List<EAlarm> AlarmResponseModes => new System.Collections.Generic.List<EAlarm> { EAlarm.None };
    }

    /// <summary>
    /// Variant whose serial number bounds are both 4 and whose device-type members report
    /// EDeviceType.AMZ1_80Entry5. All other members equal those of AMZ1_80Entry4.
    /// </summary>
    public sealed class AMZ1_80Entry5 : IDeviceInfo
    {
        /// <summary>
        /// Both bounds are 4, so the inclusive range holds the single value 4. The displayed
        /// strings stay the same as in the sibling classes.
        /// </summary>
        public int MinSerialNumber => 4;
        
        public string ViewMinSerialNumber => "16000000";
        
        public int MaxSerialNumber => 4;
        
        public string ViewMaxSerialNumber => "16099999";
        
        public bool HasChildrenDevice => false;
        
        public int MaxChildrenDevice => 0;
        
        public EDeviceMode Mode => EDeviceMode.Entry;

        public int MinCountNoAddressDevice => 1;
        
        public int MaxCountNoAddressDevice => 10;
        
        public string TypeString => "am80";
        
        public string SensorType => null;
        
        public string SvgSourse => "ModuleEntry";
        
        public string Mask => "D8";
        
        /// <summary>
        /// The last character of NullMask is 4, matching this class's serial number value. The rest
        /// of the mask is the same across all three classes.
        /// </summary>
        public string NullMask => "160XXXX4";
        
        public bool EnabledState => true;
        
        public bool EditEntrySignal => true;
        
        public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.AutoOffStop;
        
        public bool EditTypeEntry => true;
        
        public ETypeEntry DefaultTypeEntry => ETypeEntry.Technological;
        
        public bool EditExitSignal => false;
        
        public EExitTypeSignal DefaultExitTypeSignal => EExitTypeSignal.OnStart;
        
        public bool EditDeviceActive => true;
        
        public bool DefaultDeviceActive => false;
        
        public bool VisibleAutoRearm => true;
        
        public bool DefaultAutoRearm => false;
        
        public bool VisibleResetShl => true;
        
        public bool VisibleInvertAlarm => true;
        
        public bool VisibleDeviceBreak => true;
        
        public bool VisibleDeviceShort => true;
        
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
        
        public bool IsNeedCheckDeviceInRayA => true;
        
        public bool DragDeviceInRayA => true;
        
        public bool IsNeedCheckDeviceInRayC => true;
        
        public bool DragDeviceInRayC => true;
        
        public bool DropDeviceInGeneralGroup => true;
        
        public bool EntryKeyboardDevice => true;
        
        public bool EntryAccessKeyDevice => true;
        
        public bool ExitKeyboardDevice => false;
        
        public bool ExitAccessKeyDevice => false;
        
        public bool PowerKeyboardDevice => false;
        
        public bool FailureKeyboardDevice => true;

        /// <summary>
        /// Each read returns a new empty list, so a change made by one caller never reaches
        /// another.
        /// </summary>
        public System.Collections.Generic.List<EExitMode> ExitModes => new System.Collections.Generic.List<EExitMode>();
        
        public int MaxAddress => 255;
        
        public bool BlockedRay => true;
        
        /// <summary>
        /// DeviceTypes, UnknownDeviceTypes and ExDeviceType all carry AMZ1_80Entry5. Together with
        /// the serial values and NullMask, these are the only members that differ from the
        /// siblings.
        /// </summary>
        public System.Collections.Generic.List<EDeviceType> DeviceTypes => new System.Collections.Generic.List<EDeviceType>() { EDeviceType.AMZ1_80Entry5 };

        public System.Collections.Generic.List<EDeviceType> UnknownDeviceTypes => new System.Collections.Generic.List<EDeviceType>()
            { EDeviceType.AMZ1_80Entry5 };

        public EDeviceType ExDeviceType => EDeviceType.AMZ1_80Entry5;
        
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
        
        public ESlowComp SlowComp => ESlowComp.Fast;
        
        public int MaxFlowRate => 0;
        
        public double MaxFlowSensitivity => 0;
        
        public bool InternalLedOff => false;
        
        public bool NeedsPowerOnAndActiveModeValidation => false;

        public bool EditActiveMode => false;
        
        public bool EditPassiveMode => false;
        
        public ELightMode DefaultLightMode => ELightMode.Off;

        /// <summary>
        /// Each read returns a new list containing only EAlarm.None, matching DefaultAlarm.
        /// </summary>
        public System.Collections.Generic.List<EAlarm> AlarmResponseModes => new System.Collections.Generic.List<EAlarm> { EAlarm.None };
    }

    /// <summary>
    /// Variant whose serial number bounds are both 5 and whose device-type members report
    /// EDeviceType.AMZ1_80Entry6. Every other member equals its counterpart in the other two
    /// classes.
    /// </summary>
    public sealed class AMZ1_80Entry6 : IDeviceInfo
    {
        /// <summary>
        /// Both bounds are 5, giving an inclusive range with the single value 5.
        /// </summary>
        public int MinSerialNumber => 5;
        
        public string ViewMinSerialNumber => "16000000";
        
        public int MaxSerialNumber => 5;
        
        public string ViewMaxSerialNumber => "16099999";
        
        public bool HasChildrenDevice => false;
        
        public int MaxChildrenDevice => 0;
        
        public EDeviceMode Mode => EDeviceMode.Entry;

        public int MinCountNoAddressDevice => 1;
        
        public int MaxCountNoAddressDevice => 10;
        
        public string TypeString => "am80";
        
        public string SensorType => null;
        
        public string SvgSourse => "ModuleEntry";
        
        public string Mask => "D8";
        
        /// <summary>
        /// NullMask ends in 5, the same digit as this class's serial number value.
        /// </summary>
        public string NullMask => "160XXXX5";
        
        public bool EnabledState => true;
        
        public bool EditEntrySignal => true;
        
        public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.AutoOffStop;
        
        public bool EditTypeEntry => true;
        
        public ETypeEntry DefaultTypeEntry => ETypeEntry.Technological;
        
        public bool EditExitSignal => false;
        
        public EExitTypeSignal DefaultExitTypeSignal => EExitTypeSignal.OnStart;
        
        public bool EditDeviceActive => true;
        
        public bool DefaultDeviceActive => false;
        
        public bool VisibleAutoRearm => true;
        
        public bool DefaultAutoRearm => false;
        
        public bool VisibleResetShl => true;
        
        public bool VisibleInvertAlarm => true;
        
        public bool VisibleDeviceBreak => true;
        
        public bool VisibleDeviceShort => true;
        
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
        
        public bool IsNeedCheckDeviceInRayA => true;
        
        public bool DragDeviceInRayA => true;
        
        public bool IsNeedCheckDeviceInRayC => true;
        
        public bool DragDeviceInRayC => true;
        
        public bool DropDeviceInGeneralGroup => true;
        
        public bool EntryKeyboardDevice => true;
        
        public bool EntryAccessKeyDevice => true;
        
        public bool ExitKeyboardDevice => false;
        
        public bool ExitAccessKeyDevice => false;
        
        public bool PowerKeyboardDevice => false;
        
        public bool FailureKeyboardDevice => true;

        /// <summary>
        /// Each read returns a new empty list, so callers cannot share state through it.
        /// </summary>
        public System.Collections.Generic.List<EExitMode> ExitModes => new System.Collections.Generic.List<EExitMode>();
        
        public int MaxAddress => 255;
        
        public bool BlockedRay => true;
        
        /// <summary>
        /// Both list members hold the single value AMZ1_80Entry6, the same as ExDeviceType. Each is
        /// rebuilt on every read.
        /// </summary>
        public System.Collections.Generic.List<EDeviceType> DeviceTypes => new System.Collections.Generic.List<EDeviceType>() { EDeviceType.AMZ1_80Entry6 };

        public System.Collections.Generic.List<EDeviceType> UnknownDeviceTypes => new System.Collections.Generic.List<EDeviceType>()
            { EDeviceType.AMZ1_80Entry6 };

        public EDeviceType ExDeviceType => EDeviceType.AMZ1_80Entry6;
        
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
        
        public ESlowComp SlowComp => ESlowComp.Fast;
        
        public int MaxFlowRate => 0;
        
        public double MaxFlowSensitivity => 0;
        
        public bool InternalLedOff => false;
        
        public bool NeedsPowerOnAndActiveModeValidation => false;

        public bool EditActiveMode => false;
        
        public bool EditPassiveMode => false;
        
        public ELightMode DefaultLightMode => ELightMode.Off;

        /// <summary>
        /// Each read returns a new one-element list with EAlarm.None, the same value as
        /// DefaultAlarm.
        /// </summary>
        public System.Collections.Generic.List<EAlarm> AlarmResponseModes => new System.Collections.Generic.List<EAlarm> { EAlarm.None };
    }
}
