/*
 * Members are grouped by kind of entity: the collection properties come first, followed by add and
 * remove pairs for devices, logical elements with their groups and rays, tactics, scripts and
 * script elements, and then the smaller lookup entities. The interface holds no data of its own.
 */
using System.Collections.ObjectModel;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.Entities.ScriptElements;

namespace TallaRen.Vesta.Vesta.DB;

/// <summary>
/// The whole project in memory: live collections the editing screens show, and the add/remove operations
/// that keep them and the database context in step. <see cref="Save"/> writes to the file.
/// </summary>
public interface IRepositoryManager
{
    /// <summary>
    /// The properties are get-only. A binding therefore keeps hold of one collection object, and
    /// ObservableCollection raises CollectionChanged on every add or remove, which a bound list
    /// uses to refresh itself.
    /// </summary>
    ObservableCollection<Device> AllDevices { get; }
    ObservableCollection<LogicalElement> AllLogicalElements { get; }
    ObservableCollection<Panel> Panels { get; }
    ObservableCollection<Keyboard> Keyboards { get; }
    ObservableCollection<AccessKey> AllAccessKeys { get; }
    ObservableCollection<Description> AllDescriptions { get; }
    ObservableCollection<Tactic> GlobalTactics { get; }
    ObservableCollection<Script> Scripts { get; }
    GeneralSetting GeneralSetting { get; }
    /// <summary>
    /// Unlike the sets above, this is a plain List, which raises no change notifications. A view
    /// bound to it does not see items added or removed after binding.
    /// </summary>
    List<LogicalElement> GeneralGroups { get; }

    void AddDevice(Device device);
    void AddNewDevices(IEnumerable<Device> devices);
    void RemoveDevices(IEnumerable<Device> devices);
    void RemoveDeviceInZone(Device device);

    void AddLogicalElements(List<LogicalElement> elements, bool addChildren = false);
    void RemoveLogicalElement(LogicalElement element);
    void AddGroups(List<Group> groups, List<LogicalElement> elements);
    void RemoveGroups(List<LogicalElement> elements);
    void AddRays(List<Ray> rays, List<LogicalElement> elements);
    void RemoveRays(List<LogicalElement> elements);

    void AddTactic(Tactic tactic);
    void RemoveTactics(List<Tactic> tactics);
    void AddGlobalTactic(Tactic tactic);
    void RemoveGlobalTactics(List<Tactic> tactics);
    void AddTacticElement(TacticElement element);
    void RemoveTacticElement(TacticElement element);
    /// <summary>True while another global flag (global tactic without a fixed meaning) can be added.</summary>
    bool CheckFlagCount();

    void AddScript(Script script);
    void RemoveScripts(List<Script> scripts);
    /// <summary>
    /// There are three overloads in each direction. C# picks one from the argument's static type,
    /// so an argument whose static type is none of these three classes binds to none of them.
    /// </summary>
    void AddScriptElement(ConditionScriptElement element);
    void AddScriptElement(ActionScriptElement element);
    void AddScriptElement(LogicOperatorScriptElement element);
    void RemoveScriptElement(ConditionScriptElement element);
    void RemoveScriptElement(ActionScriptElement element);
    void RemoveScriptElement(LogicOperatorScriptElement element);

    void AddAccessKey(AccessKey accessKey);
    void RemoveAccessKey(List<AccessKey> accessKeys);
    void AddDescription(Description description);
    void RemoveDescription(List<Description> descriptions);
    void AddPooClient(PooClient client);
    void RemovePooClient(PooClient client);
    void AddRegister(ModbusRegister register);
    void RemoveRegister(ModbusRegister register);

    void Save();
}
