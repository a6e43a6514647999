/*
 * Drives a TreeListControl supplied through Attach, covering update brackets, expanding and
 * collapsing, export, saving and restoring layout, and node checking. Members that use the control
 * do nothing, or return an empty result, until Attach has run. SelectAndCheckNodes can hook
 * NodeCheckStateChanged, which then pushes a parent's check state down to its visible descendants
 * and recomputes each ancestor's tri-state from its visible direct children. HierarchyRule can
 * exclude nodes from both steps.
 */
using TallaRen.Vesta.Common.UI.Services.Interfaces;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.TreeList;

namespace TallaRen.Vesta.Common.UI.Services;

public sealed class GridUpdateService : IGridUpdateService
{
    private readonly object lockObject = new();
    private TreeListControl? treeListControl;
    /// <summary>
    /// Filter read by NodeCheckStateChanged: null or true lets a node take part in check
    /// propagation, and false excludes it.
    /// </summary>
    public Func<TreeListNode, bool>? HierarchyRule { get; set; }
    public void BeginDataUpdate()
    {
        treeListControl?.BeginDataUpdate();
    }

    public void EndDataUpdate()
    {
        treeListControl?.EndDataUpdate();
    }

    public void RefreshData()
    {
        treeListControl?.RefreshData();
    }

    public void ExpandAllNodes()
    {
        treeListControl?.ExpandAllNodes();
    }

    public void CollapseAllNodes()
    {
        treeListControl?.CollapseAllNodes();
    }

    public void ExportToFile(string path)
    {
        treeListControl?.ExportToXlsx(path);
    }

    public List<TreeListNode> GetAllCheckedNodes()
    {
        return treeListControl?.GetAllCheckedNodes() ?? [];
    }
    
    /// <summary>
    /// All checks are cleared and the data refreshed first, so only the given items end up checked.
    /// Removing the handler before adding it keeps a single subscription however often this is
    /// called. Focus goes to the first item, or is cleared for an empty list.
    /// </summary>
    public void SelectAndCheckNodes(List<object> items, bool hierarchicalSelectionMode)
    {
        if (treeListControl == null)
            return;

        treeListControl.UncheckAllNodes();
        treeListControl.RefreshData();
        
        if (hierarchicalSelectionMode)
        {
            treeListControl.NodeCheckStateChanged -= NodeCheckStateChanged;
            treeListControl.NodeCheckStateChanged += NodeCheckStateChanged;
        }
        treeListControl.SelectedItems = new System.Collections.ArrayList(items);
        
        treeListControl.GetSelectedNodes().ForEach(item => item.IsChecked = true);
        treeListControl.FocusedItem = items.Count > 0 ? items[0] : null;
    }
    
    public void UpdateData(Action action)
    {
        action();
    }

    public string SaveLayout()
    {
        // With no control attached the stream stays empty and the result is an empty string.
        using var stream = new MemoryStream();
        treeListControl?.SaveLayout(stream);
        stream.Position = 0;

        using var reader = new StreamReader(stream, System.Text.Encoding.UTF8);
        return reader.ReadToEnd();
    }

    public void RestoreLayout(string layoutData)
    {
        using var stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(layoutData));
        treeListControl?.RestoreLayout(stream);
    }

    internal void Attach(TreeListControl treeList)
    {
        treeListControl = treeList;
    }

    public void SwitchSearchPanelState()
    {
        if (treeListControl != null)
            treeListControl.IsSearchPanelVisible = !treeListControl.IsSearchPanelVisible;
    }

    public void ClearFocus()
    {
        treeListControl?.ClearSelection();
    }

    public TreeListColumn? GetFocusedColumn()
    {
        return treeListControl?.FocusedColumn;
    }

    /// <summary>
    /// Steps focus backward while the focused item is a T contained in items. With nodes A, B and
    /// C, focus on C and items {B, C}, focus moves to B, then to A, and stops there. The loop also
    /// stops when MovePrevNode leaves the focused node unchanged.
    /// </summary>
    public void MoveSelectionOneElementBack<T>(List<T> items)
    {
        if (treeListControl == null)
            return;

        TreeListNode? lastFocusedNode = null;
        while (!ReferenceEquals(treeListControl.FocusedNode, lastFocusedNode))
        {
            if (treeListControl.FocusedItem is not T focusedItem ||
                !items.Contains(focusedItem))
                break;
            
            lastFocusedNode = treeListControl.FocusedNode;
            treeListControl?.MovePrevNode();
        }
    }

    public void NotifyCommands(List<CommunityToolkit.Mvvm.Input.IRelayCommand> commandList)
    {
        if (commandList == null)
            return;

        foreach (var command in commandList)
        {
            command.NotifyCanExecuteChanged();
        }
    }

    private void NodeCheckStateChanged(object? sender, TreeListNodeEventArgs e)
    {
        lock (lockObject)
        {
            var node = e.Node;

            // A determinate state on a node with children is copied to each visible descendant the
            // rule allows. The null (indeterminate) state is not pushed down.
            if (node is { HasChildren: true } && node.IsChecked.HasValue)
            {
                var isChecked = node.IsChecked;

                var list = new TreeListNodeIterator(node, false)
                    .OfType<TreeListNode>()
                    .Where(child => !ReferenceEquals(child, node) && child.IsVisible && HierarchyRule?.Invoke(child) is null or true);

                foreach (var child in list)
                {
                    child.IsChecked = isChecked;
                }
            }

            // Each ancestor up to the root is then recomputed. Ancestors the rule rejects keep
            // their state, but the walk continues past them.
            node = e.Node.ParentNode;
            while (node != null)
            {
                if (HierarchyRule?.Invoke(node) == false)
                {
                    node = node.ParentNode;
                    continue;
                }

                var list = node.Nodes.Where(n => n.IsVisible).Select(n => n.IsChecked).ToList();
                // A null child counts as unchecked here, so true,true gives true, false,false
                // gives false, and true,null gives null. With no visible children the first test
                // passes and the parent becomes checked.
                if (list.All(s => s ?? default))
                    node.IsChecked = true;
                else if (list.All(s => s == false))
                    node.IsChecked = false;
                else
                    node.IsChecked = null;

                node = node.ParentNode;
            }
        }

    }
}
