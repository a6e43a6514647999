namespace TallaRen.Vesta.Monitoring.ViewModels;

#region

using System.Collections.Generic;
using System.Linq;
using Avalonia.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Models;
using VestaSdk;

#endregion

/// <summary>
/// The duplicate-address check (SameAddressWindow): every central unit seen on the line, one row
/// per serial, with the firmware version the SDK reads for it. Units that answered on one address
/// with different serials (the poller notes them while reading panel events) are marked
/// IsDuplicate. Built off the UI thread: the version requests wait for the panels.
/// </summary>
internal sealed partial class SameAddressViewModel : ViewModelBase
{
    [ObservableProperty]
    private List<ElementWithDuplicate> centralUnits;

    public SameAddressViewModel(IPanelSdk sdk, IEnumerable<PanelElement> panels, IReadOnlyDictionary<int, List<string>> manyPanelsOneAddress)
    {
        var units = panels.Select(item => new ElementWithDuplicate
        {
            Address = item.AddressString,
            Serial = item.Serial,
            Name = item.Name
        }).ToList();

        // The other serials seen on an address get rows of their own.
        foreach (var (address, serials) in manyPanelsOneAddress)
        {
            foreach (var serial in serials.Distinct().Where(serial => units.All(unit => unit.Serial != serial)))
            {
                units.Add(new ElementWithDuplicate { Address = $"{address}", Serial = serial, Name = Common.ResManager.Panel });
            }
        }

        units.GroupBy(item => item.Address).Where(group => group.Count() > 1).SelectMany(group => group)
            .ToList().ForEach(item => item.IsDuplicate = true);

        var versions = sdk.GetVersions(units.Select(item => uint.TryParse(item.Serial, out var serial) ? serial : 0).ToList()).ToList();
        foreach (var unit in units)
        {
            var version = versions.FirstOrDefault(item => $"{item.serial}" == unit.Serial.TrimStart('0')).version;
            if (version != 0)
            {
                unit.Version = $"{version}";
            }
        }

        centralUnits = units.OrderBy(item => item.Address.Length).ThenBy(item => item.Address).ToList();
    }

    [RelayCommand]
    private static void Close(Window window) => window.Close();
}
