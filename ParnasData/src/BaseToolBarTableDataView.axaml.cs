using Avalonia.Controls;

namespace ParnasData;

public partial class BaseToolBarTableDataView : UserControl
{
    public BaseToolBarTableDataView()
    {
        InitializeComponent();
    }
}
