/*
 * Describes an exit-mode device variant through IDeviceInfo, with each member an expression-bodied
 * getter yielding a constant or a freshly constructed list. Because the class holds no fields, it
 * keeps no state between reads and needs no call order. Its serial number bounds of 3, the digit 3
 * ending NullMask and the enum member AMR1_04Exit4 are what differ from AMR1_04Exit2 and
 * AMR1_04Exit3 in this document.
 */
using System.Collections.Generic;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate;

public sealed class AMR1_04Exit4 : IDeviceInfo
{
/// <summary>
/// MinSerialNumber and MaxSerialNumber are both 3, so the range covers exactly one value; the View
/// strings are separate constants and are not derived from them.
/// </summary>
public int MinSerialNumber => 3;

public string ViewMinSerialNumber => "16100000";

public int MaxSerialNumber => 3;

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
/// The final digit of this mask is 3, matching MinSerialNumber and MaxSerialNumber.
/// </summary>
public string NullMask => "161XXXX3";

public bool EnabledState => true;

public bool EditEntrySignal => false;

public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.Fire;

public bool EditTypeEntry => false;

public ETypeEntry DefaultTypeEntry => ETypeEntry.Firefighter;

public bool EditExitSignal => true;

public EExitTypeSignal DefaultExitTypeSignal => EExitTypeSignal.OnStart;

public bool EditDeviceActive => true;

/// <summary>
/// The active flag defaults to false and remains editable through EditDeviceActive.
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
/// NoFailureIfOn is not visible and not editable, and its default is true.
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
/// Every access returns a newly built list, so mutating one result leaves later reads unaffected;
/// it contains Off and On.
/// </summary>
public List<EExitMode> ExitModes => new List<EExitMode> { EExitMode.Off, EExitMode.On };

public int MaxAddress => 255;

public bool BlockedRay => true;

/// <summary>
/// DeviceTypes, UnknownDeviceTypes and ExDeviceType all name AMR1_04Exit4, and each list contains
/// only that member.
/// </summary>
public List<EDeviceType> DeviceTypes => new List<EDeviceType> { EDeviceType.AMR1_04Exit4 };

public List<EDeviceType> UnknownDeviceTypes => new List<EDeviceType> { EDeviceType.AMR1_04Exit4 };

public EDeviceType ExDeviceType => EDeviceType.AMR1_04Exit4;

public bool IsNeedCheckNoAddressDevice => false;

/// <summary>
/// All three fire temperature values are 0, so minimum, maximum and default coincide.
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
/// On each read this creates a new two-element list, holding None, which is also DefaultAlarm, and
/// Fire2.
/// </summary>
public List<EAlarm> AlarmResponseModes => new List<EAlarm> { EAlarm.None, EAlarm.Fire2 };

}
