/*
 * Gives the fixed description of the BC_07_Ex variant through IDeviceInfo, with get-only
 * properties that return constants and keep no state. It shares its serial range, masks and most
 * flags with BC_07S and BC_07S_Ex. It differs from them in SvgSourse, DefaultLightMode, the order
 * of its type lists, ExDeviceType and SubType.
 */
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate;

public sealed class BC_07_Ex : IDeviceInfo
{
    /// <summary>
    /// Same eight-digit range as the other two classes. 14800000 through 14899999 is 100000 serials
    /// if both ends are accepted.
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
    /// <summary>
    /// This is the one class of the three that returns SirenSound instead of SirenCombo.
    /// </summary>
    public string SvgSourse => "SirenSound";
    public string Mask => "D8";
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
    public List<EExitMode> ExitModes => [EExitMode.Off, EExitMode.On];
    public int MaxAddress => 255;
    public bool BlockedRay => true;
    /// <summary>
    /// Holds the same four types as the sibling classes, but with BC_07 first and BC_07S_Ex third.
    /// Code that depends on position therefore sees a different first element here than in the
    /// siblings.
    /// </summary>
    public List<EDeviceType> DeviceTypes => [EDeviceType.BC_07, EDeviceType.BC_07_Ex, EDeviceType.BC_07S_Ex, EDeviceType.BC_07S];
    public List<EDeviceType> UnknownDeviceTypes => [EDeviceType.BC_07, EDeviceType.BC_07_Ex, EDeviceType.BC_07S_Ex, EDeviceType.BC_07S];
    /// <summary>
    /// This value is also in the list above, at index 1.
    /// </summary>
    public EDeviceType ExDeviceType => EDeviceType.BC_07_Ex;
    public bool IsNeedCheckNoAddressDevice => false;
    public int MinTempFire => 0;
    public int MaxTempFire => 0;
    public int TempFireDefault => 0;
    public bool EditNoBadNet => false;
    /// <summary>
    /// Set to 1, the lowest of the three values, against 2 and 3 in the sibling classes.
    /// </summary>
    public byte SubType => 1;
    public bool IsChildrenPanel => true;
    public bool NeedsDeviceType => false;
    public bool CanEditDescription => true;
    public bool IsSerialNumberEditable => false;
    public bool IsChildrenReadOnly => false;
    public decimal ConsumptionValue => 2.0M;
    public bool EditOnPowerOff => false;
    public bool EditPreDust => false;
    public ESlowComp SlowComp => ESlowComp.Fast;
    /// <summary>
    /// A flow rate of 0 and a double sensitivity of 0 are the same empty values the siblings use.
    /// </summary>
    public int MaxFlowRate => 0;
    public double MaxFlowSensitivity => 0;
    public bool InternalLedOff => false;
    public bool NeedsPowerOnAndActiveModeValidation => false;
    public bool EditActiveMode => true;
    public bool EditPassiveMode => true;
    /// <summary>
    /// Off here, whereas both sibling classes default to Permanent.
    /// </summary>
    public ELightMode DefaultLightMode => ELightMode.Off;
    /// <summary>
    /// Returns a new two-element list of None and Fire2 each time it is read, so changes a caller
    /// makes stay local.
    /// </summary>
    public List<EAlarm> AlarmResponseModes => [EAlarm.None, EAlarm.Fire2];
}
