/*
 * Supplies the IDeviceInfo values for one device variant as constant getters and per-read lists.
 * No field or state is shared between members or between instances. It matches AMC1_42Entry3
 * except for the serial number bounds, NullMask and the device type members. Because of that, a
 * change to any other value here leaves the two variants inconsistent unless both files are
 * changed together.
 */
using System.Collections.Generic;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate
{
	public sealed class AMC1_42Entry4 : IDeviceInfo
	{
		/// <summary>
		/// Both bounds are 3, so only one serial value falls inside the range. The neighbouring
		/// View strings are literals that are not tied to these integers.
		/// </summary>
		public int MinSerialNumber => 3;
		public string ViewMinSerialNumber => "15900000";
		public int MaxSerialNumber => 3;
		public string ViewMaxSerialNumber => "15900000";
		public bool HasChildrenDevice => false;
		public int MaxChildrenDevice => 0;
		public EDeviceMode Mode => EDeviceMode.Entry;
		/// <summary>
		/// With a minimum of 1 and a maximum of 10, the span is narrower than the 1 to 99 that
		/// AMC1_42Exit1 returns.
		/// </summary>
		public int MinCountNoAddressDevice => 1;
		public int MaxCountNoAddressDevice => 10;
		public string TypeString => "am42in";
		/// <summary>
		/// Null, not an empty string. Code that reads it must cope with a missing value.
		/// </summary>
		public string SensorType => null;
		public string SvgSourse => "ModuleEntry";
		public string Mask => "D8";
		public string NullMask => "159XXXX3";
		public bool EnabledState => true;
		public bool EditEntrySignal => true;
		/// <summary>
		/// Both the entry signal and the entry type are editable here (EditEntrySignal and
		/// EditTypeEntry are true), and these two members give their starting values.
		/// </summary>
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
		/// A new empty list on every read, never null. Changes made to it by a caller are lost on
		/// the next read.
		/// </summary>
		public List<EExitMode> ExitModes => new() { };
		public int MaxAddress => 0xFF;
		public bool BlockedRay => true;
		/// <summary>
		/// Every read creates a new one-element list naming this variant. UnknownDeviceTypes and
		/// ExDeviceType name the same value.
		/// </summary>
		public List<EDeviceType> DeviceTypes => new() { EDeviceType.AMC1_42Entry4 };
		public List<EDeviceType> UnknownDeviceTypes => new() { EDeviceType.AMC1_42Entry4 };
		public EDeviceType ExDeviceType => EDeviceType.AMC1_42Entry4;
		public bool IsNeedCheckNoAddressDevice => false;
		/// <summary>
		/// All three fire temperature values (minimum, maximum and default) are zero.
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
		/// Rebuilt on each read with one entry, the same value DefaultAlarm returns.
		/// </summary>
		public List<EAlarm> AlarmResponseModes => new() { EAlarm.None };
    }
}
