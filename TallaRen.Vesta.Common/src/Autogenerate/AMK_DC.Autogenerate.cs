/*
 * Describes one device kind through IDeviceInfo, and every member only returns a fixed value. The
 * values cover its serial number bounds with their display strings, which settings are shown or
 * editable and their defaults, the allowed exit and alarm-response modes, and the device types it
 * matches. No property holds state or reads another, so members can be read in any order. Each
 * list property is an expression body that builds a new list on every read, so a caller that
 * changes one list affects no other caller.
 */
using System.Collections.Generic;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate;

public sealed class AMK_DC : IDeviceInfo
{
    /// <summary>
    /// The range 15000000 to 15479999 holds 480000 numbers counting both ends. The View strings
    /// repeat the same bounds as text and must be kept in step by hand if either changes.
    /// </summary>
    public int MinSerialNumber => 15000000;
    public string ViewMinSerialNumber => "15000000";
    public int MaxSerialNumber => 15479999;
    public string ViewMaxSerialNumber => "15479999";
    /// <summary>
    /// The false flag and the 0 limit agree: this kind has no child devices.
    /// </summary>
    public bool HasChildrenDevice => false;
    public int MaxChildrenDevice => 0;
    public EDeviceMode Mode => EDeviceMode.Exit;
    /// <summary>
    /// The minimum and maximum are both 1, so the count of no-address devices is fixed at one.
    /// </summary>
    public int MinCountNoAddressDevice => 1;
    public int MaxCountNoAddressDevice => 1;
    public string TypeString => "amkdc";
    public string SensorType => null;
    public string SvgSourse => "Module";
    public string Mask => "D8";
    public string NullMask => "15XXXXXX";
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
    public bool VisibleNoFailureIfOff => true;
    public bool DefaultNoFailureIfOff => false;
    public bool VisibleNoFailureIfOn => true;
    public bool EditNoFailureIfOn => true;
    public bool DefaultNoFailureIfOn => false;
    public bool VisibleNoFailureIfZoneAlarm => true;
    public bool VisibleAlarmAfterBad => false;
    public bool DefaultEnableAlarmAfterBad => false;
    public bool IsNeedCheckDeviceInRayA => false;
    public bool DragDeviceInRayA => false;
    public bool IsNeedCheckDeviceInRayC => false;
    public bool DragDeviceInRayC => false;
    public bool DropDeviceInGeneralGroup => false;
    public bool EntryKeyboardDevice => false;
    public bool EntryAccessKeyDevice => false;
    public bool ExitKeyboardDevice => true;
    public bool ExitAccessKeyDevice => true;
    public bool PowerKeyboardDevice => false;
    public bool FailureKeyboardDevice => false;
    /// <summary>
    /// Three exit modes are offered, Blink included. AMR1_04Exit1 offers only Off and On.
    /// </summary>
    public List<EExitMode> ExitModes => new() {EExitMode.Off, EExitMode.On, EExitMode.Blink};
    public int MaxAddress => 255;
    public bool BlockedRay => true;
    /// <summary>
    /// Both lists name AMC_22_A as well as AMK_DC, while ExDeviceType names AMK_DC alone.
    /// </summary>
    public List<EDeviceType> DeviceTypes => new(){EDeviceType.AMC_22_A, EDeviceType.AMK_DC};
    public List<EDeviceType> UnknownDeviceTypes => new(){EDeviceType.AMC_22_A, EDeviceType.AMK_DC};
    public EDeviceType ExDeviceType => EDeviceType.AMK_DC;
    public bool IsNeedCheckNoAddressDevice => false;
    public int MinTempFire => 0;
    public int MaxTempFire => 0;
    public int TempFireDefault => 0;
    public bool EditNoBadNet => false;
    public byte SubType => 0;
    public bool IsChildrenPanel => true;
    public bool NeedsDeviceType => false;
    public bool CanEditDescription => true;
    public bool IsSerialNumberEditable => false;
    public bool IsChildrenReadOnly => false;
    /// <summary>
    /// Consumption is zero here, unlike AMR1_04, which returns 7.0.
    /// </summary>
    public decimal ConsumptionValue => 0.0m;
    public bool EditOnPowerOff => true;
    public bool EditPreDust => false;
    public ESlowComp SlowComp => ESlowComp.Fast;
    public int MaxFlowRate => 0;
    public double MaxFlowSensitivity => 0;
    public bool InternalLedOff => false;
    public bool NeedsPowerOnAndActiveModeValidation => false;
    public bool EditActiveMode => true;
    public bool EditPassiveMode => true;
    public ELightMode DefaultLightMode => ELightMode.Off;
    /// <summary>
    /// The alarm-response list is rebuilt on each read, like the other lists.
    /// </summary>
    public List<EAlarm> AlarmResponseModes => new(){EAlarm.None, EAlarm.Fire2};
}
