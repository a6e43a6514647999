/*
 * Window code-behind deriving from MxWindow, whose constructor builds the Avalonia XAML-defined
 * content.
 */
using System.Diagnostics.CodeAnalysis;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Zenlavo.AvaloniaUI.Controls.Common;

namespace TallaRen.Vesta.Configurator.Views.Windows;

internal sealed partial class KeyboardListWindow : MxWindow
{

    public KeyboardListWindow()
    {
        // Must run before any markup-declared controls are used.
        this.InitializeComponent();
    }
}
