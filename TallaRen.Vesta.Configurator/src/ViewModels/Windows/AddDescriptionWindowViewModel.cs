/*
 * Collects an abbreviation and a notation for a new Description in a dialog, and the add command
 * is enabled only while both are non-empty. It builds the entity, attaches it to a parent, stores
 * it in Description and closes the window with true.
 */
using TallaRen.Vesta.Vesta.DB.Entities;
using Avalonia.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace TallaRen.Vesta.Configurator.ViewModels.Windows;

internal sealed partial class AddDescriptionWindowViewModel : ViewModelBase
{
    /// <summary>
    /// Each edit re-runs CanAddDescription, so the command's enabled state follows the input.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(AddDescriptionCommand))]
    private string? _abbreviation;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(AddDescriptionCommand))]
    private string? _notation;

    [ObservableProperty]
    private Description? _description;
    private Description _parent;

    public AddDescriptionWindowViewModel(Description parent)
    {
        _parent = parent;
        _abbreviation = string.Empty;
        _notation = string.Empty;
    }

    [RelayCommand(CanExecute = nameof(CanAddDescription))]
    private void AddDescription(Window window)
    {
        // The abbreviation is stored upper-cased.
        var description = new Description
        {
            Abbreviation = Abbreviation!.ToUpper(),
            Notation = Notation
        };
        // When the given description is itself a child (ParentGuid set), the new one is attached
        // to that child's parent instead.
        description.Parent = _parent.ParentGuid is null? _parent : _parent.Parent!;
        Description = description;
            
        // Description is already set before the window closes with true.
        window.Close(true);
    }

    private bool CanAddDescription()
    {
        return !string.IsNullOrEmpty(Abbreviation) && !string.IsNullOrEmpty(Notation);
    }
}
