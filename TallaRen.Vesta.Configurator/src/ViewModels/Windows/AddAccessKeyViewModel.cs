/*
 * Backs a dialog that builds a new access key from a code, a name, an action and selections from
 * four lists of logical elements. The chosen Action decides, through
 * AccessKeyHelper.GetESwitchElement, which lists are shown. Changing the action empties all four
 * selections. Changes to Code and Name re-check whether the add command can run. Running it copies
 * every field into AccessKey and closes the window with true as its result.
 */
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.UI.Behaviors;
using TallaRen.Vesta.Configurator.Services;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;
using Avalonia.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Collections.ObjectModel;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using TallaRen.Vesta.Common.Enums;

namespace TallaRen.Vesta.Configurator.ViewModels.Windows;

public sealed partial class AddAccessKeyViewModel : AccessKeySearchCodeViewModel
{
	/// <summary>
	/// Filled in only by AddAccessKey, just before the window closes.
	/// </summary>
	public AccessKey AccessKey { get; } = new();

	public AddAccessKeyViewModel(ObservableCollection<LogicalElement> rays,
		ObservableCollection<LogicalElement> groups,
		ObservableCollection<LogicalElement> entries,
		ObservableCollection<LogicalElement> exits,
		ISearchService searchService,
		IRepositoryManager manager) : base(searchService)
	{
		Rays = rays;
		Groups = groups;
		Entries = entries;
		Exits = exits;

		ComPort = searchService.ComPort;

		// The default name numbers the key one past the repository's existing count, so with 4
		// keys the format receives 5.
		Name = string.Format(ResManager.AccessKeyCount, manager.AllAccessKeys.Count + 1);
	}

	/// <summary>
	/// Each change also raises notifications for the derived switch element and the four visibility
	/// flags, since all of them depend on Action.
	/// </summary>
	[ObservableProperty]
	[NotifyPropertyChangedFor(nameof(ESwitchElement), nameof(IsVisibleRays), nameof(IsVisibleGroups), nameof(IsVisibleEntries), nameof(IsVisibleExits))]
	private EAccessKeyAction action;

	public bool IsVisibleRays
	{
		get
		{
			// Rays show only for the Unified layout, and even then not for the five contour,
			// slide-to-arm and timezone-group actions.
			if (ESwitchElement == ESwitchElement.Unified)
			{
				var accessKeyAction = Action;
				return accessKeyAction != EAccessKeyAction.SetContourEntry
				       && accessKeyAction != EAccessKeyAction.SetContourExit
				       && accessKeyAction != EAccessKeyAction.SlideToArmEntry
				       && accessKeyAction != EAccessKeyAction.SlideToArmExit
				       && accessKeyAction != EAccessKeyAction.TimezoneGroups;
			}

			return false;
		}
	}

	public bool IsVisibleGroups
	{
		get
		{
			var elementType = ESwitchElement;
			var res = elementType is ESwitchElement.GroupOnly or ESwitchElement.Unified;

			return res;
		}
	}

	public bool IsVisibleEntries
	{
		get
		{
			return ESwitchElement == ESwitchElement.EntriesExits;
		}
	}

	public bool IsVisibleExits
	{
		get
		{
			return ESwitchElement == ESwitchElement.EntriesExits;
		}
	}

	public ESwitchElement ESwitchElement
	{
		get
		{
			return AccessKeyHelper.GetESwitchElement(Action);
		}
	}

	public ObservableCollection<LogicalElement> Rays { get; }
	public ObservableCollection<LogicalElement> Groups { get; }
	public ObservableCollection<LogicalElement> Entries { get; }
	public ObservableCollection<LogicalElement> Exits { get; }

	[ObservableProperty]
	private List<object> selectedRays = new();

	[ObservableProperty]
	private List<object> selectedGroups = new();

	[ObservableProperty]
	private List<object> selectedEntries = new();

	[ObservableProperty]
	private List<object> selectedExits = new();

    [RelayCommand]
    private void CustomSort(TreeListCustomColumnSortEventArgs e)
	{
		CustomSortDeviceGrid.CustomSort(e);
	}


    [RelayCommand(CanExecute = nameof(CanAddAccessKey))]
	private void AddAccessKey(Window window)
	{
		// Upper-casing writes back through Code, so the dialog also shows the normalised code.
		Code = Code.ToUpper();

		AccessKey.Code = Code;
		AccessKey.Action = Action;
		AccessKey.Name = Name;
		AccessKey.RaysLogicalElementsList = SelectedRays;
		AccessKey.GroupsLogicalElementsList = SelectedGroups;
		AccessKey.EntriesLogicalElementsList = SelectedEntries;
		AccessKey.ExitsLogicalElementsList = SelectedExits;

		window.Close(true);
	}

	/// <summary>
	/// Only Code and Name feed CanAddAccessKey, so only they refresh the command state.
	/// </summary>
	protected override void OnBasePropertyChanged(string propertyName)
	{
		switch (propertyName)
		{
			
			case nameof(Code):
			case nameof(Name):
				AddAccessKeyCommand.NotifyCanExecuteChanged();
				break;
		}
	}

	private bool CanAddAccessKey()
	{
		// A code matching HexCodeRegex disables the command; otherwise both code and name must be
		// non-empty.
		if (HexCodeBehavior.HexCodeRegex.IsMatch(Code))
		{
			return false;
		}

		return !string.IsNullOrEmpty(Code) && !string.IsNullOrEmpty(Name);
	}

	/// <summary>
	/// The visible lists can change with the action, so earlier selections are dropped instead of
	/// carried into the new layout.
	/// </summary>
	partial void OnActionChanged(EAccessKeyAction value)
	{
		SelectedRays?.Clear();
		SelectedGroups?.Clear();
		SelectedEntries?.Clear();
		SelectedExits?.Clear();
	}
}
