/*
 * Builds the three legend lists of element states shown for zones, devices and panels, each entry
 * pairing a status text with its priority. All work happens once in the constructor: each list is
 * filled from its enum and then replaced by a copy sorted by priority.
 */
namespace TallaRen.Vesta.Monitoring.ViewModels;

#region

using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using Common;
using Common.Extensions;
using Models;
using VestaSdk.Elements.State;
using ElementState = Models.ElementState;

#endregion

public sealed partial class SystemsStatesViewModel : ViewModelBase
{
    [ObservableProperty]
    private List<ElementState> deviceStates = new ();

    [ObservableProperty]
    private List<ElementState> rootDeviceStates = new ();

    [ObservableProperty]
    private List<ElementState> zoneStates = new ();

    public SystemsStatesViewModel()
    {
        // The field initialisers already create empty lists; these assignments replace them before
        // filling.
        RootDeviceStates = new List<ElementState>();
        DeviceStates = new List<ElementState>();
        ZoneStates = new List<ElementState>();

        // Zone states that are transitional or undefined are left out of the legend; every other
        // value gets one entry.
        // Distinct: the enums carry second names for the same values.
        Enum.GetValues<EZoneState>().Distinct()
            .Where(item => item is not (EZoneState.Init or EZoneState.RebootRequired or EZoneState.RebootForbidden or EZoneState.Reboot or EZoneState.Offline or EZoneState.NotDefined
                or EZoneState.StatusAttentionReset or EZoneState.StatusCloseValve or EZoneState.StatusElementDefect or EZoneState.StatusFireReset
                or EZoneState.StatusStartWait or EZoneState.StatusStartWaitBO or EZoneState.StatusStartWaitDelay or EZoneState.StatusStartWaitFire))
            .ForEachM(item => ZoneStates.Add(new ElementState(ZoneElement.GetStatusString(item), ZoneElement.GetPriority(item))));

        // A defect row is added by hand at yellow priority, next to the states taken from the
        // enum.
        ZoneStates.Add(new ElementState(ResManager.DefectStateZone, EPriority.Yellow));

        Enum.GetValues<EDeviceState>().Distinct()
            .ForEachM(item => DeviceStates.Add(new ElementState(DeviceElement.GetStatusString(item, EDeviceFlag.None), DeviceElement.GetPriority(item, EDeviceFlag.None).First())));
        // Flag-only rows: state NotDefined combined with the Sleep, TCOpen and Unknown flags gives
        // one extra entry each.
        DeviceStates.Add(new ElementState(DeviceElement.GetStatusString(EDeviceState.NotDefined, EDeviceFlag.Sleep), DeviceElement.GetPriority(EDeviceState.NotDefined, EDeviceFlag.Sleep).First()));
        DeviceStates.Add(new ElementState(DeviceElement.GetStatusString(EDeviceState.NotDefined, EDeviceFlag.TCOpen), DeviceElement.GetPriority(EDeviceState.NotDefined, EDeviceFlag.TCOpen).First()));
        DeviceStates.Add(new ElementState(DeviceElement.GetStatusString(EDeviceState.NotDefined, EDeviceFlag.Unknown), DeviceElement.GetPriority(EDeviceState.NotDefined, EDeviceFlag.Unknown).First()));

        Enum.GetValues<EPanelState>().Distinct().ForEachM(item => RootDeviceStates.Add(new ElementState(PanelElement.GetStateString(item), PanelElement.GetPriority(item))));

        // OrderBy is stable, so entries of equal priority keep the order in which they were added;
        // assigning new lists raises property change notifications.
        RootDeviceStates = RootDeviceStates.OrderBy(item => item.Priority).ToList();
        DeviceStates = DeviceStates.OrderBy(item => item.Priority).ToList();
        ZoneStates = ZoneStates.OrderBy(item => item.Priority).ToList();
    }
}
