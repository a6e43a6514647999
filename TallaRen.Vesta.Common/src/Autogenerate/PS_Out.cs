/*
 * Gives the fixed description of the power-supply output device kind through IDeviceInfo: identity
 * codes, serial bounds and display forms, which settings are visible or editable, and their
 * defaults. Each property is expression-bodied and returns a constant or a newly created list. The
 * class holds no state, and members can be read in any order. It matches PS_General except for
 * serial number 2, EntryExit mode instead of PowerSupply, and exit keyboard and exit access-key
 * use being switched on.
 */
namespace TallaRen.Vesta.Common.Autogenerate
{
	using System.Collections.Generic;
	using TallaRen.Vesta.Common.Interfaces;
	using TallaRen.Vesta.Common.Enums;

	public sealed class PS_Out : IDeviceInfo
	{
		/// <summary>
		/// Both numeric bounds equal 2, so only that value fits the numeric range, while the View
		/// strings show a wider eight-character range.
		/// </summary>
		public int MinSerialNumber => 2;
		public string ViewMinSerialNumber => "11400000";
		public int MaxSerialNumber => 2;
		public string ViewMaxSerialNumber => "11499999";
		public bool HasChildrenDevice => false;
		public int MaxChildrenDevice => 0;
		/// <summary>
		/// This is the only one of the three kinds here with EntryExit mode; the other two use
		/// PowerSupply.
		/// </summary>
		public EDeviceMode Mode => EDeviceMode.EntryExit;
		public int MinCountNoAddressDevice => 0;
		public int MaxCountNoAddressDevice => 0;
		public string TypeString => "bpr_out";
		public string SensorType => null;
		public string SvgSourse => "FailPowerSupply";
		public string Mask => "D8";
		/// <summary>
		/// This mask is eight characters wide with the "114" prefix shared by both View bounds; X
		/// marks the five positions where those bounds differ.
		/// </summary>
		public string NullMask => "114XXXXX";
		public bool EnabledState => false;
		public bool EditEntrySignal => false;
		public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.Failure;
		public bool EditTypeEntry => false;
		public ETypeEntry DefaultTypeEntry => ETypeEntry.Defect;
		public bool EditExitSignal => false;
		public EExitTypeSignal DefaultExitTypeSignal => EExitTypeSignal.OnStart;
		public bool EditDeviceActive => false;
		public bool DefaultDeviceActive => false;
		public bool VisibleAutoRearm => true;
		public bool DefaultAutoRearm => true;
		public bool VisibleResetShl => true;
		public bool VisibleInvertAlarm => false;
		public bool VisibleDeviceBreak => false;
		public bool VisibleDeviceShort => false;
		public bool VisibleEditAlarm => true;
		/// <summary>
		/// The alarm is visible but locked, and its default None is the first item of
		/// AlarmResponseModes.
		/// </summary>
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
		public bool DefaultEnableAlarmAfterBad => true;
		public bool IsNeedCheckDeviceInRayA => false;
		public bool DragDeviceInRayA => false;
		public bool IsNeedCheckDeviceInRayC => false;
		public bool DragDeviceInRayC => false;
		public bool DropDeviceInGeneralGroup => false;
		public bool EntryKeyboardDevice => false;
		public bool EntryAccessKeyDevice => false;
		/// <summary>
		/// The exit flags for keyboard and access key are true only for this kind; failure keyboard
		/// use is also on, and entry and power stay off.
		/// </summary>
		public bool ExitKeyboardDevice => true;
		public bool ExitAccessKeyDevice => true;
		public bool PowerKeyboardDevice => false;
		public bool FailureKeyboardDevice => true;
		/// <summary>
		/// This returns a new empty list on every read, so any additions a caller makes are not
		/// kept.
		/// </summary>
		public List<EExitMode> ExitModes => new();
		public int MaxAddress => 255;
		public bool BlockedRay => true;
		/// <summary>
		/// All three type members name PS_Out, and each list is built anew per read.
		/// </summary>
		public List<EDeviceType> DeviceTypes => new() { EDeviceType.PS_Out };
		public List<EDeviceType> UnknownDeviceTypes => new() { EDeviceType.PS_Out };
		public EDeviceType ExDeviceType => EDeviceType.PS_Out;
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
		public bool IsChildrenReadOnly => true;
		public decimal ConsumptionValue => 0.0M;
		public bool EditOnPowerOff => false;
		public bool EditPreDust => false;
		public ESlowComp SlowComp => ESlowComp.Fast;
		public int MaxFlowRate => 0;
		public double MaxFlowSensitivity => 0;
		public bool InternalLedOff => false;
		public bool NeedsPowerOnAndActiveModeValidation => false;
		public bool EditActiveMode => false;
		public bool EditPassiveMode => false;
		public ELightMode DefaultLightMode => ELightMode.Off;

		/// <summary>
		/// None and Fire2 are returned as a new list each time, so a caller's changes never carry
		/// over.
		/// </summary>
		public List<EAlarm> AlarmResponseModes => new()
		{
			EAlarm.None,
			EAlarm.Fire2
		};
	}
}
