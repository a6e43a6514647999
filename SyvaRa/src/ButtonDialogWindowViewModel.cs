/*
 * Holds the label, optional icon and action for one dialog button; the generated Click command
 * runs the action and does nothing when the action is null.
 */
namespace SyvaRa;

using Avalonia.Media;
using System;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

public partial class ButtonDialogWindowViewModel : ObservableObject
{
	[ObservableProperty]
	public IImage? iconSource;

	[ObservableProperty]
	public String text = "";

	[ObservableProperty]
	public Action? command;

	[RelayCommand]
	private void Click()
	{
		Command?.Invoke();
	}

	public ButtonDialogWindowViewModel(String text, IImage? iconSource = null, Action? command = null)
	{
		Text = text;
		Command = command;
		IconSource = iconSource;
	}
}
