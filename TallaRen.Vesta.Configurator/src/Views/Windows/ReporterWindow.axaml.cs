/*
 * A window whose constructor only builds its contents from the paired XAML markup.
 */
using Avalonia;
using Avalonia.Data;
using Avalonia.Markup.Xaml;
using Zenlavo.AvaloniaUI.Controls.Common;

namespace TallaRen.Vesta.Configurator.Views.Windows;

internal sealed partial class ReporterWindow : MxWindow
{
    public ReporterWindow()
    {
        // Named controls from the markup are unset until this call runs.
        InitializeComponent();
    }
}
