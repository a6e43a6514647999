using Avalonia.Controls;

namespace SolriTra;

public partial class SettingsDacView : UserControl
{
    public SettingsDacView()
    {
        InitializeComponent();
    }
}
