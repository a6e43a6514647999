/*
 * Kinds of tree list node change: add, remove, expand, content, image, check state.
 */
namespace Zenlavo.AvaloniaUI.Controls.TreeList
{
    public enum NodeChangeType {
        Add,
        Remove,
        Expand,
        Content,
        Image,
        CheckState
    }
}
