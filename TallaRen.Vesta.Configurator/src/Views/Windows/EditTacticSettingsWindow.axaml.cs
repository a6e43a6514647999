/*
 * Window whose constructor builds its content by loading the matching Avalonia XAML markup.
 */
using System.Diagnostics.CodeAnalysis;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Zenlavo.AvaloniaUI.Controls.Common;

namespace TallaRen.Vesta.Configurator.Views.Windows;

internal sealed partial class EditTacticSettingsWindow : MxWindow
{
    public EditTacticSettingsWindow()
    {
        // Controls declared in the markup exist only after this load, so code that uses them must
        // come after it.
        InitializeComponent();
    }

    [ExcludeFromCodeCoverage]
    private void InitializeComponent()
    {
        AvaloniaXamlLoader.Load(this);
    }
}
