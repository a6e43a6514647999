using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Controls.Primitives;
using Avalonia.VisualTree;

namespace Zenlavo.AvaloniaUI.Controls {
    /// <summary>
    /// Visual-tree helpers the controls call as extension methods.
    /// </summary>
    public static class MxTreeExtensions {
        /// <summary>True while the visual has a visual root (is shown in a top level or popup).</summary>
        public static bool IsAttachedToVisualTree(this Visual visual) => Avalonia.VisualTree.VisualExtensions.GetVisualRoot(visual) != null;

        /// <summary>The visuals the control's template created (their TemplatedParent is the control).</summary>
        public static IEnumerable<Visual> GetTemplateDescendants(this TemplatedControl control) =>
            control.GetVisualDescendants().Where(x => x is StyledElement element && element.TemplatedParent == control);

        /// <summary>The item as a one-element sequence.</summary>
        public static IEnumerable<T> Yield<T>(this T item) {
            yield return item;
        }
    }
}
