/*
 * Code-behind for the About window; it only loads its XAML layout.
 */
using Zenlavo.AvaloniaUI.Controls.Common;

namespace TallaRen.Vesta.Monitoring.Views;

public sealed partial class AboutWindow : MxWindow
{
    public AboutWindow()
    {
        InitializeComponent();
    }
}
