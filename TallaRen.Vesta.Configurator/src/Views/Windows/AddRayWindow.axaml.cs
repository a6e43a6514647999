/*
 * Code-behind for a window whose constructor only loads its layout from the paired XAML file.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Markup.Xaml;

namespace TallaRen.Vesta.Configurator.Views.Windows;

internal sealed partial class AddRayWindow : Zenlavo.AvaloniaUI.Controls.Common.MxWindow
{
    public AddRayWindow()
    {
        InitializeComponent();
    }
}
