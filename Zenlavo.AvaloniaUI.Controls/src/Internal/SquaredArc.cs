/*
 * An Arc that sizes itself as a square fitted inside its parent's bounds minus its own margin.
 */
using Avalonia;
using Avalonia.Controls.Primitives;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Avalonia.VisualTree;
using System;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Internal
{
    public class SquaredArc : Arc
    {
        protected override Size MeasureOverride(Size availableSize)
        {
            Visual? parent = this.GetVisualParent();
            // Without a parent or with empty parent bounds, as before the first layout, the base
            // measurement is used.
            if(parent is not null && !parent.Bounds.IsEmpty()){
                Rect deflatedBounds = parent.Bounds.Deflate(Margin);
                // Parent 120×80 with margin 10: deflated to 100×60, giving a 60×60 size.
                double size = Math.Min(deflatedBounds.Width, deflatedBounds.Height);
                return new Size(size, size);
            }
            return base.MeasureOverride(availableSize);
        }
    }       
}
