/*
 * Edits a logical element's name, address string and group zone type through a dialog. Choosing an
 * element copies its values into bindable properties and rebuilds the free-address list. Apply
 * writes those values back to the element and closes the window with true. Cancel closes it with
 * false and leaves the element untouched.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Extensions;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;
using Avalonia.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace TallaRen.Vesta.Configurator.ViewModels.Windows;

/// <inheritdoc cref="ViewModelBase" />
internal sealed partial class EditGroupSettingsViewModel : ViewModelBase
{
	/// <summary> Доступные адреса. </summary>
	public ObservableCollection<string> FreeAddress { get; } = [];

	[ObservableProperty]
	private string addressString = string.Empty;

	[ObservableProperty]
	private string name = string.Empty;

	[ObservableProperty]
	private LogicalElement? selectedLogicalElement;

	/// <summary> Тип зоны. </summary>
	[ObservableProperty]
	private EZoneExitType type;

	/// <inheritdoc />
	partial void OnSelectedLogicalElementChanged(LogicalElement? value)
	{
		// Clearing the selection keeps the previous values in the fields.
		if (value is null)
		{
			return;
		}

		Name = value.Name;
		AddressString = value.AddressString;
		Type = value.Group.Type;
		// The list is cleared first, so only the current element's addresses are in the list.
		FreeAddress.Clear();
		FreeAddress.AddRange(SelectedLogicalElement?.BuildFreeAddressList() ?? new List<string>());
	}

	[RelayCommand]
	private void Apply(Window window)
	{
		// An element must be selected. The element is changed only here, so any edits are dropped
		// when the dialog is cancelled.
		SelectedLogicalElement!.AddressString = AddressString;
		SelectedLogicalElement.Name = Name;
		SelectedLogicalElement.Group.Type = Type;
		window.Close(true);
	}

	[RelayCommand]
	private void Cancel(Window window) => window.Close(false);
}
