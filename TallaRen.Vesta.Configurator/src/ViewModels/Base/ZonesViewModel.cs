/*
 * Base view model for pages that show a device tree grid next to a tree of logical elements (rays,
 * groups and zones). It remembers which grid last received a non-null selection, and GetSelected
 * uses that to send search, expand/collapse and lighting to the matching GridUpdateService.
 * Selecting a logical element rebuilds derived data (BuildCollection, FreeAddress), and selecting
 * a device sets CurrentPanel. Drag and drop runs in stages: a start handler fills DragElements
 * through overridable OnDrag/OnDragElement, DragOverElement asks ZoneDragAndDropService to update
 * each entry, DropElement passes the accepted entries to that service inside a zone grid update,
 * and CompleteDropElement clears the list. Copy/paste reuses DragElements as its clipboard, and
 * derived classes supply the node filters IsNeedDevice and IsNeedLogicalElement.
 */
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Extensions;
using TallaRen.Vesta.Common.Interfaces.Commands;
using TallaRen.Vesta.Common.UI.Services;
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Configurator.Services;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;
using Avalonia;
using Avalonia.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Zenlavo.AvaloniaUI.Controls;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using System.Collections.ObjectModel;
using Avalonia.Interactivity;

namespace TallaRen.Vesta.Configurator.ViewModels.Base;

/// <summary>
/// Базовая модель представления для страниц с шлейфами и зонами.
/// </summary>
public abstract partial class ZonesViewModel : ElementNavBarViewModel, IAddElement, IRemoveElement, IEditElement, ICopyPasteDragElement, ILightElement, ISearch, IChangeStateNode
{
    /// <summary>
    /// Сервис элементов.
    /// </summary>
    protected readonly IElementService ElementService;

    /// <summary>
    ///     Конструктор.
    /// </summary>
    protected ZonesViewModel(IElementService elementService, IRepositoryManager manager) : base(manager)
    {
        // Every collection is created empty here, so bindings and the Clear/AddRange calls below
        // never meet null.
        DragElements = new ObservableCollection<DragInfos>();
        ElementService = elementService;
        FreeAddress = new ObservableCollection<string>();
        FireDevices = new ObservableCollection<Device>();
        AttentionDevices = new ObservableCollection<Device>();
        DefectDevices = new ObservableCollection<Device>();
        SelectedDevices = new ObservableCollection<Device>();
        SelectedLogicalElements = new ObservableCollection<LogicalElement>();
        Groups = new ObservableCollection<Group>();
        FilteredGroups = new ObservableCollection<Group>();
        // Each grid has its own update service, and Search, expand/collapse and editing choose
        // between them.
        DeviceGridUpdateService = new GridUpdateService();
        ZoneGridUpdateService = new GridUpdateService();
    }

    /// <summary>
    /// Перетаскиваемые устройства.
    /// </summary>
    public ObservableCollection<DragInfos> DragElements { get; }

    /// <summary>
    ///     Выбранное устройство.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(LightElementCommand))]
    [NotifyPropertyChangedFor(nameof(IsVisibleExternalDevicesCount))]
    private Device? selectedDevice;

    /// <summary>
    /// Set in OnSelectedDeviceChanged to whether any device is selected.
    /// </summary>
    [ObservableProperty]
    private bool isVisibleExternalDevicesCount;
    
    /// <summary>
    ///     Панель, где находится выбранное устройство.
    /// </summary>
    [ObservableProperty]
    private Panel? currentPanel;

    /// <summary>
    ///     Выбранный логический элемент.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(AddElementCommand), nameof(RemoveElementCommand), nameof(AddGroupElementCommand),
        nameof(EditElementCommand), nameof(LightElementCommand), nameof(CopySettingsElementCommand), nameof(PasteSettingsElementCommand))]
    private LogicalElement? selectedLogicalElement;

    [ObservableProperty]
    private bool willCopySettings;

    /// <summary>
    /// Set to true by a non-null device selection and to false by a non-null logical element
    /// selection. Clearing either selection leaves it as it was, so GetSelected keeps pointing at
    /// the last grid used.
    /// </summary>
    private bool isDeviceGridFocused;

    [ObservableProperty]
    private bool hintVisible;

    /// <summary>
    /// Set in DragDeviceStart to 35 per dragged entry, so three dragged devices give 105.
    /// </summary>
    [ObservableProperty]
    private double hintHeight;

    /// <summary>
    ///     Все устройства.
    /// </summary>
    public ObservableCollection<Device> Devices => Manager.AllDevices;

    /// <summary>
    ///     Все логические элементы.
    /// </summary>
    public ObservableCollection<LogicalElement> LogicalElementsCollection => Manager.AllLogicalElements;

    /// <summary>
    /// Доступные адреса для добавления зон.
    /// </summary>
    public ObservableCollection<string> FreeAddress { get; set; }

    /// <summary>
    ///     Сработавшие устройства.
    /// </summary>
    public ObservableCollection<Device> FireDevices { get; set; }

    /// <summary>
    ///     Неисправные устройства.
    /// </summary>
    public ObservableCollection<Device> AttentionDevices { get; set; }

    /// <summary>
    ///     Устройства с ошибками.
    /// </summary>
    public ObservableCollection<Device> DefectDevices { get; set; }

    /// <summary>
    ///     Выбранные устройства.
    /// </summary>
    public ObservableCollection<Device> SelectedDevices { get; set; }

    /// <summary>
    ///     Выбранные логические элементы.
    /// </summary>
    public ObservableCollection<LogicalElement> SelectedLogicalElements { get; set; }

    /// <summary>
    ///     Группы.
    /// </summary>
    public ObservableCollection<Group> Groups { get; set; }

    /// <summary>
    ///     Стартовый набор отфильтрованных групп.
    /// </summary>
    public ObservableCollection<Group> FilteredGroups { get; set; }

    /// <summary>
    ///     Прикрепляемое/открепляемое состояние грида устройств.
    /// </summary>
    public GridUpdateService DeviceGridUpdateService { get; }

    /// <summary>
    ///     Прикрепляемое/открепляемое состояние грида зон.
    /// </summary>
    public GridUpdateService ZoneGridUpdateService { get; }

    /// <summary>
    /// Перестроить коллекцию.
    /// </summary>
    protected virtual void BuildCollection(LogicalElement element)
    {
    }
    
    /// <summary>
    /// Выполнить изменение настроек выхода.
    /// </summary>
    [RelayCommand]
    private Task EditExitSetting()
        => SelectedLogicalElement?.Device is AMKDevice device ? ElementService.EditExitSettings(device) : Task.CompletedTask;

    /// <summary>
    /// The list is cleared and then refilled, and a null result from the helper leaves it empty
    /// rather than stale.
    /// </summary>
    private void BuildFreeAddress(LogicalElement element)
    {
        FreeAddress.Clear();
        FreeAddress.AddRange(LogicalElementHelper.BuildFreeAddressList(element) ?? new List<string>());
    }

    /// <summary>
    ///     Команда перехода на вид добавления зоны.
    /// </summary>
    public virtual Task OnShowAddElementCommandExecuted()
    {
        // The default does nothing, and derived pages override it to open the add view.
        return Task.CompletedTask;
    }

    /// <summary>
    ///     Выполнить проверку перехода на вид добавления зоны.
    /// </summary>
    /// <returns>Не достигнут ли максимум зон на панели.</returns>
    public bool CanAddElementViewCommandExecute()
    {
        // Climbs to the nearest panel ancestor, and with no selection or no panel above it adding
        // is refused.
        var panel = GetLogicalPanelParent(SelectedLogicalElement);
        if (panel?.Device is Panel p)
        {
            return CheckPanelZonesCount(p);
        }

        return false;
    }

    private static bool CheckPanelZonesCount(Panel panel)
    {
        // Non-general groups and radial rays share one limit of 255. For example, 200 such groups
        // and 54 radial rays give 254 and allow one more, while one more radial ray makes 255 and
        // blocks adding.
        return panel.Groups.Count(item => !item.IsGeneralGroup) + panel.Rays.Count(item => item.ERayType == ERayType.Radial) < 255;
    }

    /// <summary>
    ///     Найти панель в структуре логических элементов.
    /// </summary>
    /// <param name="checkedElement">Проверяемый элемент.</param>
    /// <returns>Результат проверки.</returns>
    protected static LogicalElement? GetLogicalPanelParent(LogicalElement? checkedElement)
    {
        // A null element ends the climb at the root of the tree without finding a panel.
        if (checkedElement == null)
        {
            return null;
        }

        if (checkedElement.Device is Panel)
        {
            return checkedElement;
        }

        // Checking the parent here returns the same element the recursive call would return, only
        // one level sooner.
        if (checkedElement.Parent?.Device is Panel)
        {
            return checkedElement.Parent;
        }

        return GetLogicalPanelParent(checkedElement.Parent);
    }

    /// <summary>
    ///     Возможно ли удалить логический элемент.
    /// </summary>
    /// <returns>Результат проверки.</returns>
    public virtual bool CanRemoveElementViewCommandExecute()
    {
        // The default allows removal, and derived pages can narrow this.
        return true;
    }

    /// <summary>
    ///     Команда перехода на вид удаления логического элемента.
    /// </summary>
    public virtual void OnShowRemoveElementCommandExecuted()
    {
        // Link counts on every panel are refreshed before the removal view opens, and null panel
        // entries are skipped.
        foreach (var panel in Manager.Panels)
        {
            panel?.UpdateLinkCount();
        }
    }

    /// <summary>
    /// Строка удаления.
    /// </summary>
    public string RemoveString => ResManager.Remove;

    /// <summary>
    ///     Команда перехода на вид редактирования логического элемента.
    /// </summary>
    public Task OnShowEditElementCommandExecuted()
    {
        // The zone grid service is passed so the editor can update the zone grid it edits.
        return ElementService.EditLogicalElement(SelectedLogicalElement, ZoneGridUpdateService);
    }

    /// <summary>
    ///     Выполнить проверку перехода на вид редактирования логического элемента.
    /// </summary>
    /// <returns>Результат проверки</returns>
    public bool CanEditElementCommandExecute()
    {
        // A ray can always be edited. A non-ray element needs a non-null group that is not the
        // general group, and a null selection gives false.
        return SelectedLogicalElement is { Ray: null, Group.IsGeneralGroup: false } or { Ray: not null };
    }

    /// <summary>
    ///     Возможно ли выделить элемент.
    /// </summary>
    public bool CanLightElement => IsLight || //уже выделям - сможем снять выделение
                                   (SelectedDevice is { } device && !device.Type.IsNoDragDeviceInZone() &&
                                                !device.Type.IsAMPC() && device.DeviceType.Mode != EDeviceMode.Off) ||
                                   SelectedLogicalElement is
                                   { Group.IsGeneralGroup: false } or
                                   { Ray: not null } or
                                   {
                                       // This alternative needs a non-null Device. An element with
                                       // no ray, a general group and no device, or a device whose
                                       // mode is Off, matches none of the three patterns.
                                       Device.DeviceType.Mode: not EDeviceMode.Off
                                   }; //чтобы не перемещить фокус, когда выделен устройство и происходит переход на логику через F5

    /// <summary>
    ///     Обработать выделение.
    /// </summary>
    protected override void LightElement()
    {
        // The selection is read before the base call, so the branch below follows what was
        // selected when lighting was toggled.
        var selectedEntity = GetSelected();
        base.LightElement();
        // Turning lighting off leaves both selections as they are.
        if (!IsLight)
        {
            return;
        }

        switch (selectedEntity)
        {
            case Device:
                // A lit device moves the logical grid to the first lit element its filter accepts,
                // or to null if none is accepted.
                SelectedLogicalElement = (LogicalElement?)Entity.GetLightElements()
                    .FirstOrDefault(item => item is LogicalElement logicalElement && IsNeedLogicalElement(logicalElement));
                return;
            case LogicalElement:
                SelectedDevice = (Device?)Entity.GetLightElements()
                    .FirstOrDefault(item => item is Device device && IsNeedDevice(device));
                break;
        }
    }

    // Вызов поиска по видимым гридам
    public void Search()
    {
        // The search panel opens on whichever grid GetSelected points to.
        if (GetSelected() is LogicalElement)
        {
            ZoneGridUpdateService.SwitchSearchPanelState();
        }
        else
        {
            DeviceGridUpdateService.SwitchSearchPanelState();
        }
    }

    /// <summary>
    /// Обновить коллекцию.
    /// </summary>
    public override void RefreshCollection()
    {
        // Derived data for the current logical element is rebuilt before the base refresh runs.
        BuildCollection(SelectedLogicalElement!);
        base.RefreshCollection();
    }

    /// <summary>
    /// Очистить таблицу выбранных элементов.
    /// </summary>
    internal override void ClearGridsSelection()
    {
        // Setting the selections to null does not reset isDeviceGridFocused, because the change
        // handlers ignore null for that flag.
        SelectedDevices.Clear();
        SelectedDevice = null;

        SelectedLogicalElements.Clear();
        SelectedLogicalElement = null;
    }

    public override Entity? GetSelected()
    {
        return isDeviceGridFocused ? SelectedDevice : SelectedLogicalElement;
    }

    /// <summary>
    /// Expanding, like collapsing below, applies only to the grid that GetSelected points to.
    /// </summary>
    public void OnExpandAllNodes()
    {
        if (GetSelected() is LogicalElement)
        {
            ZoneGridUpdateService.ExpandAllNodes();
        }
        else
        {
            DeviceGridUpdateService.ExpandAllNodes();
        }
    }

    public void OnCollapseAllNodes()
    {
        if (GetSelected() is LogicalElement)
        {
            ZoneGridUpdateService.CollapseAllNodes();
        }
        else
        {
            DeviceGridUpdateService.CollapseAllNodes();
        }
    }

    /// <summary>
    /// Нужно ли выделить элемент.
    /// </summary>
    public virtual bool IsNeedDevice(Device device)
    {
        // Returning false by default hides every device node in CustomNodeFilter and makes
        // lighting find no device until a page overrides it.
        return false;
    }

    /// <summary>
    /// Нужно ли выделить элемент.
    /// </summary>
    public virtual bool IsNeedLogicalElement(LogicalElement logicalElement)
    {
        // Returning false by default hides every logical element node and makes lighting find none
        // until a page overrides it.
        return false;
    }

    /// <summary>
    /// Начать перетаскивания устройства.
    /// </summary>
    [RelayCommand]
    private void DragDeviceStart(TreeListStartDragEventArgs e)
    {
        // Leftovers from an earlier drag are removed first, and OnDrag decides which nodes
        // actually join the drag.
        DragElements.Clear();
        e.Nodes.Select(item => item.Content).ForEach(OnDrag);
        if (DragElements.Any())
        {
            e.Effects = DragDropEffects.Move;
            // The hint grows with the number of dragged entries.
            HintHeight = DragElements.Count * 35;
        }
        else
        {
            e.Effects = DragDropEffects.None;
        }

        // The event is marked handled even when nothing can be dragged.
        e.Handled = true;
    }
    
    /// <summary>
    /// Обработать перетаскивания устройства.
    /// </summary>
    protected virtual void OnDrag(object item)
    {
       
    }

    /// <summary>
    /// Пункты выпадающего меню.
    /// </summary>
    public List<MenuItem> MenuItemsDevice =>
    [
        CopyDragElementItem, ExpandAllNodesItem, CollapseAllNodesItem
    ];

    /// <summary>
    /// Обработать сброс элемента.
    /// </summary>
    [RelayCommand]
    private void DropElement(TreeListDragEventArgs e)
    {
        // Drops land only on logical element nodes, and only the dragged entries the service
        // accepts for that target are passed on.
        if (e.TargetNode?.Content is LogicalElement element)
        {
            var dragElements = DragElements
                .Where(item => IsElementDrop(item.Element, element)).ToList();

            if (dragElements.Count > 0)
            {
                OnDropElements(dragElements.Select(item => item.Element).ToList(), element);
            }
        }

        e.Handled = true;
    }

    private void OnDropElements(List<Entity> dragElements, LogicalElement element)
    {
        // Selection is set to null before the target so the change handler runs even when the
        // target was already selected, which rebuilds its collections and free addresses after the
        // drop. The null step itself returns early in the handler.
        ZoneGridUpdateService.UpdateData(()  =>
        {
            ZoneDragAndDropService.OnDropElements(dragElements, element);
            
            SelectedLogicalElement = null;
            SelectedLogicalElements.Clear();
            SelectedLogicalElement = element;
            SelectedLogicalElements.Add(element);
        });
    }

    /// <summary>
    /// Each derived page supplies the rules for which entities may be dropped and how.
    /// </summary>
    protected abstract IZoneDragAndDropService ZoneDragAndDropService { get; }

    /// <summary>
    /// Начать перетаскивание элемента.
    /// </summary>
    [RelayCommand]
    private void DragStartElement(TreeListStartDragEventArgs e)
    {
        // Works like DragDeviceStart but for nodes of the logical grid, and sets no hint height.
        DragElements.Clear();
        e.Nodes.Select(item => item.Content).ForEach(OnDragElement);
        e.Effects = DragElements.Any()
            ? DragDropEffects.Move
            : DragDropEffects.None;
        e.Handled = true;
    }
    
    /// <summary>
    /// Обработать перетаскивание элемента.
    /// </summary>
    protected virtual void OnDragElement(object item)
    {
        
    }

    /// <summary>
    /// Обновить перетаскивание зоны.
    /// </summary>
    [RelayCommand]
    private void DragOverElement(TreeListDragEventArgs e)
    {
        // Every drop position is forced to After, so nodes are never placed before or inside the
        // target.
        if (e.DropPosition != DropPosition.After)
        {
            e.DropPosition = DropPosition.After;
        }

        // Each entry's drop state is recomputed against the node under the cursor, and the move is
        // allowed if any entry can drop there.
        DragElements.ForEach(item => ZoneDragAndDropService
            .UpdateDragInfo(item, e.TargetNode?.Content));

        e.Effects = DragElements.Any(item => item.IsElementDrop)
            ? DragDropEffects.Move
            : DragDropEffects.None;
    }

    /// <summary>
    /// Завершить перетаскивание зоны.
    /// </summary>
    [RelayCommand]
    private void CompleteDropElement(TreeListCompleteDragDropEventArgs e)
    {
        // DragElements is cleared after a drop or cancel, and a change of SelectedLogicalElement
        // is announced again.
        DragElements.Clear();
        OnPropertiesChanged(nameof(SelectedLogicalElement));
        e.Handled = true;
    }

    /// <summary>
    /// Относится ли элемент к перетаскиванию.
    /// </summary>
    private bool IsElementDrop(Entity entity, LogicalElement logicalElement)
    {
        return ZoneDragAndDropService.IsElementDrop(entity, logicalElement);
    }

    /// <summary>
    /// Команда копирования перетаскивания элемента.
    /// </summary>
    public void OnCopyDragElement()
    {
        // Copying fills the same DragElements list from the selected devices, using the OnDrag
        // rules, so a later paste behaves like a drop.
        DragElements.Clear();
        SelectedDevices.ForEach(OnDrag);
    }

    /// <summary>
    /// Выполнить проверку на копирования перетаскивания элемента.
    /// </summary>
    public bool CanCopyDragElement()
    {
        return SelectedDevices.Any();
    }

    /// <summary>
    /// Вставить перетаскивания элемента.
    /// </summary>
    public void OnPasteDragElement()
    {
        // Only entries accepted for the selected logical element are pasted, through the same path
        // as a drop.
        OnDropElements(DragElements
            .Where(item => IsElementDrop(item.Element, SelectedLogicalElement!))
            .Select(item => item.Element).ToList(), SelectedLogicalElement!);

        OnPropertiesChanged(nameof(SelectedLogicalElement));
    }

    /// <summary>
    /// Выполнить проверку на вставку перетаскивания элемента.
    /// </summary>
    public bool CanPasteDragElement()
    {
        // Pasting is allowed only if at least one copied entry is accepted by the selected logical
        // element.
        return DragElements.Any() && DragElements.FirstOrDefault(item => IsElementDrop(item.Element, SelectedLogicalElement!)) != null;
    }
    
    /// <summary>
    /// Инициализация страницы.
    /// </summary>
    [RelayCommand]
    private void Loaded()
    {
        // Both grids reload first. When lighting is on, the first lit device and then the first
        // lit logical element that pass the filters are selected. A found element therefore leaves
        // the logical grid as the focus.
        DeviceGridUpdateService.RefreshData();
        ZoneGridUpdateService.RefreshData();
        if (!IsLight)
        {
            return;
        }

        SelectedDevice = Entity.GetLightElements()
            .FirstOrDefault(
                item => item is Device device && IsNeedDevice(device)) as Device;

        SelectedLogicalElement = Entity.GetLightElements()
            .FirstOrDefault(
                item => item is LogicalElement logicalElement && IsNeedLogicalElement(logicalElement)) as LogicalElement;
    }

    [RelayCommand]
    private void CustomNodeFilter(TreeListCustomNodeFilterEventArgs e)
    {
        // The filter can only hide nodes: a node the grid already hid stays hidden, and other
        // content keeps the grid's decision.
        e.Visible = e.Node.Content switch
        {
            Device d => IsNeedDevice(d) && e.Visible,
            LogicalElement el => IsNeedLogicalElement(el) && e.Visible,
            _ => e.Visible
        };
    }

    [RelayCommand]
    private void TreeListCellValueChanged(TreeListCellValueChangedEventArgs e)
    {
        // Only device rows with a previous value are handled.
        if (e.Node.Content is not Device device || e.OldValue == null)
        {
            return;
        }

        // The handler is chosen by the type of the new value, and focus is cleared after each
        // update. Values of any other type change nothing here.
        switch (e.Value)
        {
            case ETypeEntry:
                EditCellValueChanging.OnUpdateTypeEntry(e.OldValue, e.Value, device, Manager);
                DeviceGridUpdateService.ClearFocus();
                break;
            case EEntryTypeSignal:
                EditCellValueChanging.OnUpdateEntrySignal(e.OldValue, e.Value, device, Manager);
                DeviceGridUpdateService.ClearFocus();
                break;
            case EExitTypeSignal:
                EditCellValueChanging.OnUpdateExitSignal(e.OldValue, e.Value, device, Manager);
                DeviceGridUpdateService.ClearFocus();
                break;
        }
    }

    [RelayCommand]
    private void RowDoubleClick(RoutedEventArgs e)
    {
        if (SelectedLogicalElement == null)
            return;

        // A double click opens the editor only from the Name column, and it does nothing without a
        // selected element.
        if (ZoneGridUpdateService.GetFocusedColumn()?.FieldName == "Name")
        {
            EditElementCommand.Execute(null);
        }

        e.Handled = true;
    }

    partial void OnSelectedDeviceChanged(Device? value)
    {
        // Only a non-null device moves the focus to the device grid.
        if (value != null)
        {
            isDeviceGridFocused = true;
        }

        IsVisibleExternalDevicesCount = SelectedDevice != null;
        // A panel is its own current panel, and any other device uses its ParentPanel.
        CurrentPanel = SelectedDevice switch
        {
            null => null,
            Panel panel => panel,
            _ => SelectedDevice.ParentPanel
        };
    }

    partial void OnSelectedLogicalElementChanged(LogicalElement? value)
    {
        // Clearing the selection keeps the previous name, collections and free addresses.
        if (value == null)
        {
            return;
        }

        isDeviceGridFocused = false;
        ElementName = value.Name ?? ResManager.Element;
        BuildCollection(value);
        BuildFreeAddress(value);
    }
}
