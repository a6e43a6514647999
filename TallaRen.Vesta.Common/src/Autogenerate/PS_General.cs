/*
 * Gives the fixed description of one power-supply device kind through IDeviceInfo: its identity
 * codes, serial-number bounds and display forms, which settings are shown or editable, and their
 * defaults. Every member is an expression-bodied property that returns a constant or a newly built
 * list. The class therefore keeps no state, any two instances answer alike, and members can be
 * read in any order. Compared with PS_Out and PS_Vzlom, it uses serial number 3, PowerSupply mode,
 * and of the six keyboard and access-key flags sets only failure.
 */
namespace TallaRen.Vesta.Common.Autogenerate
{
	using System.Collections.Generic;
	using TallaRen.Vesta.Common.Interfaces;
	using TallaRen.Vesta.Common.Enums;

	public sealed class PS_General : IDeviceInfo
	{
		/// <summary>
		/// The numeric minimum and maximum are both 3, so the numeric range holds that single
		/// value, while the View strings give a wider eight-character display range.
		/// </summary>
		public int MinSerialNumber => 3;
		public string ViewMinSerialNumber => "11400000";
		public int MaxSerialNumber => 3;
		public string ViewMaxSerialNumber => "11499999";
		public bool HasChildrenDevice => false;
		public int MaxChildrenDevice => 0;
		public EDeviceMode Mode => EDeviceMode.PowerSupply;
		public int MinCountNoAddressDevice => 0;
		public int MaxCountNoAddressDevice => 0;
		public string TypeString => "bpr_all";
		public string SensorType => null;
		public string SvgSourse => "FailPowerSupply";
		public string Mask => "D8";
		/// <summary>
		/// This mask has the same eight-character width and "114" prefix as both View bounds, with
		/// X in the five positions where those bounds differ.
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
		/// The alarm field is marked visible but not editable, and its default None is also the
		/// first entry of AlarmResponseModes.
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
		/// <summary>
		/// This defaults to true even though VisibleAlarmAfterBad is false.
		/// </summary>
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
		public bool FailureKeyboardDevice => true;
		/// <summary>
		/// Each read builds a new empty list, so anything a caller adds is gone on the next read.
		/// </summary>
		public List<EExitMode> ExitModes => new();
		public int MaxAddress => 255;
		public bool BlockedRay => true;
		/// <summary>
		/// DeviceTypes, UnknownDeviceTypes and ExDeviceType all name PS_General, and each list read
		/// is a fresh one-element list.
		/// </summary>
		public List<EDeviceType> DeviceTypes => new() { EDeviceType.PS_General };
		public List<EDeviceType> UnknownDeviceTypes => new() { EDeviceType.PS_General };
		public EDeviceType ExDeviceType => EDeviceType.PS_General;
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
		/// The two allowed alarm responses, None then Fire2, are rebuilt on every read, so changing
		/// one copy does not affect later ones.
		/// </summary>
		public List<EAlarm> AlarmResponseModes => new()
		{
			EAlarm.None,
			EAlarm.Fire2
		};
	}
}
