/*
 * Searches the Avalonia visual tree up or down from a visual by type, predicate or name, and maps
 * a visual's bounds into another visual's coordinate space. Each search returns its first match,
 * and every search returns null for a null starting visual. The name lookup is built on the
 * predicate search over descendants.
 */
using System;
using System.Linq;

using Avalonia;
using Avalonia.Controls;
using Avalonia.VisualTree;
using Avalonia.Media;

namespace Zenlavo.AvaloniaUI.Controls.Utils {
    public static class VisualTreeHelper {
        public static TElement FindVisualParent<TElement>(Visual visual, Visual scope = null) where TElement : class {
            TElement result = visual as TElement;
            if(result != null) return result;
            // The walk stops at the first ancestor that is either a TElement or the scope. If the
            // scope comes first and is not a TElement, the as cast gives null, so the scope bounds
            // the search.
            return (visual?.GetVisualAncestors().FirstOrDefault(x => x is TElement || x == scope)) as TElement;
        }
        public static Visual FindVisualParent(Visual visual, Func<Visual, bool> predicate) {
            // The starting visual is tested before any of its ancestors.
            if(visual != null && predicate(visual)) return visual;
            if(visual == null) return null;
            return visual.GetVisualAncestors().FirstOrDefault(predicate);
        }
        public static T FindVisualChild<T>(this Visual visual, Func<T, bool> predicate) where T : class {
            if(visual == null) return null;
            return visual.GetVisualDescendants().OfType<T>().FirstOrDefault(predicate);
        }
        public static T FindVisualChild<T>(this Visual parent) where T : Control {
            if(parent == null) return null;
            return parent.GetVisualDescendants().OfType<T>().FirstOrDefault();
        }
        public static Control FindVisualChild(Visual parent, string childName) {
            return parent.FindVisualChild<Control>(x => x.Name == childName);
        }
        public static Rect? GetRelativeElementRect(this Visual control, Visual relativeTo) {
            if(relativeTo == null) return null;
            Matrix? transform = control.TransformToVisual(relativeTo);
            if(transform == null) return null;
            Rect r = control.Bounds;
            // Bounds is in parent coordinates, while the transform maps from the control's own
            // space, so the origin is reset and only the size kept; for example, bounds
            // (10,20,50,30) become (0,0,50,30).
            r = new Rect(r.Size);
            // Returns the axis-aligned box around the transformed corners, so a rotation yields a
            // larger box than the rect itself.
            return r.TransformToAABB(transform.Value);
        }
    }
}
