using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.LogicalTree;

namespace Zenlavo.AvaloniaUI.Controls {
    /// <summary>
    /// Short forms of Avalonia calls the controls use as extension methods.
    /// </summary>
    public static class MxControlExtensions {
        public static TopLevel? GetTopLevel(this Visual visual) => TopLevel.GetTopLevel(visual);

        public static double GetLayoutScale(this Layoutable control) => LayoutHelper.GetLayoutScale(control);

        /// <summary>
        /// Sets or clears (null) the logical parent of an element.
        /// </summary>
        public static void SetParent(this StyledElement element, ILogical? parent) => ((ISetLogicalParent)element).SetParent(parent);

        public static void NotifyAttachedToLogicalTree(this StyledElement element, LogicalTreeAttachmentEventArgs e) => ((ILogical)element).NotifyAttachedToLogicalTree(e);
    }
}
