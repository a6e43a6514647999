/*
 * Carries the device search filter criteria as observable properties generated by the toolkit.
 * Description and device type are nullable so they can stay unset, and the text criteria start as
 * empty strings.
 */
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Vesta.DB.Entities;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace TallaRen.Vesta.Configurator.Models;

/// <summary>
/// Фильтр для поиска устройства.
/// </summary>
public sealed partial class SearchDevices : ObservableObject
{
    [ObservableProperty]
    private Description? description;

    [ObservableProperty]
    private EDeviceType? eDeviceType;

    [ObservableProperty]
    private string floor = string.Empty;

    [ObservableProperty]
    private string nameRoom = string.Empty;

    [ObservableProperty]
    private string numberRoom = string.Empty;
}
