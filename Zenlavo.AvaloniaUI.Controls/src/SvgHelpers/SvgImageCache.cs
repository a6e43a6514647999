/*
 * Caches parsed SVG images by asset URL and hands each caller a clone, so a CSS change on a
 * returned image re-parses instead of altering the cached source.
 */
namespace Zenlavo.AvaloniaUI.Controls.SvgHelpers
{
  using System;
  using System.Collections.Concurrent;
  using Avalonia;
  using Avalonia.Markup.Xaml.MarkupExtensions;
  using Avalonia.Metadata;
  using Avalonia.Platform;
  using Avalonia.Svg.Skia;

  public class SvgImageCache {
    private readonly ConcurrentDictionary<string, CachedSvgImage> imageCache = new ConcurrentDictionary<string, CachedSvgImage>();

    public SvgImage GetSvgImage(string url) {
      if(url == null)
        throw new ArgumentNullException("url");
      // Under concurrent first requests, GetOrAdd may run LoadImage more than once while keeping
      // one result; a malformed url throws from the Uri constructor.
      return imageCache
          .GetOrAdd(url, LoadImage)
          .Clone();
    }

    private static CachedSvgImage LoadImage(string url)
      => new CachedSvgImage(AssetLoader.Open(new Uri(url)));
  }
}
