using System.Data;
using Avalonia.Controls;
using Avalonia.Threading;

namespace ParnasData;

/// <summary>
/// Shows a TableDataViewModel (DataContext) in Zenlavo.AvaloniaUI.Controls' DataGridControl. The
/// grid does not follow a DataTable by itself, so row changes (from any thread) refresh it once on
/// the UI thread.
/// </summary>
public partial class TableDataView : UserControl
{
    DataTable watched;
    bool refreshPosted;

    public TableDataView()
    {
        InitializeComponent();
    }

    protected override void OnDataContextChanged(EventArgs e)
    {
        base.OnDataContextChanged(e);
        if (watched != null)
        {
            watched.RowChanged -= OnRowChanged;
            watched.RowDeleted -= OnRowChanged;
            watched.TableCleared -= OnTableCleared;
        }
        watched = (DataContext as TableDataViewModel)?.DataTable;
        if (watched != null)
        {
            watched.RowChanged += OnRowChanged;
            watched.RowDeleted += OnRowChanged;
            watched.TableCleared += OnTableCleared;
        }
    }

    void OnRowChanged(object sender, DataRowChangeEventArgs e) => PostRefresh();
    void OnTableCleared(object sender, DataTableClearEventArgs e) => PostRefresh();

    void PostRefresh()
    {
        if (refreshPosted)
            return;
        refreshPosted = true;
        Dispatcher.UIThread.Post(() =>
        {
            refreshPosted = false;
            dataGridControl.BeginDataUpdate();
            dataGridControl.EndDataUpdate();
        });
    }
}
