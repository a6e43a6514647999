/*
 * Static helpers for the docking layout. One routes a drop to the dock manager according to the
 * hit-test zone. Another estimates which side of the layout an item occupies by walking its
 * DockParent chain. GetActualDockPosition first asks GetDockRelativeToDocumentHost for a side
 * relative to a visible document host. Only when that gives nothing does it halve a unit square
 * once per split group and classify the resulting centre with Calc. The generic ancestor walkers
 * take the parent step as a delegate and serve the document-host search.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Zenlavo.AvaloniaUI.Controls.Docking.Internal;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.Docking;

static class DockHelper {
    public static void DockToHitType(DockManager dockManager, DockItemBase dragItem, DockItemBase targetItem, DockWidgetHitTestType hitType) {
        var dt = hitType.ToDockType();

        // Tab zones join the target's tabs through the document-host path and skip the target
        // adjustments below.
        if (hitType.IsTab()) {
            dockManager.DockAsDocumentHost(dragItem, targetItem, dt);
            return;
        }

        // Side zones dock against the whole layout root. Other non-Fill zones prefer the enclosing
        // document host's root and fall back to the target itself when there is none.
        if (hitType.IsSide()) {
            targetItem = targetItem.GetRoot();
        } else if (dt != DockType.Fill) {
            var hostTarget = targetItem.GetDocumentHostRoot();
            targetItem = hostTarget is not null ? hostTarget : targetItem;
        }
        dockManager.Dock(dragItem, targetItem, dt);
    }
    public static Dock GetActualDockPosition(DockItemBase item) {
        var relativeDock = GetDockRelativeToDocumentHost(item);
        if (relativeDock != null) {
            return relativeDock.Value;
        }

        // With no document host to compare against, the position is rebuilt geometrically: each
        // split ancestor halves the plane toward the item's side.
        Rect plane = new(0, 0, 1, 1);
        Stack<Dock> docks = new(4);
        while (item.DockParent is not null) {
            DockGroup group = item.DockParent;
            // Tabbed groups and groups with a single visible item do not split space, so they add
            // no side.
            if (group is not TabbedGroup && group.VisibleItems.Count > 1) {
                docks.Push(GetDockInGroup(item, group));
            }

            item = item.DockParent;
        }
        // This stays Left when no split group was found. The centre (0.5,0.5) then lies on a
        // diagonal, and Calc returns this fallback.
        Dock currentDock = Dock.Left;
        // The stack pops root-first, so outer splits shrink the plane before inner ones. For
        // example, the first of two visible items in a horizontal group pushes Left, giving plane
        // (0,0,0.5,1) and centre (0.25,0.5), which Calc reports as Left.
        while (docks.Count > 0) {
            currentDock = docks.Pop();
            switch (currentDock) {
                case Dock.Left:
                    plane = new(plane.Left, plane.Top, plane.Width * 0.5, plane.Height);
                    break;
                case Dock.Right:
                    plane = new(plane.Left + plane.Width * 0.5, plane.Top, plane.Width * 0.5, plane.Height);
                    break;
                case Dock.Top:
                    plane = new(plane.Left, plane.Top, plane.Width, plane.Height * 0.5);
                    break;
                case Dock.Bottom:
                    plane = new(plane.Left, plane.Top + plane.Height * 0.5, plane.Width, plane.Height * 0.5);
                    break;
            }
        }
        double x = plane.Left + plane.Width * 0.5;
        double y = plane.Top + plane.Height * 0.5;
        return Calc(new Rect(0, 0, 1, 1), new Point(x, y), currentDock);
    }
    private static Dock? GetDockRelativeToDocumentHost(DockItemBase item) {
        // Keeps visible document hosts that do not contain the item and whose common ancestor with
        // it is neither missing nor the item itself. From those it picks the host whose shared
        // ancestor is the fewest DockParent steps above the item.
        var binding = DockManager.GetDockManager(item)?.GetItems()
            .Where(x => x is DockGroup { IsDocumentHost: true } && x.ActualIsVisible)
            .Where(x => FindAmongAncestors(item, y => y == x, y => y?.DockParent) == null)
            .Select(x => new { Item = x, Ancestor = FindCommonAncestor(item, x, z => z?.DockParent) })
            .Where(x => x.Ancestor is not null && x.Ancestor != item)
            .MinBy(x => FindAncestorIndex(item, x.Ancestor, z => z?.DockParent));
        if (binding != null) {
            var (anotherItem, ancestor) = (binding.Item, binding.Ancestor);
            if (ancestor is DockGroup ancestorGroup) {
                // Both indexes belong to the branches under the shared group, so comparing them
                // tells which side of the host the item sits on. A horizontal group gives Right
                // when the item's branch comes at or after the host's.
                int anotherIndex = FindIndexInGroup(anotherItem, ancestorGroup);
                int index = FindIndexInGroup(item, ancestorGroup);
                return ancestorGroup.Orientation == Orientation.Horizontal ?
                    (index >= anotherIndex ? Dock.Right : Dock.Left) :
                    (index >= anotherIndex ? Dock.Bottom : Dock.Top);
            }
        }
        return null;
    }
    private static Dock GetDockInGroup(DockItemBase item, DockGroup group) {
        bool isFirst = IsOneOfFirstItems(item, group);
        bool isHorizontal = group.Orientation == Orientation.Horizontal;
        if (isFirst) {
            return isHorizontal ? Dock.Left : Dock.Top;
        }
        return isHorizontal ? Dock.Right : Dock.Bottom;
    }
    private static bool IsOneOfFirstItems(DockItemBase item, DockGroup group) {
        var children = group.VisibleItems.ToArray();
        // The middle item of an odd count counts as first: with three visible items, indexes 0 and
        // 1 are below 1.5.
        return Array.IndexOf(children, item) < children.Length * 0.5;
    }
    private static Dock Calc(Rect r, Point p, Dock lastDock) {
        Dock resultDock = lastDock;
        // Points outside the rectangle, or on either diagonal of the unit square, cannot be
        // assigned to one triangle, so the previous side is kept.
        if (!r.Contains(p) || p.X == p.Y || p.X == 1 - p.Y) {
            return resultDock;
        }
        // The four flags place the point against the two diagonals. Each side is the triangle
        // between them, with a half-height or half-width check as a further guard.
        bool isGTL = p.Y - p.X < (r.Top - r.Left);
        bool isLTR = p.Y + p.X < (r.Top + r.Right);
        bool isGTR = p.Y - p.X > (r.Bottom - r.Right);
        bool isLTL = p.Y + p.X > (r.Bottom + r.Left);

        if (isGTL && isLTR && p.Y < r.Top + (r.Height * 0.5)) {
            resultDock = Dock.Top;
        }
        if (isGTR && isLTL && p.Y > r.Top + (r.Height * 0.5)) {
            resultDock = Dock.Bottom;
        }
        if (!isGTL && !isLTL && p.X < r.Left + (r.Width * 0.5)) {
            resultDock = Dock.Left;
        }
        if (!isLTR && !isGTR && p.X > r.Left + (r.Width * 0.5)) {
            resultDock = Dock.Right;
        }
        return resultDock;
    }

    static T? FindCommonAncestor<T>(this T? obj1, T? obj2, Func<T?, T?> parentEvaluator) where T : class {
        if (obj1 == null || obj2 == null)
            return null;
        // Both objects are part of their own chains, so if one is an ancestor of the other, that
        // ancestor is returned.
        var hashSet = new HashSet<T>();
        while (obj1 != null) {
            hashSet.Add(obj1);
            obj1 = parentEvaluator(obj1);
        }
        while (obj2 != null) {
            if (hashSet.Contains(obj2))
                return obj2;
            obj2 = parentEvaluator(obj2);
        }
        return null;
    }
    static int FindAncestorIndex<T>(this T? item, T? ancestor, Func<T?, T?> parentEvaluator) where T : class {
        int index = 0;
        // Counts parent steps, returning -1 if the chain ends before reaching the ancestor.
        while (item != ancestor) {
            index++;
            item = parentEvaluator(item);
            if (item == null) {
                return -1;
            }
        }
        return index;
    }
    static T? FindAmongAncestors<T>(this T? item, Func<T, bool> condition, Func<T, T?> parentEvaluator) where T : class {
        while (item != null && !condition(item)) {
            item = parentEvaluator(item);
        }
        return item;
    }
    internal static int FindIndexInGroup(DockItemBase? item, DockGroup root) {
        // Climbs to the child directly under root. If root is not an ancestor, the climb stops at
        // the topmost item and its lookup in root.Items decides the result.
        while (item?.DockParent != null && item.DockParent != root) {
            item = item.DockParent;
        }
        return item == null ? -1 : root.Items.IndexOf(item);
    }
    internal static int FindVisibleIndexInGroup(DockItemBase? item, DockGroup root) {
        while (item?.DockParent != null && item.DockParent != root) {
            item = item.DockParent;
        }
        // Same climb as FindIndexInGroup, but the index counts only visible items.
        return item == null ? -1 : root.VisibleItems.ToList().IndexOf(item);
    }

    static readonly Point floatOffset = new(20, 20);
    internal static PixelPoint GetFloatLocation(DockGroup parent) {
        // A detached group has no screen position, so the origin is returned. Otherwise the float
        // window opens 20 units right of and below the group's top-left corner, converted to
        // screen pixels.
        if (!parent.IsAttachedToVisualTree())
            return new PixelPoint(0, 0);
        return parent.PointToScreen(floatOffset);
    }
}
