/*
 * Edits the name of one tactic in a dialog. Setting SelectedTactic copies its name into the
 * editable Name and picks the label: the global one when the tactic has no parent panel, the local
 * one otherwise. Apply writes Name back and closes with true, while Cancel closes with false.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System;
using static TallaRen.Vesta.Common.ResManager;
using Avalonia.Controls;
using TallaRen.Vesta.Vesta.DB.Entities;

namespace TallaRen.Vesta.Configurator.ViewModels.Windows
{
    internal sealed partial class EditTacticSettingsViewModel : ViewModelBase
    {
        [ObservableProperty]
        private string name = String.Empty;

        [ObservableProperty]
        private string labelContent = LocalTacticName;

        [ObservableProperty]
        private Tactic selectedTactic;

        partial void OnSelectedTacticChanged(Tactic value)
        {
            // A null selection leaves Name and LabelContent as they were.
            if (value == null)
            {
                return;
            }

            Name = value.Name;
            LabelContent = value.ParentPanel == null ? GlobalTacticName : LocalTacticName;
        }

        [RelayCommand]
        private void Apply(Window window)
        {
            // The tactic changes only here, so cancelling leaves it untouched.
            SelectedTactic.Name = Name;
            window.Close(true);
        }

        [RelayCommand]
        private void Cancel(Window window)
        {
            window.Close(false);
        }
    }
}
