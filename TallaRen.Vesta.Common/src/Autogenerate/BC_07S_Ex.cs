/*
 * Gives the fixed description of the BC_07S_Ex variant to code that works through IDeviceInfo,
 * using get-only properties that return literals and no backing fields. Every value equals the one
 * in BC_07S except ExDeviceType and SubType, so the two classes can only be told apart through
 * those two members.
 */
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate;

public sealed class BC_07S_Ex : IDeviceInfo
{
    /// <summary>
    /// The bounds and their string forms are written out twice, as numbers and as text. Each pair
    /// must hold the same eight digits, because neither member is computed from the other.
    /// </summary>
    public int MinSerialNumber => 14800000;
    public string ViewMinSerialNumber => "14800000";
    public int MaxSerialNumber => 14899999;
    public string ViewMaxSerialNumber => "14899999";
    public bool HasChildrenDevice => false;
    public int MaxChildrenDevice => 0;
    public EDeviceMode Mode => EDeviceMode.Exit;
    public int MinCountNoAddressDevice => 0;
    public int MaxCountNoAddressDevice => 0;
    public string TypeString => "bc07";
    public string? SensorType => null;
    public string SvgSourse => "SirenCombo";
    public string Mask => "D8";
    /// <summary>
    /// The prefix 148 is common to every serial from 14800000 to 14899999, and X marks the five
    /// digits that change within that range.
    /// </summary>
    public string NullMask => "148XXXXX";
    public bool EnabledState => true;
    public bool EditEntrySignal => false;
    public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.Fire;
    public bool EditTypeEntry => false;
    public ETypeEntry DefaultTypeEntry => ETypeEntry.Firefighter;
    public bool EditExitSignal => true;
    public EExitTypeSignal DefaultExitTypeSignal => EExitTypeSignal.OnStart;
    public bool EditDeviceActive => false;
    public bool DefaultDeviceActive => true;
    public bool VisibleAutoRearm => false;
    public bool DefaultAutoRearm => false;
    public bool VisibleResetShl => false;
    public bool VisibleInvertAlarm => true;
    public bool VisibleDeviceBreak => false;
    public bool VisibleDeviceShort => false;
    public bool VisibleEditAlarm => true;
    public bool EditDeviceAlarm => false;
    public EAlarm DefaultAlarm => EAlarm.None;
    public bool VisibleActiveTime => true;
    public bool VisibleNoFailureIfOff => false;
    public bool DefaultNoFailureIfOff => false;
    public bool VisibleNoFailureIfOn => false;
    public bool EditNoFailureIfOn => false;
    public bool DefaultNoFailureIfOn => false;
    public bool VisibleNoFailureIfZoneAlarm => false;
    public bool VisibleAlarmAfterBad => false;
    public bool DefaultEnableAlarmAfterBad => false;
    public bool IsNeedCheckDeviceInRayA => false;
    public bool DragDeviceInRayA => false;
    public bool IsNeedCheckDeviceInRayC => false;
    public bool DragDeviceInRayC => false;
    public bool DropDeviceInGeneralGroup => true;
    public bool EntryKeyboardDevice => false;
    public bool EntryAccessKeyDevice => false;
    public bool ExitKeyboardDevice => true;
    public bool ExitAccessKeyDevice => true;
    public bool PowerKeyboardDevice => false;
    public bool FailureKeyboardDevice => false;
    /// <summary>
    /// Each read allocates a new two-item list, so callers cannot change the values that later
    /// reads return.
    /// </summary>
    public List<EExitMode> ExitModes => [EExitMode.Off, EExitMode.On];
    public int MaxAddress => 255;
    public bool BlockedRay => true;
    /// <summary>
    /// Both lists hold the same four types in the same order as in BC_07S, and this class's own
    /// ExDeviceType comes first.
    /// </summary>
    public List<EDeviceType> DeviceTypes => [EDeviceType.BC_07S_Ex, EDeviceType.BC_07_Ex, EDeviceType.BC_07, EDeviceType.BC_07S];
    public List<EDeviceType> UnknownDeviceTypes => [EDeviceType.BC_07S_Ex, EDeviceType.BC_07_Ex, EDeviceType.BC_07, EDeviceType.BC_07S];
    /// <summary>
    /// This is the only type value that separates this class from BC_07S, which returns BC_07S
    /// here.
    /// </summary>
    public EDeviceType ExDeviceType => EDeviceType.BC_07S_Ex;
    public bool IsNeedCheckNoAddressDevice => false;
    /// <summary>
    /// The minimum, maximum and default are all 0, so this range covers a single value.
    /// </summary>
    public int MinTempFire => 0;
    public int MaxTempFire => 0;
    public int TempFireDefault => 0;
    public bool EditNoBadNet => false;
    /// <summary>
    /// Set to 2, between BC_07_Ex (1) and BC_07S (3), so each of the three classes has its own
    /// number.
    /// </summary>
    public byte SubType => 2;
    public bool IsChildrenPanel => true;
    public bool NeedsDeviceType => false;
    public bool CanEditDescription => true;
    public bool IsSerialNumberEditable => false;
    public bool IsChildrenReadOnly => false;
    public decimal ConsumptionValue => 2.0M;
    public bool EditOnPowerOff => false;
    public bool EditPreDust => false;
    public ESlowComp SlowComp => ESlowComp.Fast;
    public int MaxFlowRate => 0;
    public double MaxFlowSensitivity => 0;
    public bool InternalLedOff => false;
    public bool NeedsPowerOnAndActiveModeValidation => false;
    public bool EditActiveMode => true;
    public bool EditPassiveMode => true;
    public ELightMode DefaultLightMode => ELightMode.Permanent;
    /// <summary>
    /// Like ExitModes, this returns a fresh list on each access, holding the two values None and
    /// Fire2.
    /// </summary>
    public List<EAlarm> AlarmResponseModes => [EAlarm.None, EAlarm.Fire2];
}
