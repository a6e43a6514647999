/*
 * Backs the General settings page and exposes the repository manager's general settings. One
 * command opens a modal password window whose view model gets the current password value and the
 * settings object. Another command blanks that value in place.
 */
#region

using TallaRen.Vesta.Common;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Configurator.ViewModels.Base;
using TallaRen.Vesta.Configurator.ViewModels.Windows;
using TallaRen.Vesta.Configurator.Views.Windows;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using Avalonia.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

#endregion

namespace TallaRen.Vesta.Configurator.ViewModels.UserControls;

public sealed partial class GeneralUserControlViewModel : ElementNavBarViewModel
{
    #region Fields

    private IDialogService dialogService;

    [ObservableProperty]
    private string fPath;

    #endregion

    #region Properties

    public override string Name { get; set; }

    public GeneralUserControlViewModel(IRepositoryManager manager, IDialogService dialogService) : base(manager)
    {
        this.dialogService = dialogService;
        Name = ResManager.General;
    }

    /// <summary>
    /// Read from Manager on every access rather than cached, so both commands act on whatever
    /// settings instance the manager holds at that moment.
    /// </summary>
    public GeneralSetting GeneralSetting => Manager.GeneralSetting;

    #endregion

    #region Commands

    [RelayCommand]
    private async Task ChangePassword()
    {
        var passwordWindowViewModel =
            new PasswordWindowViewModel(GeneralSetting.PasswordConfig!, true, GeneralSetting);
        // Awaiting keeps the generated async command running until the dialog closes.
        await dialogService.ShowDialog(new PasswordWindow
        {
            DataContext = passwordWindowViewModel,
            WindowStartupLocation = WindowStartupLocation.CenterOwner
        }, null);
    }


    [RelayCommand]
    private void ClearPassword()
    {
        // Changes the shared settings object directly, with no dialog or confirmation step.
        GeneralSetting.PasswordConfig = string.Empty;
    }

    #endregion
}
