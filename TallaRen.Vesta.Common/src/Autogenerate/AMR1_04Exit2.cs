/*
 * Describes one exit-mode device variant through the IDeviceInfo interface, where every member is
 * an expression-bodied getter returning a constant or a newly built list. The class has no fields,
 * so instances share no state and the getters can be read in any order, any number of times. Its
 * serial number bounds of 1, the digit 1 ending NullMask and the enum member AMR1_04Exit2 are what
 * set it apart from AMR1_04Exit3 and AMR1_04Exit4 in this document.
 */
using System.Collections.Generic;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate;

public sealed class AMR1_04Exit2 : IDeviceInfo
{
/// <summary>
/// Min and max serial number are both 1, so the numeric range holds a single value; the View
/// strings below are separate constants and are not computed from these ints.
/// </summary>
public int MinSerialNumber => 1;

public string ViewMinSerialNumber => "16100000";

public int MaxSerialNumber => 1;

public string ViewMaxSerialNumber => "16199999";

public bool HasChildrenDevice => false;

public int MaxChildrenDevice => 0;

public EDeviceMode Mode => EDeviceMode.Exit;

public int MinCountNoAddressDevice => 1;

public int MaxCountNoAddressDevice => 99;

public string TypeString => "am04";

public string? SensorType => null;

public string SvgSourse => "ModuleExit";

public string Mask => "D8";

/// <summary>
/// The trailing digit of this mask is the same 1 held by MinSerialNumber and MaxSerialNumber.
/// </summary>
public string NullMask => "161XXXX1";

public bool EnabledState => true;

public bool EditEntrySignal => false;

public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.Fire;

public bool EditTypeEntry => false;

public ETypeEntry DefaultTypeEntry => ETypeEntry.Firefighter;

public bool EditExitSignal => true;

public EExitTypeSignal DefaultExitTypeSignal => EExitTypeSignal.OnStart;

public bool EditDeviceActive => true;

/// <summary>
/// The active flag starts false, and EditDeviceActive being true leaves it open to change.
/// </summary>
public bool DefaultDeviceActive => false;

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

public bool DefaultNoFailureIfOff => true;

/// <summary>
/// NoFailureIfOn is neither visible nor editable here, while its default below is true.
/// </summary>
public bool VisibleNoFailureIfOn => false;

public bool EditNoFailureIfOn => false;

public bool DefaultNoFailureIfOn => true;

public bool VisibleNoFailureIfZoneAlarm => true;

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
/// Each read builds a new list, so a caller that adds or removes entries changes only its own copy;
/// it holds two entries, Off and On.
/// </summary>
public List<EExitMode> ExitModes => new List<EExitMode> { EExitMode.Off, EExitMode.On };

public int MaxAddress => 255;

public bool BlockedRay => true;

/// <summary>
/// DeviceTypes, UnknownDeviceTypes and ExDeviceType all name AMR1_04Exit2, and each list holds only
/// that one member.
/// </summary>
public List<EDeviceType> DeviceTypes => new List<EDeviceType> { EDeviceType.AMR1_04Exit2 };

public List<EDeviceType> UnknownDeviceTypes => new List<EDeviceType> { EDeviceType.AMR1_04Exit2 };

public EDeviceType ExDeviceType => EDeviceType.AMR1_04Exit2;

public bool IsNeedCheckNoAddressDevice => false;

/// <summary>
/// The minimum, maximum and default fire temperatures are all 0, so the range has zero width.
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

public bool EditOnPowerOff => true;

public bool EditPreDust => false;

public ESlowComp SlowComp => ESlowComp.Fast;

public int MaxFlowRate => 0;

public double MaxFlowSensitivity => 0.0;

public bool InternalLedOff => false;

public bool NeedsPowerOnAndActiveModeValidation => true;

public bool EditActiveMode => true;

public bool EditPassiveMode => true;

public ELightMode DefaultLightMode => ELightMode.Off;

/// <summary>
/// Like the other list getters, this returns a fresh two-element list on every read: None, which
/// matches DefaultAlarm, and Fire2.
/// </summary>
public List<EAlarm> AlarmResponseModes => new List<EAlarm> { EAlarm.None, EAlarm.Fire2 };

}
