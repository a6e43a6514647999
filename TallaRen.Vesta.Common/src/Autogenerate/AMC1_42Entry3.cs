/*
 * Describes one device variant through IDeviceInfo as a fixed set of values. Every member is an
 * expression-bodied getter that returns a constant or a newly built list, so the class holds no
 * state and any two instances give the same answers. Callers read these values in place of
 * branching on the device type, and the order of reads does not matter.
 */
using System.Collections.Generic;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate
{
	/// <summary>
	/// Differs from AMC1_42Entry4 in six members: the serial number bounds, NullMask and the three
	/// device type members. All other values match.
	/// </summary>
	public sealed class AMC1_42Entry3 : IDeviceInfo
	{
		/// <summary>
		/// Minimum and maximum are both 2, so the serial range holds exactly one value. The View
		/// strings beside them are separate literals and are not computed from these numbers.
		/// </summary>
		public int MinSerialNumber => 2;
		public string ViewMinSerialNumber => "15900000";
		public int MaxSerialNumber => 2;
		public string ViewMaxSerialNumber => "15900000";
		public bool HasChildrenDevice => false;
		public int MaxChildrenDevice => 0;
		public EDeviceMode Mode => EDeviceMode.Entry;
		/// <summary>
		/// The no-address device count bounds are 1 and 10 here, against 1 and 99 in AMC1_42Exit1.
		/// </summary>
		public int MinCountNoAddressDevice => 1;
		public int MaxCountNoAddressDevice => 10;
		public string TypeString => "am42in";
		/// <summary>
		/// Returns null rather than an empty string, so any caller that dereferences it must check
		/// for null first.
		/// </summary>
		public string SensorType => null;
		public string SvgSourse => "ModuleEntry";
		public string Mask => "D8";
		public string NullMask => "159XXXX2";
		public bool EnabledState => true;
		public bool EditEntrySignal => true;
		public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.AutoOffStop;
		public bool EditTypeEntry => true;
		public ETypeEntry DefaultTypeEntry => ETypeEntry.Technological;
		public bool EditExitSignal => false;
		public EExitTypeSignal DefaultExitTypeSignal => EExitTypeSignal.OnStart;
		public bool EditDeviceActive => true;
		public bool DefaultDeviceActive => false;
		public bool VisibleAutoRearm => true;
		public bool DefaultAutoRearm => false;
		public bool VisibleResetShl => true;
		public bool VisibleInvertAlarm => true;
		public bool VisibleDeviceBreak => true;
		public bool VisibleDeviceShort => true;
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
		public bool VisibleAlarmAfterBad => true;
		public bool DefaultEnableAlarmAfterBad => false;
		public bool IsNeedCheckDeviceInRayA => true;
		public bool DragDeviceInRayA => true;
		public bool IsNeedCheckDeviceInRayC => true;
		public bool DragDeviceInRayC => true;
		public bool DropDeviceInGeneralGroup => true;
		public bool EntryKeyboardDevice => true;
		public bool EntryAccessKeyDevice => true;
		public bool ExitKeyboardDevice => false;
		public bool ExitAccessKeyDevice => false;
		public bool PowerKeyboardDevice => false;
		public bool FailureKeyboardDevice => true;
		/// <summary>
		/// Each read builds a new empty list, never null. Adding to the returned list does not
		/// change what the next read returns.
		/// </summary>
		public List<EExitMode> ExitModes => new() { };
		public int MaxAddress => 0xFF;
		public bool BlockedRay => true;
		/// <summary>
		/// DeviceTypes, UnknownDeviceTypes and ExDeviceType all name this same variant. Each list
		/// has one element and is allocated anew on every read.
		/// </summary>
		public List<EDeviceType> DeviceTypes => new() { EDeviceType.AMC1_42Entry3 };
		public List<EDeviceType> UnknownDeviceTypes => new() { EDeviceType.AMC1_42Entry3 };
		public EDeviceType ExDeviceType => EDeviceType.AMC1_42Entry3;
		public bool IsNeedCheckNoAddressDevice => false;
		/// <summary>
		/// Minimum, maximum and default fire temperature are all zero for this variant.
		/// </summary>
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
		public decimal ConsumptionValue => 0.0m;
		public bool EditOnPowerOff => false;
		public bool EditPreDust => false;
		public ESlowComp SlowComp => ESlowComp.Fast;
		public int MaxFlowRate => 0;
		public double MaxFlowSensitivity => 0.0d;
		public bool InternalLedOff => false;
		public bool NeedsPowerOnAndActiveModeValidation => false;
		public bool EditActiveMode => false;
		public bool EditPassiveMode => false;
		public ELightMode DefaultLightMode => ELightMode.Off;
		/// <summary>
		/// A new one-element list on every read. Its single entry equals DefaultAlarm.
		/// </summary>
		public List<EAlarm> AlarmResponseModes => new() { EAlarm.None };
    }
}
