/*
 * Bindable element details plus a duplicate flag; the MVVM toolkit generates a change-notifying
 * property for each marked field.
 */
using TallaRen.Vesta.Common;
using CommunityToolkit.Mvvm.ComponentModel;

namespace TallaRen.Vesta.Monitoring.Models;

internal sealed partial class ElementWithDuplicate : ObservableObject
{
    [ObservableProperty] private string address   = string.Empty;
    [ObservableProperty] private string serial    = string.Empty;
    [ObservableProperty] private string name      = string.Empty;
    /// <summary>
    /// Defaults to the no-firmware text until set.
    /// </summary>
    [ObservableProperty] private string version   = ResManager.NoFirmwareInDevice;
    [ObservableProperty] private bool   isDuplicate;
}
