/*
 * An Image for toolbar items that always reports its full arranged size and lets toolbar code
 * toggle its pseudo-classes. It can also draw an SVG picture scaled into a rectangle with the
 * control's opacity.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Rendering.SceneGraph;
using Avalonia.Svg.Skia;
using SkiaSharp;
namespace Zenlavo.AvaloniaUI.Controls.Bars;
public class ToolbarItemImage : Avalonia.Controls.Image {
	protected override Size ArrangeOverride(Size finalSize) {
		// The base arrange still runs, but its size result is discarded in favour of finalSize.
		base.ArrangeOverride(finalSize);
		return finalSize;
	}
	protected internal void UpdatePseudoClass(string name, bool value) {
		PseudoClasses.Set(name, value);
	}
	private void DrawSvgWithOpacity(DrawingContext context, SvgImage svg, Rect destRect) {
		var source = svg.Source;
		if(source?.Picture == null) return;
		// Nothing is drawn when the picture is missing or the target rectangle has no area, which
		// also avoids scaling to zero.
		if(destRect.Width <= 0 || destRect.Height <= 0) return;
		SKRect svgBounds = source.Picture.CullRect;
		SKRect sourceRect = svgBounds;
		// The scale maps the picture's CullRect onto destRect. For example, 16x16 bounds drawn
		// into 32x24 scale by 2 and 1.5.
		var scaleMatrix = Matrix.CreateScale(destRect.Width / sourceRect.Width, destRect.Height / sourceRect.Height);
		var translateMatrix = Matrix.CreateTranslation(-sourceRect.Left + destRect.X - svgBounds.Top, -sourceRect.Top + destRect.Y - svgBounds.Left);
		using(context.PushClip(destRect)) {
			using(context.PushTransform(translateMatrix * scaleMatrix)) {
				context.Custom(new MySvgCustomDrawOperation(new Rect(0, 0, svgBounds.Width, svgBounds.Height), source, Opacity));
			}
		}
	}
}
