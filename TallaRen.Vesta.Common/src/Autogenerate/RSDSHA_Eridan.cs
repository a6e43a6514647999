/*
 * Supplies the fixed description of the RSDSHA_Eridan device model through IDeviceInfo: its serial
 * range and display strings, default signal and alarm settings, which options are visible or
 * editable, related device types and limits. Every member is an expression-bodied property
 * returning a constant or a newly built list. An instance keeps no state, so reads need no
 * particular order.
 */
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate;

public sealed class RSDSHA_Eridan : IDeviceInfo
{
    /// <summary>
    /// The range 9500000 to 9599999 holds 100000 serial numbers, varying only in the last five of
    /// eight digits. The View strings give the same bounds zero-padded to eight digits, as the D8
    /// numeric format string does.
    /// </summary>
    public int MinSerialNumber => 9500000;

    public string ViewMinSerialNumber => "09500000";

    public int MaxSerialNumber => 9599999;

    public string ViewMaxSerialNumber => "09599999";

    public bool HasChildrenDevice => false;

    public int MaxChildrenDevice => 0;

    public EDeviceMode Mode => EDeviceMode.Entry;

    public int MinCountNoAddressDevice => 0;

    public int MaxCountNoAddressDevice => 0;

    public string TypeString => "ipr";

    public string? SensorType => null;

    public string SvgSourse => "ManualCall";

    public string Mask => "D8";

    /// <summary>
    /// The prefix 095 is shared by every padded serial in the range from 09500000 to 09599999; each
    /// X marks one of the five digits that vary.
    /// </summary>
    public string NullMask => "095XXXXX";

    public bool EnabledState => true;

    public bool EditEntrySignal => true;

    public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.StartDelay;

    /// <summary>
    /// Entry type editing is off, so DefaultTypeEntry is the only value this class offers for it;
    /// exit signal and device-active editing are also off, each paired with a default.
    /// </summary>
    public bool EditTypeEntry => false;

    public ETypeEntry DefaultTypeEntry => ETypeEntry.Starting;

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
    /// Dragging into rays A and C returns false here, as in RSDSHA_Ex, whereas RSDSHA returns true
    /// for both.
    /// </summary>
    public bool DragDeviceInRayA => false;

    public bool IsNeedCheckDeviceInRayC => false;

    public bool DragDeviceInRayC => false;

    public bool DropDeviceInGeneralGroup => true;

    public bool EntryKeyboardDevice => true;

    public bool EntryAccessKeyDevice => true;

    public bool ExitKeyboardDevice => false;

    public bool ExitAccessKeyDevice => false;

    public bool PowerKeyboardDevice => false;

    public bool FailureKeyboardDevice => false;

    /// <summary>
    /// The collection expression yields a new empty List on every read, so changes a caller makes
    /// to one result do not carry over to the next.
    /// </summary>
    public List<EExitMode> ExitModes => [];

    public int MaxAddress => 255;

    public bool BlockedRay => true;

    /// <summary>
    /// The order starts with the Ex variant, matching RSDSHA_Ex, while RSDSHA lists itself first;
    /// membership is the same across all three classes. UnknownDeviceTypes keeps this order and
    /// then adds FDMSHA_Ex, FDMSHA_Eridan and FDMSHA.
    /// </summary>
    public List<EDeviceType> DeviceTypes => [ EDeviceType.RSDSHA_Ex, EDeviceType.RSDSHA, EDeviceType.RSDSHA_Eridan ];

    public List<EDeviceType> UnknownDeviceTypes => [ EDeviceType.RSDSHA_Ex, EDeviceType.RSDSHA, EDeviceType.RSDSHA_Eridan, EDeviceType.FDMSHA_Ex, EDeviceType.FDMSHA_Eridan, EDeviceType.FDMSHA ];

    /// <summary>
    /// This points to the sibling RSDSHA_Ex type, not to RSDSHA_Eridan.
    /// </summary>
    public EDeviceType ExDeviceType => EDeviceType.RSDSHA_Ex;

    public bool IsNeedCheckNoAddressDevice => false;

    public int MinTempFire => 0;

    public int MaxTempFire => 0;

    public int TempFireDefault => 0;

    public bool EditNoBadNet => false;

    /// <summary>
    /// The value is 5 here, 1 in RSDSHA and 3 in RSDSHA_Ex.
    /// </summary>
    public byte SubType => 5;


    public bool IsChildrenPanel => true;

    public bool NeedsDeviceType => false;

    public bool CanEditDescription => true;

    public bool IsSerialNumberEditable => false;

    public bool IsChildrenReadOnly => false;

    /// <summary>
    /// The value is 2.0, the same as RSDSHA_Ex, against 1.5 for RSDSHA.
    /// </summary>
    public decimal ConsumptionValue => 2.0m;

    public bool EditOnPowerOff => false;

    public bool EditPreDust => false;

    public ESlowComp SlowComp => ESlowComp.Fast;

    public int MaxFlowRate => 0;

    public double MaxFlowSensitivity => 0;

    /// <summary>
    /// This returns false, as in RSDSHA_Ex; RSDSHA returns true.
    /// </summary>
    public bool InternalLedOff => false;

    public bool NeedsPowerOnAndActiveModeValidation => false;

    public bool EditActiveMode => false;

    public bool EditPassiveMode => false;

    public ELightMode DefaultLightMode => ELightMode.Off;

    /// <summary>
    /// The list holds None, which equals DefaultAlarm, and Fire2. It is built anew on each read.
    /// </summary>
    public List<EAlarm> AlarmResponseModes => [EAlarm.None, EAlarm.Fire2];
}
