/*
 * Backs a dialog that either checks an entered password against a given one or, in change mode,
 * edits the config password in a GeneralSetting. The constructor picks the caption and prompt by
 * mode and, in change mode, pre-fills the stored value. SavePwdAndCloseWindow closes the window
 * with true or false, and CanSave re-gates it on every edit of PasswordValue.
 */
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.UI.Services;
using TallaRen.Vesta.Monitoring.ViewModels;
using TallaRen.Vesta.Vesta.DB.Entities;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Zenlavo.AvaloniaUI.Controls.Common;

namespace TallaRen.Vesta.Configurator.ViewModels.Windows;

internal sealed partial class PasswordWindowViewModel : ViewModelBase
{
    [ObservableProperty]
    private string passwordButtonName = string.Empty;

    [ObservableProperty]
    private string passwordRequestText = string.Empty;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(SavePwdAndCloseWindowCommand))]
    private string passwordValue = string.Empty;


    private readonly bool isChangePassword;
    private readonly string currentPassword;
    private readonly GeneralSetting? setting;
    /// <summary>
    /// Counts failed checks in verify mode.
    /// </summary>
    private int attempt;

    public PasswordWindowViewModel(string password, bool isChangePassword, GeneralSetting? setting = null)
    {
        PasswordValue = isChangePassword && setting != null ? setting.PasswordConfig : string.Empty;
        this.isChangePassword = isChangePassword;
        this.setting = setting;
        this.currentPassword = password;

        PasswordButtonName = !isChangePassword ? ResManager.Input : ResManager.Save;
        PasswordRequestText = !isChangePassword ? ResManager.PasswordValidation : ResManager.PasswordChangeRequest;
    }

    [RelayCommand(CanExecute = nameof(CanSave))]
    private void SavePwdAndCloseWindow(MxWindow thisWindow)
    {
        if (isChangePassword)
        {
            if (setting != null)
            {
                // Only the in-memory setting object is changed here; nothing is saved in this
                // method.
                setting.PasswordConfig = PasswordValue!;

                thisWindow.Close(true);
            }
            else
            {
                // Change mode without a setting has nowhere to store the value, so the dialog
                // closes as unsuccessful.
                thisWindow.Close(false);
            }
        }
        else
        {
            if (currentPassword == PasswordValue)
            {
                thisWindow.Close(true);
            }
            else
            {
                Ask.Warning(ResManager.IncorrectPassword);
                attempt++;
            }

            // Misses one and two leave the window open. The third miss makes attempt 3 and closes
            // the window with false.
            if (attempt > 2)
            {
                thisWindow.Close(false);
            }
        }
    }

    public bool CanSave()
    {
        // An empty value is allowed only in change mode; otherwise it must be exactly four
        // characters, so "123" leaves the button disabled and "1234" enables it.
        return (string.IsNullOrEmpty(PasswordValue) && isChangePassword) ||
               (!string.IsNullOrEmpty(PasswordValue) && PasswordValue.Length == 4);
    }
}
