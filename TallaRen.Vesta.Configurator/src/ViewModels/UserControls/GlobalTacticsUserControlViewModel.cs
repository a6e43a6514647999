/*
 * Drives the global-tactics screen. It exposes the manager's global tactics list and keeps the
 * running numbers of non-global tactics in step with that list. It filters the logical-element
 * tree down to what can be placed in a tactic, and it governs dragging groups and rays into a
 * tactic's containers. IsElementDrop checks the container type, duplicates and the per-panel
 * MaxCountLink limit. OnDropElement then runs CheckDropElement for global tactics before it
 * creates a TacticElement. CurrentPanel follows the root device of the selected logical element,
 * and the grid layout is stored in the window settings.
 */
#nullable enable

using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.UI.Settings;
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Configurator.Services;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Configurator.ViewModels.Base;
using TallaRen.Vesta.Configurator.Views.UserControls;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using Avalonia.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Zenlavo.AvaloniaUI.Controls;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using Microsoft.Extensions.Options;
using System.Collections.ObjectModel;
using Panel = TallaRen.Vesta.Vesta.DB.Entities.Devices.Panel;

namespace TallaRen.Vesta.Configurator.ViewModels.UserControls;

public sealed partial class GlobalTacticsUserControlViewModel : TacticViewModel
{
    public override string Name { get;  set; } = ResManager.GlobalTactics;

    /// <summary>
    /// Upper bound on a panel's CountLink plus the links a drop would add. For example, with
    /// CountLink 250 and 7 Зона elements already in the tactic, dropping an output onto that panel
    /// gives 257, and IsElementDrop refuses it.
    /// </summary>
    private const int MaxCountLink = 256;

    private readonly IElementService elementService;
    private readonly IOptions<WindowSettings> windowSettings;

    public GlobalTacticsUserControlViewModel(IElementService elementService, IRepositoryManager manager, IOptions<WindowSettings> windowSettings) : base(elementService, manager)
    {
        this.elementService = elementService;
        this.windowSettings = windowSettings;

        // Every add, remove or reset in the global tactics list renumbers the non-global tactics
        // and raises the change for GlobalTacticCount.
        Tactics.CollectionChanged += (_, _) => UpdatePartition();
    }

    public ObservableCollection<Tactic> Tactics => Manager.GlobalTactics;

    [RelayCommand]
    private void CustomUnboundColumnData(TreeListUnboundColumnDataEventArgs e)
    {
        // Only columns whose FieldName mentions FlagNumber are filled. A column with a null
        // FieldName also falls through and gets a value.
        if (e.Column.FieldName is not null && !e.Column.FieldName.Contains(nameof(TallaRen.Vesta.Vesta.DB.Entities.Tactic.FlagNumber)))
        {
            return;
        }

        if (e.Node.Content is TallaRen.Vesta.Vesta.DB.Entities.Tactic tactic)
        {
            // Non-global tactics show FlagNumber + 1, so a stored 0 appears as 1. Global tactics
            // show an empty cell.
            e.Value = tactic.GlobalTactic == EGlobalTactic.НеГлобальная ? tactic.FlagNumber + 1 : null;
        }
    }

    protected override void ChangeSelectedTactic(Tactic value)
    {
        if (value is null)
        {
            TacticContainers = null;
            TacticName = string.Empty;
            ElementName = ResManager.Element;

            return;
        }

        // A global tactic gets an empty caption for its third container, while a non-global one
        // gets the blocked-group caption. Element selections are cleared so none of them point
        // into the previous tactic.
        TacticContainers = value.GlobalTactic == EGlobalTactic.НеГлобальная ? new TacticContainers(ResManager.ZoneStartSignal, ResManager.ActivateGroup, ResManager.BlockedGroup) : new TacticContainers(ResManager.ZoneStartSignal, ResManager.ActivateGroup, "");
        ElementName = value.Name;
        SelectedLogicalElement = null;
        SelectedTacticPart = null;
        SelectedLogicalElements.Clear();

        TacticName = value.Name ?? string.Empty;

        RefreshTacticContainers();
    }

    protected override void ChangeSelectedElementTactic(TacticElement value)
    {
        if (value is null)
        {
            return;
        }

        // Picking a tactic element drops the multi-selection of tree elements.
        SelectedLogicalElements.Clear();
    }

    protected override void ChangeSelectedLogicalElement(LogicalElement value)
    {
        if (value is null)
        {
            return;
        }

        // Recomputes CurrentPanel from the newly selected element's root before the selected
        // tactic part is reset.
        UpdateCountLink();
        SelectedTacticPart = null;
    }

    /// <summary>
    /// Walks the Parent chain up to the root element and returns null for a null input. Callers
    /// read the root's Device as the panel that owns the element's links.
    /// </summary>
    private static LogicalElement GetMainParent(LogicalElement element)
    {
        if (element is null)
        {
            return null;
        }

        while (element.Parent is not null)
        {
            element = element.Parent;
        }

        return element;
    }

    public override async Task OnShowAddElementCommandExecuted()
    {
        if (!await elementService.AddTacticElement(null, true))
        {
            return;
        }

        // Runs only when the element dialog reports success. The new tactic is then registered and
        // becomes the selected one.
        Manager.AddGlobalTactic(elementService.Tactic);
        SelectedTactic = elementService.Tactic;
    }

    public override bool CanAddElementViewCommandExecute()
    {
        return true;
    }

    public override void OnShowRemoveElementCommandExecuted()
    {
        if (!elementService.AskConfirmForRemoveElement(ResManager.AreYouSureDeleteTactic))
        {
            return;
        }

        GridContainerElementsUpdateService.MoveSelectionOneElementBack(SelectedLogicalElements.ToList());

        GridContainerElementsUpdateService.UpdateData(() =>
        {
            try
            {
                // Exceptions from the removal are logged and swallowed, so the link counts below
                // are still refreshed.
                Manager.RemoveGlobalTactics(SelectedTactics.ToList());

                // After removal, the multi-selection is reduced to the current SelectedTactic, or
                // left empty when there is none.
                SelectedTactics.Clear();

                if (SelectedTactic is not null)
                {
                    SelectedTactics.Add(SelectedTactic);
                }
            }
            catch (Exception ex)
            {
                App.Logger.Error(ex.Message);
            }
        });

        UpdateCountLink();

        // Link counts on every panel are recomputed because the removed tactics' elements no
        // longer count. Null panels are skipped.
        foreach (var panel in Manager.Panels)
        {
            panel?.UpdateLinkCount();
        }
    }

    public override void RefreshCollection()
    {
        RefreshTacticContainers();

        // Selects the first light element that is also in LogicalElements, or none, and then
        // recomputes CurrentPanel from it.
        SelectedLogicalElement = Entity.GetLightElements().FirstOrDefault(item => item is LogicalElement logicalElement && LogicalElements.Contains(logicalElement)) as LogicalElement;

        UpdateCountLink();
        UpdatePartition();

        base.RefreshCollection();
    }

    private void UpdatePartition()
    {
        OnPropertiesChanged(nameof(GlobalTacticCount));

        // Numbers the non-global tactics in collection order by the index ForEach passes. Global
        // tactics are skipped and keep their FlagNumber. For example, with [A non-global, B
        // global, C non-global], A and C get consecutive numbers.
        Tactics.Where(item => item.GlobalTactic == EGlobalTactic.НеГлобальная)
               .ForEach((t, number) => t.FlagNumber = number);
    }

    public override bool IsNeedLogicalElement(LogicalElement element)
    {
        // An element is shown only if its whole ancestor chain passes the same test, checked
        // recursively.
        if (element.Parent is not null && !IsNeedLogicalElement(element.Parent))
        {
            return false;
        }

        if (element.Ray is not null)
        {
            return true;
        }

        var groupDevice = element.GroupDevice;
        // A device input or output is shown when its parent belongs to a non-general group.
        if (groupDevice is EGroupDevice.ВходУстройства or EGroupDevice.ВыходУстройства && element.Parent?.Group is not null and { IsGeneralGroup: false })
        {
            return true;
        }

        if (element.Group is not null and { IsGeneralGroup: false })
        {
            return true;
        }

        // Beyond this point, elements without a device are hidden.
        if (element.Device is null)
        {
            return false;
        }

        // The panel's own row, under which its zones and rays stand.
        if (element.Device.DeviceType.Mode == EDeviceMode.Panel)
        {
            return true;
        }

        // Other devices are shown only directly under a ray or under a device input/output
        // element.
        return element.Parent?.Ray is not null 
            || element.Parent?.GroupDevice is EGroupDevice.ВходУстройства or EGroupDevice.ВыходУстройства;
    }

    protected override void WindowLoaded()
    {
        // An empty stored layout leaves the grid at its default layout.
        if (!string.IsNullOrEmpty(windowSettings.Value.GlobalTacticLayout))
        {
            GridElementsUpdateService.RestoreLayout(windowSettings.Value.GlobalTacticLayout);
        }
    }

    public override void SaveLayout(WindowSettings settings)
    {
        settings.GlobalTacticLayout = GridElementsUpdateService.SaveLayout();
    }

    internal override UserControl RestoreSettingsControl(WindowSettings settings)
    {
        // Clears both the passed settings and the injected copy, so WindowLoaded finds no layout
        // to restore. A new control bound to this view model is returned.
        settings.GlobalTacticLayout = windowSettings.Value.GlobalTacticLayout = string.Empty;

        return new GlobalTacticsUserControl
        {
            DataContext = this
        };
    }

    private void UpdateCountLink()
    {
        // Becomes null when there is no selection or the root device is not a Panel.
        CurrentPanel = GetMainParent(SelectedLogicalElement)?.Device as Panel;
    }

    protected override void RefreshTacticContainers()
    {
        base.RefreshTacticContainers();

        UpdateCountLink();
    }

    protected override void OnDrag(object? item)
    {
        if (item is not LogicalElement logicalElement)
        {
            return;
        }

        // Only non-general groups and top-level rays, meaning rays whose parent is not a ray, can
        // be dragged. Anything else adds nothing to DragElements.
        if (logicalElement.Group is not null and { IsGeneralGroup: false })
        {
            DragElements.Add(new DragInfos(logicalElement));

            return;
        }

        if (logicalElement.Ray is not null)
        {
            if (logicalElement.Parent?.Ray is null)
            {
                DragElements.Add(new DragInfos(logicalElement));
            }
        }
    }

    protected override void OnDropElement(Entity dragElement, TacticContainer container)
    {
        if (dragElement is not LogicalElement logicalElement)
        {
            return;
        }

        if (!CheckDropElement(logicalElement, container))
        {
            return;
        }

        TacticElement? tacticElement = null;

        // A group or ray gets a TacticElement typed by the target container. Any other element
        // creates nothing.
        if (logicalElement.Group is not null || logicalElement.Ray is not null)
        {
            tacticElement = new TacticElement { Type = container.Type, LogicalElement = logicalElement, Tactic = SelectedTactic! };
        }
        else if (logicalElement.Ray is not null)
        {
            tacticElement = new TacticElement { Type = ETypeTacticElement.Зона, LogicalElement = logicalElement, Tactic = SelectedTactic! };
        }

        // Runs for every drop that passed CheckDropElement, even when no tactic element was
        // created.
        UpdateLink();

        if (tacticElement is null)
        {
            return;
        }

        // The new element is added, the containers are rebuilt, and the new element is selected.
        Manager.AddTacticElement(tacticElement);
        RefreshTacticContainers();
        SelectedElementsTactic.Add(tacticElement);
        SelectedTacticPart = tacticElement;
    }

    private bool CheckDropElement(LogicalElement element, TacticContainer container)
    {
        // Only global tactics are checked against panel overlap. Drops into any other tactic
        // always pass.
        if (SelectedTactic.GlobalTactic != EGlobalTactic.Глобальная)
        {
            return true;
        }

        // Holds panel keys, each taken as the part of AddressString before the first '.'.
        List<string> addressPanels = new();

        if (element.Ray?.ERayType == ERayType.CentralizedAE)
        {
            // A CentralizedAE ray is checked by its first child's panel only; a ray without
            // children adds no panel, as with CentralizedAU.
            addressPanels.AddRange(element.Children.Take(1).Select(it => it.AddressString.Split('.').First()));
        }
        else if (element.Ray?.ERayType == ERayType.CentralizedAU)
        {
            // A CentralizedAU ray contributes each distinct panel of its children.
            addressPanels.AddRange(element.Children.Select(it => it.AddressString.Split('.').First()).ToHashSet());
        }
        else
        {
            // Any other element contributes its own panel. For example, "2.5.1" gives "2".
            addressPanels.Add(element.AddressString.Split('.').First());
        }

        // The drop is refused if an element in a different container already sits on one of these
        // panels. For a centralized ray already in the tactic, that means every collected panel is
        // among its children's panels. For any other element, it means its own panel is in the
        // list.
        if (!SelectedTactic.TacticElements.Where(item => item.Type != container.Type)
            .Any(item => item.LogicalElement.Ray?.ERayType is ERayType.CentralizedAE or ERayType.CentralizedAU ? addressPanels.All(panel => item.LogicalElement.Children
                .GroupBy(c => c.AddressString.Split('.').First()).Select(it => it.Key).Contains(panel)) : addressPanels.Contains(item.LogicalElement.AddressString.Split('.').First())))
        {
            return true;
        }

        MxMessageBox.Show(null, ResManager.GlobalTacticsDropElementCheckError, ResManager.Error, MessageBoxButtons.Ok, MessageBoxIcon.Error);
        return false;
    }

    internal override bool IsElementDrop(Entity dragElement, TacticContainer? container)
    {
        if (dragElement is not LogicalElement element || container is null)
        {
            return false;
        }

        if (SelectedTactic is null)
        {
            return false;
        }

        // In a non-global tactic, a ray goes only into Зона and only when it is not yet anywhere
        // in the tactic. A group may go into any container that does not already hold it, and
        // nothing else is accepted.
        if (SelectedTactic.GlobalTactic == EGlobalTactic.НеГлобальная)
        {
            if (element.Ray is not null && container.Type == ETypeTacticElement.Зона)
            {
                return SelectedTactic.TacticElements.All(item => item.LogicalElement.ElementGuid != element.ElementGuid);
            }

            if (element.Group is not null)
            {
                return SelectedTactic.TacticElements
                    .Where(item => item.Type == container.Type)
                    .All(item => item.LogicalElement.ElementGuid != element.ElementGuid);
            }

            return false;
        }

        // In a global tactic, a CentralizedAU ray goes only into Зона. It is refused when an
        // element in another container sits on one of its children's panels.
        if (element.Ray?.ERayType == ERayType.CentralizedAU)
        {
            if (container.Type != ETypeTacticElement.Зона)
            {
                return false;
            }

            var panels = element.Children
                .GroupBy(item => item.AddressString.Split('.').First()).Select(it => it.Key);

            if (SelectedTactic.TacticElements.Where(item => item.Type != container.Type).Any(item => panels.Contains(item.LogicalElement.AddressString.Split('.').First())))
            {
                return false;
            }
        }
        else
        {
            // Any other element is refused if it is already in the tactic. Rays are also refused
            // outside Зона.
            if (SelectedTactic.TacticElements.Any(item => item.LogicalElement.ElementGuid == element.ElementGuid))
            {
                return false;
            }

            if (element.Ray is not null && container.Type != ETypeTacticElement.Зона)
            {
                return false;
            }
        }

        switch (container.Type)
        {
            case ETypeTacticElement.Зона:
            {
                // A centralized ray adds one link per child, and anything else adds one link. Each
                // panel holding outputs must stay within MaxCountLink. For example, a panel at 250
                // refuses a CentralizedAU ray with 8 children, since 258 exceeds 256. A null root
                // key makes the lifted comparison false and refuses the drop.
                var countAddZone = element.Ray?.ERayType is ERayType.CentralizedAE or ERayType.CentralizedAU ? element.Children.Count : 1;
                return SelectedTactic.TacticElements.Where(item => item.Type == ETypeTacticElement.Выход)
                    .GroupBy(item => GetMainParent(item.LogicalElement))
                    .All(item => item.Key?.Device.CountLink + countAddZone <= MaxCountLink);
            }
            case ETypeTacticElement.Выход:
            {
                // An output adds one link per zone already in the tactic to its own root panel. An
                // element without a root is refused.
                var count = SelectedTactic.TacticElements.Count(item => item.Type == ETypeTacticElement.Зона);
                var mainParent = GetMainParent(element);

                if (mainParent is null)
                {
                    return false;
                }

                return mainParent.Device.CountLink + count <= MaxCountLink;
            }
        }

        // Container types other than Зона and Выход never accept drops.
        return false;
    }
}
