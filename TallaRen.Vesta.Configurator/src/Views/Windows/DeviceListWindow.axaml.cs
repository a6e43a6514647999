using System.Runtime;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Markup.Xaml;
using Zenlavo.AvaloniaUI.Controls.Common;

namespace TallaRen.Vesta.Configurator.Views.Windows;

public sealed partial class DeviceListWindow : MxWindow
{
    public DeviceListWindow()
    {
        // Builds the XAML tree, which passes this window to the Apply command.
        InitializeComponent();
    }
}
