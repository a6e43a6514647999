/*
 * Supplies the fixed description of one panel model through IDeviceInfo: its serial-number range,
 * limits on children and addresses, which settings are shown or editable with their defaults, and
 * the device types it covers. Every member is an expression-bodied property returning a constant,
 * so the class keeps no state and every instance gives the same answers. Each list property builds
 * a new list on every read, so a caller that changes a returned list does not change what the next
 * read returns.
 */
using System.Collections.Generic;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate
{
	public sealed class FP_01: IDeviceInfo
	{
		/// <summary>
		/// Accepted serials run from 10,300,000 to 10,399,999 inclusive, which is 100,000 values of
		/// eight digits each. The View strings repeat both limits as text and must be kept equal to
		/// the int values by hand.
		/// </summary>
		public int MinSerialNumber => 10_300_000;
		public string ViewMinSerialNumber => "10300000";
		public int MaxSerialNumber => 10_399_999;
		public string ViewMaxSerialNumber => "10399999";

		public bool HasChildrenDevice => true;
		public int MaxChildrenDevice => 255;

		public EDeviceMode Mode => EDeviceMode.Panel;

		public int MinCountNoAddressDevice => 0;
		public int MaxCountNoAddressDevice => 0;
		public string TypeString => "16";
		public string SensorType => null;
		public string SvgSourse => "Panel";
		public string Mask => "D8";
		/// <summary>
		/// The leading "103" is the prefix shared by every serial in the range above, and the five
		/// X characters stand for the digits that vary, so this mask has to change whenever the
		/// range does.
		/// </summary>
		public string NullMask => "103XXXXX";

		public bool EnabledState => true;

		public bool EditEntrySignal => false;

		public EEntryTypeSignal DefaultEntryTypeSignal => EEntryTypeSignal.Fire;
		public bool EditTypeEntry => false;

		public ETypeEntry DefaultTypeEntry => ETypeEntry.Firefighter;
		public bool EditExitSignal => false;

		public EExitTypeSignal DefaultExitTypeSignal => EExitTypeSignal.OnStart;
		public bool EditDeviceActive => false;

		public bool DefaultDeviceActive => true;
		public bool VisibleAutoRearm => false;
		public bool DefaultAutoRearm => false;
		public bool VisibleResetShl => false;
		public bool VisibleInvertAlarm => false;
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

		public bool EntryKeyboardDevice => true;

		public bool EntryAccessKeyDevice => true;

		public bool ExitKeyboardDevice => true;

		public bool ExitAccessKeyDevice => true;

		public bool PowerKeyboardDevice => true;

		public bool FailureKeyboardDevice => true;

		/// <summary>
		/// Returns a new, empty list on each read.
		/// </summary>
		public List<EExitMode> ExitModes => new();

		public int MaxAddress => 127;

		public bool BlockedRay => true;

		/// <summary>
		/// Both FP_01D and FP_01 appear here and in UnknownDeviceTypes, while ExDeviceType picks
		/// FP_01.
		/// </summary>
		public List<EDeviceType> DeviceTypes => new()
		{
			EDeviceType.FP_01D, EDeviceType.FP_01
		};

		public List<EDeviceType> UnknownDeviceTypes => new()
		{
			EDeviceType.FP_01D, EDeviceType.FP_01
		};

		public EDeviceType ExDeviceType => EDeviceType.FP_01;

		public bool IsNeedCheckNoAddressDevice => false;

		public int MinTempFire => 0;
		public int MaxTempFire => 0;
		public int TempFireDefault => 0;
		public bool EditNoBadNet => false;
		/// <summary>
		/// Apart from ExDeviceType, this is the only value that differs from FP_01_D, which returns
		/// 0.
		/// </summary>
		public byte SubType => 1;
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
		/// DefaultAlarm, None, is one of the two modes listed here.
		/// </summary>
		public List<EAlarm> AlarmResponseModes => new() { EAlarm.None, EAlarm.Fire2 };
    }
}
