/*
 * Exercises the project database against a real SQLite file. Each test gets its own temporary
 * directory, migrates an empty database there, writes through one VestaDb context wrapped in a
 * RepositoryManager, then opens a second context so assertions see what the file holds rather than
 * entities still tracked in memory. The cases cover migration with the seed settings, saving a
 * whole panel project with zones, rays, tactics, scripts, keyboard and access keys, removing a
 * device along with what refers to it, and rejecting a duplicate serial. Dispose clears the SQLite
 * pools before deleting the directory, so no pooled connection still holds the file.
 */
using DevExpress.XtraEditors.DXErrorProvider;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Helpers;
using System.Text;
using Newtonsoft.Json;
using TallaRen.Vesta.Configurator.Properties;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Context;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.Entities.ScriptElements;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;
using TallaRen.Vesta.Vesta.DB.Models;
using Xunit;

namespace VestaDb.Tests;

public sealed class VestaDbTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance of the class for every test, so each test gets a fresh directory
    /// and never shares a database with another.
    /// </summary>
    private readonly string dir = Directory.CreateTempSubdirectory("vestadb").FullName;
    private string File => Path.Combine(dir, "project.svc");

    /// <summary>
    /// Each call returns a new context on the same file; split querying makes EF Core load each
    /// included collection with its own SQL statement instead of one wide join.
    /// </summary>
    private TallaRen.Vesta.Vesta.DB.Context.VestaDb Open() =>
        new(new DbContextOptionsBuilder<TallaRen.Vesta.Vesta.DB.Context.VestaDb>()
            .UseSqlite($"Data Source={File}", o => o.UseQuerySplittingBehavior(QuerySplittingBehavior.SplitQuery)).Options);

    /// <summary>
    /// Applies every migration to the empty file and disposes the context; the database tests call
    /// this before doing anything else.
    /// </summary>
    private async Task InitAsync()
    {
        using var db = Open();
        await db.Database.MigrateAsync();
    }

    /// <summary>
    /// Returns the first device type, in dictionary order, whose info has the requested mode, so
    /// the tests never hard-code a model; First throws if no type has that mode.
    /// </summary>
    private static EDeviceType TypeOf(EDeviceMode mode) => DeviceInfoHelper.DeviceInfos.First(item => item.Value.Mode == mode).Key;

    public void Dispose()
    {
        SqliteConnection.ClearAllPools();
        Directory.Delete(dir, true);
    }

    [Fact]
    public async Task Migrate_creates_the_schema_and_the_seed_settings_load()
    {
        await InitAsync();
        using (var db = Open())
        {
            Assert.Empty(await db.Database.GetPendingMigrationsAsync());
            // Migration alone adds no descriptions; the description resource below is only checked
            // to deserialise and is never inserted.
            Assert.False(await db.Descriptions.AnyAsync());
            // As DbInitializer seeds them.
            var descriptions = JsonConvert.DeserializeObject<List<Description>>(Encoding.Default.GetString(Resource.DefaultDescriptions));
            var settings = JsonConvert.DeserializeObject<List<GeneralSetting>>(Encoding.Default.GetString(Resource.GeneralSettings))!;
            Assert.NotNull(descriptions);
            // Assert.Single requires the settings resource to hold exactly one GeneralSetting,
            // which is then stored the way the seeder would store it.
            await db.GeneralSettings.AddRangeAsync(Assert.Single(settings));
            await db.SaveChangesAsync();
        }

        using (var db = Open())
        {
            var manager = new RepositoryManager(db);
            // In a fresh context, the manager's GeneralSetting must be that single stored row,
            // compared by Id.
            Assert.Equal(db.GeneralSettings.Single().Id, manager.GeneralSetting.Id);
        }
    }

    [Fact]
    public async Task Project_saved_through_manager_reads_back_with_relations()
    {
        await InitAsync();
        // The guids are copied out of the first context so that the second one can locate the same
        // rows after reload.
        Guid panelGuid, entryGuid;
        using (var db = Open())
        {
            var manager = new RepositoryManager(db);
            // CreateDevice returns the base device type, so the cast requires the chosen
            // Panel-mode type to produce a Panel.
            var panel = (Panel)DeviceTypeHelper.CreateDevice(TypeOf(EDeviceMode.Panel));
            panel.Name = "Panel 1";
            panel.Address = 1;
            panel.Setting = manager.GeneralSetting;
            var entry = DeviceTypeHelper.CreateDevice(TypeOf(EDeviceMode.Entry));
            var exit = DeviceTypeHelper.CreateDevice(TypeOf(EDeviceMode.Exit));
            // Entry gets address 1 and exit address 2; each device is linked both ways, through
            // Parent and ParentPanel and through both of the panel's child collections.
            foreach (var (device, address) in new[] { (entry, 1), (exit, 2) })
            {
                device.Address = address;
                device.Name = $"Device {address}";
                device.Parent = panel;
                device.ParentPanel = panel;
                panel.Children.Add(device);
                panel.ChildrenDevices.Add(device);
            }
            // The keyboard added here supplies the Keys and Leds used further down; the reload
            // expects KeyboardHelper.LedCount LEDs.
            KeyboardHelper.AddKeyboard(panel);
            manager.AddNewDevices([panel]);
            // With panel and entry both at address 1, the reload expects the entry's AddressString
            // to read "1.1".
            panel.ChangeAddressString();

            var panelElement = new LogicalElement { Device = panel, Name = panel.Name };
            manager.AddLogicalElements([panelElement]);

            // The zone is a three-level tree: the group's element, an "in" node beneath it, and a
            // row pointing at the entry; the reload walks two single-child levels to reach the
            // entry.
            var group = new Group { Name = "Zone 1", Address = 1, ParentPanel = panel };
            var zone = new LogicalElement { Group = group, Name = group.Name };
            var input = new LogicalElement { Parent = zone, Name = "in" };
            var inZone = new LogicalElement { Parent = input, Device = entry, Name = entry.Name };
            zone.Children.Add(input);
            input.Children.Add(inZone);
            panel.Groups.Add(group);
            manager.AddGroups([group], [zone]);

            var ray = new Ray { Name = "Fire zone 1", Address = 1, ParentPanel = panel };
            ray.ExitsDevices.Add(exit);
            var rayElement = new LogicalElement { Ray = ray, Name = ray.Name };
            panel.Rays.Add(ray);
            manager.AddRays([ray], [rayElement]);

            var tactic = new Tactic { Name = "Tactic", ParentPanel = panel };
            panel.Tactics.Add(tactic);
            manager.AddTactic(tactic);
            // The tactic element points at the zone row, so after reload its device must be the
            // entry.
            var tacticElement = new TacticElement { Tactic = tactic, LogicalElement = inZone };
            tactic.TacticElements.Add(tacticElement);
            manager.AddTacticElement(tacticElement);

            var script = new Script { Name = "Script" };
            manager.AddScript(script);
            var root = new LogicOperatorScriptElement { Script = script };
            manager.AddScriptElement(root);
            // The condition hangs under the root operator and lists the zone; the action attaches
            // to the script through ActionScript, which is why Actions is expected to hold one
            // item.
            var condition = new ConditionScriptElement { ParentElement = root, ElementsList = [zone] };
            manager.AddScriptElement(condition);
            manager.AddScriptElement(new ActionScriptElement { ActionScript = script, ElementsList = [inZone] });

            var key = panel.Keyboard!.Keys.First();
            key.DeviceLogicalElements.Add(inZone);
            panel.Keyboard.Leds.First().ZoneLogicalElements.Add(zone);

            // This key is linked only to zones, and the reload expects ESwitchElement to report
            // Zone.
            var accessKey = new AccessKey { Name = "Key 1", Code = "1234", Action = EAccessKeyAction.ResetZone };
            accessKey.Panels.Add(panel);
            accessKey.ZoneLogicalElements.Add(zone);
            manager.AddAccessKey(accessKey);

            // The whole graph is written in one Save before the context is disposed.
            manager.Save();
            panelGuid = panel.ElementGuid;
            entryGuid = entry.ElementGuid;
        }

        using (var db = Open())
        {
            var manager = new RepositoryManager(db);
            var panel = Assert.Single(manager.Panels);
            Assert.Equal(panelGuid, panel.ElementGuid);
            Assert.Equal(2, panel.Children.Count);
            Assert.Equal(manager.GeneralSetting, panel.Setting);
            var entry = panel.Children.Single(item => item.ElementGuid == entryGuid);
            Assert.IsAssignableFrom<EntryDevice>(entry);
            Assert.Equal("1.1", entry.AddressString);

            var group = Assert.Single(panel.Groups);
            var zone = group.LogicalElement!;
            // Assert.Same holds because a single context returns one instance per tracked row,
            // however many navigation paths lead to it.
            Assert.Same(entry, zone.Children.Single().Children.Single().Device);
            var ray = Assert.Single(panel.Rays);
            Assert.Same(ray, ray.LogicalElement!.Ray);
            Assert.Single(ray.ExitsDevices);

            var tacticElement = Assert.Single(Assert.Single(panel.Tactics).TacticElements);
            Assert.Same(entry, tacticElement.LogicalElement!.Device);

            var script = Assert.Single(manager.Scripts);
            Assert.Same(zone, Assert.Single(script.GetConditionScriptElements()).Elements.Single());
            Assert.Single(script.Actions);

            var keyboard = Assert.Single(manager.Keyboards);
            Assert.Same(panel, keyboard.Device);
            Assert.Equal(KeyboardHelper.LedCount, keyboard.Leds.Count);
            Assert.Same(entry, keyboard.Keys.First().DeviceLogicalElements.Single().Device);
            Assert.Same(zone, keyboard.Leds.First().ZoneLogicalElements.Single());

            var accessKey = Assert.Single(manager.AllAccessKeys);
            Assert.Same(panel, accessKey.Panels.Single());
            Assert.Equal(ESwitchElement.Zone, accessKey.ESwitchElement);
            Assert.Single(accessKey.GroupsLogicalElementsList);
        }
    }

    [Fact]
    public async Task Removing_a_device_removes_its_zone_rows_and_tactic_elements()
    {
        await InitAsync();
        using (var db = Open())
        {
            var manager = new RepositoryManager(db);
            var panel = (Panel)DeviceTypeHelper.CreateDevice(TypeOf(EDeviceMode.Panel));
            var entry = DeviceTypeHelper.CreateDevice(TypeOf(EDeviceMode.Entry));
            entry.Parent = panel;
            entry.ParentPanel = panel;
            panel.Children.Add(entry);
            manager.AddNewDevices([panel]);
            var group = new Group { Name = "Zone", ParentPanel = panel };
            var zone = new LogicalElement { Group = group, Name = "Zone" };
            var row = new LogicalElement { Parent = zone, Device = entry, Name = "row" };
            zone.Children.Add(row);
            manager.AddGroups([group], [zone]);
            var tactic = new Tactic { Name = "T", ParentPanel = panel };
            // The tactic element is reachable only through the tactic's collection; its Tactic
            // property is never set directly.
            tactic.TacticElements.Add(new TacticElement { LogicalElement = row });
            manager.AddTactic(tactic);
            manager.Save();

            // Removing the entry must also remove the zone row pointing at it, detach that row
            // from the zone, and drop the tactic element referring to the row; all of this is
            // checked in memory before saving.
            manager.RemoveDevices([entry]);
            Assert.DoesNotContain(entry, manager.AllDevices);
            Assert.DoesNotContain(row, manager.AllLogicalElements);
            Assert.Empty(zone.Children);
            Assert.Empty(tactic.TacticElements);
            manager.Save();
        }

        // A fresh context confirms the removals reached the file: the panel has no children, no
        // tactic elements remain, and the zone has no rows.
        using (var db = Open())
        {
            var manager = new RepositoryManager(db);
            var panel = Assert.Single(manager.Panels);
            Assert.Empty(panel.Children);
            Assert.Empty(db.TacticElements);
            Assert.Empty(Assert.Single(panel.Groups).LogicalElement!.Children);
        }
    }

    [Fact]
    public void Serial_already_used_by_a_device_of_the_same_model_is_critical()
    {
        var type = TypeOf(EDeviceMode.Entry);
        var info = DeviceInfoHelper.DeviceInfos[type];
        var serial = info.MinSerialNumber.ToString();
        var existing = DeviceTypeHelper.CreateDevice(type);
        existing.SerialNumber = serial;
        var error = new CustomErrorInfo();

        // The existing device is the only one passed in; the other collections are empty and the
        // two remaining arguments are null.
        DeviceHelper.ValidateSerialNumber(error, serial, [], [existing], info, type, null, null, []);

        Assert.Equal(ErrorType.Critical, error.ErrorType);
        // The error text must be the DeviceSerialExists resource string, not just any critical
        // message.
        Assert.Equal(ResManager.DeviceSerialExists, error.ErrorText);
    }
}
