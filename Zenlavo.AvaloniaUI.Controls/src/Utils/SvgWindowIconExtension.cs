/*
 * Markup extension that turns an SVG URI into a WindowIcon by loading the image and rendering it
 * into a bitmap. A null image gives a null icon.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using System;
using SkiaSharp;
using Avalonia.Media.Imaging;

namespace Zenlavo.AvaloniaUI.Controls.Utils
{
    public class SvgWindowIconExtension : BaseImageExtension
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return GetWindowIcon(this.Uri);
        }
        public static WindowIcon? GetWindowIcon(Uri uri)
        {
            return GetWindowIcon(ImageLoader.LoadSvgImage(uri));
        }
        public static WindowIcon GetWindowIcon(IImage image)
        {
            if (image == null)
                return default;
            var bitmap = ToAvaloniaBitmap(image);
            if (bitmap is null)
                return default;
            return new WindowIcon(bitmap);
        }
        static int Ceiling(double value)
        {
            return (int)Math.Ceiling(value);
        }
        static Bitmap? ToAvaloniaBitmap(IImage svg)
        {
            if (svg == null)
                return null;
            // The pixel size rounds each dimension up, so a 15.2 by 16 image gets a 16 by 16
            // bitmap, while drawing uses the unrounded rect.
            var bitmap = new RenderTargetBitmap(new PixelSize(Ceiling(svg.Size.Width), Ceiling(svg.Size.Height)));
            // Disposing the context ends drawing before the bitmap is handed out.
            using (var context = bitmap.CreateDrawingContext())
            {
                var rect = new Rect(0, 0, svg.Size.Width, svg.Size.Height);
                svg.Draw(context, rect, rect);
            }
            return bitmap;
        }
    }
}
