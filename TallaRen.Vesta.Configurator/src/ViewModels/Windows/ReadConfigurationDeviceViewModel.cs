/*
 * Drives a window that searches for devices on a chosen COM port and reads configuration from the
 * panels the user marks. The search, the panel list and the reading all belong to the injected
 * ISearchService. This view model passes the COM port, cancellation and CloseMutex calls on to
 * that service. It enables its two commands from ComPort, SearchVisibility and the panels'
 * IsNeedRead flags.
 */
using System.Collections.ObjectModel;


using System.Linq;
using System.Threading.Tasks;
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Vesta.DB;

using Avalonia.Controls;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace TallaRen.Vesta.Configurator.ViewModels.Windows;

public sealed partial class ReadConfigurationDeviceViewModel : ViewModelBase
{
    private readonly IRepositoryManager manager;
    private readonly ISearchService     searchService;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(SearchDeviceCommand))]
    private bool searchVisibility;

    public ReadConfigurationDeviceViewModel(IRepositoryManager manager, ISearchService searchService)
    {
        this.manager = manager;
        this.searchService = searchService;
        // The panel list changes inside the service, and this event refreshes the read command
        // when that happens.
        this.searchService.UpdateSearchPanels += (_, _) =>
        {
            ReadConfigurationCommand.NotifyCanExecuteChanged();
        };
    }

    public ObservableCollection<ReadPanel> Panels => searchService.Panels;

    [RelayCommand(CanExecute = nameof(CanReadConfiguration))]
    private async Task ReadConfiguration(Window window)
    {
        // Only panels marked IsNeedRead are passed to the service, and the window closes once the
        // service call completes.
        await searchService.OnReadConfiguration(manager, Panels.Where(item => item.IsNeedRead).ToList(), window);
        window.Close();
    }

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ReadConfigurationCommand), nameof(SearchDeviceCommand))]
    private string comPort = string.Empty;

    [ObservableProperty]
    private ObservableCollection<string> comPorts = new();


    [RelayCommand(CanExecute = nameof(CanSearchDevice))]
    private async Task SearchDevice()
    {
        // SearchVisibility stays true while the search runs, which disables SearchDevice and
        // prevents a second search from starting at the same time.
        SearchVisibility = true;
        await searchService.OnSearchDevice(false);
        SearchVisibility = false;
    }

    private bool CanSearchDevice()
    {
        return !string.IsNullOrEmpty(ComPort) && !SearchVisibility;
    }

    private bool CanReadConfiguration()
    {
        return !string.IsNullOrEmpty(ComPort) && Panels.Any(item => item.IsNeedRead);
    }

    internal void Cancel()
    {
        searchService.Cancel();
    }

    internal void CloseMutex()
    {
        searchService.CloseMutex();
    }

    partial void OnComPortChanged(string value)
    {
        // Keeps the service's port in step with the selected one; the generated setter has already
        // refreshed both commands.
        searchService.ComPort = value;
    }
}
