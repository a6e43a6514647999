/*
 * Keyboard key entity: its type, access and action are observable properties, and its links to
 * logical elements and access keys are EF many-to-many lists. NotMapped view properties expose
 * those lists and derived display values to bindings. ClearSetting resets a key, and
 * CompareProperties reports which settings differ from another key.
 */
using System.ComponentModel.DataAnnotations.Schema;
using CommunityToolkit.Mvvm.ComponentModel;
using Avalonia.Media;
using Newtonsoft.Json;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;

namespace TallaRen.Vesta.Vesta.DB.Entities;

/// <summary>Keyboard key: its type, access level, action and the devices or zones the action applies to.</summary>
public partial class Key : KeyboardElement
{
    [ObservableProperty] private EKeyType type;
    /// <summary>
    /// A change of Access also refreshes Status, the button fill computed from it; a change of
    /// Action likewise refreshes ESwitchElement.
    /// </summary>
    [ObservableProperty] [NotifyPropertyChangedFor(nameof(Status))] private EKeyAccess access;
    [ObservableProperty] [NotifyPropertyChangedFor(nameof(ESwitchElement))] private EKeyAction? action;

    /// <summary>Shown name (the "Тип" column of the compare and access-key trees): the stored one, else the element's kind and number. Not copied with its settings.</summary>
    [JsonIgnore]
    public override string Name
    {
        // The pattern match lets a stored name of one or more characters win. A null or empty name
        // falls back to one built from Type: StartSection at Address 3 gives the start-button text
        // followed by " 3". Reset and Test take no number.
        get => base.Name is { Length: > 0 } name ? name : Type switch
        {
            EKeyType.Reset => TallaRen.Vesta.Common.ResManager.Reset,
            EKeyType.Test => TallaRen.Vesta.Common.ResManager.TestButton,
            EKeyType.StartSection => $"{TallaRen.Vesta.Common.ResManager.StartButton} {Address}",
            EKeyType.StopSection => $"{TallaRen.Vesta.Common.ResManager.StopButton} {Address}",
            EKeyType.AutoOffSection => $"{TallaRen.Vesta.Common.ResManager.AutoOffButton} {Address}",
            EKeyType.AutoOnSection => $"{TallaRen.Vesta.Common.ResManager.AutoOnButton} {Address}",
            _ => $"{TallaRen.Vesta.Common.ResManager.KeyboardButton} {Address}"
        };
        // The setter stores into the base name, so assigning an empty string brings back the
        // derived name.
        set => base.Name = value;
    }

    /// <summary>
    /// Device and zone elements are kept in two separate join tables; the list properties below
    /// split each by element kind.
    /// </summary>
    [JsonIgnore] public List<LogicalElement> DeviceLogicalElements { get; set; } = [];
    [JsonIgnore] public List<LogicalElement> ZoneLogicalElements { get; set; } = [];
    [JsonIgnore] public List<AccessKey> AccessKeys { get; set; } = [];

    [NotMapped] [JsonIgnore] public ESwitchElement ESwitchElement => AccessKeyHelper.FromModeGroup(Action);

    /// <summary>Fill of the button on the keyboard views: a blocked key (access Block) is greyed, the others are clear.</summary>
    [NotMapped] [JsonIgnore] public IBrush Status => Access == EKeyAccess.Block ? Brushes.LightGray : Brushes.Transparent;

    [NotMapped] [JsonIgnore]
    public List<object> AccessKeysList
    {
        // Returns a new list on each call, so adding to it does not change AccessKeys; assign
        // through the setter instead.
        get => AccessKeys.Cast<object>().ToList();
        // The setter treats null as empty, drops items that are not AccessKey, and raises
        // PropertyChanged for AccessKeysList.
        set { AccessKeys.Clear(); AccessKeys.AddRange((value ?? []).OfType<AccessKey>()); OnPropertyChanged(); }
    }

    [NotMapped] [JsonIgnore] public List<object> EntriesLogicalElementsList { get => LinkedLists.Get(DeviceLogicalElements, LinkedLists.IsEntry); set => LinkedLists.Set(DeviceLogicalElements, LinkedLists.IsEntry, value); }
    [NotMapped] [JsonIgnore] public List<object> ExitsLogicalElementsList { get => LinkedLists.Get(DeviceLogicalElements, LinkedLists.IsExit); set => LinkedLists.Set(DeviceLogicalElements, LinkedLists.IsExit, value); }
    [NotMapped] [JsonIgnore] public List<object> RaysLogicalElementsList { get => LinkedLists.Get(ZoneLogicalElements, LinkedLists.IsRay); set => LinkedLists.Set(ZoneLogicalElements, LinkedLists.IsRay, value); }
    [NotMapped] [JsonIgnore] public List<object> GroupsLogicalElementsList { get => LinkedLists.Get(ZoneLogicalElements, LinkedLists.IsGroup); set => LinkedLists.Set(ZoneLogicalElements, LinkedLists.IsGroup, value); }

    /// <summary>Back to an unused key: no action, default access, nothing linked.</summary>
    public void ClearSetting()
    {
        // Type and the stored name are kept, so the key keeps its place and its name.
        Action = null;
        Access = default;
        DeviceLogicalElements.Clear();
        ZoneLogicalElements.Clear();
        AccessKeys.Clear();
    }

    protected override IEnumerable<string> CompareProperties(KeyboardElement other)
    {
        foreach (var item in base.CompareProperties(other)) yield return item;
        // Against a non-Key element, only the base differences are reported.
        if (other is not Key key) yield break;
        if (Type != key.Type) yield return nameof(Type);
        if (Action != key.Action) yield return nameof(Action);
        if (Access != key.Access) yield return nameof(Access);
        // Both link lists together yield the single name "Elements", so a caller cannot tell which
        // of them differs.
        if (!Led.SameElements(DeviceLogicalElements, key.DeviceLogicalElements) || !Led.SameElements(ZoneLogicalElements, key.ZoneLogicalElements))
            yield return "Elements";
    }
}
