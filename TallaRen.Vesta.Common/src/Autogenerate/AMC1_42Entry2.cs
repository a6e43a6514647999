/*
 * Describes the AMC1_42Entry2 device type as constant IDeviceInfo values, with Mode Entry and
 * TypeString "am42in". It is identical to AMC1_42Entry1 except for four things: the serial number
 * values (1 here, 0 there), the last character of NullMask, and DeviceTypes, UnknownDeviceTypes
 * and ExDeviceType, which name AMC1_42Entry2. Any other setting changed in one entry descriptor
 * has to be changed in the other by hand to keep them alike.
 */
using System.Collections.Generic;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate;

public sealed class AMC1_42Entry2 : IDeviceInfo
{
    /// <summary>
    /// Min and max are both 1, a single value. The View strings still read "15900000", as in
    /// AMC1_42Entry1, and are not derived from these numbers.
    /// </summary>
    public int MinSerialNumber => 1;
    public string ViewMinSerialNumber => "15900000";
    public int MaxSerialNumber => 1;
    public string ViewMaxSerialNumber => "15900000";
    public bool HasChildrenDevice => false;
    public int MaxChildrenDevice => 0;
    public EDeviceMode Mode => EDeviceMode.Entry;

    public int MinCountNoAddressDevice => 1;

    /// <summary>
    /// Allows 1 to 10 no-address devices, the same as AMC1_42Entry1, while AMC1_42 gives 0 for both
    /// bounds.
    /// </summary>
    public int MaxCountNoAddressDevice => 10;
    public string TypeString => "am42in";
    public string SensorType => null;
    public string SvgSourse => "ModuleEntry";
    public string Mask => "D8";
    /// <summary>
    /// The final character 1 sets this apart from AMC1_42Entry1's "159XXXX0" and matches this
    /// class's serial number value 1.
    /// </summary>
    public string NullMask => "159XXXX1";
    public bool EnabledState => true;
    public bool EditEntrySignal => true;
    public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.AutoOffStop;
    public bool EditTypeEntry => true;
    public ETypeEntry DefaultTypeEntry => ETypeEntry.Technological;
    /// <summary>
    /// Not editable, so the OnStart default below is the only exit signal value this descriptor
    /// offers.
    /// </summary>
    public bool EditExitSignal => false;
    public EExitTypeSignal DefaultExitTypeSignal => EExitTypeSignal.OnStart;

    public bool EditDeviceActive => true;

    public bool DefaultDeviceActive => false;

    public bool VisibleAutoRearm => true;

    public bool DefaultAutoRearm => false;

    public bool VisibleResetShl => true;

    public bool VisibleInvertAlarm => true;

    /// <summary>
    /// Break and short are visible for both entry descriptors but not for AMC1_42.
    /// </summary>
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

    /// <summary>
    /// The alarm-after-bad setting is shown, but DefaultEnableAlarmAfterBad starts it as false.
    /// </summary>
    public bool VisibleAlarmAfterBad => true;

    public bool DefaultEnableAlarmAfterBad => false;

    /// <summary>
    /// Placement is checked in both rays A and C, and dragging is allowed into both. AMC1_42 checks
    /// neither and cannot be dragged into ray C.
    /// </summary>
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

    public List<EExitMode> ExitModes => [];

    /// <summary>
    /// 255 for both entry descriptors; AMC1_42 returns 0.
    /// </summary>
    public int MaxAddress => 255;

    public bool BlockedRay => true;

    /// <summary>
    /// All three device type members name AMC1_42Entry2. Each list member creates a new list on
    /// every read.
    /// </summary>
    public List<EDeviceType> DeviceTypes => [EDeviceType.AMC1_42Entry2];

    public List<EDeviceType> UnknownDeviceTypes => [EDeviceType.AMC1_42Entry2];

    public EDeviceType ExDeviceType => EDeviceType.AMC1_42Entry2;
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
    /// No power draw here; AMC1_42 reports 7.0.
    /// </summary>
    public decimal ConsumptionValue => 0.0M;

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
    /// Only None, which matches DefaultAlarm, against None and Fire2 on AMC1_42.
    /// </summary>
    public List<EAlarm> AlarmResponseModes => [EAlarm.None];
}
