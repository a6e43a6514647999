/*
 * Gives the IDeviceInfo values for an exit-mode device variant as constant getters and lists
 * rebuilt on each read, with no state of its own. Compared with the AMC1_42Entry variants, its
 * editable and visible flags mostly flip. Entry settings are fixed, while exit signal,
 * on-power-off, active and passive mode settings are editable. It also offers two exit modes and
 * two alarm response modes where the entry variants offer none and one.
 */
using System.Collections.Generic;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate
{
	public sealed class AMC1_42Exit1 : IDeviceInfo
	{
		/// <summary>
		/// Minimum and maximum are both 4, so the serial range is a single value. The View strings
		/// are independent literals.
		/// </summary>
		public int MinSerialNumber => 4;
		public string ViewMinSerialNumber => "15900000";
		public int MaxSerialNumber => 4;
		public string ViewMaxSerialNumber => "15900000";
		public bool HasChildrenDevice => false;
		public int MaxChildrenDevice => 0;
		public EDeviceMode Mode => EDeviceMode.Exit;
		/// <summary>
		/// The upper bound of 99 is wider than the 10 used by the AMC1_42Entry variants.
		/// </summary>
		public int MinCountNoAddressDevice => 1;
		public int MaxCountNoAddressDevice => 99;
		public string TypeString => "am42out";
		/// <summary>
		/// Returns null, so callers must not assume a non-null string.
		/// </summary>
		public string SensorType => null;
		public string SvgSourse => "ModuleExit";
		public string Mask => "D8";
		public string NullMask => "159XXXX4";
		public bool EnabledState => true;
		public bool EditEntrySignal => false;
		/// <summary>
		/// A default entry signal and entry type are still supplied, even though EditEntrySignal
		/// and EditTypeEntry are false for this variant.
		/// </summary>
		public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.Fire;
		public bool EditTypeEntry => false;
		public ETypeEntry DefaultTypeEntry => ETypeEntry.Firefighter;
		public bool EditExitSignal => true;
		public EExitTypeSignal DefaultExitTypeSignal => EExitTypeSignal.OnStart;
		public bool EditDeviceActive => true;
		public bool DefaultDeviceActive => false;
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
		public bool VisibleNoFailureIfOff => true;
		public bool DefaultNoFailureIfOff => false;
		public bool VisibleNoFailureIfOn => true;
		public bool EditNoFailureIfOn => true;
		public bool DefaultNoFailureIfOn => false;
		public bool VisibleNoFailureIfZoneAlarm => true;
		public bool VisibleAlarmAfterBad => false;
		public bool DefaultEnableAlarmAfterBad => false;
		/// <summary>
		/// Both ray check flags and both ray drag flags are false here, where the entry variants
		/// set all four to true.
		/// </summary>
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
		/// <summary>
		/// A new two-element list on each read. Mutating it does not affect later reads or other
		/// instances.
		/// </summary>
		public List<EExitMode> ExitModes => new() { EExitMode.Off, EExitMode.On };
		public int MaxAddress => 0xFF;
		public bool BlockedRay => true;
		/// <summary>
		/// The device type lists and ExDeviceType all name this variant, and each list is freshly
		/// allocated.
		/// </summary>
		public List<EDeviceType> DeviceTypes => new() { EDeviceType.AMC1_42Exit1 };
		public List<EDeviceType> UnknownDeviceTypes => new() { EDeviceType.AMC1_42Exit1 };
		public EDeviceType ExDeviceType => EDeviceType.AMC1_42Exit1;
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
		public decimal ConsumptionValue => 0.0m;
		public bool EditOnPowerOff => true;
		public bool EditPreDust => false;
		public ESlowComp SlowComp => ESlowComp.Fast;
		public int MaxFlowRate => 0;
		public double MaxFlowSensitivity => 0.0d;
		public bool InternalLedOff => false;
		/// <summary>
		/// True here together with EditActiveMode and EditPassiveMode, while the entry variants
		/// return false for all three.
		/// </summary>
		public bool NeedsPowerOnAndActiveModeValidation => true;
		public bool EditActiveMode => true;
		public bool EditPassiveMode => true;
		public ELightMode DefaultLightMode => ELightMode.Off;
		/// <summary>
		/// Returns a new list of two alarm modes on each read. The first entry equals DefaultAlarm.
		/// </summary>
		public List<EAlarm> AlarmResponseModes => new() { EAlarm.None, EAlarm.Fire2 };
    }
}
