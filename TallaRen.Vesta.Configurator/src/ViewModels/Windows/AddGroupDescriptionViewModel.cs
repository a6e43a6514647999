/*
 * Collects a notation in a dialog; the add command builds a Description from it and closes the
 * window with result true.
 */
using TallaRen.Vesta.Vesta.DB.Entities;
using Avalonia.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace TallaRen.Vesta.Configurator.ViewModels.Windows;

internal sealed partial class AddGroupDescriptionViewModel : ViewModelBase
{
	/// <summary>
	/// Each edit re-evaluates CanAddDescription, so an empty notation keeps the command disabled.
	/// </summary>
	[ObservableProperty]
	[NotifyCanExecuteChangedFor(nameof(AddDescriptionCommand))]
	private string notation = string.Empty;

	[ObservableProperty]
	private Description description;

	[RelayCommand(CanExecute = nameof(CanAddDescription))]
	private void AddDescription(Window window)
	{
		Description = new Description { Notation = Notation };
		window.Close(true);
	}

	private bool CanAddDescription()
	{
		return !string.IsNullOrEmpty(Notation);
	}
}
