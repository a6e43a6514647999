/*
 * Gives a tree node the Svg of its content when that content implements ISvgImage, and null
 * otherwise.
 */
using TallaRen.Vesta.Common.UI.Interfaces;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Controls.TreeList;

namespace TallaRen.Vesta.Common.UI.Services;

public sealed class NodeImageSelector : ITreeListNodeImageSelector
{
    public IImage? SelectImage(TreeListNode node)
    {
        return (node?.Content as ISvgImage)?.Svg;
    }
}
