/*
 * Lets the user edit a script's name and code as local copies. Selecting a script loads its
 * values, Apply writes them back and closes the window with true, and Cancel closes it with false
 * without touching the script.
 */
using Avalonia.Controls;
using TallaRen.Vesta.Vesta.DB.Entities;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace TallaRen.Vesta.Configurator.ViewModels.Windows;

internal sealed partial class ScriptEditorViewModel : ViewModelBase
{
    [ObservableProperty] private string name = string.Empty;
    [ObservableProperty] private string code = string.Empty;
    [ObservableProperty] private Script? selectedScript;

    [RelayCommand]
    private void Apply(Window window)
    {
        // A null SelectedScript makes this throw, and edits reach the script only at this point.
        SelectedScript!.Name = Name;
        SelectedScript!.Code = Code;

        window.Close(true);
    }

    [RelayCommand]
    private void Cancel(Window window) => window.Close(false);

    partial void OnSelectedScriptChanged(Script? value)
    {
        if (value is null) return;
        Name = value.Name;
        Code = value.Code;
    }
}
