/*
 * Describes one device type as a fixed set of values read through IDeviceInfo. Every member is a
 * get-only, expression-bodied property that returns a constant, so an instance holds no state, any
 * two instances give the same answers, and there is no call order to respect. Its serial range,
 * masks and type lists are the same as in BC_07S_Ex and BC_07_Ex, so a change to one of these
 * shared values has to be made in all three classes.
 */
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate;

public sealed class BC_07S : IDeviceInfo
{
    /// <summary>
    /// If both ends are accepted, 14899999 - 14800000 + 1 = 100000 serials. The view strings are
    /// separate literals that are not derived from these ints, so they must be edited along with
    /// them.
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
    /// <summary>
    /// D8 is a standard .NET numeric format string that zero-pads an int to eight digits. For
    /// example, 5.ToString("D8") gives "00000005", while every serial in the range above already
    /// has eight digits.
    /// </summary>
    public string Mask => "D8";
    /// <summary>
    /// The three fixed characters are the prefix that every serial between the bounds shares, and
    /// the five X positions cover the digits that vary.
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
    /// A collection expression aimed at List builds a new list on every read, so a caller that
    /// changes the returned list changes only its own copy.
    /// </summary>
    public List<EExitMode> ExitModes => [EExitMode.Off, EExitMode.On];
    public int MaxAddress => 255;
    public bool BlockedRay => true;
    /// <summary>
    /// Lists all four related types, and ExDeviceType below is one of them. UnknownDeviceTypes
    /// repeats the same members in the same order.
    /// </summary>
    public List<EDeviceType> DeviceTypes => [EDeviceType.BC_07S_Ex, EDeviceType.BC_07_Ex, EDeviceType.BC_07, EDeviceType.BC_07S];
    public List<EDeviceType> UnknownDeviceTypes => [EDeviceType.BC_07S_Ex, EDeviceType.BC_07_Ex, EDeviceType.BC_07, EDeviceType.BC_07S];
    public EDeviceType ExDeviceType => EDeviceType.BC_07S;
    public bool IsNeedCheckNoAddressDevice => false;
    public int MinTempFire => 0;
    public int MaxTempFire => 0;
    public int TempFireDefault => 0;
    public bool EditNoBadNet => false;
    /// <summary>
    /// This value is distinct among the three classes: BC_07S_Ex uses 2 and BC_07_Ex uses 1.
    /// </summary>
    public byte SubType => 3;
    public bool IsChildrenPanel => true;
    public bool NeedsDeviceType => false;
    public bool CanEditDescription => true;
    public bool IsSerialNumberEditable => false;
    public bool IsChildrenReadOnly => false;
    /// <summary>
    /// The M suffix makes this a decimal literal, so 2.0 is stored exactly, with no binary
    /// rounding.
    /// </summary>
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
    public List<EAlarm> AlarmResponseModes => [EAlarm.None, EAlarm.Fire2];
}
