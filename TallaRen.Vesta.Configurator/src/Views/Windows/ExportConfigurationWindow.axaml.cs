/*
 * A window whose constructor only loads its layout from the paired markup.
 */
using Zenlavo.AvaloniaUI.Controls.Common;

namespace TallaRen.Vesta.Configurator.Views.Windows;

internal sealed partial class ExportConfigurationWindow : MxWindow
{
    public ExportConfigurationWindow()
    {
        InitializeComponent();
    }
}
