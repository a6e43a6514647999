/*
 * Builds, from one parsed PanelConfig, the unsaved entities of a panel: a root Panel with its
 * modules, detectors, power-supply and AMPC blocks, the zones as rays and groups, partitions,
 * tactics, link tactics, access keys and scripts, tied together through LogicalElement tree rows.
 * GetCompareDevices runs the steps in a fixed order: flags, root device, zones, tactics, links,
 * devices, buttons, scripts. It collects new objects in the private save lists and the inherited
 * Devices, LogicalElements and AccessKeys, and appends CheckSettings warnings to message. Later
 * steps find earlier results by address in saveRays and saveGroups, so a step moved ahead of the
 * one that fills those lists stops finding them. Build runs that pass and links the result into
 * panels already showing messages from the given device, and Save hands everything to the manager
 * and saves once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.BuilderXML.Model;
using TallaRen.Vesta.Common.BuilderXML.Model.Base;
using TallaRen.Vesta.Common.BuilderXML.Model.ScriptElements;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Enums.Converter;
using TallaRen.Vesta.Common.Enums.Extension;
using TallaRen.Vesta.Common.Helpers;
using TallaRen.Vesta.Configurator.BuilderXML.Builder;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.Entities.ScriptElements;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;

namespace TallaRen.Vesta.Configurator.BuilderXML.BuilderConfiguration;

/// <summary>
/// Holds the state of one panel build in its lists. Nothing in the class clears them, so a second
/// GetCompareDevices call on the same instance adds to what the first one gathered.
/// </summary>
internal sealed class PanelBuilderConfiguration:DefaultBuilderElement
{
    #region private

    /// <summary>
    /// Hands a tactic to the manager only while its ElementGuid is still Guid.Empty; a tactic that
    /// already carries a Guid is left alone.
    /// </summary>
    private void AddGlobalTacticIfNew(Tactic item)
    {
        if (item.ElementGuid == Guid.Empty)
            Manager.AddGlobalTactic(item);
    }
    #endregion

    #region Save object 
    /// <summary>
    /// Panel tactics from BuildTactic: fire tactics, technological tactics and the tactics of
    /// Device-type partitions. They are saved one by one through AddTactic.
    /// </summary>
    private readonly List<Tactic> saveTactics = [];
    /// <summary>
    /// Flag tactics whose position matters: AddTacticElement picks the n-th tactic with
    /// GlobalTactic None for flag bit n, and script actions index the list directly by FlagNum.
    /// Outside compare mode it starts with the manager's None tactics, and flag entries and
    /// CheckGlobalTacticCount append more.
    /// </summary>
    private readonly List<Tactic> saveGlobalTactics = [];
    /// <summary>
    /// Global partition rows. BuildPartitions reads index 31 - FlagNum, and a flag of value 2 pads
    /// the list up to 32 - num entries, so a common room finds its partition only when that padding
    /// reached the index.
    /// </summary>
    private readonly List<LogicalElement> saveGlobalPartitions = [];
    /// <summary>
    /// Link tactics from BuildLink. One is reused when another external zone drives the same set of
    /// local zones, and they are saved through AddGlobalTactic.
    /// </summary>
    private readonly List<Tactic> saveLinkTactics = [];
    /// <summary>
    /// Every tactic row (input, output, block) created by any step; Save adds them after all
    /// tactics.
    /// </summary>
    private readonly List<TacticElement> saveTacticElements = [];
    /// <summary>
    /// Rays made here: ZKPS zones, Device-type partitions and padded global partitions. Later steps
    /// find a zone's ray by comparing Address with the parsed zone number.
    /// </summary>
    private readonly List<Ray> saveRays = [];
    /// <summary>
    /// Groups made by BuildZone for APT, ONOFF and MGN zones; they are found by Address the same
    /// way as rays.
    /// </summary>
    private readonly List<Group> saveGroups = [];
    /// <summary>
    /// Scripts, one per chunk between setScriptNum markers.
    /// </summary>
    private readonly List<Script> saveScripts = [];
    /// <summary>
    /// Root and nested logic operators, conditions and actions of every script; Save dispatches
    /// them by runtime type.
    /// </summary>
    private readonly List<ScriptElement> saveScriptElements = [];
    /// <summary>
    /// Gathers each non-empty CheckSettings result on its own line.
    /// </summary>
    private readonly StringBuilder message  = new ();
    #endregion

    public PanelBuilderConfiguration(IRepositoryManager manager):base(manager)
    {
    }

    /// <summary>
    /// Builds the whole panel and returns the new devices that have a parent, plus the root itself.
    /// With isCompare true, the manager's global tactics and partitions are not preloaded, external
    /// devices are not attached and the manager's access keys are not looked up.
    /// </summary>
    public IEnumerable<Device> GetCompareDevices(PanelConfig panelConfig, bool isCompare = false)
    {
        // Preloading makes flag indexes line up with the tactics and partitions the manager
        // already has; new ones are appended after them.
        if (!isCompare)
        {
            //Блок создания глобальных тактик и логических элементов
            saveGlobalTactics.AddRange(Manager.GlobalTactics.Where(i => i.GlobalTactic == EGlobalTactic.None));
            saveGlobalPartitions.AddRange(Manager.AllLogicalElements.Where(item => item.Ray?.ERayType == ERayType.GlobalPartition));
        }

        #region Смена флага панели

        // The lambda gets each flag value and its position num. Value 1 asks for a global tactic,
        // value 2 for the global partitions, and other values are skipped.
        panelConfig.Flags.ForEach((item, num) =>
        {
            switch (item)
            {
                //Тактики
                case 1:
                    // Adds at most one tactic per flag, named after position num + 1, and only
                    // while the list holds fewer than num + 1 entries. For example, num 3 with
                    // five tactics already present adds nothing.
                    if(saveGlobalTactics.Count < num+1)
                        saveGlobalTactics.Add(new Tactic
                        {
                            Name = $"Tactic {num+1}"
                        });
                    break;
                
                // Добавление лог элементов
                case 2:
                    // Pads the partitions up to 32 - num entries; with num 0 and 30 partitions
                    // present it adds two. Because the target shrinks as num grows, the first flag
                    // of value 2 sets the size and later ones add nothing.
                    if (saveGlobalPartitions.Count < 32-num)
                        Enumerable.Range(0, 32 - num - saveGlobalPartitions.Count).ForEach(_ =>
                        {
                            var ray = new Ray
                            {
                                ERayType = ERayType.GlobalPartition,
                                Algorithm = EAlgorithm.HighPriority,
                                Name = ResManager.Partition
                            };
                            saveRays.Add(ray);
                            var el = new LogicalElement
                            {
                                Ray = ray,
                                Name = ray.Name
                            };
                            // The ray and the row point at each other. Later code reaches the row
                            // through ray.LogicalElement and the ray through row.Ray.
                            ray.LogicalElement = el;
                            saveGlobalPartitions.Add(el);
                            // The row also joins LogicalElements, which Save passes on together
                            // with the groups.
                            LogicalElements.Add(el);
                        });
                    break;
            }
        });

        #endregion

        #region Создание корневого устройства

        // Single throws unless exactly one Panel-mode entry matches. The SubType comes from
        // AuxDate byte 1020, and 0xFF there is read as subtype 0.
        var deviceInfo = DeviceInfoHelper.DeviceInfos.Single(item => item.Value.Mode == EDeviceMode.Panel &&
                                                                    item.Value.SubType ==
                                                                    (panelConfig.AuxDate[1020] != 0xFF
                                                                        ? panelConfig.AuxDate[1020]
                                                                        : 0)
        );
        var rootDevice = DeviceTypeHelper.CreateDevice(deviceInfo.Key) as Panel;

        // PanelId must be numeric, or int.Parse throws.
        rootDevice!.Address = int.Parse(panelConfig.PanelId);
        rootDevice.SerialNumber = panelConfig.Serial;
        rootDevice.Type = deviceInfo.Key;
        rootDevice.Active = true;
        rootDevice.State = true;
        rootDevice.IsUniqTextForLoading = true;
        // The text comes from the Panels entry with the same serial as this panel, and is empty
        // when there is none.
        rootDevice.TextForLoading = panelConfig.Panels.FirstOrDefault(item => item.Serial == panelConfig.Serial)?.TextForLoading ?? string.Empty;

        // These XML flags are true only for the exact string "1"; any other value, empty included,
        // gives false.
        rootDevice.CheckConnectRs1 = panelConfig.CheckConnectRs1 == "1";
        rootDevice.CheckConnectRs2 = panelConfig.CheckConnectRs2 == "1";
        rootDevice.CheckLoopRs = panelConfig.CheckLoopRs == "1";

        // Each password string becomes a list of password enum values through EPasswordConverter.
        rootDevice.Password2 = EPasswordConverter.GetPasswordsEnumArray(panelConfig.Password2).ToList();
        rootDevice.Password3 = EPasswordConverter.GetPasswordsEnumArray(panelConfig.Password3).ToList();

        // DataVersion counts days from LineRootConfig.StartDate, so a value of "10" gives
        // StartDate plus ten days.
        rootDevice.DataVersion =
            LineRootConfig.StartDate.AddDays(Convert.ToInt32(panelConfig.DataVersion));

        rootDevice.CheckPower = panelConfig.CheckPower == "1";
        rootDevice.CheckLoopDev = panelConfig.CheckLoopDev == "1";
        rootDevice.CheckLeakage = panelConfig.CheckLeakage == "1";
        // "1" keeps the message shown; anything else clears it automatically.
        rootDevice.KeepBadMsg = panelConfig.KeepBadMsg == "1"? EKeepMsg.Show:EKeepMsg.AutoClear;
        rootDevice.KeepAttentionMsg = panelConfig.KeepAttentionMsg == "1"? EKeepMsg.Show:EKeepMsg.AutoClear;
        rootDevice.NoSound = panelConfig.NoSound == "1";
        rootDevice.Format = Convert.ToUInt32(panelConfig.Format);
        // Each LED mode is looked up by enum description, with ELedWorkMode.Normal passed as the
        // default.
        rootDevice.LedFireMode = panelConfig.LedFireMode.GetValueByDescription(ELedWorkMode.Normal);
        rootDevice.LedAttentionMode = panelConfig.LedAttentionMode.GetValueByDescription(ELedWorkMode.Normal);
        rootDevice.LedBadMode = panelConfig.LedBadMode.GetValueByDescription(ELedWorkMode.Normal);
        rootDevice.LedNormaMode = panelConfig.LedNormaMode.GetValueByDescription(ELedWorkMode.Normal);

        // The root goes into Devices before any child. Both BuildDetector and the final return
        // read Devices.
        Devices.Add(rootDevice);

        // Zones, partitions and block devices later hang under rootDevice.LogicalElements.First(),
        // so the root's row must exist before BuildZones.
        AddLogicalDevice(rootDevice);
        BuildRootDevices(panelConfig, rootDevice, isCompare);

        // Panels whose ShowMsg is "1" have their device added to the root's ShowMsgDevices. A
        // device built in this pass wins over a manager device with the same serial, and serials
        // found in neither place are skipped.
        panelConfig.Panels.ForEach(item =>
        {
            if (item.ShowMsg != "1")
                return;
            
            var device = Devices.FirstOrDefault(it => item.Serial == it.SerialNumber) ?? Manager.AllDevices.FirstOrDefault(it => it.SerialNumber == item.Serial);
            
            if(device is not null)
                rootDevice.ShowMsgDevices.Add(device);
        });

        #endregion

        #region Построение групп зон. Разделов, тактик, устройств

        // Read once and handed to the device builders, which hang exits and alarm entries that
        // have no zones under these general groups.
        var generalGroups = Manager.GeneralGroups;

        // Order matters: zones fill saveRays and saveGroups, which tactics, links and device
        // placement look up. Modules also come before detectors, because a detector finds its
        // module in Devices by serial.
        BuildZones(panelConfig, rootDevice);
        BuildTactic(panelConfig, rootDevice);
        BuildLink(panelConfig);
        BuildModule(panelConfig, rootDevice, generalGroups);
        BuildDetector(panelConfig, rootDevice, generalGroups);
        BuildPowerSupply(panelConfig, rootDevice);
        BuildAMPC(panelConfig, rootDevice, generalGroups);
        
        // External devices come from the manager, so they are attached to zones only outside
        // compare mode.
        if (!isCompare)
            BuildExtDevice(panelConfig);
        
        // The new devices get their dotted addresses (parents come first in Devices), which buttons and scripts look up.
        Devices.ForEach(item => item.ChangeAddressString());
        // Device rows that buttons and scripts can address: the manager's rows of active devices
        // whose parent row has a device, plus the first row of each device built here.
        var devices = Manager.AllLogicalElements
            .Where(i => i.Device?.Active == true && i.Parent?.Device != null)
            .Union(Devices.Select(item => item.LogicalElements.First()))
            .ToList();

        // Zone rows for the same lookups: the manager's rows of rays or groups, plus the rows of
        // every ray and group built here, global partitions included.
        var zones = Manager.AllLogicalElements.Where(i=> i.Ray is not null || i.Group is not null)
            .Union(saveRays.Select(item=>item.LogicalElement))
            .Union(saveGroups.Select(item=>item.LogicalElement)).ToList();

        UpdateButton(panelConfig, rootDevice, devices, zones, isCompare);
        // saveGlobalTactics is passed as the list that script actions and conditions index by flag
        // number.
        UpdateScript(panelConfig, devices, zones, saveGlobalTactics);

        #endregion

        // A device with no parent and a serial other than the root's stays in Devices and is still
        // handed over by Save, but is left out of the returned list.
        return Devices.Where(item => item.Parent != null ||
                                    item.SerialNumber == rootDevice.SerialNumber).ToList();

    }

     /// <summary>
     /// Runs a full build outside compare mode. Every manager panel that lists rootDevice in
     /// ShowMsgDevices then also gets the first device of the new list. config is taken as a
     /// PanelConfig.
     /// </summary>
     public override void Build(RootConfig config, Device rootDevice)
    {
        var device = GetCompareDevices((config as PanelConfig)!).First();

        Manager.AllDevices.Where(item =>
            item is Panel panel && panel.ShowMsgDevices.Contains(rootDevice)).ForEach(item =>
            {
                ((Panel)item)?.ShowMsgDevices?.Add(device);
            });
    }

    /// <summary>
    /// Hands everything the build collected to the manager (devices, zones and partitions with
    /// their tree rows, tactics and their rows, link tactics, scripts, access keys), then saves
    /// once. The tree rows go in before the devices: tracked, a device's rows in zones and rays join its
    /// LogicalElements, so the dotted address AddNewDevices gives the device reaches them.
    /// </summary>
    public override void Save()
    {
        Manager.AddGroups(saveGroups, LogicalElements);
        Manager.AddNewDevices(Devices);
        Manager.AddRays(saveRays, saveGlobalPartitions);
        // Panel tactics go in first, then flag tactics, then link tactics. The link tactics carry
        // GlobalTactic and go through the same AddGlobalTactic call as the flag tactics.
        saveTactics.ForEach(Manager.AddTactic);
        saveGlobalTactics.ForEach(Manager.AddGlobalTactic);
        saveLinkTactics.ForEach(Manager.AddGlobalTactic);
        saveTacticElements.ForEach(Manager.AddTacticElement);
        saveScripts.ForEach(Manager.AddScript);
        // Each element goes to the AddScriptElement overload for its runtime type; an element of
        // any other type is skipped.
        saveScriptElements.ForEach(item =>
        {
            switch (item)
            {
                case ConditionScriptElement condition: Manager.AddScriptElement(condition); break;
                case ActionScriptElement action: Manager.AddScriptElement(action); break;
                case LogicOperatorScriptElement logicOperator: Manager.AddScriptElement(logicOperator); break;
            }
        });
        AccessKeys.ForEach(Manager.AddAccessKey);
        // The only Save call, made after every Add.
        Manager.Save();
    }

    #region Zone

    /// <summary>
    /// Runs three passes over the zones. The first creates a ray or group for each zone, with its
    /// rows and flag tactics. The second links APT groups to their start and reserve groups, and
    /// the third folds chained ZKPS zones into partitions. The second and third passes find rays
    /// and groups by address, so the first must be complete before they run.
    /// </summary>
    private void BuildZones(PanelConfig panelConfig, Panel rootDevice)
    {
        panelConfig.Zones.ForEach(item =>
        {
            switch (item)
            {
                // A ZKPS zone becomes a ray whose row hangs directly under the panel row until
                // BuildPartitions may move it.
                case ZKPS zkps:
                {
                    var ray = CreateElements.CreateRay(zkps, rootDevice);
                    var checkResult = zkps.CheckSettings();
                    if (!string.IsNullOrEmpty(checkResult))
                        message.AppendLine(checkResult);

                    saveRays.Add(ray);
                    var logic = new LogicalElement
                    {
                        Ray = ray,
                        Name = ray.Name,
                        AddressString = ray.AddressString,
                        Parent = rootDevice.LogicalElements.First()
                    };
                    ray.LogicalElement = logic;
                    LogicalElements.Add(logic);

                    // Only a zone outside a chain (NextZoneInRoom empty or "0") takes its alarm
                    // flags here. For a chain, BuildPartitions uses the first zone's flags, and
                    // only when the chain has a common room.
                    if (string.IsNullOrEmpty(zkps.NextZoneInRoom) || zkps.NextZoneInRoom == "0")
                        BuildRayGlobalTactic(logic, zkps);
                    break;
                }
                case APT apt:
                    // The three group kinds share BuildZone and differ only in how the group is
                    // made and which flag fields become tactic rows.
                    BuildZone(apt, () => CreateElements.CreateGroup(apt, rootDevice), BuildGroupGlobalTactic, rootDevice);
                    break;
                case ONOFF onoff:
                    BuildZone(onoff, () => CreateElements.CreateZoneOff(onoff, rootDevice), BuildZoneOffGlobalTactic, rootDevice);
                    break;
                case MGN mgn:
                    BuildZone(mgn, () => CreateElements.CreateMGN(mgn, rootDevice), BuildMGNGlobalTactic, rootDevice);
                    break;
            }
        });
        panelConfig.Zones.ForEach(item =>
        {
            // && binds tighter than ||, so this returns for every non-APT zone and for an APT zone
            // with both ZoneIfStart and ReserveZone empty.
            if (item is not APT apt || string.IsNullOrEmpty(apt.ZoneIfStart) && string.IsNullOrEmpty(apt.ReserveZone))
                return;

            // The lists hold space-separated zone ids. Each id, and the zone's own id, must match
            // a group from the first pass, because First throws when none does.
            var rootGroup = saveGroups.First(i => i.Address == int.Parse(apt.Id));
            if (!string.IsNullOrEmpty(apt.ZoneIfStart))
                apt.ZoneIfStart.Split(" ")!.ToList()
                    .ForEach(it =>
                    {
                        var group = saveGroups.First(i => i.Address == int.Parse(it));
                        rootGroup.AdditionalGroups.Add(group);
                    });
            if (!string.IsNullOrEmpty(apt.ReserveZone))
                apt.ReserveZone.Split(" ")!.ToList()
                    .ForEach(it =>
                    {
                        var group = saveGroups.First(i => i.Address == int.Parse(it));
                        rootGroup.ReservGroups.Add(group);
                    });
        });
        
        //Привязка каждой 3-й ступени к разделу без деления
        
        var list = panelConfig.Zones.Where(item => item is ZKPS
                                                   && !string.IsNullOrEmpty(((ZKPS)item).NextZoneInRoom)
                                                   && ((ZKPS)item).NextZoneInRoom != "0").ToList();
        // num numbers the new partitions ("Partition 1", "Partition 2", ...). Each call removes at
        // least one zone from list, so the loop ends once all chained zones are used.
        var num = 1;
        while (list.Any())
        {
            // BuildPartitions removes the chain it consumed and returns the same list for the next
            // round.
            list = BuildPartitions(list, rootDevice, panelConfig, num);
            num++;
        }
    }

    /// <summary>
    /// Creates the group and three rows: a root row under the panel, and its Entry and Exit
    /// children, which device placement later finds by GroupDevice. The zone's flag fields are then
    /// turned into tactic rows on the root row.
    /// </summary>
    private void BuildZone<T>(T zone, Func<Group> createGroup, Action<LogicalElement, T> buildTactic, Device rootDevice)
        where T : XmlZone
    {
        var group = createGroup();
        
        var checkResult = zone.CheckSettings();
        if(!string.IsNullOrEmpty(checkResult))
            message.AppendLine(checkResult);
        
        saveGroups.Add(group);
        // The root row copies the group's name and AddressString; the Entry and Exit rows carry no
        // address.
        var rootLogic = new LogicalElement
        {
            Group = group,
            Name = group.Name,
            AddressString = group.AddressString,
            Parent = rootDevice.LogicalElements.First()
        };
        var entryLogic = new LogicalElement
        {
            Name = ResManager.EntryDevices,
            GroupDevice = EGroupDevice.Entry,
            Parent = rootLogic
        };
        var exitLogic = new LogicalElement
        {
            Name = ResManager.ExitDevices,
            GroupDevice = EGroupDevice.Exit,
            Parent = rootLogic
        };
        group.LogicalElement = rootLogic;
        LogicalElements.AddRange([rootLogic, entryLogic, exitLogic]);
        rootLogic.Children.AddRange([entryLogic, exitLogic]);
        
        // Runs after the group's rows are linked, so the tactic rows point at the finished root
        // row.
        buildTactic(rootLogic, zone);
    }

    /// <summary>
    /// Follows one chain of NextZoneInRoom links from the first remaining zone, puts its zones
    /// under one partition, and returns the zones still unused. The partition is a new Device-type
    /// ray, unless a zone of the chain is a common room's LocalZone; in that case the padded global
    /// partition is reused.
    /// </summary>
    private List<XmlZone> BuildPartitions(List<XmlZone> zones, Panel rootDevice, PanelConfig panelConfig, int num)
    {
        LogicalElement logic;
        var currentZone = zones.First();
        var firstZone = currentZone;
        var zoneList = new List<XmlZone> { currentZone };
        zones.Remove(currentZone);

        // Stops when the next link points back to the first zone, or at a zone no longer in the
        // list. For zones 1→2, 2→3, 3→1 the chain is 1, 2, 3, and the loop ends at zone 3, whose
        // next is "1".
        while (firstZone.Id != (currentZone as ZKPS)?.NextZoneInRoom)
        {
            var tempZone = zones.FirstOrDefault(i => i.Id == (currentZone as ZKPS)?.NextZoneInRoom);
            if (tempZone is null)
                break;
            
            zoneList.Add(tempZone);
            zones.Remove(tempZone);
            currentZone = tempZone;
        }

        // Ray rows of ERayType.Group. A zone of the chain is matched to one of these by comparing
        // its Id with the ray's Address.
        var rays = LogicalElements.Where(it => it.Ray is { ERayType: ERayType.Group }).ToList();
        
        // All is true for an empty CommonRooms list, so without common rooms every chain gets its
        // own partition.
        if (panelConfig.CommonRooms.All(item => 
                zoneList.All(it => it.Id != item.LocalZone.ToString())))
        {
            var ray = new Ray
            {
                ERayType = ERayType.Device,
                Name = $"{ResManager.Partition} {num}",
                ParentPanel = rootDevice,
                Algorithm = EAlgorithm.HighPriority
            };
            logic = new LogicalElement
            {
                Ray = ray,
                Name = ray.Name,
                AddressString = ray.AddressString,
                Parent = rootDevice.LogicalElements.First()
            };
            ray.LogicalElement = logic;
            saveRays.Add(ray);
            LogicalElements.Add(logic);
        }
        else
        {
            var commonRoom = panelConfig.CommonRooms.First(item => zoneList.Any(it => it.Id == item.LocalZone.ToString()));
            // FlagNum counts from the end of the 32-entry list: FlagNum 0 reads index 31 and
            // FlagNum 31 reads index 0. Only the first zone of the chain contributes alarm flags
            // to the partition.
            logic = saveGlobalPartitions[31 - commonRoom.FlagNum];
            BuildRayGlobalTactic(logic, (ZKPS)zoneList.First());
        }
        
        // Each zone's ray row is reparented to the partition; zones without a matching row are
        // skipped.
        zoneList.ForEach(it =>
        {
            var ch = rays.FirstOrDefault(i => it.Id == i.Ray!.Address.ToString());
            if(ch is null)
                return;
            ch.Parent = logic;
            logic.Children.Add(ch);
        });
        return zones;
    }

    /// <summary>
    /// Every set bit of the zone's alarm flag mask makes the row an input of that flag tactic.
    /// </summary>
    private void BuildRayGlobalTactic(LogicalElement logic, ZKPS zkps)
    {
        AddTacticElement(zkps.FlgIfAlarm, logic, ETypeTacticElement.Input);
    }


    /// <summary>
    /// Start-from bits become outputs, flag-if-start bits become inputs and block bits become
    /// blocks.
    /// </summary>
    private void BuildGroupGlobalTactic(LogicalElement logic, APT apt)
    {
        AddTacticElement(apt.StartFromFlg, logic, ETypeTacticElement.Output);
        AddTacticElement(apt.FlgIfStart, logic, ETypeTacticElement.Input);
        AddTacticElement(apt.BlockStartFlg, logic, ETypeTacticElement.Block);
    }

    /// <summary>
    /// Same mapping as for APT, with the stop-from bits as the blocks.
    /// </summary>
    private void BuildZoneOffGlobalTactic(LogicalElement logic, ONOFF onoff)
    {
        AddTacticElement(onoff.StartFromFlg, logic, ETypeTacticElement.Output);
        AddTacticElement(onoff.StopFromFlg, logic, ETypeTacticElement.Block);
        AddTacticElement(onoff.FlgIfStart, logic, ETypeTacticElement.Input);
    }

    private void BuildMGNGlobalTactic(LogicalElement logic, MGN mgn)
    {
        AddTacticElement(mgn.StartFromFlg, logic, ETypeTacticElement.Output);
        AddTacticElement(mgn.FlgIfStart, logic, ETypeTacticElement.Input);
        AddTacticElement(mgn.BlockStartFlg, logic, ETypeTacticElement.Block);
    }

    /// <summary>
    /// Turns a flag bit mask into rows of the flag tactics: bit n links element to the n-th tactic
    /// with GlobalTactic None, with the given role. For flg 5 (bits 0 and 2), the list is first
    /// grown to at least three tactics, then two rows are queued.
    /// </summary>
    private void AddTacticElement(long flg, LogicalElement element, ETypeTacticElement typeTacticElement)
    {
        var flags = GetFlags(flg);
        // Only the highest bit matters here, since the list is grown up to that index.
        if (flags.Any())
            CheckGlobalTacticCount(flags.Max());

        flags.ForEach(it =>
        {
            // The filter runs on every call, so tactics with another GlobalTactic value in the
            // list do not shift the indexes.
            var tactic = saveGlobalTactics.Where(i => i.GlobalTactic == EGlobalTactic.None).ToList()[it];
            // A row with the same element and role already in the tactic's TacticElements is not
            // added twice.
            if (tactic.TacticElements.Any(tacEl => tacEl.LogicalElement == element && typeTacticElement == tacEl.Type))
                return;
            var tacticElement = new TacticElement
            {
                LogicalElement = element,
                Tactic = tactic,
                Type = typeTacticElement
            };
            saveTacticElements.Add(tacticElement);
        });
    }

    /// <summary>
    /// count is the highest bit index, so the list needs count + 1 tactics. With count 4 and two
    /// tactics, it adds three, named Tactic 3, Tactic 4 and Tactic 5.
    /// </summary>
    private void CheckGlobalTacticCount(int count)
    {
        if(count+1 <= saveGlobalTactics.Count) 
            return;
        var tacticCount = saveGlobalTactics.Count;
        Enumerable.Range(1, count + 1 - saveGlobalTactics.Count).ForEach(it =>
        {
            saveGlobalTactics.Add(new Tactic
            {
                Name = $"Tactic {tacticCount + it}"
            });
        });
    }

    /// <summary>
    /// Returns the positions of the set bits in the low 32 bits of flg, lowest first; 6 gives [1,
    /// 2] and 0 gives an empty list. Higher bits are ignored because the loop stops after 32
    /// shifts.
    /// </summary>
    private static List<int> GetFlags(long flg)
    {
        var list = new List<int>();
        // The loop also ends early once the shifted value reaches zero.
        for (var i = 0; flg != 0 && i < 32; flg >>= 1, i++)
        {
            if ((flg & 1) != 0)
                list.Add(i);
        }

        return list;
    }
    #endregion

    #region Tactic

    /// <summary>
    /// Builds panel tactics in three parts: fire tactics from ZKPS zones, technological tactics
    /// from ONOFF zones, and a tactic for each Device-type partition. It reads saveRays and
    /// saveGroups, so it runs after BuildZones.
    /// </summary>
    private void BuildTactic(PanelConfig panelConfig, Panel rootDevice)
    {
        #region Пожарная тактика
        
        // Only zones with NextZoneInRoom exactly "0" qualify; an empty NextZoneInRoom fails the
        // Length pattern. Zones with the same ZoneIfAlarm string share one tactic.
        panelConfig.Zones.Where(item =>item is ZKPS { ZoneIfAlarm.Length: > 0, NextZoneInRoom: { Length: > 0 } } zkps 
                                       && zkps.NextZoneInRoom == "0")
            .GroupBy(item => ((ZKPS)item).ZoneIfAlarm).ForEach(item =>
            {
                saveTactics.Add(AddFirefighterTactic(item, rootDevice));
            });

        #endregion
        #region Технологическая тактика
        // ONOFF zones with the same pair of start and stop lists share one tactic.
        panelConfig.Zones.Where(item => item is ONOFF { StartFromZone: not (null or "") } 
                                        || item is ONOFF { StopFromZone: not (null or "") }).GroupBy(item => 
                                            (((ONOFF)item).StartFromZone, ((ONOFF)item).StopFromZone)).ForEach(item =>
        {
            saveTactics.Add(AddTechnologicalTactic(item, rootDevice));
        });
        #endregion
        #region Доплняем данными 3-й ступени
        
        // A Device-type partition built in BuildPartitions gets a tactic with itself as input, and
        // the groups in its first child zone's ZoneIfAlarm as outputs.
        LogicalElements.Where(item => item.Ray is { ERayType: ERayType.Device }).ToList()
            .ForEach(item =>
        {
            // Each such partition needs at least one child row, since First throws otherwise; only
            // the first child's zone is read.
            var zkps = panelConfig.Zones.FirstOrDefault(it => it.Id == item.Children.First().Ray!.Address.ToString()) is ZKPS ch ? ch : null;
            if (zkps is null || string.IsNullOrEmpty(zkps.ZoneIfAlarm))
                return;
            var tactic = new Tactic
            {
                Name = $"Tactic {item.Name}",
                ParentPanel = rootDevice
            };

            saveTacticElements.Add(new TacticElement
            { Type = ETypeTacticElement.Input, LogicalElement = item, Tactic = tactic });

            // Unlike the fire tactic, every id here must match a group, because First throws when
            // none does.
            zkps.ZoneIfAlarm.Split(" ").ToList().ForEach(i=>
            {
                saveTacticElements.Add(new TacticElement
                {
                    Type = ETypeTacticElement.Output,
                    LogicalElement = saveGroups.First(it => it.Address == int.Parse(i)).LogicalElement,
                    Tactic = tactic
                });
            });

            saveTactics.Add(tactic);
        });
        
        #endregion
    }
    
    /// <summary>
    /// For each external zone linked to local zones, makes or reuses a link tactic with the
    /// external zone as input and the local zones as outputs. External zones not found among the
    /// manager's device-less rows are skipped.
    /// </summary>
    private void BuildLink(PanelConfig panelConfig)
    {
        // Links are grouped by ExtZone, the address string of the external zone.
        panelConfig.Links.GroupBy(item => item.ExtZone)
            .ForEach(item =>
            {
                // Reuses a link tactic whose outputs match this group's local zones in number and
                // address, so two external zones driving the same local zones share one tactic.
                // Local addresses are PanelId + "." + LocalZone: panel "1" with LocalZone 3 gives
                // "1.3".
                var tactic = saveLinkTactics.FirstOrDefault(it =>
                    it.TacticElements.Count(i => i.Type == ETypeTacticElement.Output) == item.Count() &&
                    item.All(link =>
                        it.TacticElements.Where(i => i.Type == ETypeTacticElement.Output).Select(i => i.LogicalElement.AddressString)
                            .Contains(panelConfig.PanelId + "." + link.LocalZone)));
                
                var le = Manager.AllLogicalElements.FirstOrDefault(i => i.Device == null && i.AddressString == item.Key);
                
                if(le is null)
                    return;
                
                // A zone inside a global partition is replaced by the partition itself as the
                // input.
                if (le.Parent.Ray?.ERayType == ERayType.GlobalPartition)
                    le = le.Parent;
                
                // A reused tactic only gets the extra input, because its outputs are already
                // there.
                if(tactic is not null)
                {
                    saveTacticElements.Add(new TacticElement
                    { Type = ETypeTacticElement.Input, LogicalElement = le, Tactic = tactic });
                    return;
                }
                tactic = new Tactic
                {
                    GlobalTactic = EGlobalTactic.GlobalTactic,
                    Name = ResManager.Link
                };
                saveLinkTactics.Add(tactic);
                saveTacticElements.Add(new TacticElement
                { Type = ETypeTacticElement.Input, LogicalElement = le, Tactic = tactic });
                
                // Outputs come from this build's LogicalElements; a local zone with no row there
                // is skipped.
                item.ForEach(link =>
                {
                    var element = LogicalElements.FirstOrDefault(i =>
                        i.Device == null && i.AddressString == panelConfig.PanelId + "." + link.LocalZone);
                    if (element is not null)
                        saveTacticElements.Add(new TacticElement
                            { Type = ETypeTacticElement.Output, LogicalElement = element, Tactic = tactic });
                });
            });
    }

    /// <summary>
    /// Fire tactic for zones sharing one ZoneIfAlarm list: each zone's ray becomes an input, and
    /// each group named in the list becomes an output. The name comes from the first zone.
    /// </summary>
    private Tactic AddFirefighterTactic(IGrouping<string, XmlZone> grouping, Panel rootDevice)
    {
        var tactic = new Tactic
        {
            Name = $"Tactic {grouping.First().Name}",
            ParentPanel = rootDevice,
            Type = ETacticType.Fire
        };

        var inputs = new List<TacticElement>();

        // Every zone id must match a ray in saveRays, or First throws.
        grouping.ToList().ForEach(it =>
        {
            inputs.Add(new TacticElement
            {
                Type = ETypeTacticElement.Input,
                LogicalElement = saveRays.First(i => i.Address == int.Parse(it.Id)).LogicalElement,
                Tactic = tactic
            });
        });
        saveTacticElements.AddRange(inputs);

        ((ZKPS)grouping.First()).ZoneIfAlarm.Split(" ")!.ToList().ForEach(i =>
        {
            // Ids without a matching group are skipped here.
            var element = saveGroups.FirstOrDefault(it => it.Address == int.Parse(i))?.LogicalElement;
            if (element is not null)
                saveTacticElements.Add(new TacticElement { Type = ETypeTacticElement.Output, LogicalElement = element, Tactic = tactic });
        });

        return tactic;
    }

    /// <summary>
    /// Technological tactic for ONOFF zones sharing start and stop lists: each zone's group becomes
    /// an output, start zones become inputs and stop zones become blocks. The lists are read from
    /// the first zone, since the grouping key makes them equal for all of its zones.
    /// </summary>
    private Tactic AddTechnologicalTactic(IGrouping<(string?, string?), XmlZone> grouping, Panel rootDevice)
    {
        var tactic = new Tactic
        {
            Name = $"Tactic {grouping.First().Name}",
            ParentPanel = rootDevice,
            Type = ETacticType.Technology
        };

        var outputs = new List<TacticElement>();

        // Every zone id must match a group in saveGroups, or First throws.
        grouping.ToList().ForEach(it =>
        {
            outputs.Add(new TacticElement
            {
                Type = ETypeTacticElement.Output,
                LogicalElement = saveGroups.First(i => i.Address == int.Parse(it.Id)).LogicalElement,
                Tactic = tactic
            });
        });
        saveTacticElements.AddRange(outputs);
        if (grouping.First() is not ONOFF onOff)
            return tactic;

        // The ids are space-separated, and each one is resolved by AddTechnologicalTacticElement.
        if (!string.IsNullOrEmpty(onOff.StartFromZone))
        {
            onOff.StartFromZone.Split(" ")!.ToList().ForEach(i =>
            {
                saveTacticElements.Add(AddTechnologicalTacticElement(i, ETypeTacticElement.Input, tactic));
            });
        }
        if (!string.IsNullOrEmpty(onOff.StopFromZone))
        {
            onOff.StopFromZone.Split(" ")!.ToList().ForEach(i =>
            {
                saveTacticElements.Add(AddTechnologicalTacticElement(i, ETypeTacticElement.Block, tactic));
            });
        }

        return tactic;
    }

    /// <summary>
    /// Resolves an address to a group row first and a ray row second; an address matching neither
    /// throws from First.
    /// </summary>
    private TacticElement AddTechnologicalTacticElement(string address, ETypeTacticElement typeTacticElement, Tactic tactic)
    {
        return new TacticElement
        {
            Type = typeTacticElement,
            LogicalElement = saveGroups.FirstOrDefault(it => it.Address == int.Parse(address))?.LogicalElement ?? // Попадание в группу
                             saveRays.First(it => it.Address == int.Parse(address)).LogicalElement, // Попадание в раздел,
            Tactic = tactic
        };
    }

    #endregion

    #region Device

    /// <summary>
    /// XML devices whose device info has IsChildrenPanel become modules under the root, with their
    /// zones attached. DeviceInfos is indexed by type, so a type without an entry throws.
    /// </summary>
    private void BuildModule(PanelConfig panelConfig, Panel rootDevice, IEnumerable<LogicalElement> generalGroups)
    {
        panelConfig.Devices.Where(item => DeviceInfoHelper.DeviceInfos[item.DeviceType].IsChildrenPanel)
            .ForEach(item =>
            {
                var module = CreateElements.CreateModule(item, rootDevice, item.DeviceType);
                var checkResult = item.CheckSettings();
                if (!string.IsNullOrEmpty(checkResult))
                    message.AppendLine(checkResult);

                Devices.Add(module);
                AddLogicalDevice(module);
                AddRayAndGroupInDevice(item, module, generalGroups);
            });
    }

    /// <summary>
    /// Handles the remaining XML devices in three ways. Detectors go under their module,
    /// multi-input modules other than AMPC are built or updated, and Hwc8Dp or Gwc8Dp lines become
    /// devices of a Mall module. Types matching none of the three branches are passed over here.
    /// </summary>
    private void BuildDetector(PanelConfig panelConfig, Panel rootDevice, IEnumerable<LogicalElement> generalGroups)
    {
        panelConfig.Devices.Where(item => !DeviceInfoHelper.DeviceInfos[item.DeviceType].IsChildrenPanel)
            .ForEach(item =>
            {
                if (DeviceInfoHelper.DeviceInfos[item.DeviceType].Mode == EDeviceMode.Detector)
                {
                    // A detector's module has the detector's serial rounded down to hundreds, so
                    // "1234" looks for module "1200". Detectors without that module are skipped.
                    var moduleSerial = $"{int.Parse(item.Serial) / 100 * 100}";
                    var module = Devices.FirstOrDefault(it => it.SerialNumber == moduleSerial);

                    if (module is null)
                        return;

                    var detector = CreateElements.CreateDetector(item as DeviceEntry, rootDevice, module, item.DeviceType);
                    var checkResult = item.CheckSettings();
                    if (!string.IsNullOrEmpty(checkResult))
                        message.AppendLine(checkResult);

                    Devices.Add(detector);
                    module.Children.Add(detector);
                    AddLogicalDevice(detector);

                    // A detector's zones are matched to rays only; numbers that are groups or
                    // unknown are skipped.
                    if (!string.IsNullOrEmpty(item.Zone))
                    {
                        item.Zone.Split(" ")!.ToList().ForEach(zone =>
                        {
                            var gr = saveRays.FirstOrDefault(i => i.Address == int.Parse(zone))
                                ?.LogicalElement;

                            if (gr == null)
                                return;
                            var newItem = new LogicalElement
                            {
                                Device = detector,
                                Name = detector.Name,
                                AddressString = detector.AddressString,
                                Parent = gr
                            };
                            LogicalElements.Add(newItem);
                            gr.Children.Add(newItem);
                        });
                    }
                }
                else if (DeviceTypeHelper.IsMultiInputModule(item.DeviceType) &&
                         !DeviceTypeHelper.IsAMPC(item.DeviceType))
                {
                    // A module with this serial may already be in Devices. Otherwise
                    // BuildMultiInputModule creates its devices and the serial is searched again;
                    // if it is still not found, the item is skipped.
                    var device =
                        Devices.FirstOrDefault(it => it.SerialNumber?.ToString() == item.Serial);
                    if (device is null)
                    {
                        BuilderElements.BuildMultiInputModule(item.DeviceType,
                            rootDevice, item, panelConfig).ForEach(it =>
                        {
                            Devices.Add(it);
                            AddLogicalDevice(it);
                        });
                        device = Devices.FirstOrDefault(it => it.SerialNumber?.ToString() == item.Serial);

                        if (device == null)
                            return;
                    }

                    CreateElements.UpdateModule(device, item);
                    AddRayAndGroupInDevice(item, device, generalGroups);
                }
                else if (item.DeviceType is EDeviceType.Hwc8Dp or EDeviceType.Gwc8Dp)
                {
                    // Каждая линия информации о блоке - отдельное устройство в объекте,
                    //но при записи нужно блиать всё воедино

                    var serials = Devices.Where(dev => dev.Type == EDeviceType.Mall).ToList();
                    // Looks for the Mall module one to nine serials below this line's serial:
                    // serial 1005 checks 1004 down to 996.
                    List<string> serialList = new();
                    for (var i = 1; i <= 9; i++) serialList.Add($"{Convert.ToUInt32(item.Serial) - i}");

                    var module = serials.FirstOrDefault(it => serialList.Contains(it.SerialNumber));
                    if (module is null)
                        return;

                    // Exit and entry items make exit and entry devices; any other item type
                    // throws.
                    var device = item is DeviceExit exit
                        ? CreateElements.CreateExit(exit, item.DeviceType, module, rootDevice)
                        : item switch
                        {
                            DeviceEntry each => CreateElements.CreateEntry(each, item.DeviceType, module, rootDevice,
                                each.Serial),
                            _ => throw new ArgumentOutOfRangeException()
                        };

                    // The device's serial becomes its offset from the module, so 1005 under module
                    // 1000 gives "5".
                    device.SerialNumber =
                        $"{Convert.ToUInt32(item.Serial) - Convert.ToUInt32(module.SerialNumber)}";

                    var checkResult = item.CheckSettings();
                    if (!string.IsNullOrEmpty(checkResult))
                        message.AppendLine(checkResult);

                    Devices.Add(device);
                    AddLogicalDevice(device);
                    AddRayAndGroupInDevice(item, device, generalGroups);
                }
            });
    }
    
    /// <summary>
    /// Adds power-supply parts as modules, then groups them into blocks. Each block gets a PS or
    /// PS12 device that adopts the parts and is attached to the zones of the first part's XML
    /// entry.
    /// </summary>
    private void BuildPowerSupply(PanelConfig panelConfig, Panel rootDevice)
    {
        #region Создание модулей

        panelConfig.Devices.Where(item => DeviceTypeHelper.IsPowerSupply(item.DeviceType))
            .ForEach(item =>
            {
                var module = CreateElements.CreateModule(item, rootDevice, item.DeviceType);
                Devices.Add(module);
                AddLogicalDevice(module);
            });

        #endregion

        #region Создание устройств

        //Сначала группируем по модулям
        Devices.Where(item => DeviceTypeHelper.IsPowerSupply(item.Type)).ToList().GroupBy(item =>
        {
            // The serial minus the part's offset (0 to 4) gives the base serial shared by one
            // power supply block, so the five parts of a block fall into one group.
            var value = int.Parse(item.SerialNumber);
            return value - item.Type switch
            {
                EDeviceType.PS_220 => 0,
                EDeviceType.PS_AKB => 1,
                EDeviceType.PS_Out => 2,
                EDeviceType.PS_General => 3,
                _ => 4
            };
        }).ForEach(item =>
        {
            // The block type comes from the AuxDate byte at the index that CalcAuxDataIndex gives
            // for the first part's Address (1 when null): 0x01 picks PS12, and any other value
            // picks PS.
            var deviceType =panelConfig
                .AuxDate[DeviceHelper.CalcAuxDataIndex(item.First().Address ?? 1)] == 0x01
                    ? EDeviceType.PS12
                    : EDeviceType.PS;
            var device = DeviceTypeHelper.CreateDevice(deviceType);
            device.Active = true;
            device.State = true;
            device.Type = deviceType;
            device.Parent = rootDevice;
            device.ParentPanel = rootDevice;
            Devices.Add(device);
            AddLogicalDevice(device);

            // Each part moves under the new block, both as a device and through its first row.
            item.ForEach(it =>
            {
                it.Parent = device;
                it.LogicalElements.First().Parent = device.LogicalElements.First();
                device.Children.Add(it);
            });

            //Добавление устройств блока в логическую схему
            var deviceXml =
                panelConfig.Devices.First(it => it.Id == item.First().Address.ToString());

            // Only the zone list of the XML entry whose Id equals the first part's Address is
            // used, for the whole block. First throws if no such entry exists.
            if (!string.IsNullOrEmpty(deviceXml.Zone))
            {
                // A number matching a ray gets a row under the ray; a number matching a group gets
                // a row under the group's Entry child.
                deviceXml.Zone.Split(" ")!.ToList().ForEach(zone =>
                {
                    var gr = saveRays.FirstOrDefault(i => i.Address == int.Parse(zone))?.LogicalElement;
                    var group = saveGroups.FirstOrDefault(i => i.Address == int.Parse(zone))?.LogicalElement;

                    LogicalElement? newItem = null;
                    if (gr is not null)
                    {
                        newItem = new LogicalElement
                        {
                            Device = device,
                            Name = device.Name,
                            AddressString = device.AddressString,
                            Parent = gr
                        };
                        gr.Children.Add(newItem);
                    }

                    if (group is not null)
                    {
                        var entryParent = group.Children.First(it => it.GroupDevice == EGroupDevice.Entry);
                        newItem = new LogicalElement
                        {
                            Device = device,
                            Name = device.Name,
                            AddressString = device.AddressString,
                            Parent = entryParent
                        };
                    }

                    if (newItem != null)
                        LogicalElements.Add(newItem);
                });
            }

            // The block's serial is set after its parts are attached, and its address string is
            // refreshed afterwards.
            device.SerialNumber = DeviceHelper.GetSerialFakeDevice(device);
            device.State = true;
            device.ChangeAddressString();
        });


        #endregion
    }

    /// <summary>
    /// Works like BuildPowerSupply but for AMPC parts, with one difference: a block with no zones
    /// gets a row under the Entry child of the GOT general group.
    /// </summary>
    private void BuildAMPC(PanelConfig panelConfig, Panel rootDevice, IEnumerable<LogicalElement> generalGroups)
    {
        panelConfig.Devices.Where(item => DeviceTypeHelper.IsAMPC(item.DeviceType))
            .ForEach(item =>
            {
                var module = CreateElements.CreateModule(item, rootDevice, item.DeviceType);
                Devices.Add(module);
                AddLogicalDevice(module);
            });
        
        #region Создание устройств

        //Сначала группируем по модулям
        Devices.Where(item => DeviceTypeHelper.IsAMPC(item.Type)).ToList().GroupBy(item =>
        {
            // The offsets group the parts of one block: AM_PC_220 subtracts 0, AM_PC_Out 1 and
            // other AMPC types 2, so parts at 700 and 701 share key 700.
            var value = int.Parse(item.SerialNumber);
            return value - item.Type switch
            {
                EDeviceType.AM_PC_220 => 0,
                EDeviceType.AM_PC_Out => 1,
                _ => 2
            };
        }).ForEach(item =>
        {
            var device = DeviceTypeHelper.CreateDevice(EDeviceType.Ampc);
            device.Active = true;
            device.State = true;
            device.Type = EDeviceType.Ampc;
            device.Parent = rootDevice;
            device.ParentPanel = rootDevice;
            Devices.Add(device);
            AddLogicalDevice(device);

            item.ForEach(it =>
            {
                it.Parent = device;
                it.LogicalElements.First().Parent = device.LogicalElements.First();
                device.Children.Add(it);
            });

            //Добавление устройств блока в логическую схему
            var deviceXml =
                panelConfig.Devices.First(it => it.Id == item.First().Address.ToString());

            if (!string.IsNullOrEmpty(deviceXml.Zone))
            {
                deviceXml.Zone.Split(" ")!.ToList().ForEach(zone =>
                {
                    var gr = saveRays.FirstOrDefault(i => i.Address == int.Parse(zone))?.LogicalElement;
                    var group = saveGroups.FirstOrDefault(i => i.Address == int.Parse(zone))?.LogicalElement;

                    LogicalElement? newItem = null;
                    if (gr is not null)
                    {
                        newItem = new LogicalElement
                        {
                            Device = device,
                            Name = device.Name,
                            AddressString = device.AddressString,
                            Parent = gr
                        };
                        gr.Children.Add(newItem);
                    }

                    if (group is not null)
                    {
                        var entryParent = group.Children.First(it => it.GroupDevice == EGroupDevice.Entry);
                        newItem = new LogicalElement
                        {
                            Device = device,
                            Name = device.Name,
                            AddressString = device.AddressString,
                            Parent = entryParent
                        };
                    }

                    if (newItem != null)
                        LogicalElements.Add(newItem);
                });
            }
            else
            {
                // First throws when there is no GOT general group or it has no Entry child.
                var parent = (generalGroups.First(x => x.Group.GeneralGroupType == EGeneralGroupType.GOT).Children)
                    .First(z => z.GroupDevice == EGroupDevice.Entry);
                var newItem = new LogicalElement
                {
                    Device = device,
                    Name = device.Name,
                    AddressString = device.AddressString,
                    Parent = parent
                };
                LogicalElements.Add(newItem);
            }

            // Serial and address are finished last, as for power-supply blocks.
            device.SerialNumber = DeviceHelper.GetSerialFakeDevice(device);
            device.State = true;
            device.ChangeAddressString();
        });


        #endregion
    }

    /// <summary>
    /// Attaches a device to the zones listed on it. Exits go to a ray's exit list or to a group's
    /// Exit child. Security entries go under rays (under a group's Entry child where the number is a zone's), and
    /// other entries under a group's Entry child.
    /// Without zones, exits and alarm entries go to a general group picked by signal type.
    /// </summary>
    private void AddRayAndGroupInDevice(XmlDevice xmlDevice, Device device, IEnumerable<LogicalElement> generalGroups)
    {
        #region Заполнение устройств зонами

        // Each space-separated number is handled on its own; return inside the lambda skips only
        // that number.
        if (!string.IsNullOrEmpty(xmlDevice.Zone))
        {
            xmlDevice.Zone.Split(" ")!.ToList().ForEach(zone =>
            {
                switch (device)
                {
                    // An exit whose number is a ray joins the ray's ExitsDevices without getting a
                    // row. Otherwise the number must be a group, and the exit gets a row under
                    // that group's Exit child.
                    case ExitDevice:
                    {
                        var raySearch = saveRays.FirstOrDefault(i => i.Address == int.Parse(zone))?.LogicalElement;
                        if (raySearch != null)
                        {
                            raySearch.Ray!.ExitsDevices.Add(device);

                            break;
                        }

                        var gr = saveGroups.FirstOrDefault(i => i.Address == int.Parse(zone))?.LogicalElement;
                        if (gr == null)
                            return;

                        var parent = gr.Children.First(it => it.GroupDevice == EGroupDevice.Exit);
                        var newItem = new LogicalElement
                        {
                            Device = device,
                            Name = device.Name,
                            AddressString = device.AddressString,
                            Parent = parent
                        };
                        LogicalElements.Add(newItem);
                        parent.Children.Add(newItem);

                        break;
                    }
                    // A fire entry goes under the ray of its number; a number that is a zone's falls to the zone branch.
                    case EntryDevice { TypeEntry: ETypeEntry.Security } when saveRays.Any(i => i.Address == int.Parse(zone)):
                    {
                        var ch = saveRays.FirstOrDefault(i => i.Address == int.Parse(zone))?.LogicalElement;
                        if (ch == null)
                            return;

                        var val = new LogicalElement
                        {
                            Device = device,
                            Name = device.Name,
                            AddressString = device.AddressString,
                            Parent = ch
                        };
                        LogicalElements.Add(val);
                        ch.Children.Add(val);
                        break;
                    }
                    case EntryDevice:
                    {
                        // GPP entries are not placed under groups.
                        if (device.Type == EDeviceType.GPP)
                            break;
                        
                        var parent = saveGroups.FirstOrDefault(i => i.Address == int.Parse(zone))?.LogicalElement;
                        if (parent == null)
                            return;
                            
                        var entryParent = parent.Children.First(it => it.GroupDevice == EGroupDevice.Entry);
                        var newItem = new LogicalElement
                        {
                            Device = device,
                            Name = device.Name,
                            AddressString = device.AddressString,
                            Parent = entryParent
                        };
                        LogicalElements.Add(newItem);
                        entryParent.Children.Add(newItem);
                        break;
                    }
                }
            });
        }

        #endregion
        else
        {
            // Without zones, only exits and alarm entries are placed; other devices get no row
            // here.
            switch (device)
            {
                case ExitDevice exit:
                {
                    // The general group follows the exit's signal, with GOT used when the signal
                    // gives none.
                    var groupType = Services.EditCellValueChanging.GetGeneralGroupType(exit.Signal) ?? EGeneralGroupType.GOT;
                    var parent = (generalGroups.First(item => item.Group.GeneralGroupType == groupType).Children)
                        .First(item => item.GroupDevice == EGroupDevice.Exit);
                    var newItem = new LogicalElement
                    {
                        Device = device,
                        Name = device.Name,
                        AddressString = device.AddressString,
                        Parent = parent
                    };
                    LogicalElements.Add(newItem);
                    break;
                }
                // GPP alarm entries get no row here either.
                case EntryDevice { TypeEntry: ETypeEntry.Alarm }:
                {
                    if (device.Type == EDeviceType.GPP)
                        break;
                    var parent = (generalGroups.First(item => item.Group.GeneralGroupType == EGeneralGroupType.GOT).Children)
                        .First(item => item.GroupDevice == EGroupDevice.Entry);
                    var newItem = new LogicalElement
                    {
                        Device = device,
                        Name = device.Name,
                        AddressString = device.AddressString,
                        Parent = parent
                    };
                    LogicalElements.Add(newItem);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Attaches manager devices named by external device entries to zones of this build. Devices
    /// are looked up by AddressString, and unknown devices and zone numbers are skipped.
    /// </summary>
    private void BuildExtDevice(PanelConfig panelConfig)
    {
        panelConfig.ExtDevices.ForEach(item =>
        {
            var device = Manager.AllDevices.FirstOrDefault(it => it.AddressString == item.Device);
            if (device is null)
                return;
            item.Zones.ForEach(z =>
            {
                // Only rows in LogicalElements are searched, not the manager's rows; a number
                // matching a ray gets a row under the ray, and one matching a group gets a row
                // under the group's Entry child.
                var gr = LogicalElements.FirstOrDefault(i => i.Ray?.Address == z || i.Group?.Address == z);
                if (gr is null)
                    return;
                if (gr.Ray is not null)
                {
                    var newItem = new LogicalElement
                    {
                        Device = device,
                        Name = device.Name,
                        AddressString = device.AddressString,
                        Parent = gr
                    };
                    LogicalElements.Add(newItem);
                    gr.Children.Add(newItem);
                }
                else if (gr.Group is not null)
                {
                    var parent = gr.Children.First(it => it.GroupDevice == EGroupDevice.Entry);
                    var newItem = new LogicalElement
                    {
                        Device = device,
                        Name = device.Name,
                        AddressString = device.AddressString,
                        Parent = parent
                    };
                    LogicalElements.Add(newItem);
                    parent.Children.Add(newItem);
                }
            });
        });
    }
    #endregion

    #region Updata Button
    /// <summary>
    /// Gives each button an access key and adds this panel to the key's Panels. A key that is found
    /// is taken as it is; only a new key gets its action and elements from the button.
    /// </summary>
    private void UpdateButton(PanelConfig panelConfig, Panel panel, IEnumerable<LogicalElement> devices,
        IEnumerable<LogicalElement> zones, bool isCompare)
    {
        panelConfig.Buttons.ForEach(item =>
        {
            AccessKey? accessKey = null;
            // In compare mode the manager's keys are ignored, and only keys made in this build are
            // reused.
            if(!isCompare)
                accessKey =
                    Manager.AllAccessKeys.FirstOrDefault(it => it.Code == item.Code);
            
            if (accessKey is null)
                accessKey = AccessKeys.FirstOrDefault(it => it.Code == item.Code);
            
            if (accessKey is null)
            {
                //Создание кнопки
                accessKey = new AccessKey
                {
                    Code = item.Code,
                    Action = item.Action.GetActionEnum()
                };
                
                // A first element of "all" makes the key act on all devices, and no elements are
                // linked.
                if (item.Elements.Length > 0 && item.Elements.First() == "all")
                    accessKey.Action = EAccessKeyAction.AllDevice;
                else
                    switch (accessKey.ESwitchElement)
                    {
                        // ESwitchElement is read after Action is set; these kinds link no
                        // elements.
                        case ESwitchElement.None:
                        case ESwitchElement.Panel:
                        case ESwitchElement.Tactic:
                            break;
                        case ESwitchElement.Device:
                            // Each element address is matched against a device row's
                            // AddressString; unmatched addresses are skipped.
                            item.Elements.ForEach(i =>
                            {
                                var device = devices.FirstOrDefault(it => i == it.AddressString);
                                if(device != null) 
                                    accessKey.DeviceLogicalElements.Add(device);
                            });
                            break;
                        case ESwitchElement.Zone:
                        case ESwitchElement.ZoneWithoutFire:
                            item.Elements.ForEach(i =>
                            {
                                var zone = zones.FirstOrDefault(it => i == it.AddressString);
                                if(zone != null)
                                    accessKey.ZoneLogicalElements.Add(zone);
                            });
                            break;
                        // Any other ESwitchElement value throws.
                        default:
                            throw new ArgumentOutOfRangeException();
                    }

                AccessKeys.Add(accessKey);
            }
            
            // Runs for new and found keys alike, so a key used on several panels collects each of
            // them.
            accessKey.Panels.Add(panel);
        });
    }
    #endregion

    

    #region Script

    /// <summary>
    /// Splits the XML script elements at setScriptNum markers and builds one script per chunk,
    /// numbered from the chunk's position.
    /// </summary>
    private void UpdateScript(PanelConfig panelConfig, IReadOnlyCollection<LogicalElement> devices,
        IReadOnlyCollection<LogicalElement> zones, IReadOnlyList<Tactic> globalTactics)
    {
        SplitBySetScriptNumber(panelConfig.ScriptElements).ForEach((data, iteration) =>
        {
            ProcessScript(panelConfig, devices, zones, globalTactics, data, iteration);
        });
    }

    /// <summary>
    /// Builds one script: the actions first, then the script with its root operator, then the
    /// conditions under that operator. The actions are queued last, after the operator and the
    /// conditions.
    /// </summary>
    private void ProcessScript(RootConfig panelConfig, IReadOnlyCollection<LogicalElement> devices, IReadOnlyCollection<LogicalElement> zones,
        IReadOnlyList<Tactic> globalTactics, IReadOnlyList<XmlScriptElement> scriptElements, int scriptNumber)
    {
        var actions = ExtractActions(panelConfig, devices, zones, globalTactics, scriptElements).ToList();
        var logicScript = CreateLogicScript(panelConfig, scriptNumber);

        // Every action of the chunk points at the same script.
        actions.ForEach(item => item.ActionScript = logicScript.Script);

        ProcessConditions(panelConfig, devices, zones, globalTactics, scriptElements, logicScript);

        saveScriptElements.AddRange(actions);
    }

    /// <summary>
    /// Takes the elements that are neither conditions ("if_" types) nor "skip" and makes actions
    /// from them, one group per element type. Types the converter does not know give no action.
    /// </summary>
    private static IEnumerable<ActionScriptElement> ExtractActions(
        RootConfig panelConfig,
        IReadOnlyCollection<LogicalElement> devices,
        IReadOnlyCollection<LogicalElement> zones,
        IReadOnlyList<Tactic> globalTactics,
        IEnumerable<XmlScriptElement> scriptElements)
    {
        var actions = new List<ActionScriptElement>();
        scriptElements
            .Where(item => !item.Type.Contains("if_") && item.Type != "skip")
            .GroupBy(item => item.Type).ForEach(group =>
            {
                var ch = CreateActionScriptElement(panelConfig, devices, zones, globalTactics, group.ToList());
                if (!ch.Any())
                    return;
                actions.AddRange(ch);
            });
        return actions;
    }

    /// <summary>
    /// Makes one action for a set of elements of the same type and adds each element's target to
    /// it. The action's ConditionElement says what kind of target its elements are. The result may
    /// hold a second action when GotoTimerVr points at groups.
    /// </summary>
    private static List<ActionScriptElement> CreateActionScriptElement(RootConfig panelConfig,
        IReadOnlyCollection<LogicalElement> devices,
        IReadOnlyCollection<LogicalElement> zones,
        IReadOnlyList<Tactic> globalTactics,
        IReadOnlyCollection<XmlScriptElement> elements)
    {
        // Only the first element's type is read, since the whole group shares it.
        var eActionScript = EActionScriptConverter.GetActionScriptFromString(elements.First().Type);

        if (!eActionScript.HasValue)
            return [];

        // Kinds not listed in the switch are taken from ActionScriptElement.KindOf; if that gives
        // null, the switch throws.
        var action = new ActionScriptElement
        {
            ConditionElement = eActionScript switch
            {
                EActionScript.LineLd => EConditionElement.Device,
                EActionScript.CommandLc => EConditionElement.Zone,
                EActionScript.SetFlagPd => EConditionElement.GlobalTactic,
                EActionScript.ResetFlagPd => EConditionElement.GlobalTactic,
                EActionScript.ClearAllFaultsVr => EConditionElement.DeviceLogicZone,
                EActionScript.GotoTimerVr => EConditionElement.Zone,
                EActionScript.DelTimerPd => EConditionElement.Zone,
                EActionScript.DelTimerAndSetFlagPd => EConditionElement.Zone,
                EActionScript.DelTimerAndResetFlagPd => EConditionElement.Zone,
                EActionScript.StartPl => EConditionElement.Panel,
                EActionScript.TabDigitLl => EConditionElement.Panel,
                EActionScript.TabNameLl => EConditionElement.Panel,
                EActionScript.StopPl => EConditionElement.Panel,
                EActionScript.StopAllButStopFromVr => EConditionElement.CommonRoom,
                EActionScript.WorkMessageLv => EConditionElement.Zone,
                EActionScript.NormalLv => EConditionElement.Zone,
                EActionScript.SetGlobalFlagVr => EConditionElement.GlobalTactic,
                EActionScript.ResetGlobalFlagVr => EConditionElement.GlobalTactic,
                EActionScript.TimerMsgLv => EConditionElement.Zone,
                EActionScript.DelTimerAndStartSelfVr => EConditionElement.DeviceLogicZone,
                EActionScript.ClearAllFaultsDkpzVr => EConditionElement.Tactic,
                _ => ActionScriptElement.KindOf(eActionScript.Value) ?? throw new ArgumentOutOfRangeException()
            },
            EActionScript = eActionScript.Value
        };

        var list = new List<ActionScriptElement> { action };

        foreach (var el in elements)
        {
            //Получение полного адреса
            var fullAddress = el is XmlDeviceScriptElement xmlDevice ? 
                (xmlDevice.Device.Contains(".") ? xmlDevice.Device : panelConfig.PanelId + "." + xmlDevice.Device) : 
                (el is XmlZoneScriptElement xmlZone ? (xmlZone.Zone.Contains(".") ? xmlZone.Zone : panelConfig.PanelId + "." + xmlZone.Zone) : panelConfig.PanelId);

            // Elements that are not timer or tactic elements default to timer 1, interval 0 and
            // flag 1.
            var timer = el is XmlTimerScriptElement xmlTimer ? xmlTimer.Timer : 1;
            var timerInterval = el is XmlTimerScriptElement timerScriptElement ? timerScriptElement.Interval : 0;
            var flgNum = el is XmlTacticScriptElement xmlTactic ? xmlTactic.FlagNum : 1;

            // The full address is matched against the rows' Address. Device "3" on panel "1"
            // becomes "1.3" while "2.3" is kept, and elements with neither a device nor a zone use
            // the panel id itself.
            var logicElement = FindLogicElement(action.ConditionElement, devices, zones, fullAddress);

            //Добавление типа сценария для глобальной тактики, временной ступени и раздела
            action.Tactic = action.ConditionElement == EConditionElement.GlobalTactic ? globalTactics[flgNum] : null;

            // Tactic, Number, Interval and possibly the kind are set on the one shared action each
            // time round, so the last element's values stay. Number is timer + 1 or flag + 1, and
            // 1 otherwise.
            action.Number = GetActionNumber(el, timer, flgNum);

            //Тип зоны для обработки сброса с пожарных кнопок ДПУ
            if (eActionScript == EActionScript.ClearAllFaultsVr &&
                logicElement?.Group?.Type == EZoneExitType.Static) // DKPZ
            {
                action.ConditionElement = EConditionElement.Tactic;
                action.EActionScript = EActionScript.ClearAllFaultsDkpzVr;
            }

            action.Interval = timerInterval;

            //Обработка перезапуска ступени из другой зоны
            if (eActionScript is EActionScript.GotoTimerVr && logicElement?.Group is not null)
            {
                // A GotoTimerVr pointing at a group puts the group row into one shared
                // DelTimerAndStartSelfVr action instead of the first action. With groups 4 and 5,
                // the list ends as the first action with no elements plus one
                // DelTimerAndStartSelfVr holding both rows.
                var newScriptElement = list.FirstOrDefault(sel =>
                    sel is
                    {
                        EActionScript : EActionScript.DelTimerAndStartSelfVr,
                        ConditionElement: EConditionElement.DeviceLogicZone
                    }) ?? new ActionScriptElement
                {
                    ConditionElement = EConditionElement.DeviceLogicZone,
                    EActionScript = EActionScript.DelTimerAndStartSelfVr
                };
                newScriptElement.Elements.Add(logicElement);
                // The shared action is added to the list only when it is first created.
                if (list.All(sel => sel != newScriptElement))
                    list.Add(newScriptElement);
            }
            else if (logicElement is not null)
                action.Elements.Add(logicElement);
        }

        return list;
    }

    /// <summary>
    /// Creates the script, named from the panel id and scriptNumber + 1, and its root logic
    /// operator; both are queued at once.
    /// </summary>
    private LogicOperatorScriptElement CreateLogicScript(RootConfig panelConfig, int scriptNumber)
    {
        var script = new Script { Name = $"{ResManager.Script} {ResManager.Panel} {panelConfig.PanelId} {scriptNumber + 1}" };
        
        var logicScript = new LogicOperatorScriptElement()
        {
            Script = script
        };

        saveScripts.Add(script);
        saveScriptElements.Add(logicScript);
        return logicScript;
    }

    /// <summary>
    /// Walks the chunk from index 0, turning each condition into a ConditionScriptElement under the
    /// current operator. ProcessLogicStructure moves the index and may switch the operator.
    /// SplitBySetScriptNumber never yields an empty chunk, so index 0 exists.
    /// </summary>
    private void ProcessConditions(RootConfig panelConfig, IReadOnlyCollection<LogicalElement> devices, IReadOnlyCollection<LogicalElement> zones,
        IReadOnlyList<Tactic> globalTactics, IReadOnlyList<XmlScriptElement> scriptElements, LogicOperatorScriptElement logicScript)
    {
        var logic = logicScript;
        var i = 0;
        var isFirst = true;

        while (true)
        {
            var el = scriptElements[i];
            var result = EConditionTypeConverter.GetEConditionTypeEnum(el.Type, el.State);

            // An element the converter cannot map to a condition type ends the walk before
            // anything is created for it.
            if (result.Item1 == null)
                break;

            var conditional = CreateConditionalElement(panelConfig, devices, zones, globalTactics, el, result, logic);
            
            saveScriptElements.Add(conditional);
            // Moves i past the handled elements and may replace logic with its parent or a new
            // nested operator.
            ProcessLogicStructure(scriptElements, ref i, ref isFirst, ref logic, el);
            
            // The condition ends up under the operator that is current after that step.
            if (conditional.ParentElement != logic)
                conditional.ParentElement = logic;
            
            // The walk ends once i reaches the last index, so the chunk's last element is not read
            // here; with three elements it stops when i becomes 2.
            if(i >= scriptElements.Count-1)
                break;
        }
    }

    /// <summary>
    /// Builds one condition. Its kind, type and inversion come from the converter result, the
    /// target row is looked up by full address, and the kind may then be narrowed for panels and
    /// zones.
    /// </summary>
    private static ConditionScriptElement CreateConditionalElement(RootConfig panelConfig, IEnumerable<LogicalElement> devices,
        IEnumerable<LogicalElement> zones, IReadOnlyList<Tactic> globalTactics, XmlScriptElement el,
        (EConditionType?, EConditionElement, bool) result, LogicOperatorScriptElement parentLogic)
    {
        //Создание элемента запускающегося ТОЛЬКО если до этого сценарий не был исполнен
        var conditionalElement = new ConditionScriptElement
        {
            ConditionElement = result.Item2,
            ConditionType = result.Item1!.Value,
            Inverse = result.Item3,
            ParentElement = parentLogic
        };
        
        //Привязка конкретных ступеней к сценарию
        var fullAddress = GetFullAddress(panelConfig, el);
        var timer = GetTimerValue(el);
        var flagNumber = GetFlagNumber(el);
        
        var logicElement = FindLogicElement(conditionalElement.ConditionElement, devices, zones, fullAddress);

        // Добавление типа сценария для основных условий
        conditionalElement.Tactic = conditionalElement.ConditionElement == EConditionElement.GlobalTactic ? 
            (globalTactics.Count > flagNumber ? globalTactics[flagNumber] : null) : null;
        
        // A flag number past the end of the list leaves Tactic null here, and Number follows the
        // same rule as for actions.
        conditionalElement.Number = GetConditionNumber(el, timer, flagNumber);
        
        // Определение правильного условия для панели и разделов
        AdjustConditionalElementForPanel(conditionalElement, result, logicElement);
        // Runs after the panel adjustment; each adjustment only changes its own kinds.
        AdjustConditionalElementForZones(conditionalElement, logicElement);

        if (logicElement is not null)
            conditionalElement.Elements.Add(logicElement);

        return conditionalElement;
    }

    /// <summary>
    /// A bare number gets the panel id in front, so "3" on panel "1" gives "1.3". An address
    /// containing a dot is kept, and other element kinds use the panel id.
    /// </summary>
    private static string GetFullAddress(RootConfig panelConfig, XmlScriptElement el) =>
        el switch
        {
            XmlDeviceScriptElement device => device.Device.Contains(".") ? device.Device : panelConfig.PanelId + "." + device.Device,
            XmlZoneScriptElement zone => zone.Zone.Contains(".") ? zone.Zone : panelConfig.PanelId + "." + zone.Zone,
            _ => panelConfig.PanelId
        };
    
    /// <summary>
    /// Non-timer elements get timer 1.
    /// </summary>
    private static int GetTimerValue(XmlScriptElement el) =>
        el is XmlTimerScriptElement { Timer: var timer } ? timer : 1;
    
    /// <summary>
    /// The interval of a timer element, or 0 for any other element.
    /// </summary>
    private static int GetTimerInterval(XmlScriptElement el) =>
        el is XmlTimerScriptElement { Interval: var timer } ? timer : 0;

    /// <summary>
    /// Non-tactic elements get flag number 1.
    /// </summary>
    private static int GetFlagNumber(XmlScriptElement el) =>
        el is XmlTacticScriptElement { FlagNum: var flagNum } ? flagNum : 1;

    /// <summary>
    /// Numbers count from one: timer 0 gives 1, flag 2 gives 3, and other elements give 1.
    /// </summary>
    private static int GetActionNumber(XmlScriptElement el, int timer, int flgNum) =>
        el switch
        {
            XmlTimerScriptElement => timer + 1,
            XmlTacticScriptElement => flgNum + 1,
            _ => 1
        };
    
    /// <summary>
    /// Same rule as GetActionNumber, used for conditions.
    /// </summary>
    private static int GetConditionNumber(XmlScriptElement el, int timer, int flgNum) =>
        el switch
        {
            XmlTimerScriptElement => timer + 1,
            XmlTacticScriptElement => flgNum + 1,
            _ => 1
        };
    
    /// <summary>
    /// Devices and panels are looked up in the device rows and zone-like kinds in the zone rows,
    /// both by Address; other kinds find no row.
    /// </summary>
    private static LogicalElement? FindLogicElement(EConditionElement conditionElement, IEnumerable<LogicalElement> devices, 
        IEnumerable<LogicalElement> zones, string fullAddress) =>
        conditionElement switch
        {
            EConditionElement.Device => devices.FirstOrDefault(item => item.Address == fullAddress),
            EConditionElement.Zone or EConditionElement.Tactic or EConditionElement.DeviceLogicZone or EConditionElement.Ray
                or EConditionElement.Group or EConditionElement.OnOff => zones.FirstOrDefault(item => item.Address == fullAddress),
            EConditionElement.Panel => devices.FirstOrDefault(item => item.Address == fullAddress),
            _ => null
        };
    
    /// <summary>
    /// A Panel condition whose row is not a panel becomes DeviceLogicPanel for a Device-mode
    /// device, or BlockLogicPanel for a block. With no row or another mode it stays Panel.
    /// </summary>
    private static void AdjustConditionalElementForPanel(ConditionScriptElement conditionalElement, 
        (EConditionType?, EConditionElement, bool) result, LogicalElement? logicElement)
    {
        if (conditionalElement.ConditionElement != EConditionElement.Panel || logicElement?.Device?.DeviceType.Mode == EDeviceMode.Panel)
            return;

        switch (logicElement?.Device?.DeviceType.Mode)
        {
            case EDeviceMode.Device:
                conditionalElement.ConditionElement = EConditionElement.DeviceLogicPanel;
                conditionalElement.ConditionType = result.Item1!.Value;
                conditionalElement.Inverse = result.Item3;
                break;
            case EDeviceMode.Block:
                conditionalElement.ConditionElement = EConditionElement.BlockLogicPanel;
                conditionalElement.ConditionType = result.Item1!.Value;
                conditionalElement.Inverse = result.Item3;
                break;
        }
    }
    
    /// <summary>
    /// Определение правильного условия для разделов
    /// </summary>
    private static void AdjustConditionalElementForZones (ConditionScriptElement conditionalElement, LogicalElement? logicElement)
    {
        // Only Zone and DeviceLogicZone conditions are changed here.
        if (conditionalElement.ConditionElement != EConditionElement.Zone &&
            conditionalElement.ConditionElement != EConditionElement.DeviceLogicZone)
            return;
        
        // Both are false when the row has no group, for example a ray or no row at all, so those
        // conditions stay as they are.
        var isNotStatic = logicElement?.Group is { Type: not EZoneExitType.Static };
        var isGeneratedPanelZone = logicElement?.Group is { Type: EZoneExitType.Static };

        // A non-static group becomes DeviceLogicZone. A static group becomes Tactic for the three
        // alarm types, and NoneAttention on a static group is left unchanged. The condition type
        // is kept in each case, and other types are left alone.
        switch (conditionalElement.ConditionType)
        {
            case EConditionType.NoneAttention:
                if (isNotStatic)
                {
                    conditionalElement.ConditionElement = EConditionElement.DeviceLogicZone;
                    conditionalElement.ConditionType = EConditionType.NoneAttention;
                }

                break;
            case EConditionType.NoneAlarmAttention:
                if (isNotStatic)
                {
                    conditionalElement.ConditionElement = EConditionElement.DeviceLogicZone;
                    conditionalElement.ConditionType = EConditionType.NoneAlarmAttention;
                }
                else if (isGeneratedPanelZone)
                {
                    conditionalElement.ConditionElement = EConditionElement.Tactic;
                    conditionalElement.ConditionType = EConditionType.NoneAlarmAttention;
                }

                break;
            case EConditionType.ExistAlarm:
                if (isNotStatic)
                {
                    conditionalElement.ConditionElement = EConditionElement.DeviceLogicZone;
                    conditionalElement.ConditionType = EConditionType.ExistAlarm;
                }
                else if (isGeneratedPanelZone)
                {
                    conditionalElement.ConditionElement = EConditionElement.Tactic;
                    conditionalElement.ConditionType = EConditionType.ExistAlarm;
                }

                break;
            case EConditionType.NotExistAlarm:
            {
                if (isNotStatic)
                {
                    conditionalElement.ConditionElement = EConditionElement.DeviceLogicZone;
                    conditionalElement.ConditionType = EConditionType.NotExistAlarm;
                }
                else if (isGeneratedPanelZone)
                {
                    conditionalElement.ConditionElement = EConditionElement.Tactic;
                    conditionalElement.ConditionType = EConditionType.NotExistAlarm;
                }

                break;
            }
        }
    }

    /// <summary>
    /// Advances i past the elements a condition step used and moves logic between operators. On the
    /// first condition, the current operator becomes If or Then. Later steps follow ElseSkip
    /// counts, and either step up to the parent operator or create a nested one.
    /// </summary>
    private void ProcessLogicStructure(IReadOnlyList<XmlScriptElement> scriptElements, ref int i, ref bool isFirst,
        ref LogicOperatorScriptElement logic, XmlScriptElement el)
    {
        switch (isFirst)
        {
            case true:
            {
                // Needs an element after the first condition of the chunk.
                var nextEl = scriptElements[i + 1];
                // A following condition makes the operator If; anything else makes it Then.
                logic.OperatorScript = nextEl.Type.Contains("if_") ? EOperatorScript.If : EOperatorScript.Then;

                isFirst = false;
                // Then skips the following action as well, so from i 0 it moves to 2, while If
                // moves to 1.
                if (logic.OperatorScript == EOperatorScript.Then)
                    i += 2;
                else
                    i += 1;

                break;
            }
            case false when logic.OperatorScript == EOperatorScript.If:
            {
                // When i plus this element's ElseSkip lands on the last index, only one step is
                // taken and the operator stays.
                if (i + el.ElseSkip == scriptElements.Count - 1)
                {
                    i += 1;
                    break;
                }

                // Otherwise logic steps up to its parent; at the top, a new Then operator is
                // created under the current one and queued.
                if (logic.ParentElement is not null)
                    logic = logic.ParentElement;
                else
                {
                    logic = new LogicOperatorScriptElement{ParentElement = logic, OperatorScript = EOperatorScript.Then};
                    saveScriptElements.Add(logic);
                }
                // Skips ElseSkip further elements, so from i 1 with ElseSkip 2 it moves to 4.
                i += el.ElseSkip+1;

                break;
            }
            default:
            {
                var nextEl = scriptElements[i + 1];
                // The next element is a condition when it is not "skip" and not a known action. In
                // that case logic steps up, or a new If operator is made under it, and i moves by
                // one; otherwise i skips ElseSkip further elements.
                if (nextEl.Type != "skip" && EActionScriptConverter.GetActionScriptFromString(nextEl.Type) is null)
                {
                    if (logic.ParentElement is not null)
                        logic = logic.ParentElement;
                    else
                    {
                        logic = new LogicOperatorScriptElement{ParentElement = logic, OperatorScript = EOperatorScript.If};
                        saveScriptElements.Add(logic);
                    }

                    i += 1;
                }
                else
                    i += el.ElseSkip+1;

                break;
            }
        }
    }
    #endregion

    /// <summary>
    /// Cuts the element list at setScriptNum markers and drops the markers. Empty chunks are never
    /// emitted, so [set, set, a] gives only [a].
    /// </summary>
    private static IEnumerable<List<XmlScriptElement>> SplitBySetScriptNumber(List<XmlScriptElement> elements)
    {
        var list = new List<List<XmlScriptElement>>();
        var ch = new List<XmlScriptElement>();
        foreach (var item in elements)
        {
            if (item.Type == "setScriptNum")
            {
                // Each marker flushes the elements gathered so far, including those before the
                // first marker. With [a, set, b] the result is [a], [b].
                if (ch.Count > 0)
                    list.Add(ch);
                ch = new List<XmlScriptElement>();
            }
            else
                ch.Add(item);
        }

        // The elements after the last marker form the final chunk.
        if (ch.Count > 0)
            list.Add(ch);

        return list;
    }
}
