/*
 * Describes one device model as a fixed set of IDeviceInfo answers: every member is an
 * expression-bodied getter that returns a literal, so the type keeps no state and its instances
 * are interchangeable. No member depends on another, so no call order is required.
 */
using System.Collections.Generic;
using TallaRen.Vesta.Common.Interfaces;
using TallaRen.Vesta.Common.Enums;

namespace TallaRen.Vesta.Common.Autogenerate;

public sealed class DisplayScript9 : IDeviceInfo
{
    /// <summary>
    /// Both numeric serial bounds are 8, a range of one value. The display strings span 15500000 to
    /// 15599999, the same span used by DisplayScript8 in this document, so only the numeric bounds
    /// and NullMask set the two types apart in this area.
    /// </summary>
    public int MinSerialNumber => 8;
    public string ViewMinSerialNumber => "15500000";
    public int MaxSerialNumber => 8;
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
    /// Starts with the 155 prefix of the display strings and ends in 8, matching the numeric serial
    /// bounds; the string is returned as written.
    /// </summary>
    public string NullMask => "155XXXX8";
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
    /// EAlarm.None also appears in AlarmResponseModes at the end of the type, so this default is
    /// one of the offered modes.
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
    /// A fresh list is created on each get, so edits made by a caller stay in that caller's copy
    /// and never reach later reads. Every List property here behaves this way.
    /// </summary>
    public List<EExitMode> ExitModes => new List<EExitMode> { EExitMode.Off, EExitMode.On };
    public int MaxAddress => 255;

    public bool BlockedRay => true;
    
    /// <summary>
    /// All three type members name only DisplayScript9, so they agree on one model.
    /// </summary>
    public List<EDeviceType> DeviceTypes => new List<EDeviceType> { EDeviceType.DisplayScript9 };
    public List<EDeviceType> UnknownDeviceTypes => new List<EDeviceType> { EDeviceType.DisplayScript9 };
    public EDeviceType ExDeviceType => EDeviceType.DisplayScript9;
    
    public bool IsNeedCheckNoAddressDevice => false;
    /// <summary>
    /// The fire temperature bounds and their default are all 0, as are the flow limits further
    /// down, so any span taken from these bounds has zero width.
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
    /// <summary>
    /// Returns the fixed value ESlowComp.Fast; this type has no member that switches it.
    /// </summary>
    public ESlowComp SlowComp => ESlowComp.Fast;
    public int MaxFlowRate => 0;
    public double MaxFlowSensitivity => 0;
    public bool InternalLedOff => false;
    public bool NeedsPowerOnAndActiveModeValidation => false;
    public bool EditActiveMode => true;
    public bool EditPassiveMode => true;
    public ELightMode DefaultLightMode => ELightMode.Off;
    /// <summary>
    /// Built anew on each read, like the other list members.
    /// </summary>
    public List<EAlarm> AlarmResponseModes => new List<EAlarm> { EAlarm.None, EAlarm.Fire2 };

    
}
