/*
 * Builds the XML configuration model for one panel from the repository's device tree, logical
 * elements, tactics, access keys and scripts. BuildPanelConfig is the single entry point: it fills
 * the header, then adds device entries, then zones, then walks tactics and partitions that edit
 * the zones already added. The order matters, because later steps look up earlier results in
 * panelConfig.Devices and panelConfig.Zones by Id and skip anything not found. Tactics and global
 * partitions also write a shared Flags array and per-zone flag bit masks. The Flags array is
 * finally packed into AuxDate, and the non-empty scripts are joined into one numbered script
 * string.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using TallaRen.Vesta.Common.BuilderXML.Model;
using TallaRen.Vesta.Common.BuilderXML.Model.Base;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Enums.Converter;
using TallaRen.Vesta.Common.Enums.Extension;
using TallaRen.Vesta.Common.Helpers;
using TallaRen.Vesta.Common.Interfaces;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;

namespace TallaRen.Vesta.Configurator.BuilderXML.Builder;

internal static class BuilderPanelConfig
{
    /// <summary>
    /// Runs every builder below in a fixed order and returns the filled PanelConfig; rootDevices
    /// feed the Panels list, globalTactics are shared across panels, and manager supplies logical
    /// elements and scripts.
    /// </summary>
    internal static PanelConfig BuildPanelConfig(Panel panel, uint format, List<Device> rootDevices,
        ObservableCollection<Tactic> globalTactics, IRepositoryManager manager)
    {
        var deviceInfo = DeviceInfoHelper.DeviceInfos[panel.Type];
        // The 4-digit config password as two bytes of two digits each ("1234" gives 0x12 and 0x34),
        // each 0 when no config password is stored. They end up in AuxDate[1022] and AuxDate[1023].
        var pass = new[] { 0, 0 };

        if (!string.IsNullOrEmpty(panel.Setting.PasswordConfig))
            panel.Setting.PasswordConfig.Chunk(2).ForEach((it, i) => pass[i] = Convert.ToInt32(new string(it), 16));

        // DataVersion is the whole number of days from LineRootConfig.StartDate to
        // panel.DataVersion, so a date ten days after the start date gives "10".
        var panelConfig = new PanelConfig
        {
            Format = format.ToString(),
            Serial = panel.SerialNumber,
            Type = deviceInfo.TypeString ?? string.Empty,
            PanelId = panel.Address.ToString(),
            CheckConnectRs1 = panel.CheckConnectRs1 ? "1" : "0",
            CheckConnectRs2 = panel.CheckConnectRs2 ? "1" : "0",
            CheckLoopRs = panel.CheckLoopRs ? "1" : "0",
            Password2 = EPasswordConverter.GetPasswordsString(panel.Password2),
            Password3 = EPasswordConverter.GetPasswordsString(panel.Password3),
            DataVersion = (panel.DataVersion - LineRootConfig.StartDate).Days.ToString(),
            CheckPower = panel.CheckPower ? "1" : "0",
            CheckLoopDev = panel.CheckLoopDev ? "1" : "0",
            CheckLeakage = panel.CheckLeakage ? "1" : "0",
            KeepBadMsg = panel.KeepBadMsg == EKeepMsg.TurnedOn ? "1" : "0",
            NoSound = panel.NoSound ? "1" : "0",
            Consumption = panel.ConsumptionCount.ToString(CultureInfo.InvariantCulture),
            KeepAttentionMsg = panel.KeepAttentionMsg == EKeepMsg.TurnedOn ? "1" : "0",
            LedFireMode = panel.LedFireMode.GetDescription(),
            LedAttentionMode = panel.LedAttentionMode.GetDescription(),
            LedBadMode = panel.LedBadMode.GetDescription(),
            LedNormaMode = panel.LedNormaMode.GetDescription()
        };

        // AuxDate slots 1012 and up hold packed flags (see the end of this method), 1020 holds the
        // panel subtype, and 1022 and 1023 hold the config password bytes; device and zone slots
        // are filled by the builders through their index helpers.
        panelConfig.AuxDate[1020] = panel.DeviceType.SubType;
        panelConfig.AuxDate[1022] = (byte)pass[0];
        panelConfig.AuxDate[1023] = (byte)pass[1];

        // One XmlPanel per root device; ShowMsg is "1" when any device in panel.ShowMsgDevices has
        // the same address.
        rootDevices.ForEach(item =>
        {
            panelConfig.Panels.Add(
                new XmlPanel(item.Address, item.SerialNumber, item.DeviceType.Mode, item.TextForLoading)
                {
                    ShowMsg = panel.ShowMsgDevices.Any(i => item.Address == i.Address) ? "1" : "0"
                });
        });

        // The panel plus all of its descendants, kept only when the device's serial parses as an
        // int, the parent is a fake device or has a numeric serial, and the device has an address,
        // is Active and has State set. The panel itself has no parent, so both parent tests fail
        // and it is dropped.
        var all = EnumerableEx.Return<Device>(panel)
            .Expand(item => item.Children)
            .Where(item =>
            {
                if (int.TryParse(item.SerialNumber, out _) &&
                    ((item.Parent != null && DeviceTypeHelper.IsFakeDevice(item.Parent.Type)) ||
                     int.TryParse(item.Parent?.SerialNumber, out _)))
                    return item is { Address: not null, Active: true } && item.State;
                return false;
            })
            .ToList();

        // Logical elements whose ray or group belongs to this panel, plus group-device elements
        // whose parent's group does. This is a deferred query, so it is evaluated again against
        // manager.AllLogicalElements each time a device builder enumerates it.
        var logicalElements = manager.AllLogicalElements.Where(item =>
            item.Ray?.ParentPanel == panel || item.Group?.ParentPanel == panel
            || (item.GroupDevice != EGroupDevice.None && item.Parent.Group.ParentPanel == panel));

        // Input-side devices are added before outputs; both must be in Devices before BuildZKPS
        // runs, since that step appends ray addresses to existing entries found by Id.
        all
            .Where(item => item.DeviceType.Mode is EDeviceMode.Entry or EDeviceMode.Detector or EDeviceMode.PowerSupply or EDeviceMode.EntryExit)
            .ForEach(item => { panelConfig.Devices.Add(BuildDeviceEntry(item, logicalElements, panelConfig)); });

        all
            .Where(item => item.DeviceType.Mode == EDeviceMode.Exit)
            .ForEach(item => { panelConfig.Devices.Add(BuildDeviceExit(item, logicalElements, panelConfig)); });

        // Common rays become ZKPS zones. They have to exist before the partition, tactic and
        // global-tactic steps below, which look them up by Id and fill NextZoneInRoom, ZoneIfAlarm
        // and FlgIfAlarm.
        panel
            .Rays
            .Where(item => item.ERayType == ERayType.Common)
            .ForEach(item => { panelConfig.Zones.Add(BuildZKPS(item, panelConfig)); });

        panel.Rays
            .Where(item => item.ERayType == ERayType.Partition)
            .ForEach(item => { BuildPartition(item, panelConfig); });

        // Partitions are numbered by their position among all global elements in the repository,
        // not only this panel's, so one global partition claims the same flag slot, 31 minus its
        // index, on every panel built from the same repository order.
        manager.AllLogicalElements
            .Where(item => item.Ray?.ERayType == ERayType.Global)
            .ForEach((element, num) => { BuildGlobalPartition(element, panelConfig, num); });

        // APT, Start and Climate groups all become APT zones; general groups are skipped here and
        // for ONOFF and MGN too.
        panel
            .Groups
            .Where(item => !item.IsGeneralGroup &&
                           item.Type is EZoneExitType.Apt or EZoneExitType.Start or EZoneExitType.Climate)
            .ForEach(item => { panelConfig.Zones.Add(BuildAPT(item, panelConfig)); });

        panel
            .Groups
            .Where(item => !item.IsGeneralGroup &&
                           item.Type is EZoneExitType.Onoff)
            .ForEach(item => { panelConfig.Zones.Add(BuildONOFF(item)); });

        panel
            .Groups
            .Where(item => !item.IsGeneralGroup &&
                           item.Type is EZoneExitType.Mgn)
            .ForEach(item => { panelConfig.Zones.Add(BuildMGN(item)); });

        // Panel tactics edit zones that were already added and throw for any tactic type other
        // than Common or ZoneAlarm.
        panel.Tactics.ForEach(item => { BuildTactic(item, panelConfig); });

        panelConfig.AddIButtons(panel);

        // Common global tactics set their flag slot to 1 and OR bits into zone flag masks; they
        // run after all zones exist and before Flags is packed.
        globalTactics
            .Where(item => item.GlobalTactic == EGlobalTactic.Common)
            .ForEach(item => { BuildGlobalTactic(item, panelConfig); });

        globalTactics
            .Where(item => item.GlobalTactic == EGlobalTactic.ContactsForAlarm)
            .ForEach(item => { BuildLinks(item, panelConfig); });

        // Each group of four flag values becomes one AuxDate byte starting at 1012, with the first
        // value in the top two bits. Example: flags 0, 1, 2, 0 give (0<<6) | (1<<4) | (2<<2) | 0 =
        // 24.
        panelConfig.Flags
            .Chunk(4)
            .ForEach((item, num) =>
                panelConfig.AuxDate[1012 + num] = (byte)(item[3] | (item[2] << 2) | (item[1] << 4) | (item[0] << 6)));

        var commonTactics = globalTactics.Where(item => item.GlobalTactic == EGlobalTactic.Common).ToList();

        // The Select is deferred, so ScriptParser.GetScript actually runs inside the loop below,
        // after BuildExtDevice.
        var scripts = manager.Scripts.Select(item => ScriptParser.GetScript(item, panel, commonTactics));

        BuildExtDevice(panel, panelConfig);

        panelConfig.Script = string.Empty;
        var num = 0;
        // Empty scripts are skipped and do not use a number, so scripts "a", "", "b" are numbered
        // 0 and 1.
        scripts.ForEach(item =>
        {
            if (string.IsNullOrEmpty(item))
                return;
            panelConfig.Script +=
                $"{Environment.NewLine}<setScriptNum num=\"{num}\"/>{Environment.NewLine}{item}";
            num++;
        });

        return panelConfig;
    }

    /// <summary>
    /// Builds one input-side device record and writes its two AuxDate bytes when it has an address.
    /// Fields that only certain device interfaces have fall back to "0" or to the converters' null
    /// result for other devices.
    /// </summary>
    private static DeviceEntry BuildDeviceEntry(Device device,
        IEnumerable<LogicalElement> logicalElements,
        PanelConfig panelConfig)
    {
        var deviceInfo = DeviceInfoHelper.DeviceInfos[device.Type];
        // The zone list is the union of two sets of addresses: the ray addresses of the device's
        // elements whose parent is one of this panel's logical elements and has a ray, and the
        // group addresses of those whose parent is a FireZone group device. Union drops
        // duplicates, so ray 3 seen twice gives "3".
        var zone =
            string.Join(" ",
                device.LogicalElements
                    .Where(item => logicalElements.FirstOrDefault(it => item.ParentGuid == it.ElementGuid)?.Ray != null)
                    .Select(item => item.Parent.Ray.Address)
                    .Union(device.LogicalElements
                        .Where(item =>
                            logicalElements.FirstOrDefault(it => item.ParentGuid == it.ElementGuid)?.GroupDevice ==
                            EGroupDevice.FireZone)
                        .Select(item => item.Parent.Parent.Group.Address)));

        // Children of a drag device take the parent's zones instead. The lookup here reads the
        // parent's elements directly, without the logicalElements filter used above.
        if (device.Parent.Type.IsDragDeviceAndChildren())
        {
            var zonesDeviceZone = device.Parent.LogicalElements
                .Where(item => item.Parent.Ray != null).Select(item => item.Parent.Ray.Address).ToList();
            var zoneGroupDevice = device.Parent.LogicalElements
                .Where(item => item.Parent.GroupDevice == EGroupDevice.FireZone)
                .Select(item => item.Parent.Parent.Group.Address).ToList();

            zone = string.Join(" ", zonesDeviceZone.Union(zoneGroupDevice));
        }

        // Unaddressed devices write no AuxDate. The slot at the index holds a subtype, taken from
        // the parent when the parent has no address; the next slot holds CountNoAddressDevice,
        // truncated to a byte.
        if (device.Address is not (null or 0))
        {
            panelConfig.AuxDate[DeviceHelper.CalcAuxDataIndex((int)device.Address) + 1] =
                (byte)device.CountNoAddressDevice;
            panelConfig.AuxDate[DeviceHelper.CalcAuxDataIndex((int)device.Address)] =
                device.Parent.Address is null or 0 ? device.Parent.DeviceType.SubType : device.DeviceType.SubType;
        }

        // For adapter and REF types the serial is the numeric sum of the device's and its parent's
        // serials, so "3" under "1000" gives "1003". TermFire is written as (TermFire + 70) / 2,
        // so 60 gives "65". NoBadNet is "0" only for a NitaDetector set to Off, and InternalLedOff
        // is inverted: true gives "0".
        var deviceEntry = new DeviceEntry
        {
            Id = device.Address.ToString(),
            Serial = device.Type is EDeviceType.Adapter485R or EDeviceType.AdapterQuasar or EDeviceType.AdapterREF
                     or EDeviceType.RefPulsar or EDeviceType.RefModule1or05
                ? (int.Parse(device.SerialNumber) + int.Parse(device.Parent.SerialNumber)).ToString()
                : device.SerialNumber,
            DeviceType = device.Type,
            Type = deviceInfo.TypeString,
            Signal =
                EEntryTypeSignalConverter.GetSignalString((device as EntryDevice)?.TypeSignal),
            TextForLoading = device.TextForLoading,
            Zone = zone,
            AlarmDelay = (device as EntryDevice)?.AlarmDelay.ToString() ?? "0",
            AlarmOffDelay = (device as EntryDevice)?.AlarmOffDelay.ToString() ?? "0",
            FailureDelay = (device as EntryDevice)?.FailureDelay.ToString() ?? "0",
            FailureOffDelay = (device as EntryDevice)?.FailureOffDelay.ToString() ?? "0",
            NoAnswerDelay = (device as EntryDevice)?.NoAnswerDelay.ToString() ?? "0",
            EnableAlarmAfterBad = (device as EntryDevice)?.EnableAlarmAfterBad == true ? "1" : "0",
            EnableAutoRearm = (device as EntryDevice)?.EnableAutoRearm == true ? "1" : "0",
            BreakIsOk = (device as EntryDevice)?.EBreak == EBreak.Ok ? "1" : "0",
            BreakIsAlarm = (device as EntryDevice)?.EBreak == EBreak.Alarm ? "1" : "0",
            ShortIsOk = (device as EntryDevice)?.EShort == EShort.Ok ? "1" : "0",
            ShortIsAlarm = (device as EntryDevice)?.EShort == EShort.Alarm ? "1" : "0",
            Fire2IfAlarm = (device as EntryDevice)?.EAlarm == EAlarm.Double ? "1" : "0",
            InvertAlarm = (device as EntryDevice)?.InvertAlarm == true ? "1" : "0",
            AttenIsAlarm = "0",
            AttenIsBad = "0",
            AttenIsOk = "0",
            EnableResetShl = (device as EntryDevice)?.EnableResetShl == true ? "1" : "0",
            NoBadIfZoneAlarm = (device as EntryDevice)?.NoBadIfZoneAlarm == true ? "1" : "0",
            NoBadToZone = (device as EntryDevice)?.NoBadToZone == true ? "1" : "0",
            LeoType = deviceInfo.SensorType,
            TermFire = (device as IPTDevice)?.TermFire is null or 0
                ? "0"
                : $"{(((IPTDevice)device).TermFire + 70) / 2}",
            RiseFire = (device as IPTDevice)?.RiseFire == ERiseFire.Fire1 ? "5" : "0",
            Mode = (device as IPFDevice) switch
            {
                { } x => EntryHelper.CalcMode(x),
                _ => ((device as IPDADevice) switch
                {
                    { } q => EntryHelper.CalcMode(q),
                    _ => "0"
                })
            },
            CountNoAddressDevice = device.CountNoAddressDevice,
            SmokeDay = ESmokeDayConverter.GetStateString((device as IPDDevice)?.SmokeDay),
            SmokeNight = ESmokeDayConverter.GetStateString((device as IPDDevice)?.SmokeDay),
            PreDust = EPreDustConverter.GetStateString((device as ISmokeDevice)?.PreDust),
            PreSmokeDay = "40",
            PreSmokeNight = "40",
            NoBadNet = (device as NitaDetector)?.NoBadNet == ENoBadNet.Off ? "0" : "1",
            Sensitivity = ESensitivityConverter.GetStateString((device as IPDLDevice)?.Sensitivity),
            SlowComp = (device as IPDLDevice)?.SlowComp == ESlowComp.On ? "1" : "0",
            InternalLedOff = (device as IInternalLedDevice)?.InternalLedOff == true ? "0" : "1"
        };

        return deviceEntry;
    }


    /// <summary>
    /// Builds one output-side device record. Its zones combine the device's ExitsRays with the
    /// groups of its FireZoneExit elements. It writes the same AuxDate pair as BuildDeviceEntry,
    /// but only after the record is built.
    /// </summary>
    private static DeviceExit BuildDeviceExit(Device device, IEnumerable<LogicalElement> logicalElements,
        PanelConfig panelConfig)
    {
        var deviceInfo = DeviceInfoHelper.DeviceInfos[device.Type];
        var zone =
            string.Join(" ",
                device.ExitsRays.Select(item => item.Address)
                    .Union(device.LogicalElements.Where(item =>
                        logicalElements.FirstOrDefault(it => item.ParentGuid == it.ElementGuid)?.GroupDevice ==
                        EGroupDevice.FireZoneExit).Select(item => item.Parent.Parent.Group.Address)));

        // Unlike the entry builder, timing fields are null rather than "0" for devices that are
        // not an ExitDevice. NetCheckMode turns the AMK bool list into a bit mask, so true, false,
        // true gives 1 + 4 = 5.
        var deviceExit = new DeviceExit
        {
            Id = device.Address.ToString(),
            Serial = device.Type == EDeviceType.RefModule05
                ? (int.Parse(device.SerialNumber) + int.Parse(device.Parent.SerialNumber)).ToString()
                : device.SerialNumber,
            DeviceType = device.Type,
            Type = deviceInfo.TypeString,
            Signal =
                EExitTypeSignalConverter.GetSignalString((device as ExitDevice)?.Signal),
            TextForLoading = device.TextForLoading,
            Zone = zone,
            ActiveTime = (device as ExitDevice)?.ActiveTime.ToString(),
            StartStage = (device as ExitDevice)?.StartStage.ToString(),
            NoAnswerDelay = (device as ExitDevice)?.NoAnswerDelay.ToString(),
            FailureDelay = (device as ExitDevice)?.FailureDelay.ToString(),
            FailureOffDelay = (device as ExitDevice)?.FailureOffDelay.ToString(),
            NoFailureIfOff = (device as ExitDevice)?.NoFailureIfOff == true ? "1" : "0",
            NoFailureIfOn = (device as ExitDevice)?.NoFailureIfOn == true ? "1" : "0",
            NoFailureIfZoneAlarm = (device as ExitDevice)?.NoFailureIfZoneAlarm == true ? "1" : "0",
            NoBadToZone = (device as ExitDevice)?.NoBadToZone == true ? "1" : "0",
            AutoOffIfBad = (device as ExitDevice)?.AutoOffIfBad == true ? "1" : "0",
            Passive = EExitModeConverter.GetSignalString((device as ExitDevice)?.PassiveMode),
            Active = EExitModeConverter.GetSignalString((device as ExitDevice)?.ActiveMode),
            OnPowerOn = EPowerConverter.GetPowerString((device as ExitDevice)?.PowerOn),
            OnPowerOff = EPowerConverter.GetPowerString((device as ExitDevice)?.PowerOff),
            NetCheckMode =
                Enumerable.Range(0, (device as AMKDevice)?.NetCheckMode.Count ?? 0)
                    .Sum(item => ((AMKDevice)device).NetCheckMode[item] ? (int)Math.Pow(2, item) : 0).ToString(),
            OnMode = (device as SirenDevice) switch
            {
                { } q => ExitHelper.CalcMode(q),
                _ => "0"
            },
            CountNoAddressDevice = device.CountNoAddressDevice
        };

        // Unaddressed exits return here without touching AuxDate.
        if (device.Address is null or 0) return deviceExit;
        panelConfig.AuxDate[DeviceHelper.CalcAuxDataIndex((int)device.Address) + 1] =
            (byte)device.CountNoAddressDevice;
        panelConfig.AuxDate[DeviceHelper.CalcAuxDataIndex((int)device.Address)] =
            device.Parent.Address is null or 0 ? device.Parent.DeviceType.SubType : device.DeviceType.SubType;

        return deviceExit;
    }

    /// <summary>
    /// Builds the ZKPS zone for a common ray. It first adds the ray's address to the Zone of every
    /// matching device entry already in Devices, so it depends on the device builders running
    /// first.
    /// </summary>
    private static ZKPS BuildZKPS(Ray ray, PanelConfig panelConfig)
    {
        ray.ExitsDevices.ForEach(item =>
        {
            var exit = panelConfig.Devices.FirstOrDefault(it => it.Id == item.Address.ToString());
            if (exit is null) return;
            // The address is added only if it is not already in the list, so a Zone of "3" with
            // ray 5 becomes "3 5", and a second pass leaves it unchanged.
            if (!exit.Zone.Split(" ").Contains(ray.Address.ToString()))
                exit.Zone = !string.IsNullOrEmpty(exit.Zone) ? $"{exit.Zone} {ray.Address}" : ray.Address.ToString();
        });

        // NextZoneInRoom and both flag masks start at their defaults. The partition, global
        // partition and global tactic steps overwrite or add to them later.
        var zone = new ZKPS
        {
            Id = ray.Address.ToString(),
            Name = ray.Name,
            Blocked = ray.Blocked == EStateBlocked.Blocked ? "1" : "0",
            Tactic = ray.Algorithm.GetStateString(),
            StateWhileReask = ray.Reask.GetStateString(),
            ReaskTime = ray.ReaskTime.ToString(),
            NextZoneInRoom = "0",
            FlgIfAlarm = 0,
            FlgIfAtten = 0
        };

        return zone;
    }

    /// <summary>
    /// Builds an APT zone for APT, Start or Climate groups. Its three flag masks start at 0 and are
    /// filled by BuildGlobalTactic, and addressed groups also get a zone AuxDate byte.
    /// </summary>
    private static APT BuildAPT(Group group, PanelConfig panelConfig)
    {
        // Only the first four additional groups and reserve groups are listed. ResumeStartOnDoor
        // is "0" only for NoResume, and ResumeStartRestart is "1" only for OffAndOn.
        var apt = new APT
        {
            Id = group.Address.ToString(),
            Name = group.Name,
            Blocked = group.Blocked == EStateBlocked.Blocked ? "1" : "0",
            StartFromFlg = 0,
            FlgIfStart = 0,
            BlockStartFlg = 0,
            StartStepTime = group.StartStepTime.ToString(),
            StartDelay = group.StartDelay.ToString(),
            StartDelay2 = group.StartDelay2.ToString(),
            StartDelay3 = group.StartDelay3.ToString(),
            StartStepCount = group.CalcStartStepCount().ToString(),
            StartSuccessTime = group.StartSuccessTime.ToString(),
            AutoOnInit = group.AutoOnInit == EAutoOnInit.Activate ? "1" : "0",
            IsSoundZone = group.IsSoundZone ? "1" : "0",
            IsSmokeZone = "0",
            SkipStartMsg = group.SkipStartMsg ? "1" : "0",
            StopIfStartReserve = group.StopIfStartReserve ? "1" : "0",
            StartReserveIfSuccessOff = group.StartReserveIfSuccessOff ? "1" : "0",
            RestoreAutoOnDoor = group.RestoreAutoOnDoor ? "1" : "0",
            FailureIfReserveFailure = group.FailureIfReserveFailure ? "1" : "0",
            FailureIfAuxFailure = group.FailureIfAuxFailure ? "1" : "0",
            ZoneIfStart = string.Join(" ",
                group.AdditionalGroups.Select(item => item.Address).Take(4)),
            ReserveZone = string.Join(" ",
                group.ReservGroups.Select(item => item.Address).Take(4)),
            ResumeStartOnDoor = group.ResumeStartRestart == EResumeStartRestart.NoResume ? "0" : "1",
            ResumeStartRestart = group.ResumeStartRestart == EResumeStartRestart.OffAndOn ? "1" : "0",
        };

        if (group.Address is null or 0) return apt;

        // Aux byte layout: the low two bits hold the type (Apt 0, Climate 1, other 2) and bit 2
        // holds IgnoreLackDevices. Example: Climate with the flag set gives 1 | 4 = 5.
        panelConfig.AuxDate[ZoneHelper.CalcZoneAuxDataIndex((int)group.Address)] = (byte)(
            (group.Type switch { EZoneExitType.Apt => 0, EZoneExitType.Climate => 1, _ => 2 }) |
            ((group.IgnoreLackDevices ? 1 : 0) & 0x01) << 2);

        return apt;
    }

    /// <summary>
    /// Builds an MGN zone. It is the APT layout without step, reserve or failure settings, and
    /// writes no AuxDate.
    /// </summary>
    private static MGN BuildMGN(Group group)
    {
        var mgn = new MGN
        {
            Id = group.Address.ToString(),
            Name = group.Name,
            Blocked = group.Blocked == EStateBlocked.Blocked ? "1" : "0",
            StartFromFlg = 0,
            FlgIfStart = 0,
            BlockStartFlg = 0,
            StartDelay = group.StartDelay.ToString(),
            StartDelay2 = group.StartDelay2.ToString(),
            StartDelay3 = group.StartDelay3.ToString(),
            AutoOnInit = group.AutoOnInit == EAutoOnInit.Activate ? "1" : "0",
            IsSoundZone = group.IsSoundZone ? "1" : "0",
            IsSmokeZone = "0",
            SkipStartMsg = group.SkipStartMsg ? "1" : "0",
            ZoneIfStart = string.Join(" ",
                group.AdditionalGroups.Select(item => item.Address).Take(4))
        };

        return mgn;
    }

    /// <summary>
    /// Builds an ONOFF zone with start and stop flag masks at 0. IgnoreReset is written inverted:
    /// true gives "0".
    /// </summary>
    private static ONOFF BuildONOFF(Group group)
    {
        var onOff = new ONOFF
        {
            Id = group.Address.ToString(),
            Name = group.Name,
            Blocked = group.Blocked == EStateBlocked.Blocked ? "1" : "0",
            StartFromFlg = 0,
            StopFromFlg = 0,
            FlgIfStart = 0,
            StartDelay = group.StartDelay.ToString(),
            StopDelay = group.StopDelay.ToString(),
            InitOn = group.InitOn == EInitOn.On ? "1" : "0",
            StopIfNoStart = group.StopIfNoStart == EStopIfNoStart.Fail ? "1" : "0",
            IgnoreReset = group.IgnoreReset ? "0" : "1"
        };

        return onOff;
    }

    /// <summary>
    /// Applies a panel tactic to zones that already exist. A Common tactic sets ZoneIfAlarm on ZKPS
    /// zones, and a ZoneAlarm tactic sets the start and stop zone lists on ONOFF zones.
    /// </summary>
    private static void BuildTactic(Tactic tactic, PanelConfig panelConfig)
    {
        switch (tactic.Type)
        {
            case ETacticType.Common:

                tactic.TacticElements.Where(item => item.Type == ETypeTacticElement.Input)
                    .ForEach(input =>
                    {
                        // A partition input stands for its member rays, so each child element with
                        // a ray is handled as its own input. Every input here is expected to have
                        // a ray.
                        if (input.LogicalElement.Ray.ERayType == ERayType.Partition)
                        {
                            input.LogicalElement.Children.Where(i => i.Ray != null)
                                .ToList()
                                .ForEach(i => { BuildTacticInput(tactic, i, panelConfig); });

                            return;
                        }

                        BuildTacticInput(tactic, input.LogicalElement, panelConfig);
                    });
                break;

            case ETacticType.ZoneAlarm:

                tactic.TacticElements
                    .Where(item => item.Type == ETypeTacticElement.Output)
                    .ForEach(output =>
                    {
                        // Outputs whose group is missing from Zones, or is not an ONOFF zone, are
                        // skipped.
                        if (panelConfig.Zones.Find(item =>
                                item.Id == output.LogicalElement.Group.Address.ToString()) is not ONOFF onoff) return;

                        // Inputs start the ONOFF zone and Locked elements stop it. Each entry uses
                        // the element's group address, or its ray address when it has no group.
                        // Both lists are replaced, not appended.
                        onoff.StartFromZone = string.Join(" ", tactic.TacticElements
                            .Where(item => item.Type == ETypeTacticElement.Input)
                            .Where(item => item.LogicalElement != null)
                            .Select(item => item.LogicalElement.Group?.Address ?? item.LogicalElement.Ray.Address));

                        onoff.StopFromZone = string.Join(" ", tactic.TacticElements
                            .Where(item => item.Type == ETypeTacticElement.Locked)
                            .Where(item => item.LogicalElement != null)
                            .Select(item => item.LogicalElement.Group?.Address ?? item.LogicalElement.Ray.Address));
                    });
                break;

            default:
                // Any other tactic type aborts the whole panel build.
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Replaces the target ZKPS zone's ZoneIfAlarm with the group addresses of the tactic's
    /// outputs, so when two tactics name the same ray, the one processed last wins.
    /// </summary>
    private static void BuildTacticInput(Tactic tactic, LogicalElement logicalElement,
        PanelConfig panelConfig)
    {
        if (panelConfig.Zones.Find(item => item.Id == logicalElement.Ray.Address.ToString()) is ZKPS
            zoneZkps)
            zoneZkps.ZoneIfAlarm = string.Join(" ", tactic.TacticElements
                .Where(item => item.Type == ETypeTacticElement.Output)
                .Where(item => item.LogicalElement != null)
                .Select(item => item.LogicalElement.Group.Address)
            );
    }

    /// <summary>
    /// Links a partition's member zones into a ring sorted by ray address, and copies the
    /// partition's block, tactic and reask settings onto each member. Members with no ZKPS zone are
    /// skipped, but they still hold their place in the ring.
    /// </summary>
    private static void BuildPartition(Ray ray, PanelConfig panelConfig)
    {
        var rays = ray.LogicalElement.Children
            .Where(i => i.Ray != null)
            .OrderBy(i => i.Ray.Address)
            .ToList();

        rays.ForEach(
            (element, num) =>
            {
                if (
                    panelConfig.Zones.FirstOrDefault(i => i.Id == element.Ray.Address.ToString())
                    is not ZKPS zone
                ) return;

                // The last member wraps to the first: rays 2, 5, 7 give 2→5, 5→7, 7→2. A single
                // member points to itself.
                zone.NextZoneInRoom = num == rays.Count - 1
                    ? rays[0].Ray.Address.ToString()
                    : rays[num + 1].Ray.Address.ToString();
                zone.Blocked = ray.Blocked == EStateBlocked.Blocked ? "1" : "0";
                zone.Tactic = ray.Algorithm.GetStateString();
                zone.StateWhileReask = ray.Reask.GetStateString();
                zone.ReaskTime = ray.ReaskTime.ToString();
            });
    }

    /// <summary>
    /// Handles one global partition for this panel. It claims flag slot 31 minus numberPartition
    /// with value 2, rings this panel's member zones, and records a common room.
    /// </summary>
    private static void BuildGlobalPartition(LogicalElement element, PanelConfig panelConfig,
        int numberPartition)
    {
        // Members are matched to this panel by comparing their panel's AddressString with PanelId,
        // and keep their Children order without sorting.
        var rays = element.Children
            .Where(i => i.Ray != null && i.Ray.ParentPanel.AddressString == panelConfig.PanelId)
            .ToList();

        // The flag is set even when this panel has no members, so the slot stays reserved on every
        // panel. Example: index 0 uses slot 31 and index 1 uses slot 30.
        panelConfig.Flags[31 - numberPartition] = 2;

        if (!rays.Any()) return;

        // One member points to itself; several members form a ring in list order, as in
        // BuildPartition.
        if (rays.Count == 1)
        {
            if (
                panelConfig.Zones.FirstOrDefault(i => i.Id == rays.First().Ray.Address.ToString()) is not ZKPS
                    zone
            ) return;

            zone.NextZoneInRoom = zone.Id;
            zone.Blocked = element.Ray.Blocked == EStateBlocked.Blocked ? "1" : "0";
            zone.Tactic = element.Ray.Algorithm.GetStateString();
            zone.StateWhileReask = element.Ray.Reask.GetStateString();
            zone.ReaskTime = element.Ray.ReaskTime.ToString();
        }
        else
        {
            rays.ForEach((item, num) =>
            {
                if (
                    panelConfig.Zones.FirstOrDefault(i => i.Id == item.Ray.Address.ToString()) is not ZKPS
                        zone
                ) return;

                zone.NextZoneInRoom = num == rays.Count - 1
                    ? rays[0].Ray.Address.ToString()
                    : rays[num + 1].Ray.Address.ToString();
                zone.Blocked = element.Ray.Blocked == EStateBlocked.Blocked ? "1" : "0";
                zone.Tactic = element.Ray.Algorithm.GetStateString();
                zone.StateWhileReask = element.Ray.Reask.GetStateString();
                zone.ReaskTime = element.Ray.ReaskTime.ToString();
            });
        }

        // The room is keyed by the flag slot and uses the first member's ray address, or 0 if that
        // address is null.
        panelConfig.CommonRooms.Add(new XmlCommonRoom()
        {
            FlagNum = 31 - numberPartition, LocalZone = rays.First().Ray.Address.GetValueOrDefault()
        });
    }

    /// <summary>
    /// Applies a common global tactic. It marks its flag slot with 1 and adds bit 2^FlagNumber to
    /// the flag masks of this panel's zones: inputs raise alarm or start flags, outputs start
    /// zones, and Locked elements block or stop them.
    /// </summary>
    private static void BuildGlobalTactic(Tactic tactic, PanelConfig panelConfig)
    {
        panelConfig.Flags[tactic.FlagNumber] = 1;

        tactic.TacticElements
            .Where(item => item.Type == ETypeTacticElement.Input)
            .ForEach(input =>
            {
                // Ray inputs end in the ray branches below. Partition and global rays expand to
                // their child rays, and each ray goes through BuildGlobalTacticInput, which checks
                // the panel.
                switch (input.LogicalElement.Ray)
                {
                    case not null when (input.LogicalElement.Ray.ERayType is ERayType.Partition or ERayType.Global):
                        input.LogicalElement.Children.Where(i => i.Ray != null).ToList().ForEach(i =>
                        {
                            BuildGlobalTacticInput(tactic.FlagNumber, i, panelConfig);
                        });
                        return;

                    case not null:
                        BuildGlobalTacticInput(tactic.FlagNumber, input.LogicalElement, panelConfig);
                        return;
                }

                // Group inputs count only when the group belongs to this panel; the group's zone
                // then gets the bit in FlgIfStart.
                if (input.LogicalElement.Group is null)
                    return;


                if (input.LogicalElement.Group.ParentPanel.Address != int.Parse(panelConfig.PanelId)) return;


                var zoneReceiver = panelConfig.Zones.FirstOrDefault(item =>
                    item.Id == input.LogicalElement.Group.Address.ToString());

                switch (zoneReceiver)
                {
                    case APT zoneApt:
                        zoneApt.FlgIfStart += AddFlg(tactic.FlagNumber);
                        break;
                    case ONOFF zoneOnoff:
                        zoneOnoff.FlgIfStart += AddFlg(tactic.FlagNumber);
                        break;
                    case MGN zoneMgn:
                        zoneMgn.FlgIfStart += AddFlg(tactic.FlagNumber);
                        break;
                }
            });

        // Outputs and Locked elements are assumed to have a group. Groups on other panels are
        // skipped, as are zones that are not APT, ONOFF or MGN.
        tactic.TacticElements
            .Where(item => item.Type == ETypeTacticElement.Output)
            .ForEach(output =>
            {
                if (output.LogicalElement.Group.ParentPanel.Address != int.Parse(panelConfig.PanelId)) return;

                var zoneOutput = panelConfig.Zones.FirstOrDefault(item =>
                    item.Id == output.LogicalElement.Group.Address.ToString());

                switch (zoneOutput)
                {
                    case APT apt: apt.StartFromFlg += AddFlg(tactic.FlagNumber);
                        break;
                    case ONOFF onoff: onoff.StartFromFlg += AddFlg(tactic.FlagNumber);
                        break;
                    case MGN mgn: mgn.StartFromFlg += AddFlg(tactic.FlagNumber);
                        break;
                }
            });

        tactic.TacticElements
            .Where(item => item.Type == ETypeTacticElement.Locked)
            .ForEach(block =>
            {
                if (block.LogicalElement.Group.ParentPanel.Address != int.Parse(panelConfig.PanelId))
                    return;

                var zone = panelConfig.Zones.FirstOrDefault(item =>
                    item.Id == block.LogicalElement.Group.Address.ToString());

                switch (zone)
                {
                    case APT apt: apt.BlockStartFlg += AddFlg(tactic.FlagNumber);
                        break;
                    // ONOFF zones have no block mask, so a Locked element goes into their stop
                    // mask instead.
                    case ONOFF onoff: onoff.StopFromFlg += AddFlg(tactic.FlagNumber);
                        break;
                    case MGN mgn: mgn.BlockStartFlg += AddFlg(tactic.FlagNumber);
                        break;
                }
            });
    }

    /// <summary>
    /// Adds contacts-for-alarm links. Each output on this panel is paired with every input, so two
    /// outputs and three inputs give six links. Partition inputs expand to their member rays.
    /// </summary>
    private static void BuildLinks(Tactic tactic, PanelConfig panelConfig)
    {
        // The first dot-separated part of the output's address is compared with PanelId; for "2.7"
        // on panel 2, the local zone is the last part, "7".
        tactic.TacticElements
            .Where(item => item.Type is ETypeTacticElement.Output && item.LogicalElement.AddressString.Split('.')
                .First() == panelConfig.PanelId)
            .ForEach(element =>
            {
                var localZone = element.LogicalElement.AddressString.Split('.').Last();
                tactic.TacticElements
                    .Where(item => item.Type == ETypeTacticElement.Input)
                    .ForEach(it =>
                    {
                        if (it.LogicalElement.Ray is
                            { ERayType: ERayType.Partition })
                            it.LogicalElement.Children.Where(i => i.Ray != null)
                                .ToList().ForEach(i => { AddLink(i, localZone, panelConfig); });
                        else AddLink(it.LogicalElement, localZone, panelConfig);
                    });
            });
    }

    /// <summary>
    /// Lists devices on other panels that appear in this panel's common rays or groups. Each
    /// external device gets one entry, keyed by AddressString, and collects every zone address that
    /// refers to it.
    /// </summary>
    private static void BuildExtDevice(Panel panel, PanelConfig panelConfig)
    {
        panel.Rays.Where(item => item.ERayType == ERayType.Common).ForEach(item =>
        {
            // For rays, only direct children are checked; for groups below, the whole subtree is
            // searched.
            item.LogicalElement.Children
                .Where(ch => ch.Device != null && ch.Device.ParentPanel != panel).ToList().ForEach(dev =>
                {
                    var extDev = panelConfig.ExtDevices.FirstOrDefault(i => i.Device == dev.AddressString);

                    if (extDev is null)
                    {
                        extDev = new XmlExtDevice
                        {
                            Device = dev.AddressString,
                            Signal = EEntryTypeSignalConverter.GetSignalString(
                                (dev.Device as EntryDevice)?.TypeSignal)
                        };
                        panelConfig.ExtDevices.Add(extDev);
                    }

                    // A null ray address is stored as 0; ray and group addresses go into the same
                    // Zones list.
                    extDev.Zones.Add(item.Address.GetValueOrDefault());
                });
        });

        panel.Groups.ForEach(item =>
        {
            EnumerableEx.Return(item.LogicalElement).Expand(i => i.Children).Where(ch => ch.Device != null && ch.Device.ParentPanel != panel)
                .ToList().ForEach(dev =>
                {
                    var extDev = panelConfig.ExtDevices.FirstOrDefault(i => i.Device == dev.AddressString);

                    if (extDev is null)
                    {
                        extDev = new XmlExtDevice
                        {
                            Device = dev.AddressString,
                            Signal = EEntryTypeSignalConverter.GetSignalString(
                                (dev.Device as EntryDevice)?.TypeSignal)
                        };
                        panelConfig.ExtDevices.Add(extDev);
                    }

                    extDev.Zones.Add(item.Address.GetValueOrDefault());
                });
        });
    }

    /// <summary>
    /// Adds one link from an external element, identified by its full address string, to a local
    /// zone number given as text.
    /// </summary>
    private static void AddLink(IAddress element, string localZone,
        PanelConfig panelConfig)
    {
        panelConfig.Links.Add(new XmlLink
        {
            ExtZone = element.AddressString,
            LocalZone = localZone
        });
    }

    private static void BuildGlobalTacticInput(int num, LogicalElement logicalElement,
        PanelConfig panelConfig)
    {
        // Zones on other panels are ignored; a matching ZKPS zone gets bit 2^num in its alarm
        // mask.
        if (logicalElement.Ray.ParentPanel.Address != int.Parse(panelConfig.PanelId)) return;
        if (panelConfig.Zones.Find(item => item.Id == logicalElement.Ray.Address.ToString()) is ZKPS zoneZkps)
            zoneZkps.FlgIfAlarm += AddFlg(num);
    }

    /// <summary>
    /// Turns each access key into a button whose elements are the zone or device addresses it
    /// switches; any other switch type gives an empty list.
    /// </summary>
    private static void AddIButtons(this LineRootConfig keyboardConfig, Panel panel)
    {
        panel.AccessKeys.ForEach(item =>
        {
            keyboardConfig.Buttons.Add(new XmlButton
            {
                Code = item.Code,
                Action = EAccessKeyActionConverter.GetActionString(item.Action),
                Elements = item.ESwitchElement switch
                {
                    ESwitchElement.Zone => item.ZoneLogicalElements.Select(i => i.AddressString).ToArray(),
                    ESwitchElement.Device => item.DeviceLogicalElements.Select(i => i.AddressString)
                        .ToArray(),
                    _ => new List<string>().ToArray()
                }
            });
        });
    }

    /// <summary>
    /// Bit value for a flag index, computed through Math.Pow: flag 5 gives 32, and masks add these
    /// values, so flags 3 and 5 give 8 + 32 = 40.
    /// </summary>
    private static long AddFlg(int flg) => (long)Math.Pow(2, flg);
}
