using System;
using System.Collections.ObjectModel;
using TallaRen.Vesta.Monitoring.Models;
using TallaRen.Vesta.Monitoring.Models.Base;
using CommunityToolkit.Mvvm.ComponentModel;
using NLog;
using Avalonia;
using Avalonia.Media;
using Avalonia.Platform.Storage;
using TallaRen.Vesta.VestaSdk;
using TallaRen.Vesta.Common.Extensions;
using TallaRen.Vesta.Common;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.Input;
using Zenlavo.AvaloniaUI.Controls.Editors;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using System.Linq;
using Newtonsoft.Json;
using CsvHelper;
using System.Text;
using Avalonia.Styling;
using System.IO;
using Zenlavo.AvaloniaUI.Controls.TreeList;

namespace TallaRen.Vesta.Monitoring.ViewModels;

internal sealed partial class MainWindowViewModel : ViewModelBase
{
    private readonly IPanelSdk SDK = new PanelSdk();

    private static readonly SolidColorBrush NoConnectStatus = new SolidColorBrush(Color.FromRgb(255, 0, 0), 1);
    private static readonly SolidColorBrush InitConnectStatus = new SolidColorBrush(Color.FromRgb(255, 255, 0), 1);
    private readonly SolidColorBrush ConnectStatus = new SolidColorBrush(Color.FromRgb(0, 255, 0), 1);
    private static readonly SolidColorBrush UnknownStatus = new SolidColorBrush(Color.FromRgb(255, 255, 255), 1);

#if ALTERNATE_VERSION // another version of these commands; the built ones are in MainWindowViewModel.ElementCommands.cs and .ExportAndCollect.cs
    [RelayCommand]
    private void WindowClosing()
    {
        // Unsubscribing before cancelling requests keeps late panel responses from reaching a
        // closing window.
        Unsubscribe();
        PanelController.CancelRequests();
    }

    [RelayCommand(CanExecute = nameof(CanClearEvents))]
    private void ClearEvents()
    {
        // Checked again here because the command can be invoked directly, bypassing the CanExecute
        // gate.
        if (!CanClearEvents())
        {
            return;
        }

        // Both sources are cleared together so the active and archive views stay consistent.
        _activeTreeListSource.Clear();
        _archiveTreeListSource.Clear();
    }

    private bool CanClearEvents()
    {
        // Clearing is allowed only when there is something to clear and neither filter is set, so
        // clearing never runs on a filtered view.
        return (ActiveEvents.Count > 0 || ArchiveEvents.Count > 0) &&
            (!IsSetActiveFilter && !IsSetArchiveFilter);
    }

    [RelayCommand]
    private void OnCustomNodeFilter(TreeListCustomNodeFilterEventArgs e)
    {
        // An event is visible when no filter is set, or when whichever filter is set accepts it;
        // the active and archive filters are checked separately.
        e.IsVisible = IsFilterUnset ||
                      IsSetActiveFilter && ActiveFilter.Applicator(CreateFilterEvent(e.Node.Content)) ||
                      IsSetArchiveFilter && ArchiveFilter.Applicator(CreateFilterEvent(e.Node.Content));
        e.Handled = true;
    }

    [RelayCommand]
    private void OnCustomColumnSort(TreeListCustomColumnSortEventArgs args)
    {
        TreeListNode node1 = args.Node1;
        TreeListNode node2 = args.Node2;
        switch (args.Column.FieldName)
        {
            case nameof(ActiveEvent.Number):
                // The Number column sorts by position in _collectedEvents, not by the displayed
                // value; if either node is not an ActiveEvent the pair compares equal.
                args.Result = node1.Content is ActiveEvent item1
                    && node2.Content is ActiveEvent item2
                    ? _collectedEvents.IndexOf(item1).CompareTo(_collectedEvents.IndexOf(item2))
                    : 0;
                args.Handled = true;
                break;
            case nameof(FireStateEvent.IsMultisensorDevice):
                var firestate1 = node1.Content as FireStateEvent;
                var firestate2 = node2.Content as FireStateEvent;
                // Only devices in the Normal state are compared by the multisensor flag; a node
                // that is not a FireStateEvent counts as not normal.
                bool isNormal1 = firestate1 != null && firestate1.DetectorState == DetectorState.Normal;
                bool isNormal2 = firestate2 != null && firestate2.DetectorState == DetectorState.Normal;

                if (isNormal1 && isNormal2)
                {
                    args.Result = firestate1!.IsMultisensorDevice.CompareTo(firestate2!.IsMultisensorDevice);
                }
                else
                {
                    // Normal devices sort before all others, and two non-normal devices compare
                    // equal.
                    args.Result = isNormal1 ? -1 : isNormal2 ? 1 : 0;
                }
                args.Handled = true;
                break;
        }
    }

    [RelayCommand(CanExecute = nameof(CanChangeAutoRequestOptions))]
    private async Task OpenAutoRequestOptions()
    {
        await new ChooseNumberDialog(AutoRequestsInterval).ShowDialogAsync();
    }
    private bool CanChangeAutoRequestOptions() => AutoRequestEvents;

    [RelayCommand(CanExecute = nameof(CanUnselect))]
    private void OnUnselect() => SelectedElement = null;
    private bool CanUnselect() => SelectedElement != null;

    [RelayCommand(CanExecute = nameof(CanExportArchiveEvents))]
    private async Task OnExportArchiveEvents()
    {
        await ExportEvents();
        SendMessageToSnackbar("Архив событий был экспортирован");
    }
    private bool CanExportArchiveEvents() => ArchiveEvents.Count > 0;
    [RelayCommand(CanExecute = nameof(CanCollectEvents))]
    private async Task CollectEvents()
    {
        // Without a connection the user is told why: a different text is shown when no panel was
        // found at startup.
        if (IsNoConnect)
        {
            Dispatcher.UIThread.Invoke(new Action(() => SendMessageToSnackbar(Panel is null ? NoPanelOnStartText : NoConnectText, MessageBoxSeverity.Info)));
            return;
        }
        if (!CanCollectEvents())
            return;
        // Reset runs before Start so a new collection never mixes with events from the previous
        // one.
        await Reset();
        await Start();
    }
    private bool CanCollectEvents()
    {
        return true;
    }

    [RelayCommand(CanExecute = nameof(CanSaveDeviceStatesReport))]
    private async Task SaveDeviceStatesReport()
    {
        if (Application.Current?.ApplicationLifetime is not IClassicDesktopStyleApplicationLifetime
            {
                MainWindow: not null
            } desktop)
            return;

        IStorageFile? file = await desktop.MainWindow.StorageProvider.SaveFilePickerAsync(new FilePickerSaveOptions
        {
            Title = "Сохранение отчёта о состоянии устройств",
            FileTypeChoices = new[] { new FilePickerFileType("Файл CSV(*.csv)") { Patterns = new[] { "*.csv" } } }
        });
        if (file == null)
            return;
        await using var stream = await file.OpenWriteAsync();
        // UTF-8 without a byte order mark, written with semicolon separators and quoted fields.
        using var writer = new StreamWriter(stream, new UTF8Encoding(false));
        // Each row pairs a line node with one of its child devices; zone, loop and device are
        // looked up by 1-based numbers, so number 1 maps to index 0. The serial number is always
        // taken from the first panel.
        await writer.WriteAsync(@"""Зона/Лупа/Устройство"";""Серийный номер"";""Тип устройства""" + Environment.NewLine + string.Join (Environment.NewLine, from LineSettings node in LinesDevicesTreeListSource.Nodes from DeviceSettings child in node.Childs select string.Join(";", '"' + node.ViewedText + '"', '"' + SDK.Panels[0].Zones[node.Number - 1].Loops[child.Number - 1].Devices[child.Number - 1].SerialNumber + '"', '"' + child.ViewedText + '"')));
        IsBusy = false;
    }
    private bool CanSaveDeviceStatesReport() => AllSettings.Count > 0;
    
    [RelayCommand(CanExecute = nameof(CanCollectDeviceType), AllowConcurrentExecutions = true)]
    private async Task CollectDeviceType()
    {
        // Device types are not requested while the panel is isolated, even if the command was
        // started before isolation.
        if (IsIsolated)
            return;
        // AllTypesLoaded is awaited before the type request is sent.
        await AllTypesLoaded();
        await PanelController.RequestAllDevicesType();
    }
    private bool CanCollectDeviceType()
    {
        return !IsNoConnect && !IsIsolated;
    }

    [RelayCommand(CanExecute = nameof(CanExportFilter))]
    private async Task OnExportFilter()
    {
        if (Application.Current?.ApplicationLifetime is not IClassicDesktopStyleApplicationLifetime
            {
                MainWindow: not null
            } desktop)
            return;

        var topLevel = desktop.MainWindow;
        IStorageFile? fileForSerialisation = await topLevel.StorageProvider.SaveFilePickerAsync(new FilePickerSaveOptions
        {
            Title = "Сохранение шаблона фильтра Melradex Vesta",
            FileTypeChoices = new[] { new FilePickerFileType("Файл шаблона фильтра Melradex Vesta(*.pol)") { Patterns = new[] { "*.pol" } } }
        });
        if (fileForSerialisation is null)
            return;
        try
        {
            await using var writer = new StreamWriter(fileForSerialisation.Path.LocalPath);
            // The template stores the text of every element that is not hidden, plus pairs of text
            // and loaded text for elements whose text changed.
            var filter = new Filter(TypesTree.Select(elt => elt.Content).OfType<TreeElementModel>().Where(el => !el.Hide)
                    .Select(el => el.Text))
                .WithTextForLoaded(TypesTree.Select(elt => elt.Content).OfType<TreeElementModel>().Where(el => el.HasNewText)
                    .Select(el => (el.Text, el.TextForLoaded)));
            await writer.WriteLineAsync(JsonConvert.SerializeObject(filter));
        }
        catch
        {
            // Any failure while writing the template is reported only through the snackbar; the
            // exception is not rethrown.
            Dispatcher.UIThread.Invoke(() => SendMessageToSnackbar("Ошибка при сохранении файла", MessageBoxSeverity.Info));
        }
    }
    private bool CanExportFilter() => true;
#endif

    [RelayCommand(CanExecute = nameof(CanImportFilter))]
    private async Task OnImportFilter()
    {
        if (Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime
            {
                MainWindow: not null
            } desktop)
        {
            var topLevel = desktop.MainWindow;
            var files = await topLevel.StorageProvider.OpenFilePickerAsync(new FilePickerOpenOptions
            {
                Title = "Открытие файла шаблона фильтра Melradex Vesta",
                AllowMultiple = false,
                FileTypeFilter = new[] { new FilePickerFileType("Файл шаблона фильтра Melradex Vesta(*.pol)") { Patterns = new[] { "*.pol" } } }
            });
            if (files.Count == 0)
                return;
            var filePath = files[0].Path.LocalPath;
            try
            {
                using var reader = new StreamReader(filePath);
                var filter = JsonConvert.DeserializeObject<Filter>(await reader.ReadToEndAsync());
                if (filter is null)
                    return;
                // Clearing the selection first so it cannot point at an element the loaded filter
                // hides.
                SelectedElement = null;
                // Every element is made visible before the template is applied, so elements
                // missing from the file end up visible.
                Elements.ForEachM(item => item.Hide = false);
                filter.VisibleNodes.ForEach(item =>
                {
                    // Names in the file that no longer match a known element are skipped.
                    if (!elementsDictionary.TryGetValue(item, out var element)) return;
                    element.Hide = true;
                });
                // Older template files may lack loaded texts, so a null list is allowed.
                filter.VisibleNodesForLoaded?.ForEach(item =>
                {
                    if (!elementsDictionary.TryGetValue(item.Item1, out var element)) return;
                    element.TextForLoaded = item.Item2;
                });
            }
            catch
            {
                // ignored
            }
        }
    }
#if ALTERNATE_VERSION // another version of these commands; the built ones are in MainWindowViewModel.ElementCommands.cs and .ExportAndCollect.cs
    private bool CanImportFilter() => true;

    [RelayCommand]
    private async Task SystemsStates() => await UiExtensions.AttachedWindows[1].ShowDialog(new SystemsStatesWindow());
    [RelayCommand]
    private async Task CommandsDescription() => await new CommandDescriptionWindow().ShowDialogAsync(UiExtensions.AttachedWindows[0]);

    [RelayCommand]
    private void UpdateComports()
    {
        try
        {
            // If listing the ports fails, the list is emptied and the user is notified instead of
            // keeping the old port list.
            Comports = new ObservableCollection<string>(SDK.DataSources.GetPorts());
        }
        catch
        {
            SendMessageToSnackbar(NitPortsText);
            Comports = [];
        }
    }

#endif
}
