/*
 * Observable menu entry whose fields become change-notifying properties through the toolkit's
 * generator. Defaults are the Add icon, empty header and gesture text, and hidden.
 */
using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using System.Windows.Input;
using TallaRen.Vesta.Common.UI;
using Icons = TallaRen.Vesta.Common.UI.Icons;

namespace TallaRen.Vesta.Configurator.Models;

public sealed partial class MenuItem : ObservableObject
{
    [ObservableProperty]
    private ICommand? command;

    [ObservableProperty]
    private IImage glyph = Icons.Command.Add;

    [ObservableProperty]
    private string headerName = string.Empty;

    [ObservableProperty]
    private string keyGesture = string.Empty;

    [ObservableProperty]
    private bool visible = false;
}
