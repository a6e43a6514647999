using System.ComponentModel;
using System.ComponentModel.DataAnnotations.Schema;
using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using DevExpress.XtraEditors.DXErrorProvider;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.UI.Models;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;

namespace TallaRen.Vesta.Vesta.DB.Entities;

/// <summary>Access key (code): its action, the devices or zones it acts on, and where it is accepted.</summary>
public partial class AccessKey : Entity
{
    [ObservableProperty] private string code = string.Empty;
    [ObservableProperty] [NotifyPropertyChangedFor(nameof(ESwitchElement), nameof(IsEditRays), nameof(IsEditGroups), nameof(IsEditEntries), nameof(IsEditExits), nameof(IsEditKeyboards))] private EAccessKeyAction action;

    public List<LogicalElement> DeviceLogicalElements { get; set; } = [];
    public List<LogicalElement> ZoneLogicalElements { get; set; } = [];
    public List<Keyboard> Keyboards { get; set; } = [];
    public List<Key> Keys { get; set; } = [];
    public List<Panel> Panels { get; set; } = [];

    [NotMapped] public ESwitchElement ESwitchElement => AccessKeyHelper.GetESwitchElement(Action);

    // Which element cells of the grid row take a pick: the add window's rules (AddAccessKeyViewModel.IsVisible*).
    [NotMapped] public bool IsEditRays => ESwitchElement == ESwitchElement.Unified && Action is not (EAccessKeyAction.SetContourEntry or EAccessKeyAction.SetContourExit
        or EAccessKeyAction.SlideToArmEntry or EAccessKeyAction.SlideToArmExit or EAccessKeyAction.TimezoneGroups);
    [NotMapped] public bool IsEditGroups => ESwitchElement is ESwitchElement.GroupOnly or ESwitchElement.Unified;
    [NotMapped] public bool IsEditEntries => ESwitchElement == ESwitchElement.EntriesExits;
    [NotMapped] public bool IsEditExits => ESwitchElement == ESwitchElement.EntriesExits;
    // Where the key is accepted: any keyboard, panel or key, except that a keyboard never holds a Delete code (as the
    // keyboard import keeps it: the code only enables its keys).
    [NotMapped] public bool IsEditKeyboards => Action != EAccessKeyAction.Delete;
    [NotMapped] public bool IsEditPanels => true;
    [NotMapped] public bool IsEditButtons => true;

    /// <summary>Background of the key's code cell: the highlight while the key is lit ("Подсветить"), else none.</summary>
    [NotMapped] public IBrush Status => LightCell;

    protected override void OnPropertyChanged(PropertyChangedEventArgs e)
    {
        base.OnPropertyChanged(e);
        if (e.PropertyName == nameof(IsLight))
            OnPropertyChanged(nameof(Status));
    }

    /// <summary>The action picker's tree (groups, then the actions under them).</summary>
    [NotMapped] public List<ModeElementNode> AccessKeyModeTypes => ModeTree;
    private static readonly List<ModeElementNode> ModeTree = ModeTypes.Tree<EAccessKeyModeGroup, EAccessKeyAction>();

    [NotMapped] public List<object> EntriesLogicalElementsList { get => LinkedLists.Get(DeviceLogicalElements, LinkedLists.IsEntry); set => LinkedLists.Set(DeviceLogicalElements, LinkedLists.IsEntry, value); }
    [NotMapped] public List<object> ExitsLogicalElementsList { get => LinkedLists.Get(DeviceLogicalElements, LinkedLists.IsExit); set => LinkedLists.Set(DeviceLogicalElements, LinkedLists.IsExit, value); }
    [NotMapped] public List<object> RaysLogicalElementsList { get => LinkedLists.Get(ZoneLogicalElements, LinkedLists.IsRay); set => LinkedLists.Set(ZoneLogicalElements, LinkedLists.IsRay, value); }
    [NotMapped] public List<object> GroupsLogicalElementsList { get => LinkedLists.Get(ZoneLogicalElements, LinkedLists.IsGroup); set => LinkedLists.Set(ZoneLogicalElements, LinkedLists.IsGroup, value); }
    [NotMapped] public List<object> KeyboardsList { get => Keyboards.Cast<object>().ToList(); set => Replace(Keyboards, value); }
    [NotMapped] public List<object> KeysList { get => Keys.Cast<object>().ToList(); set => Replace(Keys, value); }
    [NotMapped] public List<object> PanelsList { get => Panels.Cast<object>().ToList(); set => Replace(Panels, value); }

    /// <summary>The grid's multi-select cells (keyboards, keys, panels) replace the list with the ticked ones.</summary>
    private void Replace<T>(List<T> list, List<object>? value, [System.Runtime.CompilerServices.CallerMemberName] string? name = null)
    {
        list.Clear();
        list.AddRange((value ?? []).OfType<T>());
        OnPropertyChanged(name);
    }

    /// <summary>
    /// Name and code are required; a key that acts on devices or zones needs at least one, and a key accepted
    /// nowhere (no panel, keyboard or key) is flagged.
    /// </summary>
    public void Validate()
    {
        if (string.IsNullOrWhiteSpace(Name)) SetError(nameof(Name), ResManager.ErrorAccessKeyName, ErrorType.Critical);
        else ClearError(nameof(Name));

        if (string.IsNullOrWhiteSpace(Code)) SetError(nameof(Code), ResManager.Empty, ErrorType.Critical);
        else ClearError(nameof(Code));

        var noElements = ESwitchElement switch
        {
            ESwitchElement.Device => DeviceLogicalElements.Count == 0,
            ESwitchElement.Zone => ZoneLogicalElements.Count == 0,
            _ => false
        };
        foreach (var (name, text) in new[] { (nameof(EntriesLogicalElementsList), ResManager.ErrorAccessKeyDevices), (nameof(ExitsLogicalElementsList), ResManager.ErrorAccessKeyDevices),
                     (nameof(RaysLogicalElementsList), ResManager.ErrorAccessKeyZones), (nameof(GroupsLogicalElementsList), ResManager.ErrorAccessKeyZones) })
        {
            if (noElements) SetError(name, text, ErrorType.Critical);
            else ClearError(name);
        }

        var nowhere = Panels.Count == 0 && Keyboards.Count == 0 && Keys.Count == 0;
        foreach (var (name, text) in new[] { (nameof(PanelsList), ResManager.ErrorAccessKeyPanels), (nameof(KeyboardsList), ResManager.ErrorAccessKeyKeyboards), (nameof(KeysList), ResManager.ErrorAccessKeyKeys) })
        {
            if (nowhere) SetError(name, text, ErrorType.Warning);
            else ClearError(name);
        }
    }
}
