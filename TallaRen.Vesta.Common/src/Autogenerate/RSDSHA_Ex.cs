/*
 * Supplies the fixed description of the RSDSHA_Ex device model through IDeviceInfo: its serial
 * range and display strings, default entry, exit and alarm settings, option visibility and
 * editability, related device types and limits. Every member is an expression-bodied property
 * returning a constant or a fresh list. Instances hold no state, so any instance serves, and
 * members can be read in any order.
 */
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate;

public sealed class RSDSHA_Ex : IDeviceInfo
{
    /// <summary>
    /// The range 9500000 to 9599999 covers 100000 numbers, with only the last five of eight digits
    /// changing. The View strings are the same bounds zero-padded to eight digits, which is the
    /// width the D8 numeric format string yields.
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
    /// The 095 prefix is common to 09500000 through 09599999, and the five X characters stand in
    /// for the varying digits.
    /// </summary>
    public string NullMask => "095XXXXX";

    public bool EnabledState => true;

    public bool EditEntrySignal => true;

    public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.StartDelay;

    /// <summary>
    /// Entry type editing is off, so DefaultTypeEntry is the only value this class offers for it;
    /// the exit signal and device-active settings below are likewise fixed by their defaults.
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
    /// Dragging into rays A and C is disabled here, as in RSDSHA_Eridan, while RSDSHA enables both.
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
    /// Each read returns a new empty List from the collection expression, so callers cannot change
    /// what later reads see.
    /// </summary>
    public List<EExitMode> ExitModes => [];

    public int MaxAddress => 255;

    public bool BlockedRay => true;

    /// <summary>
    /// The list is identical, element for element, to the one in RSDSHA_Eridan, with this type
    /// first. UnknownDeviceTypes adds the three FDMSHA variants in the same Ex, Eridan, base order.
    /// </summary>
    public List<EDeviceType> DeviceTypes => [ EDeviceType.RSDSHA_Ex, EDeviceType.RSDSHA, EDeviceType.RSDSHA_Eridan ];

    public List<EDeviceType> UnknownDeviceTypes => [ EDeviceType.RSDSHA_Ex, EDeviceType.RSDSHA, EDeviceType.RSDSHA_Eridan, EDeviceType.FDMSHA_Ex, EDeviceType.FDMSHA_Eridan, EDeviceType.FDMSHA ];

    /// <summary>
    /// This names this class's own type; RSDSHA and RSDSHA_Eridan also point here.
    /// </summary>
    public EDeviceType ExDeviceType => EDeviceType.RSDSHA_Ex;

    public bool IsNeedCheckNoAddressDevice => false;

    public int MinTempFire => 0;

    public int MaxTempFire => 0;

    public int TempFireDefault => 0;

    public bool EditNoBadNet => false;

    /// <summary>
    /// The value is 3 here, between 1 for RSDSHA and 5 for RSDSHA_Eridan; most other members match
    /// those classes.
    /// </summary>
    public byte SubType => 3;


    public bool IsChildrenPanel => true;

    public bool NeedsDeviceType => false;

    public bool CanEditDescription => true;

    public bool IsSerialNumberEditable => false;

    public bool IsChildrenReadOnly => false;

    /// <summary>
    /// The value is 2.0, the same as RSDSHA_Eridan and higher than the 1.5 of RSDSHA.
    /// </summary>
    public decimal ConsumptionValue => 2.0m;

    public bool EditOnPowerOff => false;

    public bool EditPreDust => false;

    public ESlowComp SlowComp => ESlowComp.Fast;

    public int MaxFlowRate => 0;

    public double MaxFlowSensitivity => 0;

    /// <summary>
    /// This returns false, as in RSDSHA_Eridan; only RSDSHA returns true.
    /// </summary>
    public bool InternalLedOff => false;

    public bool NeedsPowerOnAndActiveModeValidation => false;

    public bool EditActiveMode => false;

    public bool EditPassiveMode => false;

    public ELightMode DefaultLightMode => ELightMode.Off;

    /// <summary>
    /// None comes first and equals DefaultAlarm, with Fire2 as the second listed response. A new
    /// list is created on each read.
    /// </summary>
    public List<EAlarm> AlarmResponseModes => [EAlarm.None, EAlarm.Fire2];
}
