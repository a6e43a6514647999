/*
 * Describes the FP_01D variant of the panel through IDeviceInfo as a set of constant,
 * expression-bodied properties with no stored state. It returns the same values as FP_01 apart
 * from ExDeviceType and SubType, so a change to shared settings such as the serial range has to be
 * made in both classes. The list properties create a new list on each access.
 */
using System.Collections.Generic;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;

namespace TallaRen.Vesta.Common.Autogenerate
{
	public sealed class FP_01_D: IDeviceInfo
	{
		/// <summary>
		/// Accepted serials run from 10,300,000 to 10,399,999 inclusive. The View strings hold the
		/// same two numbers as eight-character text and must match the int values.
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
		/// The "103" prefix matches the first three digits of every serial in the range above. The
		/// X characters mark the five digits that vary.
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
		/// No exit modes are offered, and each read returns a new empty list.
		/// </summary>
		public List<EExitMode> ExitModes => new();

		public int MaxAddress => 127;

		public bool BlockedRay => true;

		/// <summary>
		/// These two lists match FP_01's. ExDeviceType below is what separates the two descriptors.
		/// </summary>
		public List<EDeviceType> DeviceTypes => new()
		{
			EDeviceType.FP_01D, EDeviceType.FP_01
		};
		public List<EDeviceType> UnknownDeviceTypes => new()
		{
			EDeviceType.FP_01D, EDeviceType.FP_01
		};

		/// <summary>
		/// Together with SubType below, this is the only value that differs from FP_01.
		/// </summary>
		public EDeviceType ExDeviceType => EDeviceType.FP_01D;

		public bool IsNeedCheckNoAddressDevice => false;

		public int MinTempFire => 0;
		public int MaxTempFire => 0;
		public int TempFireDefault => 0;
		public bool EditNoBadNet => false;
		/// <summary>
		/// FP_01 returns 1 here.
		/// </summary>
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
		/// Allows the None and Fire2 modes, and DefaultAlarm is None.
		/// </summary>
		public List<EAlarm> AlarmResponseModes => new() { EAlarm.None, EAlarm.Fire2 };
    }
}
