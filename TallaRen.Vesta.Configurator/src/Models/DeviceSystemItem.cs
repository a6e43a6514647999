/*
 * Pairs a device type with an integer value, and both raise change notifications when set.
 */
using TallaRen.Vesta.Common.Enums;
using CommunityToolkit.Mvvm.ComponentModel;

namespace TallaRen.Vesta.Configurator.Models
{
    internal sealed partial class DeviceSystemItem(EDeviceType key, int value) : ObservableObject
    {
        [ObservableProperty]
        private EDeviceType key = key;

        [ObservableProperty]
        private int value = value;
    }
}
