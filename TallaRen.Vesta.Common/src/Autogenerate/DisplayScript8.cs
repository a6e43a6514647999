/*
 * Describes one device model as a fixed set of IDeviceInfo answers: each member is an
 * expression-bodied getter that returns a constant, so the type holds no state and every instance
 * answers alike. No member reads another, so callers may query them in any order.
 */
using System.Collections.Generic;
using TallaRen.Vesta.Common.Interfaces;
using TallaRen.Vesta.Common.Enums;

namespace TallaRen.Vesta.Common.Autogenerate;

public sealed class DisplayScript8 : IDeviceInfo
{
    /// <summary>
    /// MinSerialNumber and MaxSerialNumber are both 7, so this numeric range admits exactly one
    /// value. The display strings beside them span 15500000 to 15599999. Nothing here derives
    /// either pair from the other, so a change to one pair leaves the other untouched.
    /// </summary>
    public int MinSerialNumber => 7;
    public string ViewMinSerialNumber => "15500000";
    public int MaxSerialNumber => 7;
    public string ViewMaxSerialNumber => "15599999";
    public bool HasChildrenDevice => false;
    public int MaxChildrenDevice => 0;
    public EDeviceMode Mode => EDeviceMode.Exit;
    public int MinCountNoAddressDevice => 0;
    public int MaxCountNoAddressDevice => 0;
    public string TypeString => "aso";
    public string? SensorType => null;
    public string SvgSourse => "SignBoard";
    public string Mask => "D8";
    /// <summary>
    /// Shares the 155 prefix of the display strings and ends in 7, the same digit as the numeric
    /// serial bounds; the string is returned exactly as written, with no formatting applied in this
    /// type.
    /// </summary>
    public string NullMask => "155XXXX7";
    public bool EnabledState => true;
    public bool EditEntrySignal => false;
    public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.Fire;
    public bool EditTypeEntry => false;
    public ETypeEntry DefaultTypeEntry => ETypeEntry.Firefighter;
    public bool EditExitSignal => true;
    public EExitTypeSignal DefaultExitTypeSignal => EExitTypeSignal.OnStart;
    public bool EditDeviceActive => true;
    public bool DefaultDeviceActive => false;
    public bool VisibleAutoRearm => false;
    public bool DefaultAutoRearm => false;
    public bool VisibleResetShl => false;
    public bool VisibleInvertAlarm => true;
    public bool VisibleDeviceBreak => false;
    public bool VisibleDeviceShort => false;
    
    public bool VisibleEditAlarm => true;
    public bool EditDeviceAlarm => false;
    /// <summary>
    /// EAlarm.None is also the first entry of AlarmResponseModes at the end of the type, so this
    /// default is one of the listed choices.
    /// </summary>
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
    /// A new list is built on every read, so a caller that adds or removes entries changes only its
    /// own copy, and two reads never return the same instance. The same holds for every List
    /// property in this type.
    /// </summary>
    public List<EExitMode> ExitModes => new List<EExitMode> { EExitMode.Off, EExitMode.On };
    /// <summary>
    /// 255 equals byte.MaxValue, the largest value of the type used for SubType below.
    /// </summary>
    public int MaxAddress => 255;

    public bool BlockedRay => true;
    
    /// <summary>
    /// DeviceTypes, UnknownDeviceTypes and ExDeviceType all name only DisplayScript8, so the three
    /// members agree on a single model.
    /// </summary>
    public List<EDeviceType> DeviceTypes => new List<EDeviceType> { EDeviceType.DisplayScript8 };
    public List<EDeviceType> UnknownDeviceTypes => new List<EDeviceType> { EDeviceType.DisplayScript8 };
    public EDeviceType ExDeviceType => EDeviceType.DisplayScript8;
    
    public bool IsNeedCheckNoAddressDevice => false;
    /// <summary>
    /// MinTempFire, MaxTempFire and TempFireDefault are all 0, as are MaxFlowRate and
    /// MaxFlowSensitivity below, so any span taken from these bounds has zero width.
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
    public decimal ConsumptionValue => 0.0m;
    public bool EditOnPowerOff => false;
    public bool EditPreDust => false;
    public ESlowComp SlowComp => ESlowComp.Fast;
    public int MaxFlowRate => 0;
    public double MaxFlowSensitivity => 0;
    public bool InternalLedOff => false;
    public bool NeedsPowerOnAndActiveModeValidation => false;
    public bool EditActiveMode => true;
    public bool EditPassiveMode => true;
    public ELightMode DefaultLightMode => ELightMode.Off;
    public List<EAlarm> AlarmResponseModes => new List<EAlarm> { EAlarm.None, EAlarm.Fire2 };

    
}
