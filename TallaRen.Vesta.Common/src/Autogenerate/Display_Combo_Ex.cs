/*
 * Holds the IDeviceInfo constants for Display_Combo_Ex as an expression-bodied, field-free
 * description whose instances all return identical values. It matches Display_Combo member for
 * member apart from SubType 0x03 and a longer UnknownDeviceTypes list. Consumers may read members
 * in any order, and each List-typed member hands back a newly built list on every call.
 */
namespace TallaRen.Vesta.Common.Autogenerate;

public sealed class Display_Combo_Ex : IDeviceInfo
{
	/// <summary>
	/// Uses the same 14900000 to 14999999 range and 149 NullMask prefix as Display_Combo, so each
	/// number and its View string must change together.
	/// </summary>
	public int MinSerialNumber => 14900000;
	public string ViewMinSerialNumber => "14900000";

	public int MaxSerialNumber => 14999999;
	public string ViewMaxSerialNumber => "14999999";
	public bool HasChildrenDevice => true;
	/// <summary>
	/// Allows up to three children, the same ceiling as Display_Combo.
	/// </summary>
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
	public bool DefaultDeviceActive => false;
	public bool VisibleAutoRearm => true;
	public bool DefaultAutoRearm => false;
	public bool VisibleResetShl => true;
	public bool VisibleInvertAlarm => true;
	public bool VisibleDeviceBreak => false;
	public bool VisibleDeviceShort => false;
	public bool VisibleEditAlarm => true;
	public bool EditDeviceAlarm => false;
	public EAlarm DefaultAlarm => EAlarm.None;
	/// <summary>
	/// VisibleActiveTime is false only for the two Display_Combo types, and true for the three
	/// others.
	/// </summary>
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
	/// MaxAddress is zero, as in Display_Combo, while the other types here allow 255.
	/// </summary>
	public int MaxAddress => 0;

	public bool BlockedRay => true;
	public List<EDeviceType> DeviceTypes => [EDeviceType.Display_Combo, EDeviceType.Display_Combo_Ex];
	/// <summary>
	/// UnknownDeviceTypes adds Display_Ex and Display to the two combo types, giving four entries
	/// against the two in DeviceTypes. Besides SubType, this list is the only difference from
	/// Display_Combo.
	/// </summary>
	public List<EDeviceType> UnknownDeviceTypes => [EDeviceType.Display_Combo, EDeviceType.Display_Combo_Ex, EDeviceType.Display_Ex, EDeviceType.Display];
	public EDeviceType ExDeviceType => EDeviceType.Display_Combo_Ex;
	public bool IsNeedCheckNoAddressDevice => false;

	public int MinTempFire => 0;

	public int MaxTempFire => 0;
	public int TempFireDefault => 0;
	public bool EditNoBadNet => false;
	/// <summary>
	/// SubType is 0x03 here, against 0x01 in Display_Combo, and every other type in this document
	/// uses 0x00.
	/// </summary>
	public byte SubType => 0x03;
	public bool IsChildrenPanel => false;
	public bool NeedsDeviceType => true;
	public bool CanEditDescription => false;
	public bool IsSerialNumberEditable => false;
	public bool IsChildrenReadOnly => false;
	/// <summary>
	/// 2.0M consumption is four times the 0.5M of the axis types.
	/// </summary>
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
	/// <summary>
	/// None and Fire2, as in DisplaySound and Display_Combo, returned as a new list on each access.
	/// </summary>
	public List<EAlarm> AlarmResponseModes => [EAlarm.None, EAlarm.Fire2];
}
