/*
 * Turns parsed XML records into database entities: entry and exit devices built through
 * DeviceTypeHelper, and Group or Ray objects addressed under a root panel. Entry and exit creation
 * follow one pattern. They set the parent, panel, address, serial, type and status flags, then
 * call an Update method that fills settings only when the created device is the matching subclass.
 * UpdateModule reuses those Update methods to refresh an existing device. Most XML flags count as
 * set when equal to "1" (a few when "0"), and a missing numeric string becomes "0" before
 * int.Parse.
 */
using TallaRen.Vesta.Common.BuilderXML.Model;
using TallaRen.Vesta.Common.BuilderXML.Model.Base;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Enums.Converter;
using TallaRen.Vesta.Common.Helpers;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;

namespace TallaRen.Vesta.Configurator.BuilderXML;

internal static class CreateElements
{
	#region Entry

	/// <summary>
	/// The serial is passed separately so CreateDetector can supply a shortened one. int.Parse
	/// throws on a non-numeric Id.
	/// </summary>
	internal static Device CreateEntry(DeviceEntry deviceEntry, EDeviceType deviceType, Device panel, Panel parentPanel, string serial)
	{
		var entry = DeviceTypeHelper.CreateDevice(deviceType);
		entry.Parent = panel;
		entry.ParentPanel = parentPanel;
		entry.Address = int.Parse(deviceEntry.Id);
		entry.SerialNumber = serial;
		entry.Type = deviceType;

		entry.Active = true;
		entry.State = true;
		entry.IsUniqTextForLoading = true;

		entry.TextForLoading = deviceEntry.TextForLoading;
		entry.CountNoAddressDevice = deviceEntry.CountNoAddressDevice;
		// Devices that are not an EntryDevice leave UpdateEntry at once and keep only the generic
		// fields set above.
		UpdateEntry(deviceEntry, entry);

		return entry;
	}

	private static void UpdateEntry(DeviceEntry deviceEntry, Device module)
	{
		if (module is not EntryDevice entryDevice)
		{
			return;
		}

		// Known signal strings pick the entry category. Any other value, including null, falls
		// back to the default for module.Type from DeviceInfos.
		entryDevice.TypeEntry = deviceEntry.Signal switch
		{
			"fire" or "fireIpr" => ETypeEntry.Fire,
			"start_delay" or "start_now" => ETypeEntry.Start,
			"auto_on" or "pause_start" or "door_open" or "auto_off" or "auto_off_stop" or "success_start" => ETypeEntry.Pause,
			"failure" or "failure_stop" or "failure_germ" => ETypeEntry.Failure,
			_ => DeviceInfoHelper.DeviceInfos[module.Type].DefaultTypeEntry
		};

		entryDevice.TypeSignal = EEntryTypeSignalConverter.GetSignalEnum(deviceEntry.Signal, DeviceInfoHelper.DeviceInfos[module.Type].DefaultEntryTypeSignal);
		// A null delay becomes 0, but an empty string still reaches int.Parse and throws.
		entryDevice.AlarmDelay = int.Parse(deviceEntry.AlarmDelay ?? "0");
		entryDevice.AlarmOffDelay = int.Parse(deviceEntry.AlarmOffDelay ?? "0");
		entryDevice.FailureDelay = int.Parse(deviceEntry.FailureDelay ?? "0");
		entryDevice.FailureOffDelay = int.Parse(deviceEntry.FailureOffDelay ?? "0");
		entryDevice.NoAnswerDelay = int.Parse(deviceEntry.NoAnswerDelay ?? "0");
		entryDevice.EnableAlarmAfterBad = deviceEntry.EnableAlarmAfterBad == "1";
		entryDevice.EnableAutoRearm = deviceEntry.EnableAutoRearm == "1";
		// BreakIsOk takes precedence over BreakIsAlarm, and Failure applies when neither is "1".
		// For example, BreakIsOk "0" and BreakIsAlarm "1" give Alarm. EShort below uses the same
		// order.
		entryDevice.EBreak = deviceEntry.BreakIsOk == "1"
								 ? EBreak.Ok
								 : deviceEntry.BreakIsAlarm == "1"
									 ? EBreak.Alarm
									 : EBreak.Failure;

		entryDevice.EShort = deviceEntry.ShortIsOk == "1"
								 ? EShort.Ok
								 : deviceEntry.ShortIsAlarm == "1"
									 ? EShort.Alarm
									 : EShort.Failure;
		// Only Fire2IfAlarm "1" selects ManFire; anything else, including null, gives Fire.
		entryDevice.EAlarm = deviceEntry.Fire2IfAlarm == "1" ? EAlarm.ManFire : EAlarm.Fire;
		entryDevice.InvertAlarm = deviceEntry.InvertAlarm == "1";
		entryDevice.EnableResetShl = deviceEntry.EnableResetShl == "1";
		entryDevice.NoBadIfZoneAlarm = deviceEntry.NoBadIfZoneAlarm == "1";
		entryDevice.NoBadToZone = deviceEntry.NoBadToZone == "1";

		UpdateIndividualEntrySettings(deviceEntry, entryDevice);
	}

	private static void UpdateIndividualEntrySettings(DeviceEntry deviceEntry, EntryDevice entryDevice)
	{
		// Entry types not matched below get no extra settings beyond those set in UpdateEntry.
		switch (entryDevice)
		{
		case IPTDevice ipt:
			{
				// A null or empty TermFire gives 0. Otherwise the value is doubled and 70 is taken
				// off, so "50" becomes 30.
				ipt.TermFire = string.IsNullOrEmpty(deviceEntry.TermFire) ? 0 : int.Parse(deviceEntry.TermFire ?? "0") * 2 - 70;
				// Only the raw values "0" and "255" select WithOffset; every other value, null
				// included, gives WithoutOffset.
				ipt.RiseFire = deviceEntry.RiseFire is "0" or "255" ? ERiseFire.WithOffset : ERiseFire.WithoutOffset;
				ipt.NoBadNet = deviceEntry.NoBadNet == "1" ? ENoBadNet.Enable : ENoBadNet.Disable;
				// InternalLedOff is true when the XML value is "0", so the stored flag is the
				// opposite of the raw digit. The same holds in the cases below.
				ipt.InternalLedOff = deviceEntry.InternalLedOff == "0";
				break;
			}
		case IPFDevice ipf:
			{
				// A single Mode string is expanded by EntryHelper into the four IPF settings
				// copied here.
				var modeSettings = EntryHelper.GetIpfModeSettings(deviceEntry.Mode);
				ipf.ThresholdLevel = modeSettings.ThresholdLevel;
				ipf.IsHeating = modeSettings.IsHeating;
				ipf.FireDetectorType = modeSettings.FireDetectorType;
				ipf.PerformanceMode = modeSettings.PerformanceMode;
				break;
			}
		case IPDDevice ipd:
			ipd.SmokeDay = ESmokeDayConverter.GetStateEnum(deviceEntry.SmokeDay);
			ipd.PreDust = EPreDustConverter.GetStateEnum(deviceEntry.PreDust);
			ipd.NoBadNet = deviceEntry.NoBadNet == "1" ? ENoBadNet.Enable : ENoBadNet.Disable;
			ipd.InternalLedOff = deviceEntry.InternalLedOff == "0";
			break;
		case IPDLDevice ipdl:
			ipdl.Sensitivity = ESensitivityConverter.GetStateEnum(deviceEntry.Sensitivity);
			ipdl.PreDust = EPreDustConverter.GetStateEnum(deviceEntry.PreDust);
			ipdl.SlowComp = deviceEntry.SlowComp == "1" ? ESlowComp.Advanced : ESlowComp.Basic;
			ipdl.InternalLedOff = deviceEntry.InternalLedOff == "0";
			break;
		case DetectorIprDevice ipr:
			ipr.InternalLedOff = deviceEntry.InternalLedOff == "0";
			break;
		case UDPSHADevice shield:
			shield.InternalLedOff = deviceEntry.InternalLedOff == "0";
			break;
		case IPDADevice ipda:
			{
				// As with IPF, the Mode string is expanded by EntryHelper, here into flow rate and
				// sensitivity.
				var modeSettings = EntryHelper.GetIpdaModeSettings(deviceEntry.Mode);
				ipda.FlowRate = modeSettings.FlowRate;
				ipda.FlowSensitivity = modeSettings.FlowSensitivity;
				break;
			}
		}
	}

	#endregion

	#region Exit

	/// <summary>
	/// Unlike CreateEntry, the serial comes from the XML record itself.
	/// </summary>
	internal static Device CreateExit(DeviceExit deviceExit, EDeviceType deviceType, Device parent, Panel panel)
	{
		var exit = DeviceTypeHelper.CreateDevice(deviceType);
		exit.Parent = parent;
		exit.ParentPanel = panel;
		exit.Address = int.Parse(deviceExit.Id);
		exit.SerialNumber = deviceExit.Serial;
		exit.Type = deviceType;

		exit.Active = true;
		exit.State = true;
		exit.IsUniqTextForLoading = true;

		exit.TextForLoading = deviceExit.TextForLoading;
		exit.CountNoAddressDevice = deviceExit.CountNoAddressDevice;
		UpdateExit(deviceExit, exit);

		return exit;
	}

	private static void UpdateExit(DeviceExit deviceExit, Device module)
	{
		if (module is not ExitDevice exitModule)
		{
			return;
		}

		// Splits NetCheckMode into eight flags, where index n holds bit n. Powers of two are
		// tested from 128 down to 1. For example, 5 gives 4 then 1, setting indices 2 and 0. A
		// negative value never passes the test, so all flags stay false.
		var netCheckMode = new bool[8];
		var netCheck = Convert.ToInt32(deviceExit.NetCheckMode ?? "0");
		var power = 7;
		while (netCheck != 0)
		{
			var bitValue = (int)Math.Pow(2, power);
			if (netCheck >= bitValue)
			{
				netCheck -= bitValue;
				netCheckMode[power] = true;
			}

			// Stopping at power 0 keeps power from reaching -1 and indexing outside the array.
			if (power == 0)
			{
				break;
			}

			power--;
		}

		// The mode settings are looked up for every exit but only read in the SirenDevice case.
		var modeSettings = ExitHelper.GetModeSettings(deviceExit.OnMode);
		var signal = EExitTypeSignalConverter.GetSignalEnum(deviceExit.Signal, deviceExit.Zone, DeviceInfoHelper.DeviceInfos[module.Type].DefaultExitTypeSignal);

		exitModule.Signal = signal;
		exitModule.ActiveTime = int.Parse(deviceExit.ActiveTime ?? "0");
		exitModule.StartStage = int.Parse(deviceExit.StartStage ?? "0");
		exitModule.NoAnswerDelay = int.Parse(deviceExit.NoAnswerDelay ?? "0");
		exitModule.FailureDelay = int.Parse(deviceExit.FailureDelay ?? "0");
		exitModule.FailureOffDelay = int.Parse(deviceExit.FailureDelay ?? "0");

		// These three fields are tri-state. A flag of "1" gives true. Otherwise the value is false
		// only when no net-check bit is set, and null when any bit is set. For example,
		// NetCheckMode "3" with NoFailureIfOff "0" gives null.
		exitModule.NoFailureIfOff = deviceExit.NoFailureIfOff == "1" ? true : netCheckMode.All(it => !it) ? false : null;
		exitModule.NoFailureIfOn = deviceExit.NoFailureIfOn == "1" ? true : netCheckMode.All(it => !it) ? false : null;
		exitModule.NoFailureIfZoneAlarm = deviceExit.NoFailureIfZoneAlarm == "1" ? true : netCheckMode.All(it => !it) ? false : null;
		exitModule.NoBadToZone = deviceExit.NoBadToZone == "1";
		exitModule.AutoOffIfBad = deviceExit.AutoOffIfBad == "1";

		exitModule.PassiveMode = EExitModeConverter.GetSignalEnum(deviceExit.Passive);
		exitModule.ActiveMode = EExitModeConverter.GetSignalEnum(deviceExit.Active);

		exitModule.PowerOn = EPowerConverter.GetPowerEnum(deviceExit.OnPowerOn);
		exitModule.PowerOff = EPowerConverter.GetPowerEnum(deviceExit.OnPowerOff);

		switch (exitModule)
		{
		// Bits 0 to 3 map in order, but the pairs 4/5 and 6/7 are crossed: Mode1 takes the higher
		// bit of each pair.
		case AMKDevice amkModule:
			amkModule.NetCheckModeOff = netCheckMode[0];
			amkModule.NetCheckModeOn = netCheckMode[1];
			amkModule.NetCheckModeButtonOff = netCheckMode[2];
			amkModule.NetCheckModeButtonOn = netCheckMode[3];
			amkModule.NetCheckMode1Off = netCheckMode[5];
			amkModule.NetCheckMode2Off = netCheckMode[4];
			amkModule.NetCheckMode1On = netCheckMode[7];
			amkModule.NetCheckMode2On = netCheckMode[6];
			break;
		case SirenDevice sirenModule:
			sirenModule.Tonality = modeSettings.Tonality;
			sirenModule.LightMode = modeSettings.LightMode;
			break;
		}
	}

	#endregion

	#region Groups

	/// <summary>
	/// AddressString joins the panel address and the record Id, so panel 3 with Id "12" gives
	/// "3.12". Type 0 is Protect, 1 is Start, and every other value is Pgz.
	/// </summary>
	internal static Group CreateGroup(APT apt, Panel rootDevice)
	{
		// For ResumeStartRestart, ResumeStartOnDoor "0" gives Disable whatever ResumeStartRestart
		// holds. Otherwise "1" gives Restart and any other value gives Start. A null
		// ResumeStartOnDoor is not "0", so it reaches the second test.
		var group = new Group
		{
			Address = int.Parse(apt.Id),
			AddressString = $"{rootDevice.Address}.{apt.Id}",
			Name = apt.Name,
			Type = apt.Type switch
			{
				0 => EZoneExitType.Protect,
				1 => EZoneExitType.Start,
				_ => EZoneExitType.Pgz
			},
			ParentPanel = rootDevice,
			Blocked = apt.Blocked == "1" ? EStateBlocked.Enable : EStateBlocked.Disable,
			IsSoundZone = apt.IsSoundZone == "1",
			StartDelay = int.Parse(apt.StartDelay ?? "0"),
			StartDelay2 = int.Parse(apt.StartDelay2 ?? "0"),
			StartDelay3 = int.Parse(apt.StartDelay3 ?? "0"),
			StartStepTime = int.Parse(apt.StartStepTime ?? "0"),
			StartSuccessTime = int.Parse(apt.StartSuccessTime ?? "0"),
			AutoOnInit = apt.AutoOnInit == "1" ? EAutoOnInit.AsStart : EAutoOnInit.HaveSeparateAlgorithm,
			SkipStartMsg = apt.SkipStartMsg == "1",
			StopIfStartReserve = apt.StopIfStartReserve == "1",
			StartReserveIfSuccessOff = apt.StartReserveIfSuccessOff == "1",
			RestoreAutoOnDoor = apt.RestoreAutoOnDoor == "1",
			FailureIfReserveFailure = apt.FailureIfReserveFailure == "1",
			FailureIfAuxFailure = apt.FailureIfAuxFailure == "1",
			ResumeStartRestart = apt.ResumeStartOnDoor == "0"
									 ? EResumeStartRestart.Disable
									 : apt.ResumeStartRestart == "1"
										 ? EResumeStartRestart.Restart
										 : EResumeStartRestart.Start,
			IgnoreLackDevices = apt.IgnoreLackDevices == 1
		};

		return group;
	}

	#endregion

	#region Ray

	/// <summary>
	/// Every ray built here gets the Protect type. Tactic and StateWhileReask go through their
	/// converters, and ReaskTime defaults to 0 when missing.
	/// </summary>
	internal static Ray CreateRay(ZKPS zkps, Panel rootDevice)
	{
		var ray = new Ray
		{
			Address = int.Parse(zkps.Id),
			AddressString = $"{rootDevice.Address}.{zkps.Id}",
			ERayType = ERayType.Protect,
			ParentPanel = rootDevice,
			Name = zkps.Name,
			Blocked = zkps.Blocked == "1" ? EStateBlocked.Enable : EStateBlocked.Disable,
			ReaskTime = int.Parse(zkps.ReaskTime ?? "0"),
			Algorithm = EAlgorithmConverter.GetStateEnum(zkps.Tactic),
			Reask = EStateWhileReaskConverter.GetStateEnum(zkps.StateWhileReask)
		};

		return ray;
	}

	#endregion

	#region OnOffZone

	/// <summary>
	/// InitOn "1" sets two fields at once, RestartZone and Normal. Any other value gives Normal and
	/// EnableSetZone. IgnoreReset becomes true when the raw value is "0".
	/// </summary>
	internal static Group CreateZoneOff(ONOFF onoff, Panel rootDevice)
	{
		var group = new Group
		{
			Address = int.Parse(onoff.Id),
			AddressString = $"{rootDevice.Address}.{onoff.Id}",
			Name = onoff.Name,
			Type = EZoneExitType.OnOff,
			ParentPanel = rootDevice,
			Blocked = onoff.Blocked == "1" ? EStateBlocked.Enable : EStateBlocked.Disable,
			StartDelay = int.Parse(onoff.StartDelay ?? "0"),
			StopDelay = int.Parse(onoff.StopDelay ?? "0"),
			InitOn = onoff.InitOn == "1" ? EInitOn.RestartZone : EInitOn.Normal,
			StopIfNoStart = onoff.InitOn == "1" ? EStopIfNoStart.Normal : EStopIfNoStart.EnableSetZone,
			IgnoreReset = onoff.IgnoreReset == "0"
		};

		return group;
	}

	#endregion

	#region MGNGroup

	/// <summary>
	/// MGN zones carry a subset of the APT fields, with a fixed Mgn type and no start-step, success
	/// or reserve settings.
	/// </summary>
	internal static Group CreateMGN(MGN mgn, Panel rootDevice)
	{
		var group = new Group
		{
			Address = int.Parse(mgn.Id),
			AddressString = $"{rootDevice.Address}.{mgn.Id}",
			Name = mgn.Name,
			Type = EZoneExitType.Mgn,
			ParentPanel = rootDevice,
			Blocked = mgn.Blocked == "1" ? EStateBlocked.Enable : EStateBlocked.Disable,
			IsSoundZone = mgn.IsSoundZone == "1",
			StartDelay = int.Parse(mgn.StartDelay ?? "0"),
			StartDelay2 = int.Parse(mgn.StartDelay2 ?? "0"),
			StartDelay3 = int.Parse(mgn.StartDelay3 ?? "0"),
			AutoOnInit = mgn.AutoOnInit == "1" ? EAutoOnInit.AsStart : EAutoOnInit.HaveSeparateAlgorithm,
			SkipStartMsg = mgn.SkipStartMsg == "1"
		};

		return group;
	}

	#endregion

	/// <summary>
	/// The panel is passed as both the parent and the parent panel, so modules created here hang
	/// directly off the panel. Any XmlDevice that is neither an exit nor an entry throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	internal static Device CreateModule(XmlDevice device, Panel panel, EDeviceType deviceType)
		=> device switch
		{
			DeviceExit deviceExit => CreateExit(deviceExit, deviceType, panel, panel),
			DeviceEntry deviceEntry => CreateEntry(deviceEntry, deviceType, panel, panel, deviceEntry.Serial),
			_ => throw new ArgumentOutOfRangeException(nameof(device), device, null)
		};

	/// <summary>
	/// Refreshes an existing device in place. Parent, serial, Type and IsUniqTextForLoading keep
	/// their values, while address, text and status flags are overwritten before the type-specific
	/// update.
	/// </summary>
	internal static void UpdateModule(Device module, XmlDevice device)
	{
		module.Active = true;
		module.State = true;
		module.Address = int.Parse(device.Id);
		module.TextForLoading = device.TextForLoading;
		module.CountNoAddressDevice = device.CountNoAddressDevice;

		switch (device)
		{
		case DeviceExit exit:
			UpdateExit(exit, module);
			break;
		case DeviceEntry entry:
			UpdateEntry(entry, module);
			break;
		}
	}

	#region Detector

	/// <summary>
	/// A detector hangs under its module, with the panel kept as ParentPanel. Its serial is reduced
	/// to the last two decimal digits, so "12345" becomes "45" and "1205" becomes "5".
	/// </summary>
	internal static Device CreateDetector(DeviceEntry device, Panel panel, Device module, EDeviceType deviceType)
	{
		return CreateEntry(device, deviceType, module, panel, $"{int.Parse(device.Serial) % 100}");
	}

	#endregion
}
