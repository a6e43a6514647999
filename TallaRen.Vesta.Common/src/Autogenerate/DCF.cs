/*
 * Describes one device kind as a fixed set of read-only values behind IDeviceInfo. Every member is
 * an expression-bodied property that returns a constant or a freshly built list, so the class
 * holds no state and its members can be read in any order. The values cover the serial number
 * range and its masks, which settings are shown, editable or defaulted, the address limit, and the
 * device type codes this kind answers to.
 */
namespace TallaRen.Vesta.Common.Autogenerate;
using System.Collections.Generic;
using System.Text.Json;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

public sealed class DCF : IDeviceInfo
{
	/// <summary>
	/// The bounds span 100000 serials, 10200000 through 10299999. The View strings carry the same
	/// numbers as text, and NullMask keeps their shared leading 102 followed by five placeholder
	/// characters.
	/// </summary>
	public int MinSerialNumber => 10200000;
	public string? ViewMinSerialNumber => "10200000";
	public int MaxSerialNumber => 10299999;
	public string? ViewMaxSerialNumber => "10299999";
	/// <summary>
	/// No children are allowed, and MaxChildrenDevice is 0 to match.
	/// </summary>
	public bool HasChildrenDevice => false;
	public int MaxChildrenDevice => 0;
	public EDeviceMode Mode => EDeviceMode.Keyboard;
	public int MinCountNoAddressDevice => 0;
	public int MaxCountNoAddressDevice => 0;
	public string? TypeString => "DCF";
	public string? SensorType => null;
	public string? SvgSourse => "Keyboard";
	public string? Mask => "D8";
	public string? NullMask => "102XXXXX";
	public bool EnabledState => true;
	/// <summary>
	/// Each Edit flag in this block is false while the Default property beside it still supplies a
	/// value, for example Fire for the entry signal and true for device active.
	/// </summary>
	public bool EditEntrySignal => false;
	public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.Fire;
	public bool EditTypeEntry => false;
	public ETypeEntry DefaultTypeEntry => ETypeEntry.Firefighter;
	public bool EditExitSignal => false;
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
	public bool VisibleActiveTime => false;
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
	public bool DropDeviceInGeneralGroup => false;
	public bool EntryKeyboardDevice => false;
	public bool EntryAccessKeyDevice => false;
	public bool ExitKeyboardDevice => false;
	public bool ExitAccessKeyDevice => false;
	public bool PowerKeyboardDevice => false;
	public bool FailureKeyboardDevice => false;
	/// <summary>
	/// ExitModes, DeviceTypes, UnknownDeviceTypes and AlarmResponseModes each build a new list on
	/// every read. A caller that changes a returned list does not change what the next read gets.
	/// ExitModes is always empty.
	/// </summary>
	public List<EExitMode> ExitModes => new List<EExitMode>();
	public int MaxAddress => 127;
	public bool BlockedRay => true;
	/// <summary>
	/// DeviceTypes, UnknownDeviceTypes and ExDeviceType all name the single code DCF, so the
	/// extended type is the same as the plain one.
	/// </summary>
	public List<EDeviceType> DeviceTypes => new List<EDeviceType> { EDeviceType.DCF };
	public List<EDeviceType> UnknownDeviceTypes => new List<EDeviceType> { EDeviceType.DCF };
	public EDeviceType ExDeviceType => EDeviceType.DCF;
	public bool IsNeedCheckNoAddressDevice => false;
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
	public decimal ConsumptionValue => 0.0M;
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
	/// Two response modes are offered, None and Fire2, and None is also the DefaultAlarm above.
	/// </summary>
	public List<EAlarm> AlarmResponseModes => new List<EAlarm> { EAlarm.None, EAlarm.Fire2 };
}
