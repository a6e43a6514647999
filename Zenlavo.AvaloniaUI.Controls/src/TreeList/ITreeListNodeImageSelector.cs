/*
 * Picks the IImage to show for a given tree list node.
 */
using Avalonia.Media;

namespace Zenlavo.AvaloniaUI.Controls.TreeList
{
    public interface ITreeListNodeImageSelector {
        IImage SelectImage(TreeListNode node);
    }
}
