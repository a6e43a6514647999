/*
 * Describes the AxisPositiveNegative device type through IDeviceInfo. Every member is a constant,
 * expression-bodied value, so instances hold no state and all of them answer identically. Code
 * that reads IDeviceInfo takes the serial range, masks, flags, defaults and mode lists from here
 * in any order, and no member depends on another. Apart from SvgSourse and the EDeviceType values
 * it returns, each member matches AxisPositive in this document.
 */
namespace TallaRen.Vesta.Common.Autogenerate;


public sealed class AxisPosNeg : IDeviceInfo
{
	/// <summary>
	/// The range 12900000 to 12999999 covers the numbers whose first three digits are 129, which
	/// matches the 129 prefix of NullMask. The View strings repeat these bounds as text, so each
	/// must be kept in step with its number by hand.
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
	/// The null-forgiving operator lets a non-nullable string return null, so callers reading
	/// TypeString or SensorType get null at run time with no compiler warning.
	/// </summary>
	public string TypeString => null!;

	public string SensorType => null!;
	public string SvgSourse => "AxisPosNeg";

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
	/// <summary>
	/// Each read builds a new empty list, so a caller that adds to it changes nothing seen by the
	/// next read.
	/// </summary>
	public List<EExitMode> ExitModes => [];

	public int MaxAddress => 255;

	public bool BlockedRay => false;
	/// <summary>
	/// DeviceTypes, UnknownDeviceTypes and ExDeviceType each name only AxisPositiveNegative, and
	/// both lists are rebuilt on every access.
	/// </summary>
	public List<EDeviceType> DeviceTypes => [EDeviceType.AxisPositiveNegative];
	public List<EDeviceType> UnknownDeviceTypes => [EDeviceType.AxisPositiveNegative];
	public EDeviceType ExDeviceType => EDeviceType.AxisPositiveNegative;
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
	public List<EAlarm> AlarmResponseModes => [EAlarm.None, EAlarm.Fire];
}
