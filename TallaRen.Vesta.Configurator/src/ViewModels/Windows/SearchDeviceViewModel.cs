/*
 * Runs a device search over a serial port. The search, the panel list and the current port all
 * live in the search service, and this view model exposes commands whose enabled state follows the
 * port, a running search and whether any panel needs reading. The port is kept in step both ways:
 * it is loaded from the service at construction and pushed back on every change. Reading the
 * configuration shows a splash screen while it runs and then closes the window with true.
 */
using Avalonia.Controls;
using TallaRen.Vesta.Common.UI.Services;
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Vesta.DB;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Linq;
using System.Threading.Tasks;

namespace TallaRen.Vesta.Configurator.ViewModels.Windows;

public sealed partial class SearchDeviceViewModel : ViewModelBase
{
    private readonly IRepositoryManager manager;
    private readonly ISearchService searchService;

    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(ReadConfigurationCommand), nameof(SearchDeviceCommand))] private string comPort = string.Empty;
    /// <summary>
    /// This list is filled once from the port names present when the view model is created, so
    /// ports attached later do not appear.
    /// </summary>
    [ObservableProperty] private ObservableCollection<string> comPorts = new(SerialPort.GetPortNames().ToList());
    [ObservableProperty, NotifyCanExecuteChangedFor(nameof(SearchDeviceCommand))] private bool searchVisibility;

    public SearchDeviceViewModel(IRepositoryManager manager, ISearchService searchService)
    {
        this.manager = manager;
        this.searchService = searchService;

        ComPort = searchService.ComPort;
        // The service raises this event when panel states change, so the read command checks again
        // whether any panel needs reading.
        searchService.UpdateSearchPanels += (_, _) => ReadConfigurationCommand.NotifyCanExecuteChanged();
    }

    public SplashScreenService SplashScreenService { get; } = new();
    public ObservableCollection<ReadPanel> Panels { get => searchService.Panels; }

    partial void OnComPortChanged(string value) => searchService.ComPort = value;

    public void CloseMutex() => searchService.CloseMutex();
    public void Cancel() => searchService.Cancel();

    [RelayCommand(CanExecute = nameof(CanReadConfiguration))]
    private async Task ReadConfiguration(Window window)
    {
        SplashScreenService.ShowSplashScreen();

        await searchService.OnReadConfiguration(manager, window);
        SplashScreenService.HideSplashScreen();
        window.Close(true);
    }

    [RelayCommand(CanExecute = nameof(CanSearchDevice))]
    private async Task SearchDevice()
    {
        // This is set before awaiting so the search command disables itself while a search is
        // running.
        SearchVisibility = true;
        await searchService.OnSearchDevice(false);
        SearchVisibility = false;
    }

    [RelayCommand]
    private void WindowClosing() => Cancel();

    [RelayCommand]
    private void CancelLoading()
    {
        Cancel();
        SplashScreenService.CancelOperation();
    }

    private bool CanReadConfiguration()
    {
        if (string.IsNullOrEmpty(ComPort)) return false;
        return Panels.Any(item => item.IsNeedRead);
    }

    private bool CanSearchDevice() => !string.IsNullOrEmpty(ComPort) && !SearchVisibility;
}
