/*
 * Describes one fixed device variant through IDeviceInfo. Each member is an expression-bodied
 * getter that returns a constant, so instances carry no state and are interchangeable. It matches
 * AMZ1_44Entry1 and AMZ1_44Entry3 except for the serial-number bounds, the last character of
 * NullMask and the enum member in the device-type properties.
 */
using System.Collections.Generic;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate;

public sealed class AMZ1_44Entry2 : IDeviceInfo
{
    /// <summary>
    /// MinSerialNumber and MaxSerialNumber are both 1, which collapses the bounds to one value.
    /// That 1 also ends NullMask.
    /// </summary>
    public int MinSerialNumber => 1;

    /// <summary>
    /// These display bounds are eight-character strings, unchanged from the sibling classes, and
    /// they match NullMask in length.
    /// </summary>
    public string ViewMinSerialNumber => "16200000";

    public int MaxSerialNumber => 1;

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
    /// Mask is two characters long. NullMask below has eight: the "162" prefix, four X positions
    /// and a final 1.
    /// </summary>
    public string Mask => "D8";

    public string NullMask => "162XXXX1";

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
    /// Because the getter uses a collection expression, every read allocates a new empty List.
    /// Edits a caller makes to the result are not seen by the next read. DeviceTypes,
    /// UnknownDeviceTypes and AlarmResponseModes behave the same way.
    /// </summary>
    public List<EExitMode> ExitModes => [];

    public int MaxAddress => 255;

    public bool BlockedRay => true;

    /// <summary>
    /// Both device-type lists contain the single member that ExDeviceType also returns.
    /// </summary>
    public List<EDeviceType> DeviceTypes => [EDeviceType.AMZ1_44Entry2];

    public List<EDeviceType> UnknownDeviceTypes => [EDeviceType.AMZ1_44Entry2];

    public EDeviceType ExDeviceType => EDeviceType.AMZ1_44Entry2;

    public bool IsNeedCheckNoAddressDevice => true;

    public int MinTempFire => 0;

    /// <summary>
    /// MinTempFire, MaxTempFire and TempFireDefault are all 0, so the range has zero width and
    /// still contains the default.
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
    /// Fire2 appears here next to None and is also the value of DefaultAlarm.
    /// </summary>
    public List<EAlarm> AlarmResponseModes => [EAlarm.None, EAlarm.Fire2];
}
