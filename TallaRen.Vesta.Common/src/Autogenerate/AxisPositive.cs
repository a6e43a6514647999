/*
 * Describes the AxisPositive device type through IDeviceInfo as a set of constant,
 * expression-bodied members. The class has no fields, so every instance reports the same values.
 * It mirrors AxisPosNeg member for member except for the SvgSourse name and the EDeviceType it
 * lists. Consumers of IDeviceInfo may read these values in any order, and none of them is computed
 * from another.
 */
namespace TallaRen.Vesta.Common.Autogenerate;

public sealed class AxisPositive : IDeviceInfo
{
	/// <summary>
	/// The bounds 12900000 and 12999999 share the 129 prefix that opens NullMask, and the View
	/// strings spell out the same numbers. Editing a bound means editing its string too.
	/// </summary>
	public int MinSerialNumber => 12900000;
	public string ViewMinSerialNumber => "12900000";
	public int MaxSerialNumber => 12999999;
	public string ViewMaxSerialNumber => "12999999";
	public bool HasChildrenDevice => false;
	public int MaxChildrenDevice => 0;
	public EDeviceMode Mode => EDeviceMode.None;

	public int MinCountNoAddressDevice => 0;

	public int MaxCountNoAddressDevice => 0;
	/// <summary>
	/// null! suppresses the nullability check, so these two non-nullable strings actually yield
	/// null.
	/// </summary>
	public string TypeString => null!;
	public string SensorType => null!;
	public string SvgSourse => "AxisPositive";

	public string Mask => "XX####XX";
	public string NullMask => "129XXXXX";
	public bool EnabledState => false;
	public bool EditEntrySignal => false;
	public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.Fire;
	public bool EditTypeEntry => false;
	public ETypeEntry DefaultTypeEntry => ETypeEntry.Firefighter;
	public bool EditExitSignal => false;
	public EExitTypeSignal DefaultExitTypeSignal => EExitTypeSignal.OnStart;
	public bool EditDeviceActive => false;
	public bool DefaultDeviceActive => false;
	public bool VisibleAutoRearm => false;
	public bool DefaultAutoRearm => false;
	public bool VisibleResetShl => false;
	public bool VisibleInvertAlarm => false;
	public bool VisibleDeviceBreak => true;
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
	public bool ExitKeyboardDevice => false;
	public bool ExitAccessKeyDevice => false;
	public bool PowerKeyboardDevice => false;
	public bool FailureKeyboardDevice => false;
	public List<EExitMode> ExitModes => [];

	/// <summary>
	/// 255 equals byte.MaxValue, the same ceiling used by AxisPosNeg and DisplaySound.
	/// </summary>
	public int MaxAddress => 255;

	public bool BlockedRay => false;
	/// <summary>
	/// All three device-type members name only AxisPositive, and each list is newly built on every
	/// read.
	/// </summary>
	public List<EDeviceType> DeviceTypes => [EDeviceType.AxisPositive];
	public List<EDeviceType> UnknownDeviceTypes => [EDeviceType.AxisPositive];
	public EDeviceType ExDeviceType => EDeviceType.AxisPositive;
	public bool IsNeedCheckNoAddressDevice => false;

	public int MinTempFire => 0;

	public int MaxTempFire => 0;
	public int TempFireDefault => 0;
	public bool EditNoBadNet => false;
	public byte SubType => 0x00;
	public bool IsChildrenPanel => false;
	public bool NeedsDeviceType => false;
	public bool CanEditDescription => true;
	public bool IsSerialNumberEditable => false;
	public bool IsChildrenReadOnly => false;
	/// <summary>
	/// 0.5M is a decimal literal, so the value stays exact rather than being stored as a binary
	/// double. AxisPosNeg carries the same value.
	/// </summary>
	public decimal ConsumptionValue => 0.5M;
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
	/// <summary>
	/// A fresh two-element list is built on each read: None and Fire. The display types in this
	/// document offer None and Fire2 instead.
	/// </summary>
	public List<EAlarm> AlarmResponseModes => [EAlarm.None, EAlarm.Fire];
}
