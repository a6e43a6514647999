/*
 * Avalonia window whose constructor only builds its layout from the paired markup file.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Markup.Xaml;

namespace TallaRen.Vesta.Configurator.Views.Windows;

internal sealed partial class AddTacticWindow : Zenlavo.AvaloniaUI.Controls.Common.MxWindow
{
    public AddTacticWindow()
    {
        // Must run first in the constructor so the markup's controls exist before use.
        InitializeComponent();
    }
}
