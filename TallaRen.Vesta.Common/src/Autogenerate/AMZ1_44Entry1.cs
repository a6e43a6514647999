/*
 * Describes one fixed device variant through IDeviceInfo. Every member is an expression-bodied
 * getter that returns a constant, so the class holds no state and any two instances answer the
 * same way. It sits beside AMZ1_44Entry2 and AMZ1_44Entry3, which share these values except for
 * the serial-number bounds, the last character of NullMask and the enum member named in the
 * device-type properties.
 */
using System.Collections.Generic;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate;

public sealed class AMZ1_44Entry1 : IDeviceInfo
{
    /// <summary>
    /// MinSerialNumber and MaxSerialNumber are both 0, so the two bounds pin a single value. The
    /// same 0 is the final character of NullMask.
    /// </summary>
    public int MinSerialNumber => 0;

    /// <summary>
    /// The view bounds are strings, not numbers, and the sibling classes use them unchanged. Both
    /// are eight characters long, the same length as NullMask.
    /// </summary>
    public string ViewMinSerialNumber => "16200000";

    public int MaxSerialNumber => 0;

    public string ViewMaxSerialNumber => "16299997";

    public bool HasChildrenDevice => false;

    public int MaxChildrenDevice => 0;

    public EDeviceMode Mode => EDeviceMode.Entry;

    public int MinCountNoAddressDevice => 1;

    public int MaxCountNoAddressDevice => 32;

    public string TypeString => "am44in";

    public string? SensorType => null;

    public string SvgSourse => "ModuleEntry"; // Файл -(имя файла без расширения)SVG

    /// <summary>
    /// Mask is a two-character string. NullMask below is eight characters: a fixed "162" prefix,
    /// four X positions and a trailing 0.
    /// </summary>
    public string Mask => "D8";

    public string NullMask => "162XXXX0";

    public bool EnabledState => true;

    public bool EditEntrySignal => true;

    public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.Fire;

    public bool EditTypeEntry => true;

    public ETypeEntry DefaultTypeEntry => ETypeEntry.Firefighter;

    public bool EditExitSignal => false;

    public EExitTypeSignal DefaultExitTypeSignal => EExitTypeSignal.OnStart;

    public bool EditDeviceActive => true;

    public bool DefaultDeviceActive => false;

    public bool VisibleAutoRearm => true;

    public bool DefaultAutoRearm => false;

    public bool VisibleResetShl => true;

    public bool VisibleInvertAlarm => true;

    public bool VisibleDeviceBreak => true;

    public bool VisibleDeviceShort => true;

    public bool VisibleEditAlarm => true;

    public bool EditDeviceAlarm => true;

    public EAlarm DefaultAlarm => EAlarm.Fire2;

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

    public bool DragDeviceInRayA => true;

    public bool IsNeedCheckDeviceInRayC => false;

    public bool DragDeviceInRayC => true;

    public bool DropDeviceInGeneralGroup => true;

    public bool EntryKeyboardDevice => true;

    public bool EntryAccessKeyDevice => true;

    public bool ExitKeyboardDevice => false;

    public bool ExitAccessKeyDevice => false;

    public bool PowerKeyboardDevice => false;

    public bool FailureKeyboardDevice => true;

    /// <summary>
    /// A collection-expression getter builds a new List on each read. ExitModes therefore returns a
    /// fresh empty list every time, and changes a caller makes to it do not carry into later reads.
    /// The same holds for DeviceTypes, UnknownDeviceTypes and AlarmResponseModes.
    /// </summary>
    public List<EExitMode> ExitModes => [];

    public int MaxAddress => 255;

    public bool BlockedRay => true;

    /// <summary>
    /// DeviceTypes and UnknownDeviceTypes each hold one element, the same member that ExDeviceType
    /// returns.
    /// </summary>
    public List<EDeviceType> DeviceTypes => [EDeviceType.AMZ1_44Entry1];

    public List<EDeviceType> UnknownDeviceTypes => [EDeviceType.AMZ1_44Entry1];

    public EDeviceType ExDeviceType => EDeviceType.AMZ1_44Entry1;

    public bool IsNeedCheckNoAddressDevice => true;

    public int MinTempFire => 0;

    /// <summary>
    /// MinTempFire, MaxTempFire and TempFireDefault are all 0, so the default lies inside a range
    /// of width zero.
    /// </summary>
    public int MaxTempFire => 0;

    public int TempFireDefault => 0;

    public bool EditNoBadNet => false;

    public byte SubType => 0;

    public bool IsChildrenPanel => false;

    public bool NeedsDeviceType => false;

    public bool CanEditDescription => true;

    public bool IsSerialNumberEditable => false;

    public bool IsChildrenReadOnly => false;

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
    /// The list holds None and Fire2, and Fire2 is also the value of DefaultAlarm.
    /// </summary>
    public List<EAlarm> AlarmResponseModes => [EAlarm.None, EAlarm.Fire2];
}
