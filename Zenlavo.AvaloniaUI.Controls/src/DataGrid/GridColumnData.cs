/*
 * Observable view-model pairing a grid column with an integer level; the toolkit generates Level
 * and Column properties that raise change notifications.
 */
using Avalonia.Controls.Primitives;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using CommunityToolkit.Mvvm.ComponentModel;
using ViewModelBase = Zenlavo.Common.Contracts.Internal.Mvvm.ViewModelBase;
using System.Diagnostics.CodeAnalysis;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid;

public partial class GridColumnData : ViewModelBase
{
    [ObservableProperty]
    private int level;

    [ObservableProperty]
    private GridColumn column;
}
