/*
 * Drives GridUpdateService against a real TreeListControl in a headless window. Create builds a
 * two-level tree of Item rows with name and address columns. It hands the control to the service
 * through TreeListControlBehavior, shows the window and expands every node. Each test then checks
 * one service job: checking a parent also checks its children, a saved layout brings back a hidden
 * column, and export writes the rows to an xlsx file. Every test closes its window at the end.
 */
using System.Collections.ObjectModel;
using System.IO.Compression;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Xaml.Interactivity;
using TallaRen.Vesta.Common.UI.Behaviors;
using TallaRen.Vesta.Common.UI.Services;
using Xunit;
using Zenlavo.AvaloniaUI.Controls.TreeList;

namespace CommonUI.Tests;

/// <summary>
/// Row model for the tree. Children is the collection the control follows through
/// ChildrenFieldName, so nesting comes from it alone.
/// </summary>
public sealed class Item
{
    public string Name { get; set; } = "";
    public string Address { get; set; } = "";
    public ObservableCollection<Item> Children { get; } = [];
}

public class GridUpdateServiceTests
{
    /// <summary>
    /// Returns the first root so a test can act on it; the second root, "Keyboard", has no
    /// children. The behaviour is attached before the window is shown, and nodes are expanded only
    /// after Show.
    /// </summary>
    private static (TreeListControl tree, GridUpdateService service, Item panel, Window window) Create()
    {
        var panel = new Item { Name = "Panel", Address = "1" };
        panel.Children.Add(new Item { Name = "Detector", Address = "1.1" });
        panel.Children.Add(new Item { Name = "Siren", Address = "1.2" });
        var other = new Item { Name = "Keyboard", Address = "2" };

        var tree = new TreeListControl
        {
            // Named as in the views: a saved layout is matched back by the control's name.
            Name = "DeviceGrid",
            ChildrenFieldName = nameof(Item.Children),
            ShowNodeCheckBoxes = true,
            SelectionMode = Zenlavo.AvaloniaUI.Controls.DataControl.RowSelectionMode.Multiple,
            ItemsSource = new ObservableCollection<Item> { panel, other }
        };
        tree.Columns.Add(new TreeListColumn { FieldName = nameof(Item.Name) });
        tree.Columns.Add(new TreeListColumn { FieldName = nameof(Item.Address) });

        // Attached the way the views do it: the behavior hands the control to the service.
        var service = new GridUpdateService();
        Interaction.GetBehaviors(tree).Add(new TreeListControlBehavior { Service = service });

        var window = new Window { Content = tree, Width = 400, Height = 300 };
        window.Show();
        tree.ExpandAllNodes();
        return (tree, service, panel, window);
    }

    [AvaloniaFact]
    public void CheckingAParentInHierarchicalModeChecksItsChildren()
    {
        var (_, service, panel, window) = Create();

        // Only the parent is passed with true; the expected checked set also holds both of its
        // children, sorted by name.
        service.SelectAndCheckNodes([panel], true);

        var checkedItems = service.GetAllCheckedNodes().Select(n => ((Item)n.Content).Name).OrderBy(n => n).ToList();
        Assert.Equal(["Detector", "Panel", "Siren"], checkedItems);
        window.Close();
    }

    [AvaloniaFact]
    public void RestoreLayoutBringsBackTheSavedColumns()
    {
        var (tree, service, _, window) = Create();
        tree.Columns[1].IsVisible = false;

        // The layout is taken while column 1 is hidden, then the column is shown again so that the
        // restore has a change to undo.
        var layout = service.SaveLayout();
        tree.Columns[1].IsVisible = true;
        service.RestoreLayout(layout);

        Assert.False(tree.Columns[1].IsVisible);
        window.Close();
    }

    [AvaloniaFact]
    public void ExportToFileWritesTheRowsToXlsx()
    {
        var (_, service, _, window) = Create();
        var path = Path.Combine(Path.GetTempPath(), $"commonui-{Guid.NewGuid():N}.xlsx");
        try
        {
            service.ExportToFile(path);

            // An xlsx file is a zip package; reading every entry under xl/ as text gathers the
            // sheet and shared-string parts, wherever the cell texts end up.
            using var zip = ZipFile.OpenRead(path);
            var text = string.Concat(zip.Entries.Where(e => e.FullName.StartsWith("xl/"))
                .Select(e => new StreamReader(e.Open()).ReadToEnd()));
            Assert.Contains("Detector", text);
            Assert.Contains("Keyboard", text);
        }
        finally
        {
            // Runs in finally so the temp file is removed and the window is closed even when an
            // assertion fails.
            File.Delete(path);
            window.Close();
        }
    }
}
