/*
 * Collects a sequence of up to eight EPassword entries from button clicks, shows progress as eight
 * brushes, and closes the window with true once a full sequence is confirmed. Click appends an
 * entry, refreshes the brushes and re-checks the confirm command, which can run only when exactly
 * eight entries are held.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Media;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.UI.Services;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace TallaRen.Vesta.Configurator.ViewModels.Windows;

internal sealed partial class PasswordViewModel : ViewModelBase
{
    [ObservableProperty]
    private ObservableCollection<EPassword> _passwords = [];


    /// <summary>
    /// Each brush turns green once its slot is filled. For example, with three entries Password1 to
    /// Password3 are green and Password4 to Password8 are azure.
    /// </summary>
    public IImmutableSolidColorBrush Password1 => Passwords.Count > 0 ? Brushes.Green : Brushes.Azure;

    public IImmutableSolidColorBrush Password2 => Passwords.Count > 1 ? Brushes.Green : Brushes.Azure;

    public IImmutableSolidColorBrush Password3 => Passwords.Count > 2 ? Brushes.Green : Brushes.Azure;

    public IImmutableSolidColorBrush Password4 => Passwords.Count > 3 ? Brushes.Green : Brushes.Azure;

    public IImmutableSolidColorBrush Password5 => Passwords.Count > 4 ? Brushes.Green : Brushes.Azure;

    public IImmutableSolidColorBrush Password6 => Passwords.Count > 5 ? Brushes.Green : Brushes.Azure;

    public IImmutableSolidColorBrush Password7 => Passwords.Count > 6 ? Brushes.Green : Brushes.Azure;

    public IImmutableSolidColorBrush Password8 => Passwords.Count > 7 ? Brushes.Green : Brushes.Azure;


    [RelayCommand]
    private void Click(EPassword password)
    {
        // A ninth click starts over: the full list is cleared first, so the new entry becomes slot
        // one.
        if (Passwords.Count >= 8)
        {
            Passwords.Clear();
        }

        Passwords.Add(password);
        // CanConfirm reads the count, and the command does not watch the collection, so it must be
        // told to re-check.
        ConfirmClickCommand.NotifyCanExecuteChanged();
        
        // The brush getters are computed, so each one must be raised by name before bindings
        // repaint.
        OnPropertiesChanged(nameof(Password1),
                            nameof(Password2),
                            nameof(Password3),
                            nameof(Password4),
                            nameof(Password5),
                            nameof(Password6),
                            nameof(Password7),
                            nameof(Password8));
    }

    private bool CanConfirm()
    {
        return Passwords.Count == 8;
    }

    [RelayCommand(CanExecute = nameof(CanConfirm))]
    private void ConfirmClick(Window window)
    {
        // A sequence made only of None is rejected with a warning, and the window stays open.
        if (Passwords.All(item => item == EPassword.None))
        {
            Ask.Warning(ResManager.IncorrectPassword);

            return;
        }
        
        window.Close(true);
    }
}
