/*
 * View model for the tactics page. It lists the repository's panels, lets the user create and
 * delete tactics, and fills a tactic's zone and output containers by dragging logical elements
 * onto them. Selecting a device and selecting a tactic clear each other, and each of these
 * selection changes also resets the logical-element and tactic-part selections. OnDrag decides
 * which elements may be picked up, IsElementDrop decides which container accepts them, and
 * OnDropElement stores the new tactic element and refreshes the containers. The grid layout is
 * read from and written to WindowSettings.
 */
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Configurator.ViewModels.Base;
using TallaRen.Vesta.Configurator.Views.UserControls;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.UI.Settings;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using Avalonia.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using DevExpress.XtraEditors.DXErrorProvider;
using Microsoft.Extensions.Options;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using Panel = TallaRen.Vesta.Vesta.DB.Entities.Devices.Panel;

namespace TallaRen.Vesta.Configurator.ViewModels.UserControls;

public sealed partial class TacticsUserControlViewModel : TacticViewModel
{
    private readonly IElementService elementService;
    private readonly IRepositoryManager manager;
    private readonly IOptions<WindowSettings> windowSettings;
    /// <summary>
    /// Generic grid selection; OnSelectedEntityChanged forwards it to SelectedDevice or
    /// SelectedTactic according to its runtime type.
    /// </summary>
    [ObservableProperty] private Entity selectedEntity;

    /// <summary>
    /// The attribute re-evaluates AddElementCommand whenever the device changes, because
    /// CanAddElementViewCommandExecute depends only on this field.
    /// </summary>
    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(AddElementCommand))]
    private Device selectedDevice;

    /// <summary>
    /// One container set is kept per tactic kind and reused. ChangeSelectedTactic picks this one
    /// for FireFighter tactics and the technological set for every other type. Its third caption is
    /// empty.
    /// </summary>
    private readonly TacticContainers firefighterContainer =
        new(ResManager.RayStartSignal, ResManager.LocalActivateGroup, "");

    private readonly TacticContainers technologicalContainer =
        new(ResManager.LocalZoneStartSignal, ResManager.TechnologicalZone, ResManager.LocalZoneStopSignal);


    public override string Name { get; set; } = ResManager.LocalTactics;

    public TacticsUserControlViewModel(IElementService elementService, IRepositoryManager manager,
        IOptions<WindowSettings> windowSettings)
        : base(elementService, manager)
    {
        this.elementService = elementService;
        this.manager = manager;
        this.windowSettings = windowSettings;
        // The handler is attached to the collection built by the field initializer, which already
        // exists when the constructor body runs. It keeps the remove command's enabled state in
        // step with the selection.
        SelectedEntities.CollectionChanged += SelectedEntities_OnCollectionChanged;
    }

    public ObservableCollection<Panel> Devices => manager.Panels;

    [ObservableProperty] private ObservableCollection<Entity> selectedEntities = new();

    private void SelectedEntities_OnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        RemoveElementCommand.NotifyCanExecuteChanged();
    }

    protected override void ChangeSelectedTactic(Tactic? value)
    {
        // With no tactic, the containers are dropped and the header falls back to the generic
        // element caption.
        if (value == null)
        {
            TacticContainers = null;
            TacticName = string.Empty;
            ElementName = ResManager.Element;
            return;
        }

        ElementName = value.Name;

        // A tactic selection replaces any device, logical-element and tactic-part selection.
        SelectedDevice = null;
        SelectedLogicalElement = null;
        SelectedTacticPart = null;

        SelectedLogicalElements.Clear();
        TacticName = value.Name ?? string.Empty;
        TacticContainers = value.Type == ETacticType.FireFighter ? firefighterContainer : technologicalContainer;

        RefreshTacticContainers();
    }

    protected override void ChangeSelectedLogicalElement(LogicalElement? value)
    {
        SelectedTacticPart = null;
        // Clearing raises CollectionChanged, so the remove command is re-evaluated through
        // SelectedEntities_OnCollectionChanged.
        SelectedEntities.Clear();
    }

    protected override void ChangeSelectedElementTactic(TacticElement? value)
    {
        if (value == null)
            return;

        SelectedDevice = null;
        SelectedLogicalElements.Clear();
    }

    public override bool IsNeedLogicalElement(LogicalElement element)
    {
        // This check is recursive: an element is hidden when any ancestor is hidden, so each call
        // walks the whole parent chain before making its own checks.
        if (element.Parent != null && !IsNeedLogicalElement(element.Parent))
            return false;

        if (element.Ray != null)
            return true;
        var gr = element.GroupDevice;
        // Outputs A and B are kept only when their parent's group is a non-general group; a null
        // parent or group fails the == false test.
        if (gr is EGroupDevice.OutputA or EGroupDevice.OutputB && element.Parent?.Group?.IsGeneralGroup == false)
            return true;
        if (element.Group?.IsGeneralGroup == false)
            return true;
        // Elements without a device that matched none of the rules above are hidden.
        if (element.Device == null)
            return false;

        // The panel's own row, under which its zones and rays stand.
        if (element.Device.DeviceType.Mode == EDeviceMode.Panel)
            return true;

        if (element.Parent?.Ray != null ||
            element.Parent?.GroupDevice is EGroupDevice.OutputA or EGroupDevice.OutputB)
            return true;

        // Anything left is shown only when its Name field carries a warning, critical or User1
        // error, so flagged elements stay visible.
        return element.Errors["Name"].ErrorType is ErrorType.Warning or ErrorType.Critical
            or ErrorType.User1;
    }

    public override void RefreshCollection()
    {
        RefreshTacticContainers();

        // Picks the first light element that is also in LogicalElements, or null if there is none,
        // before the base refresh runs.
        SelectedLogicalElement = Entity.GetLightElements()
                .FirstOrDefault(item => item is LogicalElement logicalElement &&
                                        LogicalElements.Contains(logicalElement)) as
            LogicalElement;

        base.RefreshCollection();
    }

    public override async Task OnShowAddElementCommandExecuted()
    {
        // SelectedDevice is passed as null when it is not a Panel. The new tactic is read from the
        // service only after the service reports success.
        if (!await elementService.AddTacticElement(SelectedDevice as Panel, false))
            return;
        manager.AddTactic(elementService.Tactic);
    }

    public override bool CanAddElementViewCommandExecute() => SelectedDevice != null;

    public override void OnShowRemoveElementCommandExecuted()
    {
        if (!elementService.AskConfirmForRemoveElement(ResManager.AreYouSureDeleteTactic))
            return;

        // A copy of the selection is passed, and the selection is moved back before any rows are
        // removed.
        GridContainerElementsUpdateService.MoveSelectionOneElementBack(SelectedLogicalElements.ToList());
        GridContainerElementsUpdateService.UpdateData(() =>
        {
            try
            {
                // Only the Tactic items in the selection are removed; other entity kinds in it are
                // ignored.
                var tactics = SelectedEntities.OfType<Tactic>().ToList();
                manager.RemoveTactics(tactics);
                // The multi-selection is rebuilt to hold just the current tactic, if one is still
                // selected.
                SelectedTactics.Clear();
                if (SelectedTactic != null)
                    SelectedTactics.Add(SelectedTactic);
            }
            catch (Exception ex)
            {
                // Failures are logged by message only and are not rethrown.
                App.Logger.Error(ex.Message);
            }
        });
    }

    public override bool CanRemoveElementViewCommandExecute() =>
        SelectedEntities.Any(entity => entity is Tactic);

    protected override void WindowLoaded()
    {
        // An empty or missing stored layout leaves the grid in its default layout.
        if (!string.IsNullOrEmpty(windowSettings.Value.TacticGridLayout))
            GridElementsUpdateService.RestoreLayout(windowSettings.Value.TacticGridLayout);
    }

    public override void SaveLayout(WindowSettings settings)
    {
        settings.TacticGridLayout = GridElementsUpdateService.SaveLayout();
    }

    internal override UserControl RestoreSettingsControl(WindowSettings settings)
    {
        // Both the settings being saved and the loaded options are cleared, so a later
        // WindowLoaded finds no layout and the new control keeps the default grid.
        settings.TacticGridLayout = windowSettings.Value.TacticGridLayout = string.Empty;
        return new TacticsUserControl { DataContext = this };
    }

    protected override void OnDrag(object? item)
    {
        if (SelectedTactic == null)
            return;

        if (item is not LogicalElement element)
            return;

        // Elements that belong to a different panel than the tactic's cannot be dragged.
        if (element.Group != null && SelectedTactic.ParentPanel != element.Group.ParentPanel)
            return;

        if (element.Ray != null && SelectedTactic.ParentPanel != element.Ray.ParentPanel)
            return;

        if (SelectedTactic?.Type == ETacticType.FireFighter)
        {
            if (element.Group != null)
            {
                DragElements.Add(new DragInfos(element));
                return;
            }

            // For a firefighter tactic, a ray is draggable only under a Panel device, and only if
            // no firefighter tactic of that panel already references it by ElementGuid. Elements
            // with neither a group nor a ray are not added.
            if (element.Ray != null &&
                element.Parent?.Device is Panel panel && panel.Tactics.All(it => it
                    .TacticElements
                    .Where(i => i.LogicalElement?.ElementGuid == element.ElementGuid)
                    .All(e => e.Tactic.Type != ETacticType.FireFighter))
               )
                DragElements.Add(new DragInfos(element));
        }
        else
        {
            if (element.Ray != null)
                DragElements.Add(new DragInfos(element));

            // Elements with no group stop here; each element that has a group is then added.
            if (element.Group == null)
                return;

            if (element.Group.Type == EZoneExitType.SignalZone &&
                element.Parent?.Device is Panel pn && pn.Tactics.All(it => it
                    .TacticElements.All(i => i.LogicalElement?.ElementGuid != element.ElementGuid)))
                DragElements.Add(new DragInfos(element));
            else
                DragElements.Add(new DragInfos(element));
        }
    }

    internal override bool IsElementDrop(Entity dragElement, TacticContainer container)
    {
        if (dragElement is not LogicalElement element)
            return false;

        if (SelectedTactic == null)
            return false;

        // An element already in the tactic, matched by ElementGuid, cannot be dropped a second
        // time.
        if (SelectedTactic.TacticElements.ToList()
                .Find(item => item.LogicalElement?.ElementGuid == element.ElementGuid) != null)
            return false;

        if (container == null)
            return false;

        try
        {
            switch (SelectedTactic.Type)
            {
                case ETacticType.FireFighter:
                    // Firefighter case: a ray may go only into an Output container with the same
                    // panel address. Any other case needs a group dropped on a Zone container of
                    // the same panel, below the zone limit, and not listed as a reserve or
                    // additional group of a zone already in the tactic. Example: a ray dropped on
                    // a Zone container falls to the group branch and is refused unless it also has
                    // a group.
                    return element.Ray != null && container.Type == ETypeTacticElement.Output
                        ? element.Ray.ParentPanel.Address == SelectedTactic.ParentPanel.Address
                        : element.Group != null && container.Type == ETypeTacticElement.Zone &&
                          element.Group.ParentPanel.Address == SelectedTactic.ParentPanel.Address &&
                          SelectedTactic.TacticElements.Count(item => item.Type == ETypeTacticElement.Zone) !=
                          Tactic.MaxCountOutputZone &&
                          !SelectedTactic.TacticElements.Where(item => item.Type == ETypeTacticElement.Zone)
                              .Select(item => item.LogicalElement.Group)
                              .Any(item => item.ReservGroups.Contains(element.Group) ||
                                           item.AdditionalGroups.Contains(element.Group));

                case ETacticType.SignalAndControl:
                    // Signal and control case: a ray fits any non-Zone container holding fewer
                    // than MaxCountOutputZone items. A signal zone that is not yet a Zone of any
                    // signal-and-control tactic goes into a Zone container when its panel address
                    // matches. Every other group fits only a non-Zone container under the same
                    // limit.
                    return element.Ray != null && container.Type != ETypeTacticElement.Zone
                        ? container.Collections.Count < Tactic.MaxCountOutputZone
                        : element.Group != null &&
                          (element.Group.Type == EZoneExitType.SignalZone &&
                           container.Type == ETypeTacticElement.Zone &&
                           !element.TacticElements.Any(i =>
                               i.Tactic?.Type == ETacticType.SignalAndControl &&
                               i.Type == ETypeTacticElement.Zone)
                              ? element.Group.ParentPanel.Address == SelectedTactic.ParentPanel.Address
                              : container.Type != ETypeTacticElement.Zone &&
                                container.Collections.Count < Tactic.MaxCountOutputZone);
                // Other tactic types accept no drops.
                default:
                    return false;
            }
        }
        catch (Exception e)
        {
            // Any exception while checking a drop is logged and the drop is refused.
            App.Logger.Error(e);
            return false;
        }
    }

    protected override void OnDropElement(Entity dragElement, TacticContainer container)
    {
        // A dropped ray or zone joins the selected tactic in the container it was dropped on.
        if (dragElement is not LogicalElement logicalElement)
            return;

        // The new element takes its type from the container it was dropped on, so a drop on an
        // Output container makes it an output of the tactic.
        var tacticElement = new TacticElement { Type = container.Type, LogicalElement = logicalElement, Tactic = SelectedTactic };
        manager.AddTacticElement(tacticElement);
        RefreshTacticContainers();
        SelectedElementsTactic.Add(tacticElement);
        SelectedTacticPart = tacticElement;
    }

    partial void OnSelectedEntityChanged(Entity value)
    {
        // Only devices and tactics are forwarded; other entities leave both selections unchanged.
        switch (value)
        {
            case Device device:
                SelectedDevice = device;
                break;
            case Tactic tactic:
                SelectedTactic = tactic;
                break;
        }
    }

    partial void OnSelectedDeviceChanged(Device value)
    {
        // Ignoring null lets ChangeSelectedTactic clear the device without wiping out the tactic
        // it has just selected.
        if (value == null)
            return;

        ElementName = value.Name;

        SelectedLogicalElement = null;
        // Selecting a device clears the tactic, so the device and tactic selections replace each
        // other.
        SelectedTactic = null;
        SelectedTacticPart = null;
        SelectedLogicalElements.Clear();
    }
}
