/*
 * Code-behind for a window whose constructor only loads its markup-defined content.
 */
using Zenlavo.AvaloniaUI.Controls.Common;

namespace TallaRen.Vesta.Configurator.Views.Windows;

public sealed partial class AddAccessKeyWindow : MxWindow
{
    public AddAccessKeyWindow()
    {
        InitializeComponent();
    }
}
