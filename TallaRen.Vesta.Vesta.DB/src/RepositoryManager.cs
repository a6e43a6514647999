/*
 * Loads the whole project database into the tracked context at start-up and hands the UI
 * observable collections over it. Every Add method tracks the new entity and puts it in the
 * matching collection. Every Remove method first cuts the entity out of the other entities that
 * point at it, then drops it from the collections and from the tracker. Removals cascade by hand,
 * children first, so no deleted row is left referenced by a live one. Nothing reaches the database
 * until Save, which commits whatever the tracker holds at that moment.
 */
using System.Collections.ObjectModel;
using Microsoft.EntityFrameworkCore;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Vesta.DB.Context;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.Entities.ScriptElements;

namespace TallaRen.Vesta.Vesta.DB;

/// <summary>
/// Loads every table once (EF fixes up all navigations, so the graph is complete without Include) and keeps
/// the live collections and the context in step.
/// </summary>
public class RepositoryManager : IRepositoryManager
{
    /// <summary>Global flags a project may hold.</summary>
    public const int MaxFlagCount = 64;

    /// <summary>
    /// The same object as context, seen through its table sets; the constructor's cast throws
    /// InvalidCastException unless the IVestaDb given is a DbContext.
    /// </summary>
    private readonly IVestaDb db;
    private readonly DbContext context;

    public ObservableCollection<Device> AllDevices { get; }
    public ObservableCollection<LogicalElement> AllLogicalElements { get; }
    public ObservableCollection<Panel> Panels { get; }
    public ObservableCollection<Keyboard> Keyboards { get; }
    public ObservableCollection<AccessKey> AllAccessKeys { get; }
    public ObservableCollection<Description> AllDescriptions { get; }
    public ObservableCollection<Tactic> GlobalTactics { get; }
    public ObservableCollection<Script> Scripts { get; }
    public GeneralSetting GeneralSetting { get; }
    /// <summary>
    /// Built anew on each read from the rows whose zone is a general group, so it is a snapshot
    /// that does not follow later changes.
    /// </summary>
    public List<LogicalElement> GeneralGroups => AllLogicalElements.Where(item => item.Group?.IsGeneralGroup == true).ToList();

    public RepositoryManager(IVestaDb db)
    {
        this.db = db;
        context = (DbContext)db;

        // The ToList and Load calls pull every row into the tracker; the tables that get no
        // collection are loaded only so that navigation fix-up links them into the graph.
        AllDevices = new(db.Devices.ToList());
        AllLogicalElements = new(db.LogicalElements.ToList());
        db.Groups.Load();
        db.Rays.Load();
        db.TacticElements.Load();
        db.ScriptElements.Load();
        db.ModbusRegisters.Load();
        db.PooClients.Load();
        // Kept as a list so that the global tactics can be picked from it once the join rows have
        // connected everything.
        var tactics = db.Tactics.ToList();
        // Many-to-many links: loading the join rows connects the loaded entities on both sides.
        foreach (var joinType in context.Model.GetEntityTypes().Where(item => item.HasSharedClrType))
            context.Set<Dictionary<string, object>>(joinType.Name).Load();
        var keyboardElements = db.KeyboardElements.ToList();
        Panels = new(AllDevices.OfType<Panel>());
        // Keyboards come from the keyboard element table, not from the devices, so a keyboard is
        // listed even when no loaded device points at it.
        Keyboards = new(keyboardElements.OfType<Keyboard>());
        AllAccessKeys = new(db.AccessKeys.ToList());
        AllDescriptions = new(db.Descriptions.ToList());
        // A tactic with no parent panel counts as global; panel tactics stay reachable only
        // through their panel.
        GlobalTactics = new(tactics.Where(item => item.ParentPanel == null));
        Scripts = new(db.Scripts.ToList());
        // With no settings row, a new one is created and tracked as added, so the first Save
        // inserts it.
        GeneralSetting = db.GeneralSettings.FirstOrDefault() ?? AddSetting();
    }

    private GeneralSetting AddSetting()
    {
        var setting = new GeneralSetting();
        db.GeneralSettings.Add(setting);
        return setting;
    }

    #region Devices

    public void AddDevice(Device device)
    {
        // Every device carries the project's general setting (a panel built from XML or read from the panel has none yet).
        device.Setting ??= GeneralSetting;
        // A new device gets its own row for the zone pages (device.LogicalElements.First()), under its parent's row,
        // as the XML builder's AddLogicalDevice gives it.
        if (device.LogicalElements.Count == 0)
            device.LogicalElements.Add(new LogicalElement { Device = device, Name = device.Name, Parent = device.Parent?.LogicalElements.FirstOrDefault() });
        // Adding the device also reaches the new logical element and the other new entities it
        // points at, so one Track covers the graph.
        Track(device);
        // The Contains checks let the same device be added again without a duplicate in the
        // collections.
        if (!AllDevices.Contains(device))
            AllDevices.Add(device);
        if (device is Panel panel && !Panels.Contains(panel))
            Panels.Add(panel);
        if (device.Keyboard is { } keyboard && !Keyboards.Contains(keyboard))
            Keyboards.Add(keyboard);
        device.LogicalElements.ForEach(item =>
        {
            if (!AllLogicalElements.Contains(item)) AllLogicalElements.Add(item);
        });
    }

    /// <summary>Adds the devices, each with everything under it.</summary>
    public void AddNewDevices(IEnumerable<Device> devices)
    {
        // The list copy keeps the loop steady if adding a device changes the sequence given.
        foreach (var device in devices.ToList())
        {
            AddDevice(device);
            // Devices built from a read or imported configuration come without their dotted address.
            device.ChangeAddressString();
            // Children are added after their parent, so every level of the tree goes through
            // AddDevice and gets its address string.
            AddNewDevices(device.Children);
        }
    }

    /// <summary>
    /// Removes the devices with everything under them: their rows in zones, their keyboard, and (for a panel)
    /// its zones, fire zones and tactics.
    /// </summary>
    public void RemoveDevices(IEnumerable<Device> devices)
    {
        // Iterates over a copy because the removals below take devices out of the very collections
        // passed in recursively.
        foreach (var device in devices.ToList())
        {
            // A device reached twice, for example through both Children and ChildrenDevices of a
            // panel, is removed only once.
            if (!AllDevices.Contains(device))
                continue;
            // Children go first so that the device's own rows and links are still in place while
            // its subtree is taken down.
            RemoveDevices(device.Children);
            if (device is Panel panel)
            {
                RemoveDevices(panel.ChildrenDevices);
                // Zones and fire zones are removed through their tree rows; OfType drops the ones
                // that have no row.
                RemoveGroups(panel.Groups.Select(item => item.LogicalElement).OfType<LogicalElement>().ToList());
                RemoveRays(panel.Rays.Select(item => item.LogicalElement).OfType<LogicalElement>().ToList());
                RemoveTactics(panel.Tactics.ToList());
                Panels.Remove(panel);
            }
            // A copy again, since RemoveLogicalElement takes each row out of
            // device.LogicalElements.
            device.LogicalElements.ToList().ForEach(RemoveLogicalElement);
            if (device.Keyboard is { } keyboard)
            {
                Keyboards.Remove(keyboard);
                // The keyboard and its elements leave the tracker with the device, and the
                // keyboard is also dropped from Keyboards.
                keyboard.Elements.ForEach(item => context.Remove(item));
                context.Remove(keyboard);
            }
            // These lines clear the links other entities hold to the device, so the removed row is
            // left referenced nowhere in the graph.
            device.ExitsRays.ForEach(item => item.ExitsDevices.Remove(device));
            AllDevices.Where(item => item is Panel).Cast<Panel>().ForEach(item => item.ShowMsgDevices.Remove(device));
            device.Parent?.Children.Remove(device);
            device.ParentPanel?.ChildrenDevices.Remove(device);
            AllDevices.Remove(device);
            // Marks the device deleted, or detaches it if it was never saved.
            Remove(device);
        }
    }

    /// <summary>Takes the device out of every zone it is placed in (the device itself stays, with its own row under its parent device's).</summary>
    public void RemoveDeviceInZone(Device device) =>
        device.ZoneLogicalElements.ToList().ForEach(RemoveLogicalElement);

    #endregion

    #region Zones

    /// <summary>
    /// Each element is tracked and listed once; with addChildren the whole subtree below it goes
    /// the same way, depth first.
    /// </summary>
    public void AddLogicalElements(List<LogicalElement> elements, bool addChildren = false)
    {
        foreach (var element in elements)
        {
            Track(element);
            if (!AllLogicalElements.Contains(element))
                AllLogicalElements.Add(element);
            if (addChildren)
                AddLogicalElements(element.Children, true);
        }
    }

    /// <summary>Removes the element with everything under it and its uses in tactics, keys, LEDs and scripts.</summary>
    public void RemoveLogicalElement(LogicalElement element)
    {
        // The subtree goes first, depth first, so each child clears its own uses before its parent
        // leaves.
        element.Children.ToList().ForEach(RemoveLogicalElement);
        // Through a copy, since RemoveTacticElement takes each entry out of
        // element.TacticElements.
        element.TacticElements.ToList().ForEach(RemoveTacticElement);
        foreach (var key in AllAccessKeys)
        {
            key.DeviceLogicalElements.Remove(element);
            key.ZoneLogicalElements.Remove(element);
        }
        // Keys, LEDs and public LEDs refer to the element from lists of their own, which are
        // cleared here; other keyboard element kinds are passed over.
        foreach (var item in Keyboards.SelectMany(keyboard => keyboard.Elements))
        {
            switch (item)
            {
                case Key key: key.DeviceLogicalElements.Remove(element); key.ZoneLogicalElements.Remove(element); break;
                case Led led: led.DeviceLogicalElements.Remove(element); led.ZoneLogicalElements.Remove(element); break;
                case PublicLed publicLed: publicLed.Devices.Remove(element); break;
            }
        }
        // Script elements are found through the change tracker, so new unsaved ones are cleared as
        // well as loaded ones.
        foreach (var scriptElement in context.ChangeTracker.Entries<ScriptElement>().Select(entry => entry.Entity))
            scriptElement.Elements.Remove(element);
        // Unlinking from parent and device leaves the tree and the device's rows without the
        // removed element.
        element.Parent?.Children.Remove(element);
        element.Device?.LogicalElements.Remove(element);
        AllLogicalElements.Remove(element);
        Remove(element);
    }

    public void AddGroups(List<Group> groups, List<LogicalElement> elements)
    {
        // The zones are tracked, then their rows with every row beneath them.
        groups.ForEach(Track);
        AddLogicalElements(elements, true);
    }

    /// <summary>Removes zones (given by their tree rows) with their rows; sections showing them lose the zone.</summary>
    public void RemoveGroups(List<LogicalElement> elements)
    {
        foreach (var element in elements)
        {
            // Captured first; a row with no zone is still removed, and only the zone steps are
            // skipped.
            var group = element.Group;
            RemoveLogicalElement(element);
            if (group == null) continue;
            // Sections showing this zone are set to none, so no section keeps pointing at the
            // removed zone.
            Keyboards.SelectMany(item => item.Sections).Where(item => item.Zone == group).ForEach(item => item.Zone = null);
            group.ParentPanel?.Groups.Remove(group);
            Remove(group);
        }
    }

    public void AddRays(List<Ray> rays, List<LogicalElement> elements)
    {
        rays.ForEach(Track);
        AddLogicalElements(elements, true);
    }

    public void RemoveRays(List<LogicalElement> elements)
    {
        foreach (var element in elements)
        {
            // As with zones, a row without a ray is still removed and only the ray steps are
            // skipped.
            var ray = element.Ray;
            RemoveLogicalElement(element);
            if (ray == null) continue;
            // The ray is dropped from every section's fire zones, whether or not the section lists
            // it.
            Keyboards.SelectMany(item => item.Sections).ForEach(item => item.FireZones.Remove(ray));
            ray.ParentPanel?.Rays.Remove(ray);
            Remove(ray);
        }
    }

    #endregion

    #region Tactics

    public void AddTactic(Tactic tactic)
    {
        // Only tracked and announced to its parent panel; a tactic without a panel is put in
        // GlobalTactics through AddGlobalTactic instead.
        Track(tactic);
        tactic.ParentPanel?.OnTacticsChanged();
    }

    /// <summary>
    /// Serves panel and global tactics alike: removing from a list that lacks the tactic does
    /// nothing, and the panel is told only after the tactic has left its list.
    /// </summary>
    public void RemoveTactics(List<Tactic> tactics)
    {
        foreach (var tactic in tactics)
        {
            tactic.TacticElements.ToList().ForEach(RemoveTacticElement);
            tactic.ParentPanel?.Tactics.Remove(tactic);
            tactic.ParentPanel?.OnTacticsChanged();
            GlobalTactics.Remove(tactic);
            Remove(tactic);
        }
    }

    public void AddGlobalTactic(Tactic tactic)
    {
        Track(tactic);
        if (!GlobalTactics.Contains(tactic))
            GlobalTactics.Add(tactic);
    }

    public void RemoveGlobalTactics(List<Tactic> tactics) => RemoveTactics(tactics);

    public void AddTacticElement(TacticElement element) => Track(element);

    /// <summary>
    /// Unlinks the element from both its tactic and its logical element before marking it removed.
    /// </summary>
    public void RemoveTacticElement(TacticElement element)
    {
        element.Tactic?.TacticElements.Remove(element);
        element.LogicalElement?.TacticElements.Remove(element);
        Remove(element);
    }

    /// <summary>
    /// Counts global tactics whose GlobalTactic equals its type's default and allows another while
    /// fewer than MaxFlagCount; with 63 such tactics it returns true, with 64 false.
    /// </summary>
    public bool CheckFlagCount() => GlobalTactics.Count(item => item.GlobalTactic == default) < MaxFlagCount;

    #endregion

    #region Scripts

    public void AddScript(Script script)
    {
        Track(script);
        if (!Scripts.Contains(script))
            Scripts.Add(script);
    }

    public void RemoveScripts(List<Script> scripts)
    {
        foreach (var script in scripts)
        {
            // Actions are removed through a copy, then the root operator element with its whole
            // tree.
            script.Actions.ToList().ForEach(RemoveScriptElement);
            if (script.OperatorScriptElement is { } root)
                RemoveScriptElement(root);
            Scripts.Remove(script);
            Remove(script);
        }
    }

    /// <summary>
    /// Adding script elements only tracks them; linking them to their script or parent is left to
    /// the caller.
    /// </summary>
    public void AddScriptElement(ConditionScriptElement element) => Track(element);
    public void AddScriptElement(ActionScriptElement element) => Track(element);
    public void AddScriptElement(LogicOperatorScriptElement element) => Track(element);

    public void RemoveScriptElement(ConditionScriptElement element) => RemoveElement(element);

    public void RemoveScriptElement(ActionScriptElement element)
    {
        element.ActionScript?.Actions.Remove(element);
        RemoveElement(element);
    }

    public void RemoveScriptElement(LogicOperatorScriptElement element)
    {
        // Nested operator elements recurse so their own children go too; other children are only
        // unlinked and removed.
        foreach (var child in element.ScriptElements.ToList())
        {
            if (child is LogicOperatorScriptElement logic) RemoveScriptElement(logic);
            else RemoveElement(child);
        }
        // The script loses its root pointer only when this element is that root.
        if (element.Script is { } script && script.OperatorScriptElement == element)
            script.OperatorScriptElement = null;
        RemoveElement(element);
    }

    /// <summary>
    /// Shared last step of every script element removal: unlink from the parent operator element,
    /// then mark removed.
    /// </summary>
    private void RemoveElement(ScriptElement element)
    {
        element.ParentElement?.ScriptElements.Remove(element);
        Remove(element);
    }

    #endregion

    #region Other

    public void AddAccessKey(AccessKey accessKey)
    {
        Track(accessKey);
        if (!AllAccessKeys.Contains(accessKey))
            AllAccessKeys.Add(accessKey);
    }

    /// <summary>
    /// Only drops the keys from AllAccessKeys and from the tracker.
    /// </summary>
    public void RemoveAccessKey(List<AccessKey> accessKeys)
    {
        foreach (var accessKey in accessKeys)
        {
            AllAccessKeys.Remove(accessKey);
            Remove(accessKey);
        }
    }

    public void AddDescription(Description description)
    {
        Track(description);
        if (!AllDescriptions.Contains(description))
            AllDescriptions.Add(description);
    }

    /// <summary>Removes descriptions with their children; devices showing them lose the description.</summary>
    public void RemoveDescription(List<Description> descriptions)
    {
        foreach (var description in descriptions)
        {
            // Children first, depth first, through a copy because each child removes itself from
            // description.Children.
            RemoveDescription(description.Children.ToList());
            AllDevices.Where(item => item.Description == description).ForEach(item => item.Description = null);
            description.Parent?.Children.Remove(description);
            AllDescriptions.Remove(description);
            Remove(description);
        }
    }

    public void AddPooClient(PooClient client) => Track(client);

    public void RemovePooClient(PooClient client)
    {
        // Unlinked from its owner's list before being marked removed; RemoveRegister does the same
        // for registers.
        client.Poo?.PooClients.Remove(client);
        Remove(client);
    }

    public void AddRegister(ModbusRegister register) => Track(register);

    public void RemoveRegister(ModbusRegister register)
    {
        register.Modbus?.ModbusRegisters.Remove(register);
        Remove(register);
    }

    /// <summary>
    /// Commits everything tracked: added rows are inserted, marked ones deleted, changed ones
    /// updated.
    /// </summary>
    public void Save() => db.SaveChanges();

    #endregion

    /// <summary>Starts tracking a new entity (with what it reaches); one already tracked is left as it is.</summary>
    private void Track(Entity entity)
    {
        // Only detached entities are added; an entity already tracked keeps its state, so a loaded
        // row is never turned into an insert.
        if (context.Entry(entity).State == EntityState.Detached)
            context.Add(entity);
    }

    /// <summary>
    /// An entity added since the last save is just detached, so it is never inserted; a loaded one
    /// is marked deleted; a detached one is left alone.
    /// </summary>
    private void Remove(Entity entity)
    {
        var entry = context.Entry(entity);
        if (entry.State == EntityState.Added)
            entry.State = EntityState.Detached;
        else if (entry.State != EntityState.Detached)
            entry.State = EntityState.Deleted;
    }
}
