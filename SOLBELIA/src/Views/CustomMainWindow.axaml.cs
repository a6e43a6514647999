using Zenlavo.AvaloniaUI.Controls.Common;

namespace SOLBELIA.Views;

/// <summary>
/// The main window: MainView over the MainViewModel given as DataContext.
/// </summary>
public partial class CustomMainWindow : MxWindow
{
    public CustomMainWindow()
    {
        InitializeComponent();
    }
}
