using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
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

    public class Folder : INotifyPropertyChanged {
        IList<Folder> children = new ObservableCollection<Folder>();
        public string Name { get; set; } = "";
        public IList<Folder> Children { get => children; set { children = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Children))); } }
        public event PropertyChangedEventHandler? PropertyChanged;
    }

    static TreeListControl ShowAllNodesTree(Folder root) {
        var tree = new TreeListControl { ChildrenFieldName = "Children", AllowDynamicDataLoading = false, ItemsSource = new ObservableCollection<Folder> { root } };
        tree.Columns.Add(new TreeListColumn { FieldName = "Name" });
        new Window { Content = tree }.Show();
        Dispatcher.UIThread.RunJobs();
        return tree;
    }

    static string[] ChildNames(TreeListNode node) => node.Nodes.Select(n => ((Folder)n.Content).Name).ToArray();

    // With all nodes built up front, a node whose children list is replaced follows the new list: an
    // item added to it shows up, one added to the old list does not.
    [AvaloniaFact]
    public void ReplacedChildrenList_IsFollowed() {
        var plant = new Folder { Name = "plant", Children = { new Folder { Name = "pump" } } };
        var tree = ShowAllNodesTree(plant);
        var oldChildren = plant.Children;
        plant.Children = new ObservableCollection<Folder> { new Folder { Name = "tank" } };
        plant.Children.Add(new Folder { Name = "valve" });
        oldChildren.Add(new Folder { Name = "gone" });
        Dispatcher.UIThread.RunJobs();
        Assert.Equal(new[] { "tank", "valve" }, ChildNames(tree.Nodes[0]));
    }

    // Clearing the nodes of a parent whose children are an array leaves the array as it was.
    [AvaloniaFact]
    public void ClearingNodes_LeavesAChildrenArrayAlone() {
        var children = new[] { new Folder { Name = "pump" }, new Folder { Name = "tank" } };
        var tree = ShowAllNodesTree(new Folder { Name = "plant", Children = children });
        tree.Nodes[0].Nodes.Clear();
        Assert.Equal(new[] { "pump", "tank" }, children.Select(c => c?.Name).ToArray());
    }
}
