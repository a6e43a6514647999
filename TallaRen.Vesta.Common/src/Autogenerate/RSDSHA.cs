/*
 * Supplies the fixed description of the RSDSHA device model through IDeviceInfo: its serial number
 * range and display forms, default entry, exit and alarm settings, which options are shown or
 * editable, compatible device types and numeric limits. Every member is an expression-bodied
 * property returning a constant or a newly built list. An instance therefore holds no state, all
 * instances behave alike, and members can be read in any order.
 */
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate;

public sealed class RSDSHA : IDeviceInfo
{
    /// <summary>
    /// The range 9500000 to 9599999 spans 100000 numbers, so only the last five of eight digits
    /// vary. The View strings are these bounds padded with a leading zero to eight digits, the
    /// width the standard D8 numeric format string yields.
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
    /// The three fixed characters match the prefix shared by 09500000 and 09599999, and the five X
    /// characters stand for the digits that vary across the range.
    /// </summary>
    public string NullMask => "095XXXXX";

    public bool EnabledState => true;

    public bool EditEntrySignal => true;

    public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.StartDelay;

    /// <summary>
    /// Editing of the entry type is off, so DefaultTypeEntry is the only value this class offers
    /// for it; the exit signal and device-active flags below are paired the same way.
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
    /// Dragging into rays A and C is allowed here, while RSDSHA_Ex and RSDSHA_Eridan return false
    /// for both; the matching check flags stay false in all three.
    /// </summary>
    public bool DragDeviceInRayA => true;

    public bool IsNeedCheckDeviceInRayC => false;

    public bool DragDeviceInRayC => true;

    public bool DropDeviceInGeneralGroup => true;

    public bool EntryKeyboardDevice => true;

    public bool EntryAccessKeyDevice => true;

    public bool ExitKeyboardDevice => false;

    public bool ExitAccessKeyDevice => false;

    public bool PowerKeyboardDevice => false;

    public bool FailureKeyboardDevice => false;

    /// <summary>
    /// Each read builds a new List from the collection expression, so a caller that adds to or
    /// clears the result does not change what the next read returns. Here the list is empty.
    /// </summary>
    public List<EExitMode> ExitModes => [];

    public int MaxAddress => 255;

    public bool BlockedRay => true;

    /// <summary>
    /// This model comes first, then its Ex and Eridan variants. UnknownDeviceTypes repeats these
    /// three in the same order and appends the matching three FDMSHA variants.
    /// </summary>
    public List<EDeviceType> DeviceTypes => [ EDeviceType.RSDSHA, EDeviceType.RSDSHA_Ex, EDeviceType.RSDSHA_Eridan];

    public List<EDeviceType> UnknownDeviceTypes => [ EDeviceType.RSDSHA, EDeviceType.RSDSHA_Ex, EDeviceType.RSDSHA_Eridan, EDeviceType.FDMSHA, EDeviceType.FDMSHA_Ex, EDeviceType.FDMSHA_Eridan ];

    /// <summary>
    /// All three RSDSHA classes in this set return RSDSHA_Ex here, including RSDSHA_Ex itself.
    /// </summary>
    public EDeviceType ExDeviceType => EDeviceType.RSDSHA_Ex;

    public bool IsNeedCheckNoAddressDevice => false;

    public int MinTempFire => 0;

    public int MaxTempFire => 0;

    public int TempFireDefault => 0;

    public bool EditNoBadNet => false;

    /// <summary>
    /// The value is 1 here, 3 in RSDSHA_Ex and 5 in RSDSHA_Eridan. It is one of the few members
    /// that differ among the three models sharing this serial range.
    /// </summary>
    public byte SubType => 1;


    public bool IsChildrenPanel => true;

    public bool NeedsDeviceType => false;

    public bool CanEditDescription => true;

    public bool IsSerialNumberEditable => false;

    public bool IsChildrenReadOnly => false;

    /// <summary>
    /// The value is 1.5 here and 2.0 in both the Ex and Eridan classes; the decimal type keeps it
    /// exact.
    /// </summary>
    public decimal ConsumptionValue => 1.5m;

    public bool EditOnPowerOff => false;

    public bool EditPreDust => false;

    public ESlowComp SlowComp => ESlowComp.Fast;

    public int MaxFlowRate => 0;

    public double MaxFlowSensitivity => 0;

    /// <summary>
    /// Of the three RSDSHA classes, only this one returns true; the Ex and Eridan classes return
    /// false.
    /// </summary>
    public bool InternalLedOff => true;

    public bool NeedsPowerOnAndActiveModeValidation => false;

    public bool EditActiveMode => false;

    public bool EditPassiveMode => false;

    public ELightMode DefaultLightMode => ELightMode.Off;

    /// <summary>
    /// DefaultAlarm None is the first entry, so the default is one of the listed responses. Like
    /// the other list members, it is rebuilt on every read.
    /// </summary>
    public List<EAlarm> AlarmResponseModes => [EAlarm.None, EAlarm.Fire2];
}
