namespace TallaRen.Vesta.Monitoring.ViewModels;

#region

using Avalonia.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

#endregion

/// <summary>
/// The About dialog (AboutWindow) of Monitoring, ModbusMonitoring and the Configurator: the
/// program's name and version and the maker's contacts.
/// </summary>
public sealed partial class AboutViewModel : ViewModelBase
{
    [ObservableProperty]
    private string applicationName;

    [ObservableProperty]
    private string applicationVersion;

    [ObservableProperty]
    private string company;

    [ObservableProperty]
    private string email;

    [ObservableProperty]
    private string web;

    [ObservableProperty]
    private string phone;

    public AboutViewModel(string applicationName, string applicationVersion, string company, string email, string web, string phone)
    {
        this.applicationName = applicationName;
        this.applicationVersion = applicationVersion;
        this.company = company;
        this.email = email;
        this.web = web;
        this.phone = phone;
    }

    [RelayCommand]
    private static void Close(Window window) => window.Close();
}
