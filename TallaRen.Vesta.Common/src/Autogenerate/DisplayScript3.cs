/*
 * Supplies the fixed IDeviceInfo description of one device kind as property values alone. No
 * member stores state; each getter returns a literal or builds a fresh list, so callers can read
 * in any order from any instance. Apart from the serial number, the last character of NullMask and
 * the device type entries, every value matches DisplayScript2.
 */
using System.Collections.Generic;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate;

public sealed class DisplayScript3 : IDeviceInfo
{
	/// <summary>
	/// Min and max are both 2, so the numeric serial range is that one value; the View strings are
	/// independent literals.
	/// </summary>
	public int MinSerialNumber => 2;

	public string ViewMinSerialNumber => "15500000";

	public int MaxSerialNumber => 2;

	public string ViewMaxSerialNumber => "15599999";

	public bool HasChildrenDevice => false;

	public int MaxChildrenDevice => 0;

	public EDeviceMode Mode => EDeviceMode.Exit;

	public int MinCountNoAddressDevice => 0;

	public int MaxCountNoAddressDevice => 0;

	public string TypeString => "aso";

	/// <summary>
	/// SensorType is null here, so consumers must check for null before using it as text.
	/// </summary>
	public string SensorType => null;

	public string SvgSourse => "SignBoard";

	public string Mask => "D8";

	public string NullMask => "155XXXX2";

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
	/// A collection expression in an expression-bodied getter creates a new List each time, so
	/// mutating the result never affects what later reads return.
	/// </summary>
	public List<EExitMode> ExitModes => [EExitMode.Off, EExitMode.On];

	public int MaxAddress => 255;

	public bool BlockedRay => true;

	/// <summary>
	/// DeviceTypes, UnknownDeviceTypes and ExDeviceType all name DisplayScript3, and each list
	/// getter returns a new single-item list.
	/// </summary>
	public List<EDeviceType> DeviceTypes => [EDeviceType.DisplayScript3];

	public List<EDeviceType> UnknownDeviceTypes => [EDeviceType.DisplayScript3];

	public EDeviceType ExDeviceType => EDeviceType.DisplayScript3;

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

	public decimal ConsumptionValue => 0.0m;

	public bool EditOnPowerOff => false;

	public bool EditPreDust => false;

	/// <summary>
	/// A block-bodied getter that behaves like the arrow getters: it returns ESlowComp.Fast every
	/// time.
	/// </summary>
	public ESlowComp SlowComp { get { return ESlowComp.Fast; } }

	public int MaxFlowRate => 0;

	public double MaxFlowSensitivity => 0;

	public bool InternalLedOff => false;

	public bool NeedsPowerOnAndActiveModeValidation => false;

	public bool EditActiveMode => true;

	public bool EditPassiveMode => true;

	public ELightMode DefaultLightMode => ELightMode.Off;

	/// <summary>
	/// Lists None and Fire2 as response modes; DefaultAlarm None is the first of them, and
	/// EditDeviceAlarm is false.
	/// </summary>
	public List<EAlarm> AlarmResponseModes => [EAlarm.None, EAlarm.Fire2];
}
