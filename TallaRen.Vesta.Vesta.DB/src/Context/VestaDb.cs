/*
 * Maps the project's entity classes onto the SQLite file through EF Core. OnModelCreating declares
 * the parent-child foreign keys with their delete rules, names every many-to-many join table and
 * registers each device subtype in the shared hierarchy table. It also installs converters that
 * store enum lists as comma-separated integers, always paired with a comparer so change tracking
 * sees edits made inside a list.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.Entities.ScriptElements;

namespace TallaRen.Vesta.Vesta.DB.Context;

/// <summary>
/// EF Core context of the project file. The three class trees (devices, keyboard elements, script elements)
/// each live in one table with a discriminator; the links between elements are join tables.
/// </summary>
public class VestaDb(DbContextOptions<VestaDb> options) : DbContext(options), IVestaDb
{
    public DbSet<Device> Devices => Set<Device>();
    public DbSet<LogicalElement> LogicalElements => Set<LogicalElement>();
    public DbSet<Group> Groups => Set<Group>();
    public DbSet<Ray> Rays => Set<Ray>();
    public DbSet<Tactic> Tactics => Set<Tactic>();
    public DbSet<TacticElement> TacticElements => Set<TacticElement>();
    public DbSet<Script> Scripts => Set<Script>();
    public DbSet<ScriptElement> ScriptElements => Set<ScriptElement>();
    public DbSet<KeyboardElement> KeyboardElements => Set<KeyboardElement>();
    public DbSet<AccessKey> AccessKeys => Set<AccessKey>();
    public DbSet<Description> Descriptions => Set<Description>();
    public DbSet<GeneralSetting> GeneralSettings => Set<GeneralSetting>();
    public DbSet<ModbusRegister> ModbusRegisters => Set<ModbusRegister>();
    public DbSet<PooClient> PooClients => Set<PooClient>();

    protected override void OnModelCreating(ModelBuilder b)
    {
        // Devices: one table for the whole tree.
        b.Entity<Device>(e =>
        {
            // The Discriminator column tells EF which subtype to materialize for each row.
            e.HasDiscriminator<string>("Discriminator");
            // Parent and ParentPanel are separate links, both cascading: deleting a device removes
            // the devices below it in either hierarchy.
            e.HasOne(x => x.Parent).WithMany(x => x.Children).HasForeignKey(x => x.ParentId).OnDelete(DeleteBehavior.Cascade);
            e.HasOne(x => x.ParentPanel).WithMany(x => x.ChildrenDevices).HasForeignKey(x => x.ParentPanelId).OnDelete(DeleteBehavior.Cascade);
            // SetNull keeps the device when its description or general setting row is deleted and
            // only clears the foreign key.
            e.HasOne(x => x.Description).WithMany().HasForeignKey(x => x.DescriptionId).OnDelete(DeleteBehavior.SetNull);
            e.HasOne(x => x.Setting).WithMany(x => x.Devices).HasForeignKey(x => x.SettingId).OnDelete(DeleteBehavior.SetNull);
            // Naming the join entity fixes the table name. For example, a device linked to a ray
            // as an exit is one row in RayExitDevices, visible from both Device.ExitsRays and
            // Ray.ExitsDevices.
            e.HasMany(x => x.ExitsRays).WithMany(x => x.ExitsDevices).UsingEntity("RayExitDevices");
            e.HasMany(x => x.DoorSections).WithMany(x => x.DoorDevices).UsingEntity("SectionDoorDevices");
            e.HasMany(x => x.LeakageSections).WithMany(x => x.LeakageDevices).UsingEntity("SectionLeakageDevices");
            e.HasMany(x => x.DoneOkSections).WithMany(x => x.DoneOkDevices).UsingEntity("SectionDoneOkDevices");
        });
        // Every concrete device subtype is named here so EF adds it to the Device hierarchy; a new
        // subtype left out and not configured elsewhere is not part of the model and cannot be
        // saved.
        foreach (var type in new[] { typeof(RootDevice), typeof(Panel), typeof(PooDevice), typeof(Modbus), typeof(EntryDevice), typeof(ExitDevice),
                     typeof(IPTDevice), typeof(IPDLDevice), typeof(IPDDevice), typeof(IPFDevice), typeof(IPDADevice), typeof(UDPSHADevice),
                     typeof(DetectorIprDevice), typeof(NitaDetector), typeof(SirenDevice), typeof(AMKDevice) })
            b.Entity(type);
        b.Entity<Panel>(e =>
        {
            // WithMany() without an inverse makes a one-sided link: a panel lists the devices
            // whose messages it shows, but a device has no list back.
            e.HasMany(x => x.ShowMsgDevices).WithMany().UsingEntity("PanelShowMsgDevices");
            e.HasMany(x => x.AccessKeys).WithMany(x => x.Panels).UsingEntity("PanelAccessKeys");
            // Groups, rays and tactics belong to one panel each and are deleted with it.
            e.HasMany(x => x.Groups).WithOne(x => x.ParentPanel).HasForeignKey(x => x.ParentPanelId).OnDelete(DeleteBehavior.Cascade);
            e.HasMany(x => x.Rays).WithOne(x => x.ParentPanel).HasForeignKey(x => x.ParentPanelId).OnDelete(DeleteBehavior.Cascade);
            e.HasMany(x => x.Tactics).WithOne(x => x.ParentPanel).HasForeignKey(x => x.ParentPanelId).OnDelete(DeleteBehavior.Cascade);
            // The password lists are stored as text through the converter below, so values 3 and 1
            // become "3,1". The comparer makes adding to or removing from the same list object
            // count as a change.
            e.Property(x => x.Password2).HasConversion(ListConverter<EPassword>(), ListComparer<EPassword>());
            e.Property(x => x.Password3).HasConversion(ListConverter<EPassword>(), ListComparer<EPassword>());
        });
        b.Entity<PooDevice>().HasMany(x => x.PooClients).WithOne(x => x.Poo).HasForeignKey(x => x.PooId).OnDelete(DeleteBehavior.Cascade);
        b.Entity<Modbus>().HasMany(x => x.ModbusRegisters).WithOne(x => x.Modbus).HasForeignKey(x => x.ModbusId).OnDelete(DeleteBehavior.Cascade);

        // Zones tree.
        b.Entity<LogicalElement>(e =>
        {
            e.HasOne(x => x.Parent).WithMany(x => x.Children).HasForeignKey(x => x.ParentId).OnDelete(DeleteBehavior.Cascade);
            e.HasOne(x => x.Device).WithMany(x => x.LogicalElements).HasForeignKey(x => x.DeviceId).OnDelete(DeleteBehavior.Cascade);
            // One-to-one with the foreign key on LogicalElement: a group or ray has at most one
            // logical element, and that element is deleted with it.
            e.HasOne(x => x.Group).WithOne(x => x.LogicalElement).HasForeignKey<LogicalElement>(x => x.GroupId).OnDelete(DeleteBehavior.Cascade);
            e.HasOne(x => x.Ray).WithOne(x => x.LogicalElement).HasForeignKey<LogicalElement>(x => x.RayId).OnDelete(DeleteBehavior.Cascade);
        });
        b.Entity<Group>(e =>
        {
            // Both join ends point at Group, so the key columns are named explicitly. A row
            // (GroupId 4, AdditionalGroupId 9) means group 9 is an additional group of group 4,
            // and the composite key allows each pair once.
            e.HasMany(x => x.AdditionalGroups).WithMany().UsingEntity("GroupAdditionalGroups",
                r => r.HasOne(typeof(Group)).WithMany().HasForeignKey("AdditionalGroupId"),
                l => l.HasOne(typeof(Group)).WithMany().HasForeignKey("GroupId"),
                j => j.HasKey("GroupId", "AdditionalGroupId"));
            // Same shape for reserve groups, but with ParentReservGroups as the inverse: if group
            // 9 is in group 4's ReservGroups, group 4 appears in group 9's ParentReservGroups.
            e.HasMany(x => x.ReservGroups).WithMany(x => x.ParentReservGroups).UsingEntity("GroupReservGroups",
                r => r.HasOne(typeof(Group)).WithMany().HasForeignKey("ReservGroupId"),
                l => l.HasOne(typeof(Group)).WithMany().HasForeignKey("GroupId"),
                j => j.HasKey("GroupId", "ReservGroupId"));
        });
        // A tactic's elements are deleted with the tactic or with the logical element they point
        // at.
        b.Entity<Tactic>().HasMany(x => x.TacticElements).WithOne(x => x.Tactic).HasForeignKey(x => x.TacticId).OnDelete(DeleteBehavior.Cascade);
        b.Entity<TacticElement>().HasOne(x => x.LogicalElement).WithMany(x => x.TacticElements).HasForeignKey(x => x.LogicalElementId).OnDelete(DeleteBehavior.Cascade);
        b.Entity<ModbusRegister>().HasOne(x => x.LogicalElement).WithMany().HasForeignKey(x => x.LogicalElementId).OnDelete(DeleteBehavior.Cascade);
        b.Entity<Description>().HasMany(x => x.Children).WithOne(x => x.Parent).HasForeignKey(x => x.ParentId).OnDelete(DeleteBehavior.Cascade);

        // Keyboards.
        b.Entity<KeyboardElement>(e =>
        {
            // Keyboard element subtypes share one table, told apart by this column; each element
            // is deleted with its keyboard.
            e.HasDiscriminator<string>("Discriminator");
            e.HasOne(x => x.Keyboard).WithMany(x => x.Elements).HasForeignKey(x => x.KeyboardId).OnDelete(DeleteBehavior.Cascade);
        });
        b.Entity<Keyboard>(e =>
        {
            e.HasOne(x => x.Device).WithOne(x => x.Keyboard).HasForeignKey<Keyboard>(x => x.DeviceId).OnDelete(DeleteBehavior.Cascade);
            e.HasMany(x => x.AccessKeys).WithMany(x => x.Keyboards).UsingEntity("KeyboardAccessKeys");
        });
        b.Entity<Key>(e =>
        {
            e.HasMany(x => x.DeviceLogicalElements).WithMany().UsingEntity("KeyDeviceElements");
            e.HasMany(x => x.ZoneLogicalElements).WithMany().UsingEntity("KeyZoneElements");
            e.HasMany(x => x.AccessKeys).WithMany(x => x.Keys).UsingEntity("KeyAccessKeys");
        });
        b.Entity<Led>(e =>
        {
            e.HasMany(x => x.DeviceLogicalElements).WithMany().UsingEntity("LedDeviceElements");
            e.HasMany(x => x.ZoneLogicalElements).WithMany().UsingEntity("LedZoneElements");
        });
        b.Entity<Section>(e =>
        {
            e.HasOne(x => x.Zone).WithMany().HasForeignKey(x => x.ZoneId).OnDelete(DeleteBehavior.SetNull);
            e.HasMany(x => x.FireZones).WithMany().UsingEntity("SectionFireZones");
        });
        b.Entity<PublicLed>().HasMany(x => x.Devices).WithMany().UsingEntity("PublicLedDevices");

        // Access keys.
        b.Entity<AccessKey>(e =>
        {
            e.HasMany(x => x.DeviceLogicalElements).WithMany().UsingEntity("AccessKeyDeviceElements");
            e.HasMany(x => x.ZoneLogicalElements).WithMany().UsingEntity("AccessKeyZoneElements");
        });

        // Scripts.
        b.Entity<ScriptElement>(e =>
        {
            e.HasDiscriminator<string>("Discriminator");
            // Script elements nest: deleting an element deletes the elements under it, while
            // deleting a linked tactic only clears TacticId.
            e.HasOne(x => x.ParentElement).WithMany(x => x.ScriptElements).HasForeignKey(x => x.ParentElementId).OnDelete(DeleteBehavior.Cascade);
            e.HasOne(x => x.Tactic).WithMany().HasForeignKey(x => x.TacticId).OnDelete(DeleteBehavior.SetNull);
            e.HasMany(x => x.Elements).WithMany().UsingEntity("ScriptElementElements");
        });
        b.Entity<ConditionScriptElement>();
        b.Entity<ActionScriptElement>().HasOne(x => x.ActionScript).WithMany(x => x.Actions).HasForeignKey(x => x.ActionScriptId).OnDelete(DeleteBehavior.Cascade);
        // A logic-operator element and its Script are one-to-one, keyed by ScriptId on the
        // element; removing the script removes the element.
        b.Entity<LogicOperatorScriptElement>().HasOne(x => x.Script).WithOne(x => x.OperatorScriptElement)
            .HasForeignKey<LogicOperatorScriptElement>(x => x.ScriptId).OnDelete(DeleteBehavior.Cascade);

        // Settings: loading-text layouts kept as comma-separated numbers.
        b.Entity<GeneralSetting>(e =>
        {
            // Picks the properties by reflection, so every List<ETextForLoading> on
            // GeneralSetting, including one added later, gets the converter and comparer; a list
            // of another element type is not covered.
            foreach (var property in typeof(GeneralSetting).GetProperties().Where(p => p.PropertyType == typeof(List<ETextForLoading>)))
                e.Property<List<ETextForLoading>>(property.Name).HasConversion(ListConverter<ETextForLoading>(), ListComparer<ETextForLoading>());
        });
    }

    /// <summary>
    /// Writes each enum as its integer, joined by commas: [2, 0, 5] becomes "2,0,5". Reading splits
    /// on commas and drops empty pieces, so "" gives an empty list. Each piece is parsed with
    /// int.Parse, which throws on non-numeric text.
    /// </summary>
    private static Microsoft.EntityFrameworkCore.Storage.ValueConversion.ValueConverter<List<T>, string> ListConverter<T>() where T : struct, Enum =>
        new(list => string.Join(",", list.Select(item => Convert.ToInt32(item))),
            text => text.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(item => (T)Enum.ToObject(typeof(T), int.Parse(item))).ToList());

    /// <summary>
    /// Compares lists in element order, hashes by folding HashCode.Combine over the items and
    /// snapshots with ToList. EF therefore sees in-place edits: [1,2] reordered to [2,1] on the
    /// same list object counts as a change.
    /// </summary>
    private static ValueComparer<List<T>> ListComparer<T>() =>
        new((a, c) => a!.SequenceEqual(c!), list => list.Aggregate(0, (hash, item) => HashCode.Combine(hash, item)), list => list.ToList());
}
