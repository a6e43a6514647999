/*
 * Dialog view model whose commands either save the repository and close the window, or close it
 * without saving.
 */
using System;
using Avalonia.Controls;
using TallaRen.Vesta.Vesta.DB;
using CommunityToolkit.Mvvm.Input;

namespace TallaRen.Vesta.Configurator.ViewModels.Windows;

public sealed partial class ReporterViewModel(IRepositoryManager repositoryManager) : ViewModelBase
{
    private IRepositoryManager blz = repositoryManager;

    [RelayCommand]
    private void SaveChanges(Window window)
    {
        // A failed save is logged and the window stays open.
        try
        {
            blz.Save();
        }
        catch (Exception ex)
        {
            App.Logger.Error(ex);
            return;
        }

        window.Close();
    }

    /// <summary>
    /// Closes without calling Save, so the repository is not saved here.
    /// </summary>
    [RelayCommand]
    private void Cancel(Window window)
    {
        window.Close();
    }
}
