/*
 * A view model that pairs a grid column with an integer level, both as observable properties.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Zenlavo.AvaloniaUI.Controls.Common;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid
{
    public partial class GridColumnData : ViewModelBase
    {
        [ObservableProperty]
        int level;
        [ObservableProperty]
        GridColumn column;
    }
}
