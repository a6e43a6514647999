/*
 * Dialog model for editing an existing access key's name and code, built on the inherited Name and
 * Code fields. Setting SelectedAccessKey copies its values into those fields. Apply writes them
 * back and closes the window with true, and Cancel closes it with false.
 */
using TallaRen.Vesta.Common.UI.Behaviors;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Vesta.DB.Entities;
using Avalonia.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace TallaRen.Vesta.Configurator.ViewModels.Windows;

public sealed partial class EditAccessKeySettingsViewModel : AccessKeySearchCodeViewModel
{
    [ObservableProperty]
    private AccessKey selectedAccessKey;

    #region ctor

    public EditAccessKeySettingsViewModel(AccessKey selectedAccessKey, ISearchService searchService) : base(searchService)
    {
        SelectedAccessKey = selectedAccessKey;
    }

    #endregion

    #region Command

    [RelayCommand(CanExecute = nameof(CanApplyKeyEdit))]
    private void Apply(Window window)
    {
        SelectedAccessKey.Name = Name;
        // The code is uppercased before it is stored, so the key always receives the uppercase
        // form.
        Code = Code.ToUpper();
        SelectedAccessKey.Code = Code;

        window.Close(true);
    }

    public bool CanApplyKeyEdit()
    {
        if (string.IsNullOrEmpty(Name) || string.IsNullOrEmpty(Code))
        {
            return false;
        }

        // Apply is enabled only when both fields are filled and the code does not match
        // HexCodeRegex.
        return !HexCodeBehavior.HexCodeRegex.IsMatch(Code);
    }

    [RelayCommand]
    private void Cancel(Window window)
    {
        Cancel();
        window.Close(false);
    }

    #endregion

    /// <summary>
    /// Refreshes Apply's enabled state whenever Name or Code changes.
    /// </summary>
    protected override void OnBasePropertyChanged(string propertyName)
    {
        if (propertyName == nameof(Code) || propertyName == nameof(Name))
        {
            ApplyCommand.NotifyCanExecuteChanged();
        }
    }

    partial void OnSelectedAccessKeyChanged(AccessKey value)
    {
        // A null key is ignored, and the current Name and Code stay as they are.
        if (value == null)
        {
            return;
        }

        Name = value.Name;
        Code = value.Code;
    }
}
