namespace TallaRen.Vesta.Monitoring.ViewModels;

#region

using Avalonia.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

#endregion

/// <summary>
/// What the poller asks the panels for by itself on connecting: the names and the types of their
/// elements. Closing hands both back as (names, types).
/// </summary>
internal sealed partial class AutoRequestOptionsViewModel : ViewModelBase
{
    [ObservableProperty]
    private bool getElementsNamesOnConnection;

    [ObservableProperty]
    private bool getElementsTypesOnConnection;

    public AutoRequestOptionsViewModel(bool getElementsNamesOnConnection, bool getElementsTypesOnConnection)
    {
        this.getElementsNamesOnConnection = getElementsNamesOnConnection;
        this.getElementsTypesOnConnection = getElementsTypesOnConnection;
    }

    [RelayCommand]
    private void Close(Window window) => window.Close((GetElementsNamesOnConnection, GetElementsTypesOnConnection));
}
