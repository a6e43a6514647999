/*
 * Layout helpers: sums of Thickness sides, ancestor searches through logical parents, measure and
 * arrange invalidation along a parent chain, a search of visual descendants, and lookup of the
 * window or screen that shows a visual.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;
using Avalonia.Platform;
using Avalonia.Rendering;
using Avalonia.VisualTree;
using System;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Utils;
public static class MxLayoutHelper {
	/// <summary>
	/// Example: Thickness(4,2,6,2) gives a width of 10 and a height of 4.
	/// </summary>
	public static double Width(this Thickness thickness) {
		return thickness.Left + thickness.Right;
	}
	public static double Height(this Thickness thickness) {
		return thickness.Top + thickness.Bottom;
	}
	
	/// <summary>
	/// The search starts with the control itself and follows logical parents, not visual ones.
	/// </summary>
	public static T FindParent<T>(this StyledElement control) where T : class {
		StyledElement element = control;
		while(element is not null) {
			if(element is T) return element as T;
			else element = element.Parent;
		}
		return null;
	}
	public static T FindParent<T>(this StyledElement control, AttachedProperty<T> property) where T : class {
		StyledElement element = control;
		while(element is not null) {
			if(element is T) return element as T;
			if(property != null) {
				// Besides the type test, each element's value of the attached property is checked,
				// so an ancestor can supply a T through the property. A null property means only
				// the type test is done.
				object val = element.GetValue(property);
				if(val is T) return (T)val;
			}
			element = element.Parent;
		}
		return null;
	}
	public static T FindParent<T>(this StyledElement control, Func<T, bool> condition) where T : class {
		var element = control;
		while(element is not null) {
			if(element is T t && condition(t))
				return t;
			element = element.Parent;
		}
		return null;
	}
	/// <summary>
	/// Walks visual parents from `from` until it reaches `to`, then invalidates `to`. If `to` is
	/// not an ancestor, the walk goes up to the root.
	/// </summary>
	internal static void InvalidateMeasure(Control from, Control to) {
		if(from is null) return;
		Control tmp = from;
		tmp.InvalidateMeasure();
		while(tmp != to && tmp != null) {
			tmp.InvalidateMeasure();
			tmp = tmp.GetVisualParent() as Control;
		}
		to?.InvalidateMeasure();
	}
	/// <summary>
	/// Unlike InvalidateMeasure, this walks logical parents and does not invalidate `to` itself.
	/// </summary>
	internal static void InvalidateArrange(Control from, Control to) {
		if(from is null) return;
		Control tmp = from;
		tmp.InvalidateArrange();
		while(tmp != to && tmp != null) {
			tmp.InvalidateArrange();
			tmp = tmp.Parent as Control;
		}
	}
	/// <summary>
	/// Returns the first control, starting with the given one, that the predicate accepts, or null
	/// if none does.
	/// </summary>
	public static Control FindParent(Control control, Func<Control, bool> predicate) {
		Control cur = control;
		while(cur != null) {
			if(predicate(cur)) break;
			cur = cur.Parent as Control;
		}
		return cur;
	}
	public static T FindVisualChild<T>(Visual visual) where T : class {
		return FindVisualChild<T>(visual, c => true);
	}
	/// <summary>
	/// Direct children are checked before any deeper level, so a matching child wins over a
	/// matching grandchild. After that, each child's subtree is searched in turn. The given visual
	/// itself is never tested.
	/// </summary>
	public static T FindVisualChild<T>(Visual visual, Func<T, bool> predicate) where T : class {
		var children = visual.GetVisualChildren();
		foreach(var child in children) {
			if(child is T typed && predicate(typed))
				return typed;
		}
		foreach(var child in children) {
			var res = FindVisualChild(child, predicate);
			if(res is not null) 
				return res;
		}
		return null;
	}
	public static Window GetRootWindow(Visual visual) {
		if(visual == null)
			return null;
		IRenderRoot root = visual.GetVisualRoot();
		if(root == null)
			return null;
		Window window = root as Window;
		if(window != null)
			return window;
		// A popup root is followed through its Parent to the window that owns it, so popups nested
		// inside popups still resolve.
		PopupRoot popupRoot = root as PopupRoot;
		if(popupRoot != null)
			return MxLayoutHelper.GetRootWindow(popupRoot.Parent as Visual);
		return null;
	}
	public static Screen GetScreen(Control control) {
		// Works only under a classic desktop lifetime with an active window. Otherwise it returns
		// null.
		if(Application.Current?.ApplicationLifetime is Avalonia.Controls.ApplicationLifetimes.IClassicDesktopStyleApplicationLifetime lifetime) {
			var activeWindow = lifetime.Windows.FirstOrDefault(w => w.IsActive);
			if(activeWindow is not null) {
				return activeWindow.Screens.ScreenFromVisual(control);
			}
		}
		return null;
	}
}
