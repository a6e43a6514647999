using Avalonia.Controls;

namespace SolriTra;

public partial class SettingsAdcView : UserControl
{
    public SettingsAdcView()
    {
        InitializeComponent();
    }
}
