/*
 * Gives the fixed description of the power-supply kind typed PS_Vzlom through IDeviceInfo:
 * identity codes, serial bounds and display forms, which settings appear or may be edited, and
 * their defaults. Every property is expression-bodied and returns a constant or a freshly built
 * list. No state is shared and no call order is needed. Unlike PS_General and PS_Out, it uses
 * serial number 4, shows the invert-alarm option, and leaves all six keyboard and access-key flags
 * false.
 */
namespace TallaRen.Vesta.Common.Autogenerate
{
	using System.Collections.Generic;
	using TallaRen.Vesta.Common.Interfaces;
	using TallaRen.Vesta.Common.Enums;

	public sealed class PS_Vzlom : IDeviceInfo
	{
		/// <summary>
		/// The numeric minimum and maximum are both 4, a one-value range, while the View strings
		/// give a wider eight-character display range.
		/// </summary>
		public int MinSerialNumber => 4;
		public string ViewMinSerialNumber => "11400000";
		public int MaxSerialNumber => 4;
		public string ViewMaxSerialNumber => "11499999";
		public bool HasChildrenDevice => false;
		public int MaxChildrenDevice => 0;
		public EDeviceMode Mode => EDeviceMode.PowerSupply;
		public int MinCountNoAddressDevice => 0;
		public int MaxCountNoAddressDevice => 0;
		public string TypeString => "bpr_vzlom";
		public string SensorType => null;
		public string SvgSourse => "FailPowerSupply";
		public string Mask => "D8";
		/// <summary>
		/// This mask has the same width and "114" prefix as the View bounds, with X standing in the
		/// five differing positions.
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
		/// <summary>
		/// This kind is the only one of the three that makes invert-alarm visible.
		/// </summary>
		public bool VisibleInvertAlarm => true;
		public bool VisibleDeviceBreak => false;
		public bool VisibleDeviceShort => false;
		public bool VisibleEditAlarm => true;
		/// <summary>
		/// The alarm is shown but cannot be edited; its default None is the first of the two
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
		public bool ExitKeyboardDevice => false;
		public bool ExitAccessKeyDevice => false;
		public bool PowerKeyboardDevice => false;
		/// <summary>
		/// Failure keyboard use is off here, unlike in the other two kinds, which leaves every
		/// keyboard and access-key flag false.
		/// </summary>
		public bool FailureKeyboardDevice => false;
		/// <summary>
		/// This yields a new empty list each read, so a caller's changes are never seen again.
		/// </summary>
		public List<EExitMode> ExitModes => new();
		public int MaxAddress => 255;
		public bool BlockedRay => true;
		/// <summary>
		/// DeviceTypes, UnknownDeviceTypes and ExDeviceType all give PS_Vzlom.
		/// </summary>
		public List<EDeviceType> DeviceTypes => new() { EDeviceType.PS_Vzlom };
		public List<EDeviceType> UnknownDeviceTypes => new() { EDeviceType.PS_Vzlom };
		public EDeviceType ExDeviceType => EDeviceType.PS_Vzlom;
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
		/// The None and Fire2 responses are a fresh list on every read, so edits to one copy leave
		/// the next unchanged.
		/// </summary>
		public List<EAlarm> AlarmResponseModes => new()
		{
			EAlarm.None,
			EAlarm.Fire2
		};
	}
}
