using Avalonia.Controls;

namespace SolriTra;

public partial class SelectAdcDacView : UserControl
{
    public SelectAdcDacView()
    {
        InitializeComponent();
    }
}
