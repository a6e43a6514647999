/*
 * Shows and hides key tip badges for navigation items by placing a KeyTipControl for each item in
 * the adorner layer of that item's control, and keeps a list of the items that are shown.
 * ShowKeyTip creates an item's control on first use and reuses it after that. HideKeyTip takes the
 * item out of the list and removes its control from the layer. HideKeyTips and ResetKeyTips clear
 * the IsKeyTipVisible flag of every tracked item. CalculateKeyTipBounds places a key tip so that a
 * chosen point on it lines up with a chosen point on its anchor.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Media;
using Avalonia.Media.Imaging;
using Avalonia.Platform;
using Avalonia.Skia;
using Zenlavo.AvaloniaUI.Controls.Bars.Controls;
using Zenlavo.AvaloniaUI.Controls.Bars.Helpers;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;
using Zenlavo.AvaloniaUI.Controls.Bars.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;
using SkiaBitmap = SkiaSharp.SKBitmap;
using SkiaColor = SkiaSharp.SKColor;
using SkiaColorType = SkiaSharp.SKColorType;
using SkiaGraphics = SkiaSharp.SKCanvas;
using SkiaImageInfo = SkiaSharp.SKImageInfo;
using SkiaPaint = SkiaSharp.SKPaint;
using SkiaPath = SkiaSharp.SKPath;
using SkiaPathFillType = SkiaSharp.SKPathFillType;
using SkiaPointMode = SkiaSharp.SKPointMode;
using SkiaRect = SkiaSharp.SKRect;
using SkiaPaintStyle = SkiaSharp.SKPaintStyle;
namespace Zenlavo.AvaloniaUI.Controls.Bars.Helpers;
public class KeyTipManager: AvaloniaObject {
	List<INavigationItem> keyTipItems = new List<INavigationItem>();
	protected internal ToolbarManager Manager { get; set; }
	public void ShowKeyTip(INavigationItem item) {
		// Returns without doing anything when the item has no control, the control has no adorner
		// layer, or the key tip text is null or empty.
		if(item.Navigatable.Control == null) return;
		var layer = AdornerLayer.GetAdornerLayer(item.Navigatable.Control);
		if(layer == null) return;
		if(String.IsNullOrEmpty(item.KeyTip)) return;
		if(item.KeyTipControl == null)
			item.KeyTipControl = CreateKeyTipControl(item);
		item.KeyTipControl.Content = item.KeyTip;
		// A control that is already in the layer gets its text refreshed but is neither added
		// again nor tracked twice.
		if(layer.Children.Contains(item.KeyTipControl)) return;
		layer.Children.Add(item.KeyTipControl);
		// Attaches the key tip to the item's control so the adorner layer positions it relative to
		// that control.
		AdornerLayer.SetAdornedElement(item.KeyTipControl, item.Navigatable.Control);
		keyTipItems.Add(item);
	}
	internal IReadOnlyList<INavigationItem> KeyTipItems => keyTipItems;
	KeyTipControl CreateKeyTipControl(INavigationItem item) {
		return new KeyTipControl(item);
	}
	public void HideKeyTip(INavigationItem item) {
		// The item stops being tracked before the layer checks, so it is dropped from the list
		// even when no adorner layer or key tip control exists.
		keyTipItems.Remove(item);
		var layer = AdornerLayer.GetAdornerLayer(item.Navigatable.Control);
		if(layer == null) return;
		if(item.KeyTipControl == null) return;
		layer.Children.Remove(item.KeyTipControl);
	}
	/// <summary>
	/// Example: anchor (10,20,40,30) with BottomCenter gives the point (30,50), and a 16x12 tip
	/// aligned TopCenter gives an origin of (8,0). The result is (22,50,16,12), a tip centred below
	/// the anchor.
	/// </summary>
	public static Rect CalculateKeyTipBounds(Rect anchorBounds, Size itemSize, KeyTipPosition anchorPos, KeyTipPosition keyTipAlign) {
		var anchor = CalcPoint(anchorBounds, anchorPos);
		var origin = CalcPoint(new Rect(0, 0, itemSize.Width, itemSize.Height), keyTipAlign);
		return new Rect(
			anchor.X - origin.X,
			anchor.Y - origin.Y,
			itemSize.Width,
			itemSize.Height);
	}
	static Point CalcPoint(Rect rect, KeyTipPosition pos) {
		switch(pos) {
			case KeyTipPosition.Center:
				return new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
			case KeyTipPosition.BottomCenter:
				return new Point(rect.X + rect.Width / 2, rect.Bottom);
			case KeyTipPosition.BottomLeft:
				return rect.BottomLeft;
			case KeyTipPosition.BottomRight:
				return rect.BottomRight;
			case KeyTipPosition.MiddleLeft:
				return new Point(rect.Left, rect.Y + rect.Height / 2);
			case KeyTipPosition.MiddleRight:
				return new Point(rect.Right, rect.Y + rect.Height / 2);
			case KeyTipPosition.TopCenter:
				return new Point(rect.X + rect.Width / 2, rect.Y);
			case KeyTipPosition.TopLeft:
				return rect.TopLeft;
			case KeyTipPosition.TopRight:
				return rect.TopRight;
		}
		// A position that no case matches falls back to the top-left corner.
		return rect.TopLeft;
	}
	public void HideKeyTips() {
		// The loop runs over a copy, so the list can change while flags are cleared without
		// breaking the enumeration.
		foreach(var item in this.keyTipItems.ToList()) {
			item.IsKeyTipVisible = false;
		}
	}
	public void ResetKeyTips() {
		HideKeyTips();
		// Clearing after the hide pass drops any item the pass left in the list.
		keyTipItems.Clear();
	}
}
