using Avalonia.Threading;
using Zenlavo.AvaloniaUI.Controls.TreeList;

namespace TallaRen.Vesta.Configurator;

internal static class ExpandAddedNode
{
    internal static void OnNodeChanged(TreeListNodeChangedEventArgs e)
    {
        if (e.ChangeType == NodeChangeType.Add)
        {
            // Invoke blocks until the expansion has run on the UI thread, where tree node state
            // may be changed.
            Dispatcher.UIThread.Invoke(() =>
            {
                // A root node has no ancestors, so nothing is expanded.
                if (e.Node.ParentNode != null)
                {
                    ExpandAll(e.Node);
                }
            });
        }
    }

    /// <summary> Рекурсивно разворачивает все родительские узлы в иерархии. </summary>
    /// <param name="treeListNode"> Текущий узел. </param>
    /// <remarks>
    /// <para>
    /// Если вызвать это метод для какого-то узла, то все его родительские узлы будут развёрнуты, вплоть до корневого.
    /// </para>
    /// </remarks>
    public static void ExpandAll(TreeListNode treeListNode)
    {
        // The added node itself stays as it is.
        for (var parentNode = treeListNode.ParentNode; parentNode != null; parentNode = parentNode.ParentNode)
        {
            parentNode.IsExpanded = true;
        }
    }
}
