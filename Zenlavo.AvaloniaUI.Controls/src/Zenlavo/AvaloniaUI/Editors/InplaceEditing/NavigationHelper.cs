/*
 * Moves focus with arrow keys between the focusable, effectively visible descendants of a
 * container by comparing their on-screen rectangles. FindNearestControl picks the candidate whose
 * near edge is closest in the key's direction and breaks ties by the centre offset on the other
 * axis. On success the chosen control is focused and the supplied select-all action runs.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.VisualTree;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Editors.InplaceEditing {
	static class NavigationHelper {
		/// <summary>
		/// Returns false for a null container or when no candidate lies in the key's direction,
		/// leaving the key unhandled.
		/// </summary>
		public static bool ProcessNavigation(Avalonia.Controls.Control control, Visual focused, KeyEventArgs e, Action enqueueSelectAll) {
			if(control == null) {
				return false;
			}
			var iC = control.GetVisualDescendants().Where(x => {
				if(x.IsEffectivelyVisible && x is InputElement inputElement)
					return inputElement.Focusable;
				return false;
			}).Cast<Control>().ToList();
			var nextControl = FindNearestControl(focused, iC, e.Key);
			if(nextControl != null) {
				nextControl.Focus();
				enqueueSelectAll();
				return true;
			}
			return false;
		}
		private static Control FindNearestControl(Visual focused, List<Control> controls, Key key) {
			Control nearestElement = null;
			var nearestDistance = double.MaxValue;
			var nearestSecDistance = double.MaxValue;
			foreach(var el in controls) {
				if(el != focused) {
					var distance = GetDistance(focused, el, key);
					// A negative distance means the candidate overlaps the focused control or lies
					// behind it, so it is skipped; touching edges give 0 and still count.
					if(distance >= 0 && distance <= nearestDistance) {
						var secDistance = GetSecondDistance(focused, el, key);
						// Example for Right: two candidates are both 10 away, with vertical centre
						// offsets 5 and 2. The second replaces the first because 2 < 5.
						if(distance == nearestDistance) {
							if(secDistance < nearestSecDistance) {
								nearestElement = el;
								nearestDistance = distance;
								nearestSecDistance = secDistance;
							}
							continue;
						}
						nearestElement = el;
						nearestDistance = distance;
						nearestSecDistance = secDistance;
					}
				}
			}
			return nearestElement;
		}
		/// <summary>
		/// For non-arrow keys both distances are MaxValue, equal to the starting values, so the tie
		/// branch never replaces and no control is chosen.
		/// </summary>
		static double GetDistance(Visual current, Visual next, Key key) {
			if(key == Key.Right) {
				return GetActualRect(next).Left - GetActualRect(current).Right;
			}
			if(key == Key.Left) {
				return GetActualRect(current).Left - GetActualRect(next).Right;
			}
			if(key == Key.Down) {
				return GetActualRect(next).Top - GetActualRect(current).Bottom;
			}
			if(key == Key.Up) {
				return GetActualRect(current).Top - GetActualRect(next).Bottom;
			}
			return double.MaxValue;
		}
		static double GetSecondDistance(Visual current, Visual next, Key key) {
			if(key == Key.Right || key == Key.Left) {
				return Math.Abs(GetActualRect(next).Center.Y - GetActualRect(current).Center.Y);
			}
			if(key == Key.Up || key == Key.Down) {
				return Math.Abs(GetActualRect(next).Center.X - GetActualRect(current).Center.X);
			}
			return double.MaxValue;
		}
		static Rect GetActualRect(Visual element) {
			// Uses the Clip rectangle of the transformed bounds, so every compared rectangle
			// shares one coordinate space.
			return element.GetTransformedBounds().Value.Clip;
		}
	}
}
