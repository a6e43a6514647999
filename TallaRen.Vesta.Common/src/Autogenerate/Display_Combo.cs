/*
 * Defines the IDeviceInfo values for the Display_Combo device type as constant members with no
 * fields, so all instances agree. It and Display_Combo_Ex are the only types here that allow
 * children, up to three of them, and both report a MaxAddress of 0. DeviceTypes covers both
 * Display_Combo and Display_Combo_Ex. Every other member matches Display_Combo_Ex except SubType
 * and UnknownDeviceTypes.
 */
namespace TallaRen.Vesta.Common.Autogenerate;

public sealed class Display_Combo : IDeviceInfo
{
	/// <summary>
	/// 14900000 to 14999999 share the 149 prefix that opens NullMask. The View strings mirror these
	/// numbers and need the same edit.
	/// </summary>
	public int MinSerialNumber => 14900000;
	public string ViewMinSerialNumber => "14900000";

	public int MaxSerialNumber => 14999999;
	public string ViewMaxSerialNumber => "14999999";
	/// <summary>
	/// HasChildrenDevice is true with a limit of 3 children, while the axis and DisplaySound types
	/// set false and 0.
	/// </summary>
	public bool HasChildrenDevice => true;
	public int MaxChildrenDevice => 3;
	public EDeviceMode Mode => EDeviceMode.None;

	public int MinCountNoAddressDevice => 0;

	public int MaxCountNoAddressDevice => 0;
	public string TypeString => null!;
	public string SensorType => null!;
	public string SvgSourse => "SignBoard";

	public string Mask => "########X";
	public string NullMask => "149XXXXX";
	public bool EnabledState => true;
	public bool EditEntrySignal => false;
	public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.Fire;
	public bool EditTypeEntry => false;
	public ETypeEntry DefaultTypeEntry => ETypeEntry.Firefighter;
	public bool EditExitSignal => true;
	public EExitTypeSignal DefaultExitTypeSignal => EExitTypeSignal.OnStart;
	public bool EditDeviceActive => true;
	/// <summary>
	/// Activity is editable but defaults to false, whereas DisplaySound defaults to true.
	/// </summary>
	public bool DefaultDeviceActive => false;
	/// <summary>
	/// AutoRearm and ResetShl are visible only for the two Display_Combo types among the types
	/// here.
	/// </summary>
	public bool VisibleAutoRearm => true;
	public bool DefaultAutoRearm => false;
	public bool VisibleResetShl => true;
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
	public bool DropDeviceInGeneralGroup => true;
	public bool EntryKeyboardDevice => false;
	public bool EntryAccessKeyDevice => false;
	public bool ExitKeyboardDevice => true;
	public bool ExitAccessKeyDevice => true;
	public bool PowerKeyboardDevice => false;
	public bool FailureKeyboardDevice => false;
	public List<EExitMode> ExitModes => [];

	/// <summary>
	/// MaxAddress is 0 here, against 255 in the other three types.
	/// </summary>
	public int MaxAddress => 0;

	public bool BlockedRay => true;
	public List<EDeviceType> DeviceTypes => [EDeviceType.Display_Combo, EDeviceType.Display_Combo_Ex];
	public List<EDeviceType> UnknownDeviceTypes => [EDeviceType.Display_Combo, EDeviceType.Display_Combo_Ex];
	/// <summary>
	/// ExDeviceType names the _Ex variant even in this class, so both combo classes report the same
	/// ExDeviceType.
	/// </summary>
	public EDeviceType ExDeviceType => EDeviceType.Display_Combo_Ex;
	public bool IsNeedCheckNoAddressDevice => false;

	public int MinTempFire => 0;

	public int MaxTempFire => 0;
	public int TempFireDefault => 0;
	public bool EditNoBadNet => false;
	/// <summary>
	/// SubType 0x01 is, together with UnknownDeviceTypes, the only value that separates this class
	/// from Display_Combo_Ex, which uses 0x03.
	/// </summary>
	public byte SubType => 0x01;
	public bool IsChildrenPanel => false;
	public bool NeedsDeviceType => true;
	/// <summary>
	/// NeedsDeviceType is true and CanEditDescription false, the reverse of the other three types.
	/// </summary>
	public bool CanEditDescription => false;
	public bool IsSerialNumberEditable => false;
	public bool IsChildrenReadOnly => false;
	public decimal ConsumptionValue => 2.0M;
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
	public List<EAlarm> AlarmResponseModes => [EAlarm.None, EAlarm.Fire2];
}
