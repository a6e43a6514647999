/*
 * Holds one panel's options for the panel read menu. The toolkit generates a public
 * change-notifying property from each field, so bound views follow edits; the string fields start
 * empty rather than null.
 */
using TallaRen.Vesta.Common.Enums;
using CommunityToolkit.Mvvm.ComponentModel;

namespace TallaRen.Vesta.Configurator.Models;

/// <summary>
/// класс содержащий параметры панели для меню чтения панели.
/// </summary>
public sealed partial class ReadPanel : ObservableObject
{
    [ObservableProperty]
    private bool isNeedRead;

    [ObservableProperty]
    private EDeviceMode mode;

    [ObservableProperty]
    private string serialNumber = string.Empty;

    [ObservableProperty]
    private string textForLoading = string.Empty;

    [ObservableProperty]
    private string type = string.Empty;

    [ObservableProperty]
    private bool useExDevices;
}
