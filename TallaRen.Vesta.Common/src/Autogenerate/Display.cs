/*
 * Supplies constant settings for one device kind through IDeviceInfo. Every property is computed
 * on read from a literal or a newly built list, so there is no shared state. Unlike the
 * keyboard-mode kinds, it allows children, has MaxAddress 0, leaves TypeString null and answers to
 * several device type codes. Its UnknownDeviceTypes list is longer than its DeviceTypes list.
 */
namespace TallaRen.Vesta.Common.Autogenerate;
using System.Collections.Generic;
using System.Text.Json;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

public sealed class Display : IDeviceInfo
{
	/// <summary>
	/// The range covers 100000 serials, 14900000 through 14999999. NullMask keeps their common 149
	/// prefix and adds five placeholders.
	/// </summary>
	public int MinSerialNumber => 14900000;
	public string? ViewMinSerialNumber => "14900000";
	public int MaxSerialNumber => 14999999;
	public string? ViewMaxSerialNumber => "14999999";
	/// <summary>
	/// Child devices are allowed up to a count of 3.
	/// </summary>
	public bool HasChildrenDevice => true;
	public int MaxChildrenDevice => 3;
	public EDeviceMode Mode => EDeviceMode.None;
	public int MinCountNoAddressDevice => 0;
	public int MaxCountNoAddressDevice => 0;
	public string? TypeString => null;
	public string? SensorType => null;
	public string? SvgSourse => "SignBoard";
	public string? Mask => "########X";
	public string? NullMask => "149XXXXX";
	public bool EnabledState => true;
	public bool EditEntrySignal => false;
	public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.Fire;
	public bool EditTypeEntry => false;
	public ETypeEntry DefaultTypeEntry => ETypeEntry.Firefighter;
	/// <summary>
	/// Exit signal and device active state are editable here. The device starts inactive because
	/// DefaultDeviceActive is false, and auto rearm is shown but off by default.
	/// </summary>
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
	/// <summary>
	/// Drop into the general group is on, and so are both the exit keyboard and exit access key
	/// flags. The entry, power and failure keyboard flags stay off.
	/// </summary>
	public bool DropDeviceInGeneralGroup => true;
	public bool EntryKeyboardDevice => false;
	public bool EntryAccessKeyDevice => false;
	public bool ExitKeyboardDevice => true;
	public bool ExitAccessKeyDevice => true;
	public bool PowerKeyboardDevice => false;
	public bool FailureKeyboardDevice => false;
	public List<EExitMode> ExitModes => new List<EExitMode>();
	public int MaxAddress => 0;
	public bool BlockedRay => true;
	/// <summary>
	/// DeviceTypes holds Display and Display_Ex. UnknownDeviceTypes repeats both and adds
	/// Display_Combo and BC_07S_Ex. ExDeviceType picks Display_Ex, which is in both lists. New
	/// lists are built on each read.
	/// </summary>
	public List<EDeviceType> DeviceTypes => new List<EDeviceType> { EDeviceType.Display, EDeviceType.Display_Ex };
	public List<EDeviceType> UnknownDeviceTypes => new List<EDeviceType> { EDeviceType.Display, EDeviceType.Display_Ex, EDeviceType.Display_Combo, EDeviceType.BC_07S_Ex };
	public EDeviceType ExDeviceType => EDeviceType.Display_Ex;
	public bool IsNeedCheckNoAddressDevice => false;
	public int MinTempFire => 0;
	public int MaxTempFire => 0;
	public int TempFireDefault => 0;
	public bool EditNoBadNet => false;
	public byte SubType => 0;
	public bool IsChildrenPanel => false;
	/// <summary>
	/// NeedsDeviceType is true while CanEditDescription is false, the reverse of the keyboard-mode
	/// kinds.
	/// </summary>
	public bool NeedsDeviceType => true;
	public bool CanEditDescription => false;
	public bool IsSerialNumberEditable => false;
	public bool IsChildrenReadOnly => false;
	/// <summary>
	/// ConsumptionValue is the decimal 2.0M, the only nonzero consumption among these descriptors.
	/// </summary>
	public decimal ConsumptionValue => 2.0M;
	public bool EditOnPowerOff => false;
	public bool EditPreDust => false;
	public ESlowComp SlowComp => ESlowComp.Fast;
	public int MaxFlowRate => 0;
	public double MaxFlowSensitivity => 0.0;
	public bool InternalLedOff => false;
	public bool NeedsPowerOnAndActiveModeValidation => false;
	/// <summary>
	/// Active and passive mode editing are both on, and the light mode defaults to Off.
	/// </summary>
	public bool EditActiveMode => true;
	public bool EditPassiveMode => true;
	public ELightMode DefaultLightMode => ELightMode.Off;
	public List<EAlarm> AlarmResponseModes => new List<EAlarm> { EAlarm.None, EAlarm.Fire2 };
}
