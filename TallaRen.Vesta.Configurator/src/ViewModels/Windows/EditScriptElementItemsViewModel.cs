/*
 * The view model backs a dialog that picks which logical elements a condition or action script
 * element targets. The constructor reads the element's kind, builds the candidate list through
 * PrepareCollection, and gathers the matching script elements whose current targets become the
 * initial check marks. Loaded pushes those check marks into the tree grid. Apply filters the
 * checked nodes by kind, lets each other matching element keep the ones it already held, and hands
 * the rest to the edited element. Cancel closes without touching any element.
 */
using Avalonia.Controls;
using TallaRen.Vesta.Common.UI.Services.Interfaces;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Interfaces;
using TallaRen.Vesta.Configurator.Services;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.Entities.ScriptElements;
using System;
using System.Collections.Generic;
using System.Linq;
using TallaRen.Vesta.Common.UI.Services;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using Panel = TallaRen.Vesta.Vesta.DB.Entities.Devices.Panel;

namespace TallaRen.Vesta.Configurator.ViewModels.Windows;

public sealed partial class EditScriptElementItemsViewModel : ViewModelBase
{
    /// <summary>
    /// Each instance gets its own service, which links this view model to the grid:
    /// PrepareCollection may set its HierarchyRule, Loaded checks nodes through it, and Apply reads
    /// the checked nodes back.
    /// </summary>
    public IGridUpdateService GridUpdateService { get; } = new GridUpdateService();

    #region Префиксы

    /// <summary>
    /// Set by PrepareCollection for the device-based lists (Device, Panel, Keyboard, IC,
    /// DeviceState, LogicModule, Sgd).
    /// </summary>
    [ObservableProperty] private bool isDevices;

    /// <summary>
    /// Set by PrepareCollection for the zone-based lists; neither flag is set for Fake, Gate or
    /// Variable.
    /// </summary>
    [ObservableProperty] private bool isZones;

    #endregion

    #region Properties

    /// <summary>
    /// Filled in place by PrepareCollection during construction; the property itself is not
    /// reassigned afterwards.
    /// </summary>
    [ObservableProperty] private List<LogicalElement> items = new();
    /// <summary>
    /// The script elements that share the edited element's kind; Apply divides the checked elements
    /// among them.
    /// </summary>
    private readonly List<ScriptElement> elements = new();

    private readonly ScriptElement element;
    private readonly List<object> selectedItems;
    private readonly IRepositoryManager manager;
    /// <summary>
    /// Decides the candidate list, the filter in Apply and whether CustomNodeFilter sets node
    /// visibility.
    /// </summary>
    private readonly EConditionElement conditionElement;

    #endregion

    public EditScriptElementItemsViewModel(
        IRepositoryManager manager,
        ScriptElement element)
    {
        this.element = element;
        this.manager = manager;
        // For an element that is neither a condition nor an action, PrepareCollection is skipped
        // and both the candidate list and the preselection stay empty.
        switch (element)
        {
            case ConditionScriptElement cElement:
            {
                // Assigned before PrepareCollection, which switches on this field.
                conditionElement = cElement.ConditionElement;
                PrepareCollection();
                // Conditions are grouped by type, element kind and the Inverse flag, so negated
                // and plain conditions of the same kind stay apart.
                elements.AddRange(element.ParentElement.ScriptElements.OfType<ConditionScriptElement>()
                                         .Where(item => item.ConditionType == cElement.ConditionType &&
                                                        item.ConditionElement == cElement.ConditionElement &&
                                                        item.Inverse == cElement.Inverse));
                break;
            }
            case ActionScriptElement aElement:
            {
                conditionElement = aElement.ConditionElement;
                PrepareCollection();
                // Actions are grouped within their own action script by action kind and element
                // kind.
                elements.AddRange(aElement.ActionScript.Actions.Where(item =>
                                              item.EActionScript == aElement.EActionScript &&
                                              item.ConditionElement == aElement.ConditionElement));
                break;
            }
        }

        // The union of every grouped element's current targets; an element held by two of them
        // appears twice.
        selectedItems = elements
                        .SelectMany(item => item.Elements)
                        .ToList<object>();
    }

    #region ICommand

    [RelayCommand]
    private void Apply(Window window)
    {
        // Keeps checked LogicalElement contents only; Device needs IsNoFakeAndNoPanelDevice, the
        // zone-like kinds need IsNoFakeAndNoPanelZone, and every other kind keeps all checked
        // elements.
        var nodes = GridUpdateService.GetAllCheckedNodes()
                                     .Select(item => item.Content)
                                     .OfType<LogicalElement>()
                                     .Where(item => conditionElement switch
                                     {
                                         EConditionElement.Device => item.IsNoFakeAndNoPanelDevice,
                                         EConditionElement.Zone => item.IsNoFakeAndNoPanelZone,
                                         EConditionElement.Ray or EConditionElement.Group or EConditionElement.OnOff =>
                                             item.IsNoFakeAndNoPanelZone,
                                         EConditionElement.SaveZone => item.IsNoFakeAndNoPanelZone,
                                         EConditionElement.RestoreZone => item.IsNoFakeAndNoPanelZone,
                                         _ => true
                                     })
                                     .ToList();
        // Each other grouped element keeps only its own former targets that are still checked, and
        // those leave the pool. Example: it held A and B, and A and C are checked, so it keeps A
        // and the edited element gets C.
        foreach (var item in elements.Where(it => it != element))
        {
            var items = item.Elements.Where(item => nodes.Contains(item)).ToList();
            item.ElementsList = [..items];
            foreach (var logicalElement in items) nodes.Remove(logicalElement);
        }

        // The edited element takes whatever is left: its own still-checked targets plus every
        // newly checked one.
        element.ElementsList = [..nodes];
        window.Close(true);
    }

    [RelayCommand]
    private void Cancel(Window window) =>
        window.Close(false);

    [RelayCommand]
    private void Loaded() =>
        GridUpdateService.SelectAndCheckNodes(selectedItems, true);

    [RelayCommand]
    private void CustomSort(TreeListCustomColumnSortEventArgs e)
    {
        // Sorting is handed to the shared device-grid helper.
        CustomSortDeviceGrid.CustomSort(e);
    }

    [RelayCommand]
    private void CustomNodeFilter(TreeListCustomNodeFilterEventArgs e)
    {
        // For DeviceState the node's Visible value is not changed here; every other kind gets a
        // recursive visibility check.
        element.NodeFilter(e.Node);
        if (conditionElement != EConditionElement.DeviceState)
        {
            var isVisible = CalculateNodeVisibility(e.Node, node => element.NodeFilter(node));
            e.Visible = isVisible;
        }
    }

    #endregion

    /// <summary>
    /// Rules, checked in order: a leaf that fails the filter is hidden; a node whose content is a
    /// final target is shown; otherwise a node is shown only if some child is visible. A leaf that
    /// passes the filter but is not a final target is therefore still hidden. Example: a panel that
    /// fails the filter but has one visible ray under it stays visible.
    /// </summary>
    private static bool CalculateNodeVisibility(TreeListNode node, Func<TreeListNode, bool> filter)
    {
        if (!filter(node) && !node.HasChildren) return false;
        if (node.Content is ITreeNodeFilter { IsFinalTarget: true })
            return true;

        return node.HasChildren && node.Nodes.Any(child => CalculateNodeVisibility(child, filter));
    }

    #region Methods

    private void PrepareCollection()
    {
        // Each device-based case adds the first logical element of each selected device.
        switch (conditionElement)
        {
            // Active devices, with readers left out.
            case EConditionElement.Device:
            {
                Items.AddRange(manager.AllDevices
                                      .Where(item => item.Active &&
                                                     item.DeviceType.Mode != EDeviceMode.Reader)
                                      .Select(item => item.LogicalElements.First()));
                IsDevices = true;
                // Returns false for nodes whose device is an internal reader or either
                // concentrator module type; all other nodes return true.
                GridUpdateService.HierarchyRule = node =>
                {
                    if (node.Content is LogicalElement { Device: not null } element)
                    {
                        var deviceType = element.Device.Type;
                        return deviceType != EDeviceType.InternalReader &&
                               deviceType != EDeviceType.BluebusConcentratorModuleSingleSided &&
                               deviceType != EDeviceType.BluebusConcentratorModuleDualSided;
                    }

                    return true;
                };
                break;
            }
            case EConditionElement.Zone:
                // Zone and Ray build the same list: panel elements plus any element that has a
                // ray.
                Items.AddRange(manager.AllLogicalElements.Where(item => item.Device is Panel || item.Ray != null));
                IsZones = true;
                break;
            case EConditionElement.Ray:
                // Panels and the rays under them.
                Items.AddRange(manager.AllLogicalElements.Where(item => item.Device is Panel || item.Ray != null));
                IsZones = true;
                break;
            case EConditionElement.Group:
                // Panels and their zones; the general zones belong to no panel.
                Items.AddRange(manager.AllLogicalElements.Where(item =>
                    item.Device is Panel || item.Group is { IsGeneralGroup: false }));
                IsZones = true;
                break;
            case EConditionElement.OnOff:
                // Mirrors Group but keeps only on/off zones.
                Items.AddRange(manager.AllLogicalElements.Where(item =>
                    item.Device is Panel || item.Group is { IsGeneralGroup: false, Type: EZoneExitType.ON_OFF }));
                IsZones = true;
                break;
            case EConditionElement.Panel:
                Items.AddRange(manager.AllDevices.Where(item => item is Panel)
                                      .Select(item => item.LogicalElements.First()));
                IsDevices = true;
                break;
            case EConditionElement.Keyboard:
                Items.AddRange(manager.AllDevices.Where(item => item.Keyboard != null)
                                      .Select(item => item.LogicalElements.First()));
                IsDevices = true;
                break;
            case EConditionElement.IC:
                Items.AddRange(manager.AllDevices.Where(item => item is Modbus)
                                      .Select(item => item.LogicalElements.First()));
                IsDevices = true;
                break;
            // Panel elements are always kept; any other element needs a non-general group whose
            // type is not Output.
            case EConditionElement.SaveZone:
                Items.AddRange(manager.AllLogicalElements.Where(item =>
                {
                    if (item.Device is not Panel)
                    {
                        var group = item.Group;
                        return group != null &&
                               !group.IsGeneralGroup &&
                               group.Type != EZoneExitType.Output;
                    }

                    return true;
                }));
                IsZones = true;
                break;
            // The mirror of SaveZone: the non-general group must be of type Output.
            case EConditionElement.RestoreZone:
                Items.AddRange(manager.AllLogicalElements.Where(item => 
                {
                    if (item.Device is not Panel)
                    {
                        var group = item.Group;
                        return group != null &&
                               !group.IsGeneralGroup &&
                               group.Type == EZoneExitType.Output;
                    }

                    return true;
                }));
                IsZones = true;
                break;
            case EConditionElement.DeviceState:
                Items.AddRange(manager.AllDevices.Where(item => item.DeviceType.Mode == EDeviceMode.Sensor)
                                      .Select(item => item.LogicalElements.First()));
                IsDevices = true;
                break;
            case EConditionElement.LogicModule:
                Items.AddRange(manager.AllDevices.Where(item => item.DeviceType.Mode == EDeviceMode.Reader)
                                      .Select(item => item.LogicalElements.First()));
                IsDevices = true;
                break;
            case EConditionElement.Sgd:
                Items.AddRange(manager.AllDevices.Where(item => item.DeviceType.Mode == EDeviceMode.Sgd)
                                      .Select(item => item.LogicalElements.First()));
                IsDevices = true;
                break;
            // These kinds leave the list empty and both flags false.
            case EConditionElement.Fake:
            case EConditionElement.Gate:
            case EConditionElement.Variable:
                return;
            // Any other kind stops construction with an exception.
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    #endregion
}
