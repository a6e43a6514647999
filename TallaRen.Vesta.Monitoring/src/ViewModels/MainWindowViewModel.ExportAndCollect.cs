/*
 * Runs the main window's export, event-collection and device-type commands, plus the step that
 * requests panel types and names after connecting. Each command has a CanExecute predicate, and
 * the collection-changed handlers at the end re-run those predicates when the lists they read
 * change. CollectEvents and CollectDeviceType each work as a toggle: the IsCollectEvent or
 * IsCollectDeviceType flag decides whether a call starts the work or stops it. Exports ask for a
 * path with the main window's storage provider and replace any existing file there, writing CSV, a
 * spreadsheet report or a JSON filter.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Extensions;
using TallaRen.Vesta.Common.UI;
using TallaRen.Vesta.Common.UI.Managers;
using TallaRen.Vesta.Common.UI.Services;
using TallaRen.Vesta.Monitoring.Models;
using TallaRen.Vesta.Monitoring.Models.Base;
using TallaRen.Vesta.Monitoring.Service.Interfaces;
using TallaRen.Vesta.Monitoring.Views;
using TallaRen.Vesta.VestaSdk.Elements.State;
using Avalonia;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Media;
using Avalonia.Platform.Storage;
using CommunityToolkit.Mvvm.Input;
using CsvHelper;
using Zenlavo.AvaloniaUI.Controls;
using Newtonsoft.Json;

namespace TallaRen.Vesta.Monitoring.ViewModels;

internal sealed partial class MainWindowViewModel : ViewModelBase
{
    /// <summary>
    /// Handles at most one panel per call, and types come before names: while any panel still lacks
    /// its type request, no name is requested. The panel is flagged before its request goes out, so
    /// the next call skips it and moves on to another panel.
    /// </summary>
    private void CollectElementsInfoOnStart()
    {
        if (!IsConnect)
        {
            return;
        }

        if (this.getElementsTypesOnConnection)
        {
            var panelElement = this.Elements
                .FirstOrDefault(item => item is PanelElement e && !e.IsCollectType) as PanelElement;
            if (panelElement is not null)
            {
                panelElement.IsCollectType = true;
                panelElement.GetDeviceType(this.SDK);
                return;
            }
        }

        if (this.getElementsNamesOnConnection)
        {
            var panelElement = this.Elements
                .FirstOrDefault(item => item is PanelElement e && !e.IsCollectName) as PanelElement;
            if (panelElement is null)
            {
                return;
            }

            panelElement.IsCollectName = true;
            panelElement.UpdateName(this.SDK);
            this.SDK.UpdateElementsName(panelElement.Address);
        }
    }

    [RelayCommand(CanExecute = nameof(CanChangeAutoRequestOptions))]
    private async Task OpenAutoRequestOptions()
    {
        var vm = new AutoRequestOptionsViewModel(this.getElementsNamesOnConnection, this.getElementsTypesOnConnection);
        // The returned tuple is (names, types), the same order as the view model's constructor
        // arguments, so the two flags must not be swapped.
        var (getElementsNamesOnConnection, getElementsTypesOnConnection) = await ActionManager
            .ExecuteAndReturnResult<(bool, bool)>(
                EActionManager.MessageBox,
                new AutoRequestOptionsWindow { DataContext = vm });

        this.getElementsNamesOnConnection = getElementsNamesOnConnection;
        this.getElementsTypesOnConnection = getElementsTypesOnConnection;
    }

    /// <summary>
    /// The auto-request options can only be changed while disconnected.
    /// </summary>
    public bool CanChangeAutoRequestOptions() => !this.IsConnect;

    [RelayCommand(CanExecute = nameof(CanUnselect))]
    private void OnUnselect()
    {
        this.SelectedEvent = null;
        this.SelectedArchiveEvent = null;
    }

    private bool CanUnselect() => this.SelectedEvent is not null;

    public string CollectEventContent => this.IsCollectEvent
            ? ResManager.StopCollectEvents
            : ResManager.CollectEvents;

    public IImage CollectEventsGlyph => this.IsCollectEvent
            ? Icons.Command.StopCollectEvents
            : Icons.Command.CollectEvents;

    [RelayCommand(CanExecute = nameof(CanExportArchiveEvents))]
    private async Task OnExportArchiveEvents()
    {
        if (Application.Current?.ApplicationLifetime is not IClassicDesktopStyleApplicationLifetime lifetime)
        {
            return;
        }

        var window = lifetime.MainWindow;
        if (window is null)
        {
            return;
        }

        var storageProvider = window.StorageProvider;

        var options = new FilePickerSaveOptions
        {
            Title = "Save to CSV",
            FileTypeChoices = new[]
                {
                    new FilePickerFileType("CSV files(*.csv)") { Patterns = new[] { "*.csv" } },
                },
        };
        var file = await storageProvider.SaveFilePickerAsync(options);

        if (file is null)
        {
            return;
        }

        var filename = file.Path.LocalPath;

        // The existing file is deleted first because FileMode.OpenOrCreate does not truncate.
        // Without this, bytes left over from a longer old file would remain after the new CSV.
        if (File.Exists(filename))
        {
            File.Delete(filename);
        }

        await using var writer = new StreamWriter(
            new FileStream(filename, FileMode.OpenOrCreate),
            Encoding.UTF8);

        // CurrentCulture makes the delimiter and number formats follow the user's locale. Passing
        // false for leaveOpen lets disposing the CsvWriter also close the StreamWriter.
        await using var csv = new CsvWriter(writer, CultureInfo.CurrentCulture, false);
        csv.Context.RegisterClassMap<FooEvent>();
        await csv.WriteRecordsAsync(this.ArchiveEvents);
    }

    private bool CanExportArchiveEvents() => this.ArchiveEvents.Any();

    [RelayCommand(CanExecute = nameof(CanCollectEvents))]
    private async Task CollectEvents()
    {
        // A second invocation while loading stops it instead, which is why CanCollectEvents also
        // allows IsCollectEvent.
        if (this.IsCollectEvent)
        {
            this.SDK.StopLoadEvent();
            this.IsCollectEvent = false;
            return;
        }

        this.collectEvent.Description = string.Format(ResManager.CollectEventsFromPanel,
            this.SelectedElement.AddressString,
            this.SelectedElement.Name);

        // The dialog is bound to the shared collectEvent, so its count or date choices are read
        // straight from that object after the dialog closes.
        var vm = new CollectEventWindow { DataContext = this.collectEvent };
        var isOk = await ActionManager.ExecuteAndResult(EActionManager.MessageBox, vm);
        if (isOk is false)
        {
            return;
        }

        // Clearing before the start means the list only holds events from this load.
        this.ArchiveEvents.Clear();
        if (this.collectEvent.IsCollectCount)
        {
            this.SDK.StartLoadEvent(this.SelectedElement.Address, this.collectEvent.Count);
        }
        else
        {
            // Date drops the time of day, so loading starts from midnight of the chosen day.
            this.SDK.StartLoadEvent(this.SelectedElement.Address, this.collectEvent.DateTime.Date);
        }

        this.State = EMonitoringState.AlarmCleaning;
    }

    private bool CanCollectEvents()
    {
        // Allowed while a load is running, so it can be stopped, or when connected, and only for a
        // panel whose Serial, parsed as an integer, is at least 10300000. For example, "10300000"
        // passes and "10299999" fails.
        return (this.IsCollectEvent || this.State == EMonitoringState.Connected) &&
               this.SelectedElement is PanelElement e &&
               Convert.ToInt32(e.Serial) >= 10300000;
    }

    [RelayCommand(CanExecute = nameof(CanSaveDeviceStatesReport))]
    private async Task SaveDeviceStatesReport()
    {
        if (Application.Current?.ApplicationLifetime is not IClassicDesktopStyleApplicationLifetime lifetime)
        {
            return;
        }

        var window = lifetime.MainWindow;
        if (window is null)
        {
            return;
        }

        var storageProvider = window.StorageProvider;

        var options = new FilePickerSaveOptions
        {
            Title = "Save to XLSX",
            SuggestedFileName = "Отчет по статусам_" + DateTime.Now.ToString("dd.MM.yyyy_HH-mm-ss") + ".xlsx",
            FileTypeChoices = new[]
                {
                    new FilePickerFileType("XLSX files(*.xlsx)") { Patterns = new[] { "*.xlsx" } },
                },
        };
        var file = await storageProvider.SaveFilePickerAsync(options);

        if (file is null)
        {
            return;
        }

        var filename = file.Path.LocalPath;

        // Unlike the CSV export, file errors here are caught: they are logged with the stack trace
        // and shown to the user, and the command does not fault.
        try
        {
            if (File.Exists(filename))
            {
                File.Delete(filename);
            }

            this.GridUpdateServiceElements.ExportToFile(filename);
        }
        catch (Exception exception)
        {
            App.Logger.Error(exception.Message + Environment.NewLine + exception.StackTrace);
            await Ask.FailedAsync("Не удалось сохранить отчёт: " + exception.Message);
        }
    }

    private bool CanSaveDeviceStatesReport() => this.IsConnect && this.State == EMonitoringState.Connected;

    /// <summary>
    /// AllowConcurrentExecutions lets the second, stopping invocation run while the first is still
    /// awaiting its background loop.
    /// </summary>
    [RelayCommand(CanExecute = nameof(CanCollectDeviceType), AllowConcurrentExecutions = true)]
    private async Task CollectDeviceType()
    {
        if (this.IsCollectDeviceType)
        {
            this.SDK.StopLoadDeviceType();
            this.IsCollectDeviceType = false;
            return;
        }

        // Holds the addresses of the selected top-level elements (those with no ParentId), which
        // are used to skip their selected children.
        var parents = this.SelectedElements.Where(el => string.IsNullOrEmpty(el.ParentId)).Select(el => el.Address)
            .ToHashSet();
        // Keeps top-level elements and drops a DeviceElement whose panel is also selected, so it
        // is not requested twice. For example, selecting panel A and a device on A leaves only A,
        // while a device on an unselected panel B is kept. Children that are not DeviceElement are
        // always kept.
        var targetElements = this.SelectedElements.Where(el =>
        {
            if (string.IsNullOrEmpty(el.ParentId))
            {
                return true;
            }

            return el is not DeviceElement e || parents.Contains(e.PanelAddress) is false;
        }).ToList();

        this.IsCollectDeviceType = true;
        await Task.Run(() =>
        {
            // TakeWhile checks the flag before each element, so a stop takes effect after the
            // element in progress. Elements not implementing IGetDeviceType are skipped.
            foreach (var vestaElement in targetElements.TakeWhile(_ => this.IsCollectDeviceType))
            {
                (vestaElement as IGetDeviceType)?.GetDeviceType(this.SDK);
            }
        });
        // Reset after either a normal finish or a stop, so the next invocation starts a new run.
        this.IsCollectDeviceType = false;
    }

    private bool CanCollectDeviceType() => IsCollectDeviceTypeEnable &&
                                           (this.IsCollectDeviceType || this.State == EMonitoringState.Connected);

    public bool VisibleCollectDeviceType => this.IsCollectDeviceType is false && IsCollectDeviceTypeEnable;

    /// <summary>
    /// Every selected element must implement IGetDeviceType. A panel whose serial falls in the
    /// range 10200000 to 10299999 disables the command. An empty selection passes, because All
    /// returns true on no items.
    /// </summary>
    private bool IsCollectDeviceTypeEnable =>
        this.SelectedElements.All(el => el is IGetDeviceType && (el is not PanelElement p ||
                                                                 Convert.ToInt32(el.Serial) < 10200000 ||
                                                                 Convert.ToInt32(el.Serial) >= 10300000));

    /// <summary>
    /// The start and stop entries all execute CollectDeviceTypeCommand, which toggles, so the stop
    /// entry works by re-invoking it. Each getter builds a new Command instance.
    /// </summary>
    private Command GetDevicesTypeSystemCommandElement => new(
        Of: ResManager.GetDevicesTypeSystem,
        With: ResManager.GetDevicesTypeSystemDescription,
        WithImage: Icons.Command.GetDevicesTypeSystem,
        Execute: this.CollectDeviceTypeCommand,
        AffectedStates: [ECommandType.Connected],
        CommandKind: ECommandKind.Request);

    private Command GetDevicesTypeCommandElement => new(
        Of: ResManager.GetDeviceType,
        With: ResManager.GetDeviceTypeDescription,
        WithImage: Icons.Command.GetDevicesType,
        Execute: this.CollectDeviceTypeCommand,
        AffectedStates: [],
        CommandKind: ECommandKind.Request);

    public Command StopGetDevicesTypeSystem => new(
        Of: ResManager.StopGetDevicesTypeSystem,
        With: ResManager.GetDevicesTypeSystemDescription,
        WithImage: Icons.Command.StopGetDevicesTypeSystem,
        Execute: this.CollectDeviceTypeCommand,
        AffectedStates: [ECommandType.Connected],
        CommandKind: ECommandKind.Request);

    private bool CanExportFilter() => this.Elements.Any(item => item.Hide);

    [RelayCommand(CanExecute = nameof(CanExportFilter))]
    private async Task OnExportFilter()
    {
        if (Application.Current?.ApplicationLifetime is not IClassicDesktopStyleApplicationLifetime lifetime)
        {
            return;
        }

        var window = lifetime.MainWindow;
        if (window is null)
        {
            return;
        }

        var result = await MxMessageBox.ShowAsync(

            window,
            ResManager.AreYouSure,
            string.Empty,
            MessageBoxButtons.YesNo,
            MessageBoxIcon.Question);

        if (result is not MessageBoxResult.Yes)
        {
            return;
        }

        bool saveText = false;
        // The descriptions question is only asked when at least one element has TextForLoaded
        // text.
        if (this.Elements.Any(item => !string.IsNullOrEmpty(item.TextForLoaded)))
        {
            var resSave = await MxMessageBox.ShowAsync(

                window,
                ResManager.IsSaveDescriptions,
                string.Empty,
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Information);

            saveText = resSave == MessageBoxResult.Yes;
        }

        var storageProvider = window.StorageProvider;

        var options = new FilePickerSaveOptions
        {
            Title = "Сохранение файла шаблона фильтра Melradex Vesta",
            FileTypeChoices = new[]
                {
                    new FilePickerFileType("Файл шаблона фильтра Melradex Vesta(*.pol)")
                    {
                        Patterns = new[] { "*.pol" },
                    },
                },
        };

        var file = await storageProvider.SaveFilePickerAsync(options);

        if (file is null)
        {
            return;
        }

        var filename = file.Path.LocalPath;

        if (File.Exists(filename))
        {
            File.Delete(filename);
        }

        await using var write = new StreamWriter(filename);
        // VisibleNodes takes the Ids of the elements whose Hide flag is set, and is serialized
        // with Newtonsoft.Json as the file's whole content.
        var filter = new Filter
        {
            VisibleNodes = this.Elements.Where(item => item.Hide).Select(item => item.Id).ToList(),
        };

        if (saveText)
        {
            // Pairs each element Id with its TextForLoaded text, for elements that have non-empty
            // text.
            filter.VisibleNodesForLoaded =
                this.Elements.Where(item => !string.IsNullOrEmpty(item.TextForLoaded))
                    .Select(item => (item.Id, item.TextForLoaded)).ToList();
        }

        await write.WriteAsync(JsonConvert.SerializeObject(filter));

        return;
    }

    private bool CanImportFilter() => this.IsConnect && this.MonitoringStatus == this.ConnectStatus;

    [RelayCommand]
    private async Task SystemsStates()
    {
        var vm = new SystemsStatesViewModel();
        await ActionManager.ExecuteAndResult(EActionManager.MessageBox,
            new SystemsStatesWindow { DataContext = vm });
    }

    [RelayCommand]
    private async Task CommandsDescription()
    {
        var vm = new CommandsDescriptionViewModel(this.Commands);
        await ActionManager.ExecuteAndResult(EActionManager.MessageBox,
            new CommandsDescriptionWindow { DataContext = vm });
    }

    [RelayCommand]
    private void UpdateComports()
    {
        this.ComPorts.Clear();
        // Replaces the list with the serial port names currently reported by the operating system.
        this.ComPorts.AddRange(SerialPort.GetPortNames().ToList());
    }

    internal void UpdateHideParent()
    {
        // With no selection or no parent, the lookup uses an empty key. Only a parent found in
        // elementsDictionary gets its Hide flag set.
        this.elementsDictionary.TryGetValue(this.SelectedElement?.ParentId ?? string.Empty, out var element);
        if (element is not null)
        {
            element.Hide = true;
        }
    }

    internal void CheckChildren()
    {
        // Marks the selected panel as hidden when any of its direct children in Elements is
        // hidden.
        if (this.SelectedElement is PanelElement && this.Elements.Any(item =>
                item.ParentId == this.SelectedElement.Id && item.Hide))
        {
            this.SelectedElement.Hide = true;
        }
    }

    private void Elements_OnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // These commands read Elements in their predicates, for example ExportFilter checks for
        // hidden items, so the buttons must be re-evaluated after each change.
        this.ResetAllCommand.NotifyCanExecuteChanged();
        this.HideCommand.NotifyCanExecuteChanged();
        this.ClearSelectionsCommand.NotifyCanExecuteChanged();
        this.ExportFilterCommand.NotifyCanExecuteChanged();
    }

    private void Events_OnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        this.ClearEventsCommand.NotifyCanExecuteChanged();
        this.ExportArchiveEventsCommand.NotifyCanExecuteChanged();
    }

    private void SelectedElements_OnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        this.UpdateNameCommand.NotifyCanExecuteChanged();
        // VisibleCollectDeviceType and CanUpdateName are computed, not stored, so their change
        // must be raised by hand when the selection changes.
        this.OnPropertyChanged(nameof(this.VisibleCollectDeviceType));
        this.OnPropertyChanged(nameof(this.CanUpdateName));
        this.CollectDeviceTypeCommand.NotifyCanExecuteChanged();
    }
}
