/*
 * Gives the IDeviceInfo values for the DisplaySound device type as constant, expression-bodied
 * members with no backing state. Unlike the axis types, it reports Exit mode, its own TypeString,
 * an enabled state, and editable exit signal and activity. It also sets a blocked ray, sets the
 * exit keyboard and access-key flags, and lists the exit modes Off and On. Its alarm response list
 * pairs None with Fire2 rather than Fire, and its ConsumptionValue is zero.
 */
namespace TallaRen.Vesta.Common.Autogenerate;

public sealed class DisplaySound : IDeviceInfo
{
	public int MinSerialNumber => 2;
	public string ViewMinSerialNumber => "14900000";

	public int MaxSerialNumber => 2;
	public string ViewMaxSerialNumber => "14999999";
	public bool HasChildrenDevice => false;
	public int MaxChildrenDevice => 0;
	public EDeviceMode Mode => EDeviceMode.Exit;

	public int MinCountNoAddressDevice => 0;

	public int MaxCountNoAddressDevice => 0;
	public string TypeString => "aso";
	public string SensorType => null!;
	public string SvgSourse => "SignBoard";

	public string Mask => "D8";
	/// <summary>
	/// NullMask starts with the 149 prefix also used by the Display_Combo types.
	/// </summary>
	public string NullMask => "149XXXX2";
	/// <summary>
	/// EnabledState, EditDeviceActive and DefaultDeviceActive are all true here, whereas each of
	/// them is false for the axis types.
	/// </summary>
	public bool EnabledState => true;
	public bool EditEntrySignal => false;
	public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.Fire;
	public bool EditTypeEntry => false;
	public ETypeEntry DefaultTypeEntry => ETypeEntry.Firefighter;
	public bool EditExitSignal => true;
	public EExitTypeSignal DefaultExitTypeSignal => EExitTypeSignal.OnStart;
	public bool EditDeviceActive => true;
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
	/// <summary>
	/// The exit keyboard and access-key flags are true and the entry ones false, in line with Mode
	/// returning EDeviceMode.Exit.
	/// </summary>
	public bool ExitKeyboardDevice => true;
	public bool ExitAccessKeyDevice => true;
	public bool PowerKeyboardDevice => false;
	public bool FailureKeyboardDevice => false;
	/// <summary>
	/// A new two-item list is built on every read, Off then On, so callers that edit it do not
	/// alter later reads.
	/// </summary>
	public List<EExitMode> ExitModes => [EExitMode.Off, EExitMode.On];

	public int MaxAddress => 255;

	/// <summary>
	/// BlockedRay is true for this type and for both Display_Combo types, and false for both axis
	/// types.
	/// </summary>
	public bool BlockedRay => true;
	public List<EDeviceType> DeviceTypes => [EDeviceType.DisplaySound];
	public List<EDeviceType> UnknownDeviceTypes => [EDeviceType.DisplaySound];
	public EDeviceType ExDeviceType => EDeviceType.DisplaySound;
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
	/// Consumption is 0.0M here, while the axis types report 0.5M and the Display_Combo types 2.0M.
	/// </summary>
	public decimal ConsumptionValue => 0.0M;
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
	/// Fire2 takes the place of the Fire used by the axis types, and the list is rebuilt on each
	/// access.
	/// </summary>
	public List<EAlarm> AlarmResponseModes => [EAlarm.None, EAlarm.Fire2];
}
