using System.Collections.Generic;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Xunit;
using Zenlavo.AvaloniaUI.Controls.TreeList;

namespace Controls.Tests.TreeList;

public class TreeListNodesTests {
    public class Item {
        public string Name { get; set; } = "";
        public List<Item> Children { get; set; } = new();
    }

    internal static TreeListControl ShowTree() {
        var tree = new TreeListControl {
            ChildrenFieldName = "Children",
            ItemsSource = new List<Item> {
                new() { Name = "plant", Children = { new() { Name = "pump", Children = { new() { Name = "valve" } } }, new() { Name = "tank" } } },
                new() { Name = "office" },
            },
        };
        tree.Columns.Add(new TreeListColumn { FieldName = "Name" });
        new Window { Content = tree }.Show();
        return tree;
    }

    internal static string[] Visible(TreeListControl tree) =>
        Enumerable.Range(0, tree.VisibleNodeCount).Select(i => (string)tree.GetCellValue(tree.GetNodeByVisibleIndex(i), "Name")!).ToArray();

    // The tree shows its root nodes; expanding all shows every level in order; a filter keeps only the
    // matches (FilterMode's default, ShowMatches) or the matches with their ancestors.
    [AvaloniaFact]
    public void ExpandAllAndFilter_ChangeTheVisibleNodes() {
        var tree = ShowTree();
        Assert.Equal(new[] { "plant", "office" }, Visible(tree));
        tree.ExpandAllNodes();
        Assert.Equal(new[] { "plant", "pump", "valve", "tank", "office" }, Visible(tree));
        tree.FilterString = "[Name] = 'valve'";
        Assert.Equal(new[] { "valve" }, Visible(tree));
        tree.FilterMode = FilterMode.ShowMatchesWithAncestors;
        Assert.Equal(new[] { "plant", "pump", "valve" }, Visible(tree));
    }

    // A value typed into an unbound column of a bound tree goes to the column's data handler,
    // which keeps it per node and gives it back.
    [AvaloniaFact]
    public void UnboundColumnValue_GoesToTheDataHandler() {
        var tree = ShowTree();
        var notes = new Dictionary<TreeListNode, object?>();
        tree.CustomUnboundColumnData += (_, e) => {
            if (e.IsGettingData) e.Value = notes.GetValueOrDefault(e.Node);
            else notes[e.Node] = e.Value;
        };
        tree.Columns.Add(new TreeListColumn { FieldName = "Note", UnboundDataType = typeof(string) });
        var node = tree.GetNodeByVisibleIndex(0);
        tree.SetCellValue(node, "Note", "checked");
        Assert.Equal("checked", tree.GetCellValue(node, "Note"));
    }
}
