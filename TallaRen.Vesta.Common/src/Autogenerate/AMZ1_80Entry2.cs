/*
 * Describes one device variant as constant answers to IDeviceInfo. Every property is
 * expression-bodied, so the class holds no state, every instance returns the same values, and
 * callers can read the properties in any order.
 */
using System.Collections.Generic;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate;

public sealed class AMZ1_80Entry2 : IDeviceInfo
{
	/// <summary>
	/// Min and max serial number are both 1, so the numeric range is that single value. The View
	/// strings are separate display text and are not computed from these ints.
	/// </summary>
	public int MinSerialNumber => 1;
	public string ViewMinSerialNumber => "16000000";

	public int MaxSerialNumber => 1;
	public string ViewMaxSerialNumber => "16099999";

	public bool HasChildrenDevice => false;

	public int MaxChildrenDevice => 0;

	public EDeviceMode Mode => EDeviceMode.Entry;

	public int MinCountNoAddressDevice => 1;

	public int MaxCountNoAddressDevice => 10;

	public string TypeString => "am80";

	/// <summary>
	/// Returns null, so any code that reads SensorType for this variant must cope with a missing
	/// value.
	/// </summary>
	public string SensorType => null;

	public string SvgSourse => "ModuleEntry";

	public string Mask => "D8";

	/// <summary>
	/// The last character, 1, matches MinSerialNumber and MaxSerialNumber in this class.
	/// </summary>
	public string NullMask => "160XXXX1";

	public bool EnabledState => true;

	public bool EditEntrySignal => true;

	public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.AutoOffStop;

	public bool EditTypeEntry => true;

	public ETypeEntry DefaultTypeEntry => ETypeEntry.Technological;

	/// <summary>
	/// Exit signal editing is off, but a default is still supplied, so DefaultExitTypeSignal reads
	/// as OnStart even though it cannot be changed.
	/// </summary>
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

	public bool EditDeviceAlarm => false;

	public EAlarm DefaultAlarm => EAlarm.None;

	public bool VisibleActiveTime => false;

	public bool VisibleNoFailureIfOff => false;

	public bool DefaultNoFailureIfOff => false;

	public bool VisibleNoFailureIfOn => false;

	public bool EditNoFailureIfOn => false;

	public bool DefaultNoFailureIfOn => false;

	public bool VisibleNoFailureIfZoneAlarm => false;

	public bool VisibleAlarmAfterBad => true;

	public bool DefaultEnableAlarmAfterBad => false;

	public bool IsNeedCheckDeviceInRayA => true;

	public bool DragDeviceInRayA => true;

	public bool IsNeedCheckDeviceInRayC => true;

	public bool DragDeviceInRayC => true;

	public bool DropDeviceInGeneralGroup => true;

	public bool EntryKeyboardDevice => true;

	public bool EntryAccessKeyDevice => true;

	public bool ExitKeyboardDevice => false;

	public bool ExitAccessKeyDevice => false;

	public bool PowerKeyboardDevice => false;

	public bool FailureKeyboardDevice => true;

	/// <summary>
	/// Each read builds a new empty list, so this variant offers no exit modes. A caller that adds
	/// to the result does not change what the next read returns.
	/// </summary>
	public List<EExitMode> ExitModes => new();

	public int MaxAddress => 255;

	public bool BlockedRay => true;

	/// <summary>
	/// DeviceTypes, UnknownDeviceTypes and ExDeviceType all name AMZ1_80Entry2 alone. Each list
	/// read allocates a fresh one-element list.
	/// </summary>
	public List<EDeviceType> DeviceTypes => new() { EDeviceType.AMZ1_80Entry2 };

	public List<EDeviceType> UnknownDeviceTypes => new() { EDeviceType.AMZ1_80Entry2 };

	public EDeviceType ExDeviceType => EDeviceType.AMZ1_80Entry2;

	public bool IsNeedCheckNoAddressDevice => false;

	/// <summary>
	/// Minimum, maximum and default fire temperature are all 0, so this range also collapses to one
	/// value.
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

	public double MaxFlowSensitivity => 0.0;

	public bool InternalLedOff => false;

	public bool NeedsPowerOnAndActiveModeValidation => false;

	public bool EditActiveMode => false;

	public bool EditPassiveMode => false;

	public ELightMode DefaultLightMode => ELightMode.Off;

	/// <summary>
	/// Builds a fresh list on every read, holding only EAlarm.None, the same value as DefaultAlarm.
	/// </summary>
	public List<EAlarm> AlarmResponseModes => new() { EAlarm.None };
}
