/*
 * An SVG image whose parsed source can be shared among clones made from one stream. Clones reuse
 * the same SvgSource until a CSS property changes on one of them. At that point, that instance
 * re-reads the stream to get its own source.
 */
namespace Zenlavo.AvaloniaUI.Controls.SvgHelpers
{
  using System;
  using System.Collections.Concurrent;
  using System.IO;
  using Avalonia;
  using Avalonia.Metadata;
  using Avalonia.Platform;
  using Avalonia.Svg.Skia;
  using Svg.Skia;

  public class CachedSvgImage : SvgImage {
    public CachedSvgImage(Stream sourceStream) {
      if(sourceStream == null)
        throw new ArgumentNullException("sourceStream");
      this.sourceStream = sourceStream;
      var svgSource = SvgSource.LoadFromStream(sourceStream);
      Source = svgSource;
      // Set after Source is assigned, because the SourceProperty branch of OnPropertyChanged
      // clears the flag.
      isShared = true;
    }

    readonly Stream sourceStream;
    private CachedSvgImage(Stream sourceStream, SvgSource svgSource) {
      this.sourceStream = sourceStream;
      Source = svgSource;
      isShared = true;
    }
    public CachedSvgImage Clone() {
      return new CachedSvgImage(sourceStream, Source!);
    }
    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
      if(isShared && (change.Property == CssProperty || change.Property == CurrentCssProperty)) {
        // The lock serializes rewinding and reading the stream that all clones share.
        lock(sourceStream) {
          sourceStream.Position = 0;
          var svgSource = SvgSource.LoadFromStream(sourceStream);
          Source = svgSource;
        }
        isShared = false;
      }
      else if(change.Property == SourceProperty) {
        // A directly assigned source belongs to this instance alone.
        isShared = false;
      }
      base.OnPropertyChanged(change);
    }
    bool isShared;
  }
}
