/*
 * Edits the register list of one Modbus device. The constructor turns the stored registers into
 * numbered rows and fills three pick lists of candidate logical elements. Commands add, remove,
 * reorder, auto-fill and clear rows, and Save writes the rows back to the device's registers by
 * address. Any row or collection change sets NeedSave. NeedSave enables Save and blocks both
 * report exports, so reports are only offered once the rows have been saved.
 */
using Avalonia.Controls;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Extensions;
using TallaRen.Vesta.Common.UI.Services;
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Configurator.Models.Enum;
using TallaRen.Vesta.Configurator.Services;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Configurator.Views.Windows;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using TallaRen.Vesta.Common;
using Zenlavo.AvaloniaUI.Controls;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using TallaRen.Vesta.Vesta.DB;

namespace TallaRen.Vesta.Configurator.ViewModels.Windows;

using ModbusSettings = ValueTuple<bool, bool, bool, bool, bool, bool>;

internal sealed partial class ModbusEditorViewModel : ViewModelBase
{
    /// <summary>
    /// Cap on the row count. Manual add is disabled at this count, and auto-fill stops one below
    /// it.
    /// </summary>
    private const int MaxRegisterCount = 2048;

    /// <summary>
    /// Both CanSave and CanExport read this flag, so the generated setter re-evaluates Save and
    /// both report commands.
    /// </summary>
    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(SaveCommand), nameof(CreateICReportPdfCommand), nameof(CreateICReportXlsxCommand))]
    private bool needSave;

    private readonly IRepositoryManager manager;
    private readonly Modbus modbus;
    private readonly IDialogService dialogService;
    private readonly ICreateReportService createReportService;
    
    private SplashScreenService SplashScreenService { get; } = new();

    public ObservableCollection<ModbusElement> ModbusElements { get; } = new();
    /// <summary>
    /// Pick lists are filled once in the constructor. Auto-fill draws its candidates only from
    /// these lists.
    /// </summary>
    public SilentObservableCollection<LogicalElement> PanelLogicalElements { get; } = new();
    public SilentObservableCollection<LogicalElement> ZoneLogicalElements { get; } = new();
    public SilentObservableCollection<LogicalElement> DeviceLogicalElements { get; } = new();

    public ModbusEditorViewModel(Modbus modbus, IRepositoryManager manager, IDialogService dialogService, ICreateReportService createReportService)
    {
        this.modbus = modbus;
        this.manager = manager;
        this.dialogService = dialogService;
        this.createReportService = createReportService;

        // Rows are numbered from 1 in stored order, and registers without a logical element are
        // skipped without using a number. For example, stored registers 1, 2 and 5, where 2 has no
        // element, become rows 1 and 2.
        var index = 1;
        modbus.ModbusRegisters.ForEach(item =>
        {
            if (item.LogicalElement is null)
                return;

            // Ray or group gives WriteableReadableCoil; otherwise no parent gives
            // AlarmZoneReadableCoil, else Device. GetElementsToAddToModbus repeats this rule, so a
            // change must be made in both places.
            var modbusElement = new ModbusElement
            {
                Address = index,
                Type = item.LogicalElement.Ray is not null || item.LogicalElement.Group is not null
                    ? ERegisterType.WriteableReadableCoil
                    : item.LogicalElement.Parent == null ? ERegisterType.AlarmZoneReadableCoil : ERegisterType.Device,
                LogicalElement = item.LogicalElement
            };
            // The handler is attached after the initializer has run, so building the row does not
            // mark the editor dirty.
            modbusElement.PropertyChanged += ElementOnPropertyChanged;
            ModbusElements.Add(modbusElement);
            index++;
        });

        // Each root device contributes its first logical element. First throws if a device has
        // none.
        PanelLogicalElements.AddRange(manager.AllDevices.Where(item => item.DeviceType.IsRootDevice)
            .Select(item => item.LogicalElements.First())
            .Where(IsNeedLogicalElement));

        // Zone candidates are zone rays and groups that are not the general group, after the
        // shared filter.
        ZoneLogicalElements.AddRange(manager.AllLogicalElements
            .Where(IsNeedLogicalElement)
            .Where(item => item.Ray is { ERayType: ERayType.ZoneRay } || item.Group is { IsGeneralGroup: false }));

        // Devices that are neither root nor fake contribute their first logical element.
        DeviceLogicalElements.AddRange(manager.AllDevices.Where(item =>
                !item.DeviceType.IsRootDevice &&
                !DeviceTypeHelper.IsFakeDevice(item.Type))
            .Select(item => item.LogicalElements.First())
            .Where(IsNeedLogicalElement));
        
        // Subscribed last so that loading rows above leaves NeedSave false.
        ModbusElements.CollectionChanged += OnModbusElementsCollectionChanged;
    }

    private void OnModbusElementsCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        SetNeedSave();
    }

    /// <summary>
    /// Row edits can change IsValidRegister, which CanSave also reads, so every property change
    /// marks the editor dirty and re-checks Save.
    /// </summary>
    private void ElementOnPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        SetNeedSave();
    }

    private void SetNeedSave()
    {
        NeedSave = true;
        SaveCommand.NotifyCanExecuteChanged();
    }

    [RelayCommand(CanExecute = nameof(CanAddAddModbusElement))]
    private void AddModbusElement()
    {
        // The new row takes the next address and has no logical element yet.
        var modbusElement = new ModbusElement { Address = ModbusElements.Count + 1 };
        modbusElement.PropertyChanged += ElementOnPropertyChanged;
        ModbusElements.Add(modbusElement);
        // The row count changed, so the MaxRegisterCount check must run again.
        AddModbusElementCommand.NotifyCanExecuteChanged();
    }

    private bool CanAddAddModbusElement() => ModbusElements.Count < MaxRegisterCount;
    
    [RelayCommand]
    private void RemoveModbusElement(ModbusElement element)
    {
        // Remaining rows are renumbered, and each renumbered row raises PropertyChanged, so the
        // removed row must stop reporting first.
        element.PropertyChanged -= ElementOnPropertyChanged;
        ModbusElements.Remove(element);
        // Closes the gap, for example addresses 1, 3, 4 become 1, 2, 3, so addresses stay equal to
        // position plus one.
        ModbusElements.ForEach((item, num) => item.Address = num + 1);
        AddModbusElementCommand.NotifyCanExecuteChanged();
    }

    [RelayCommand]
    private async Task AutoComplete(Window window)
    {
        // The dialog returns six flags whose meaning is set by GetElementsToAddToModbus.
        var vm = new ModbusEditSettingsViewModel();
        var autoCompleteSettings = await dialogService.ShowDialogWithResult<ModbusSettings>(new ModbusEditSettingsWindow { DataContext = vm }, window);

        // Covers every Modbus device in the repository, including this one's registers as last
        // saved, not its unsaved rows.
        var alreadyAddedLogicalElements = manager.AllDevices.OfType<Modbus>()
            .SelectMany(modbusDevice => modbusDevice.ModbusRegisters)
            .Select(addedRegister => addedRegister.LogicalElement)
            .ToList();
        
        var elements = GetElementsToAddToModbus(alreadyAddedLogicalElements, autoCompleteSettings).ToList();

        if (elements.Any())
        {
            // Handlers are attached before the rows join the collection, so later edits mark the
            // editor dirty.
            foreach (var element in elements)
                element.PropertyChanged += ElementOnPropertyChanged;
            ModbusElements.AddRange(elements);
        }
    }

    /// <summary>
    /// Item1 adds panels, Item2 zone rays, Item3 non-general groups, Item4 entry devices and Item5
    /// exit devices, in that order. Item6 also skips elements already used by any Modbus device.
    /// Elements already in this editor's rows are always skipped.
    /// </summary>
    private IEnumerable<ModbusElement> GetElementsToAddToModbus(IEnumerable<LogicalElement> alreadyAddedLogicalElements, ModbusSettings autoCompleteSettings)
    {
        var collection = new List<ModbusElement>();
        // Numbering continues after the current rows, so with 10 rows the first added element gets
        // address 11.
        var index = ModbusElements.Count + 1;

        var addedElement = ModbusElements.Where(item => item.LogicalElement != null).Select(item => item.LogicalElement).ToList()!;
        var elementsToAdd = new List<LogicalElement>();

        if (autoCompleteSettings.Item1)
        {
            elementsToAdd.AddRange(PanelLogicalElements);
        }

        if (autoCompleteSettings.Item2)
        {
            elementsToAdd.AddRange(ZoneLogicalElements
                .Where(element => element is not null && element.Ray is not null));
        }

        if (autoCompleteSettings.Item3)
        {
            elementsToAdd.AddRange(ZoneLogicalElements
                .Where(element => element is not null && element.Group is not null));
        }

        if (autoCompleteSettings.Item4)
        {
            elementsToAdd.AddRange(DeviceLogicalElements
                .Where(element => element.Device is EntryDevice));
        }

        if (autoCompleteSettings.Item5)
        {
            elementsToAdd.AddRange(DeviceLogicalElements
                .Where(element => element.Device is ExitDevice));
        }

        // The sequence is lazy, so index only grows for rows that pass the filter. Adding stops as
        // soon as index reaches MaxRegisterCount, so auto-fill ends with at most MaxRegisterCount -
        // 1 rows. If the list is already at or past that count, nothing is added.
        foreach (var element in elementsToAdd
                     .TakeWhile(_ => index < MaxRegisterCount).Where(item => !addedElement.Contains(item)
                                                                              && (!autoCompleteSettings.Item6 || autoCompleteSettings.Item6 && !alreadyAddedLogicalElements.Contains(item))))
        {
            // Same type rule as in the constructor.
            collection.Add(new ModbusElement
            {
                Address = index,
                Type = element.Ray is not null || element.Group is not null
                    ? ERegisterType.WriteableReadableCoil
                    : element.Parent == null ? ERegisterType.AlarmZoneReadableCoil : ERegisterType.Device,
                LogicalElement = element
            });
            index++;
        }

        return collection;
    }
    
    [RelayCommand]
    private void Clear()
    {
        // Clearing raises CollectionChanged, which sets NeedSave. A later Save then deletes every
        // stored register, because the row count is zero.
        foreach (var element in ModbusElements)
        {
            element.PropertyChanged -= ElementOnPropertyChanged;
        }
        ModbusElements.Clear();
    }

    [RelayCommand]
    private void UpRegister(ModbusElement element)
    {
        // Swaps addresses with the previous row. Moving the row at 3 up gives it 2, and the row at
        // 2 gets 3. First throws if no row holds the target address, so this relies on addresses
        // matching positions.
        if (element.Address <= 1)
            return;

        var newAddress = element.Address - 1;
        var lastModbusElement = ModbusElements.First(item => item.Address == newAddress);
        lastModbusElement.Address = element.Address;
        element.Address = newAddress;
        
        ModbusElements.Remove(element);
        var index = ModbusElements.IndexOf(lastModbusElement);
        // Reinserting at the neighbour's index places the element just before it, so list order
        // follows the new addresses.
        ModbusElements.Insert(index, element);
    }

    [RelayCommand]
    private void DownRegister(ModbusElement element)
    {
        // The last row cannot move down. Otherwise this mirrors UpRegister.
        if (element.Address == ModbusElements.Count)
            return;

        var newAddress = element.Address + 1;
        var lastModbusElement = ModbusElements.First(item => item.Address == newAddress);
        lastModbusElement.Address = element.Address;
        element.Address = newAddress;

        ModbusElements.Remove(element);
        var index = ModbusElements.IndexOf(lastModbusElement);
        // Inserting after the neighbour keeps list order in step with the swapped addresses.
        ModbusElements.Insert(index + 1, element);
    }
    
    [RelayCommand]
    private async Task Close(Avalonia.Controls.Window window)
    {
        // The prompt appears only when there are valid unsaved changes. Cancel keeps the window open.
        // Yes saves and then closes. Every other result closes without saving.
        if (CanSave())
            switch (Ask.InfoYesNoCancel(ResManager.CloseWithoutSaving, ResManager.SaveLastChanges))
            {
                case MessageBoxResult.None:
                case MessageBoxResult.OK:
                case MessageBoxResult.No:
                case MessageBoxResult.Abort:
                case MessageBoxResult.Retry:
                case MessageBoxResult.Ignore:
                    break;
                case MessageBoxResult.Cancel:
                    return;
                case MessageBoxResult.Yes:
                    // Awaited so that the registers are written and validated before the window
                    // closes.
                    await Save();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        
        window.Close(true);
    }
    
    [RelayCommand(CanExecute = nameof(CanSave))]
    private async Task Save()
    {
        SplashScreenService.ShowSplashScreen();
        await Task.Run(() =>
        {
            // Stored registers whose address lies beyond the last row are deleted from the
            // repository and from the device. For example, 5 stored and 3 rows removes addresses 4
            // and 5. With no rows, all are removed.
            if (modbus.ModbusRegisters.Count > ModbusElements.Count)
            {
                var itemsToRemove = modbus.ModbusRegisters
                    .Where(item => ModbusElements.Count <= 0 || item.Address > ModbusElements.Last().Address).ToList();

                itemsToRemove.ForEach(item =>
                {
                    manager.RemoveRegister(item);
                });

                modbus.ModbusRegisters.RemoveAll(itemsToRemove.Contains);
            }

            ModbusElements.ForEach(item =>
            {
                // Registers are matched by address. A matching register is reused, and only a
                // missing one is created and registered with the manager.
                var modbusRegister = modbus.ModbusRegisters.FirstOrDefault(it => it.Address == item.Address);
                if (modbusRegister == null)
                {
                    modbusRegister = new ModbusRegister { Address = item.Address, Modbus = modbus };
                    modbus.ModbusRegisters.Add(modbusRegister);
                    manager.AddRegister(modbusRegister);
                }

                modbusRegister.LogicalElement = item.LogicalElement!;
            });
        });
        // Validation runs after every register has its logical element assigned.
        modbus.Validate();
        // Clearing the flag is what enables the report commands.
        NeedSave = false;
        SplashScreenService.HideSplashScreen();
    }

    private bool CanSave() => ModbusElements.All(item => item.IsValidRegister) && NeedSave;

    /// <summary>
    /// Reports are built from the saved device, not from the rows, so export needs a non-empty,
    /// valid and saved list.
    /// </summary>
    private bool CanExport => ModbusElements.Any() && ModbusElements.All(item => item.IsValidRegister) && !NeedSave;

    [RelayCommand(CanExecute = nameof(CanExport))]
    private Task CreateICReportPdf(TopLevel window)
    {
        // The PDF and Xlsx commands differ only in output type.
        return createReportService.MakeReportModbus(window, EReportOutputType.Pdf, modbus);
    }
    
    [RelayCommand(CanExecute = nameof(CanExport))]
    private Task CreateICReportXlsx(TopLevel window)
    {
        return createReportService.MakeReportModbus(window, EReportOutputType.Xlsx, modbus);
    }

    [RelayCommand]
    private void CustomSort(TreeListCustomColumnSortEventArgs e)
    {
        // Sorting is delegated to the shared device-grid sorter.
        CustomSortDeviceGrid.CustomSort(e);
    }
    
    /// <summary>
    /// Rays and non-general groups always qualify. Devices must be active, have State set and have
    /// an address.
    /// </summary>
    private static bool IsNeedLogicalElement(LogicalElement element)
    {
        if (element.Ray != null || element.Group != null && !element.Group.IsGeneralGroup)
            return true;

        if (element.Device is not { Active: true, State: true, Address: not null })
            return false;

        // Output, pressure-control and Heifron devices qualify whatever their parent.
        switch (element.Device.DeviceType.Mode)
        {
            case EDeviceMode.Output:
            case EDeviceMode.PressureControl:
            case EDeviceMode.Heifron:
                return true;
        }

        //Инвертированую логику не посылаем, только внутри(гасим в FirmwareSaver)
        return element.Parent?.Ray == null && element.Parent?.GroupDevice is not (EGroupDevice.ControlInverted or EGroupDevice.ResetInverted);
    }
}
