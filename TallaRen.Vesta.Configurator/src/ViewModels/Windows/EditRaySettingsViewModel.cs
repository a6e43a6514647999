/*
 * Edits the name and address of one logical element on a ray. Setting SelectedLogicalElement
 * copies its values into the editable properties, picks a caption by ray type and fills the
 * free-address list. Apply writes the edits back and closes with true, while Cancel closes with
 * false and leaves the element unchanged.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Extensions;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;
using Avalonia.Controls;
using Avalonia.Platform;
using System.Collections.ObjectModel;

namespace TallaRen.Vesta.Configurator.ViewModels.Windows;

internal sealed partial class EditRaySettingsViewModel : ViewModelBase
{
    [ObservableProperty]
    private LogicalElement? selectedLogicalElement;

    [ObservableProperty]
    private string addressString = string.Empty;

    [ObservableProperty]
    private string name = string.Empty;

    [ObservableProperty]
    private string nameCaption = string.Empty;

    public ObservableCollection<string> FreeAddress { get; } = new();

    [RelayCommand]
    private void Apply(Window window)
    {
        // The null-forgiving access assumes SelectedLogicalElement was set before the dialog was
        // shown.
        SelectedLogicalElement!.Name = Name;
        SelectedLogicalElement.AddressString = AddressString;
        window.Close(true);
    }

    [RelayCommand]
    private void Cancel(Window window)
    {
        window.Close(false);
    }

    partial void OnSelectedLogicalElementChanged(LogicalElement? value)
    {
        // A null selection returns early and leaves the previous values in place.
        if (value is null)
            return;

        Name = value.Name;
        AddressString = value.AddressString;
        // Ray is assumed non-null here. Zone rays get the zone caption, and every other ray type
        // gets the subarea caption.
        NameCaption = value.Ray!.ERayType == ERayType.ZoneRay ? ResManager.NameZoneRay : ResManager.SubareaNameChangeLabel;

        // Each non-null selection adds its free addresses to the existing list.
        FreeAddress.AddRange(SelectedLogicalElement?.BuildFreeAddressList() ?? new List<string>());
    }
}
