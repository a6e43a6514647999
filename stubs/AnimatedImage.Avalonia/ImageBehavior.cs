// Stands in for AnimatedImage.Avalonia, the outside library that plays an animated image (GIF) in an
// Avalonia Image. Only what Monitoring and the Configurator call: the attached property
// ImageBehavior.AnimatedSource, set from XAML as an avares:// text or from code through
// AnimatedImageSourceConverter. The image is shown as a still picture (its first frame).

using System.ComponentModel;
using System.Globalization;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media.Imaging;
using Avalonia.Platform;

namespace AnimatedImage.Avalonia;

/// <summary>
/// An image to play, read from an address (avares://, file or other URI the asset loader opens).
/// </summary>
[TypeConverter(typeof(AnimatedImageSourceConverter))]
public sealed class AnimatedImageSource
{
    public AnimatedImageSource(Uri uri)
    {
        Uri = uri;
    }

    public Uri Uri { get; }
}

/// <summary>
/// Turns an address text into an <see cref="AnimatedImageSource"/>.
/// </summary>
public sealed class AnimatedImageSourceConverter : TypeConverter
{
    public override bool CanConvertFrom(ITypeDescriptorContext? context, Type sourceType) =>
        sourceType == typeof(string) || sourceType == typeof(Uri) || base.CanConvertFrom(context, sourceType);

    public override object? ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object value) => value switch
    {
        string text => new AnimatedImageSource(new Uri(text, UriKind.RelativeOrAbsolute)),
        Uri uri => new AnimatedImageSource(uri),
        _ => base.ConvertFrom(context, culture, value)
    };
}

public sealed class ImageBehavior : AvaloniaObject
{
    public static readonly AttachedProperty<AnimatedImageSource?> AnimatedSourceProperty =
        AvaloniaProperty.RegisterAttached<ImageBehavior, Image, AnimatedImageSource?>("AnimatedSource");

    static ImageBehavior()
    {
        AnimatedSourceProperty.Changed.AddClassHandler<Image>((image, e) =>
            image.Source = e.NewValue is AnimatedImageSource source ? Load(source.Uri) : null);
    }

    public static AnimatedImageSource? GetAnimatedSource(Image image) => image.GetValue(AnimatedSourceProperty);

    public static void SetAnimatedSource(Image image, AnimatedImageSource? value) => image.SetValue(AnimatedSourceProperty, value);

    private static Bitmap Load(Uri uri)
    {
        if (uri.IsAbsoluteUri && uri.IsFile)
        {
            return new Bitmap(uri.LocalPath);
        }

        using var stream = AssetLoader.Open(uri);
        return new Bitmap(stream);
    }
}
