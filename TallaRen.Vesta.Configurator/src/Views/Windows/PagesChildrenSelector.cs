/*
 * Tells a tree list which items expand: only header view models with at least one child count as
 * having children, and their children are returned as they are.
 */
using Zenlavo.AvaloniaUI.Controls.TreeList;
using System.Collections;
using System.Linq;
using TallaRen.Vesta.Configurator.ViewModels.UserControls;

namespace TallaRen.Vesta.Configurator.Views.Windows;

internal sealed class PagesChildrenSelector : ITreeListChildrenSelector
{
    bool ITreeListChildrenSelector.HasChildren(object item)
        => item is HeaderViewModel header && header.Children.Any();
    
    /// <summary>
    /// Casts without a check, so callers must pass only header view models; any other item throws
    /// an invalid cast exception.
    /// </summary>
    IEnumerable ITreeListChildrenSelector.SelectChildren(object item)
        => ((HeaderViewModel)item).Children;
}
