/*
 * Logical-tree search helpers, plus a layout helper that re-measures a control subtree. The search
 * methods either walk parents upward from an element, optionally stopping at a scope, or descend
 * depth-first through logical children. Each of them counts the starting element itself as a
 * candidate. MeasureHelper reaches a non-public layout property through reflection and caches the
 * lookup in static fields shared by all calls.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Avalonia.VisualTree;
using System;
using System.Linq;
namespace Zenlavo.AvaloniaUI.Controls.Utils
{
    public static class LogicalTreeHelper
    {
        public static bool IsLogicalChildOf(this StyledElement control, Control parent)
        {
            // The walk stops as soon as a parent is not a Control. An element passed as its own
            // parent returns true, and a start that is not a Control returns false.
            for (Control? i = control as Control; i is not null; i = i.Parent as Control)
            {
                if (ReferenceEquals(i, parent))
                {
                    return true;
                }
            }
            return false;
        }

        public static T? FindInLogicalTree<T>(this ILogical logical, Func<T, bool> predicate) where T : class
        {
            if (logical is T found && predicate(found))
                return found;
            foreach (var child in logical.LogicalChildren)
            {
                if (child is T foundChild && predicate(foundChild))
                    return foundChild;
                if (FindInLogicalTree<T>(child, predicate) is { } logicalFound)
                    return logicalFound;
            }
            return default;
        }
        public static T? FindLogicalParent<T>(this ILogical? visual, Visual? scope = default)
            where T : class
        {
            if (visual is T)
                return visual as T;
            // A scope reached before any T ends the search: FirstOrDefault returns the scope, and
            // "as T" turns it into null unless the scope is itself a T.
            return visual?.GetLogicalAncestors().FirstOrDefault(x => x is T || x == scope) as T;
        }
        public static T? FindLogicalParent<T>(this Avalonia.LogicalTree.ILogical? visual, Avalonia.Visual scope, Func<T, bool> predicate) where T : class
        {
            // Unlike the overload above, this one never tests the scope itself.
            for (; visual != null && visual != scope; visual = visual.LogicalParent)
            {
                var i = visual as T;
                if (i != null && predicate(i))
                {
                    return i;
                }
            }
            return null;
        }
    }
    internal static class MeasureHelper
    {
        static System.Reflection.PropertyInfo? measureSizeProperty;
        static bool reflectionFailed;
        public static void ForceMeasureControl(Control control)
        {
            // A failed lookup is remembered, so every later call does nothing.
            if (reflectionFailed)
                return;
            if (measureSizeProperty == null)
            {
                try
                {
                    measureSizeProperty = typeof(Layoutable).GetProperty("PreviousMeasure", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                }
                catch
                {
                    reflectionFailed = true;
                    return;
                }
            }
            var size = measureSizeProperty!.GetValue(control);
            // A control with no previous measure size is skipped along with its whole subtree.
            // Otherwise children are re-measured before their parent, each with its own last
            // measure size.
            if(size is Size)
            {
                var childrenList = control.GetVisualChildren().ToList();
                var measureSize = (Size)size;
                foreach (var child in childrenList)
                {
                    ForceMeasureControl((Control)child);
                }
                control.Measure(measureSize);
            }
        }
    }
}
