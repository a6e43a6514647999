/*
 * Extension methods that search the Avalonia visual tree upward and downward by type, predicate or
 * name, and that map a control's bounds into another visual's coordinates. The upward searches
 * test the starting visual itself before its ancestors, while the downward searches look only at
 * descendants.
 */
namespace Zenlavo.AvaloniaUI.Controls.Utils {
	using Avalonia;
	using Avalonia.Controls;
    using Avalonia.VisualTree;
    using System;
	using System.Linq;
    
    public static class VisualTreeHelper
    {
        public static T FindVisualParent<T>(this Visual visual, Visual scope = null) where T : class
        {
            // The visual itself is returned when it already is a T.
            if (visual is T typedVisual)
                return typedVisual;
            if (visual == null)
                return null;
            // The search stops at scope: if scope is reached before any T, the as cast yields
            // null. So with a Panel as scope, a Window beyond it is never returned.
            return visual.GetVisualAncestors()
                .FirstOrDefault(x => (x is T) || (x == scope)) as T;
        }

        public static Visual FindVisualParent(this Visual visual, Func<Visual, bool> predicate) {
            // The starting visual is tested before its ancestors, and a null visual returns null
            // without calling the predicate.
            if(visual != null && predicate(visual))
                return visual;
            if(visual == null)
                return null;
            return visual.GetVisualAncestors()
                .FirstOrDefault(predicate);
        }

        public static T FindVisualChild<T>(this Visual visual, Func<T, bool> predicate) where T : class {
            if(visual == null)
                return null;
            // The starting visual is excluded, and the first match in GetVisualDescendants order
            // is returned.
            return visual.GetVisualDescendants()
                .OfType<T>()
                .FirstOrDefault(predicate);
        }
        public static T FindVisualChild<T>(this Visual parent) where T : Avalonia.Controls.Control {
            if(parent == null)
                return null;
            return parent.GetVisualDescendants()
                .OfType<T>()
                .FirstOrDefault();
        }
        public static Avalonia.Controls.Control FindVisualChild(this Visual parent, string childName) {
            // Name matching is exact, and the search is not limited to direct children.
            return parent.FindVisualChild<Avalonia.Controls.Control>(x => x.Name == childName);
        }

        public static Rect? GetRelativeElementRect(this Visual control, Visual relativeTo) { 
            if(relativeTo == null) return null;
            var matrix = control.TransformToVisual(relativeTo);
            // The result is null when the two visuals share no transform, for example when they
            // are in different trees.
            if(matrix == null) return null;
            // The rect starts at the control's own origin; a 100x20 control drawn at (10,30)
            // inside relativeTo maps to (10,30,100,20), and rotation yields the enclosing
            // axis-aligned box.
            var boundsRect = control.Bounds.WithX(0).WithY(0);
            return boundsRect.TransformToAABB(matrix.Value);
        }
    }
}
