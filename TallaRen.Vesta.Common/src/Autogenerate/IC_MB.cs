/*
 * Describes a device of mode IC through IDeviceInfo as constant, expression-bodied properties with
 * no stored state. Compared with the two panel descriptors, it has its own serial range and type
 * values and turns off every keyboard and access-key flag. It also shows the auto-rearm, reset and
 * invert-alarm settings, which the panels hide. Its device-type lists contain only IC_MB. Each
 * list property returns a new list on each read.
 */
using System.Collections.Generic;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate
{
	public sealed class IC_MB: IDeviceInfo
	{
		/// <summary>
		/// Accepted serials run from 10,100,000 to 10,199,999 inclusive, which is 100,000
		/// eight-digit values. The View strings repeat both limits as text.
		/// </summary>
		public int MinSerialNumber => 10_100_000;
		public string ViewMinSerialNumber => "10100000";
		public int MaxSerialNumber => 10_199_999;
		public string ViewMaxSerialNumber => "10199999";

		public bool HasChildrenDevice => true;
		public int MaxChildrenDevice => 0;
		public EDeviceMode Mode => EDeviceMode.IC;

		public int MinCountNoAddressDevice => 0;
		public int MaxCountNoAddressDevice => 0;
		public string TypeString => "21";
		public string SensorType => null;
		public string SvgSourse => "IC";
		public string Mask => "D8";
		/// <summary>
		/// The "101" prefix is shared by every serial in the range above, and the five X characters
		/// cover the digits that vary.
		/// </summary>
		public string NullMask => "101XXXXX";

		public bool EnabledState => true;

		public bool EditEntrySignal => false;

		public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.Fire;
		public bool EditTypeEntry => false;

		public ETypeEntry DefaultTypeEntry => ETypeEntry.Firefighter;
		public bool EditExitSignal => false;

		public EExitTypeSignal DefaultExitTypeSignal => EExitTypeSignal.OnStart;
		public bool EditDeviceActive => false;

		public bool DefaultDeviceActive => true;
		/// <summary>
		/// These three settings are shown for this device, while the panel descriptors return false
		/// for all three. DefaultAutoRearm stays false, so the setting starts off.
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

		public bool DropDeviceInGeneralGroup => false;

		/// <summary>
		/// All six keyboard and access-key flags from here down are false, whereas both panel
		/// descriptors set them to true.
		/// </summary>
		public bool EntryKeyboardDevice => false;

		public bool EntryAccessKeyDevice => false;

		public bool ExitKeyboardDevice => false;

		public bool ExitAccessKeyDevice => false;

		public bool PowerKeyboardDevice => false;

		public bool FailureKeyboardDevice => false;

		public List<EExitMode> ExitModes => new();

		public int MaxAddress => 127;

		public bool BlockedRay => true;

		/// <summary>
		/// This list and UnknownDeviceTypes each hold only IC_MB, the same value ExDeviceType
		/// returns.
		/// </summary>
		public List<EDeviceType> DeviceTypes => new()
		{
			EDeviceType.IC_MB
		};
		public List<EDeviceType> UnknownDeviceTypes => new()
		{
			EDeviceType.IC_MB
		};

		public EDeviceType ExDeviceType => EDeviceType.IC_MB;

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
		public bool IsChildrenReadOnly => false;
		public decimal ConsumptionValue => 0.0m;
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
		/// DefaultAlarm, None, is included among these two modes.
		/// </summary>
		public List<EAlarm> AlarmResponseModes => new() { EAlarm.None, EAlarm.Fire2 };
    }
}
