/*
 * Exposes SVG icons stored as application resources as Avalonia IImage values, grouped into static
 * classes by resource folder. Each icon property builds its resource path and asks its class's
 * SvgImageCache for an image, which hands back a new CachedSvgImage holding only that path. A
 * CachedSvgImage loads nothing until its Size is read or it is drawn. At that point it fetches a
 * Skia-backed SvgImage from the process-wide SvgImageCssCache, which keeps one instance per
 * combination of path, Css and CurrentCss. Changing Path, Css or CurrentCss drops the resolved
 * image, so the next use looks it up again under the new key.
 */
using Avalonia;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Icons.SvgHelpers;
using System;
using System.Collections.Concurrent;

namespace Zenlavo.AvaloniaUI.Icons.Other
{
    /// <summary>
    /// Icons from the Other/12 resource folder; each property name is the SVG file name with spaces
    /// turned into underscores, so Arrow_Down reads Arrow Down.svg.
    /// </summary>
    public class _12
    {
        /// <summary>
        /// The property is expression-bodied, so every read calls GetSvgImage again and returns a
        /// new CachedSvgImage. Two reads of Add are distinct objects, yet they resolve to one
        /// shared SvgImage while their CSS values match.
        /// </summary>
        public static IImage Add => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/12/Add.svg");
        public static IImage Arrow_Down => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/12/Arrow Down.svg");
        public static IImage Arrow_Up => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/12/Arrow Up.svg");
        public static IImage Calendar => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/12/Calendar.svg");
        public static IImage Checked => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/12/Checked.svg");
        public static IImage Chevron_Down => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/12/Chevron Down.svg");
        public static IImage Chevron_Left => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/12/Chevron Left.svg");
        public static IImage Chevron_Right => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/12/Chevron Right.svg");
        public static IImage Chevron_Up => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/12/Chevron Up.svg");
        public static IImage Close => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/12/Close.svg");
        public static IImage Collapse => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/12/Collapse.svg");
        public static IImage Drag_Handle => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/12/Drag Handle.svg");
        public static IImage Duble_Chevron_Left => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/12/Duble Chevron Left.svg");
        public static IImage Duble_Chevron_Right => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/12/Duble Chevron Right.svg");
        public static IImage Edit => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/12/Edit.svg");
        public static IImage Export => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/12/Export.svg");
        public static IImage Filter => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/12/Filter.svg");
        public static IImage Folder => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/12/Folder.svg");
        public static IImage Height => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/12/Height.svg");
        public static IImage Hide_Document => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/12/Hide Document.svg");
        public static IImage Import => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/12/Import.svg");
        public static IImage Info => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/12/Info.svg");
        public static IImage Lock_Closed => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/12/Lock Closed.svg");
        public static IImage Lock_Open => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/12/Lock Open.svg");
        public static IImage Maximize_Full_Screen => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/12/Maximize Full Screen.svg");
        public static IImage Maximize_Window => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/12/Maximize Window.svg");
        public static IImage Minimize_Window => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/12/Minimize Window.svg");
        public static IImage More_Horizontal => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/12/More Horizontal.svg");
        public static IImage More_Vertical => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/12/More Vertical.svg");
        public static IImage Pin => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/12/Pin.svg");
        public static IImage Properties_Changed => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/12/Properties Changed.svg");
        public static IImage Properties => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/12/Properties.svg");
        public static IImage Remove => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/12/Remove.svg");
        public static IImage Search => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/12/Search.svg");
        public static IImage Settings => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/12/Settings.svg");
        public static IImage Show_Document => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/12/Show Document.svg");
        public static IImage Sigma => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/12/Sigma.svg");
        public static IImage Unpin => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/12/Unpin.svg");
        public static IImage Update => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/12/Update.svg");
        public static IImage Width => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/12/Width.svg");
        public static IImage Workspace => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/12/Workspace.svg");
        public static IImage X => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/12/X.svg");
        public static IImage Y => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/12/Y.svg");

        /// <summary>
        /// Each icon class has its own SvgImageCache, but that type holds no state, so all sharing
        /// of loaded SVGs happens in SvgImageCssCache across every class.
        /// </summary>
        static readonly SvgImageCache cache = new SvgImageCache();
    }
}

namespace Zenlavo.AvaloniaUI.Icons.Other
{
    /// <summary>
    /// Icons from the Other/144 resource folder, built the same way as the other icon classes.
    /// </summary>
    public class _144
    {
        public static IImage Drag_And_Drop => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/144/Drag And Drop.svg");
        public static IImage Empty_Document => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/144/Empty Document.svg");
        public static IImage Empty_List => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/144/Empty List.svg");

        static readonly SvgImageCache cache = new SvgImageCache();
    }
}

namespace Zenlavo.AvaloniaUI.Icons.Other
{
    /// <summary>
    /// Icons from the Other/40 resource folder, built the same way as the other icon classes.
    /// </summary>
    public class _40
    {
        public static IImage Confirm => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/40/Confirm.svg");
        public static IImage Error => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/40/Error.svg");
        public static IImage Success => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/40/Success.svg");
        public static IImage Warning => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/40/Warning.svg");

        static readonly SvgImageCache cache = new SvgImageCache();
    }
}

namespace Zenlavo.AvaloniaUI.Icons.Other
{
    /// <summary>
    /// Icons from the Other/8 resource folder; its Close and the chevrons point at different files
    /// than the same names in _12.
    /// </summary>
    public class _8
    {
        public static IImage Chevron_Down => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/8/Chevron Down.svg");
        public static IImage Chevron_Right => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/8/Chevron Right.svg");
        public static IImage Chevron_Up => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/8/Chevron Up.svg");
        public static IImage Close => cache.GetSvgImage("avares://Zenlavo.Avalonia.Icons/Other/8/Close.svg");

        static readonly SvgImageCache cache = new SvgImageCache();
    }
}

namespace Zenlavo.AvaloniaUI.Icons.SvgHelpers
{
    /// <summary>
    /// An Avalonia image that defers SVG loading and delegates size and drawing to a shared
    /// SvgImage, chosen by its Path, Css and CurrentCss.
    /// </summary>
    public class CachedSvgImage : AvaloniaObject, IImage
    {
        /// <summary>
        /// AddOwner reuses SvgImage's own Css property, so styles and bindings aimed at that
        /// property also apply to this type.
        /// </summary>
        public static readonly StyledProperty<string> CssProperty = global::Avalonia.Svg.Skia.SvgImage.CssProperty.AddOwner<CachedSvgImage>();

        public string Css
        {
            get => GetValue(CssProperty);
            set => SetValue(CssProperty, value);
        }

        public static readonly StyledProperty<string> CurrentCssProperty = global::Avalonia.Svg.Skia.SvgImage.CurrentCssProperty.AddOwner<CachedSvgImage>();

        public string CurrentCss
        {
            get => GetValue(CurrentCssProperty);
            set => SetValue(CurrentCssProperty, value);
        }

        /// <summary>
        /// Newly registered rather than shared; its default is null, and a null or empty Path means
        /// the image has no content.
        /// </summary>
        public static readonly StyledProperty<string> PathProperty = AvaloniaProperty.Register<CachedSvgImage, string>(nameof(Path));

        public string Path
        {
            get => GetValue(PathProperty);
            set => SetValue(PathProperty, value);
        }

        /// <summary>
        /// Reading Size resolves the image. With no Path it returns default, a 0 by 0 size, so
        /// layout gives the icon no space.
        /// </summary>
        public Size Size => Current?.Size ?? default;

        Avalonia.Media.IImage? current;
        /// <summary>
        /// The lookup runs on first use and is kept in current. Because ??= only stores non-null
        /// results, an empty Path repeats the cheap string check on every read instead of caching
        /// null.
        /// </summary>
        internal IImage? Current => current ??= string.IsNullOrEmpty(Path) ? null : SvgImageCssCache.Instance.GetImage(Path, Css, CurrentCss);

        public void Draw(DrawingContext context, Rect sourceRect, Rect destRect)
        {
            // Draws nothing when Path is null or empty.
            Current?.Draw(context, sourceRect, destRect);
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            // The base call runs first so normal Avalonia property notification still happens
            // before the cache is cleared.
            base.OnPropertyChanged(change);
            // A new path means a different cache key, so the stale image must be dropped or the
            // old SVG would keep rendering.
            if (change.Property == PathProperty)
                current = null;
            // CSS values are part of the cache key too, so a restyled icon has to fetch the
            // matching SvgImage.
            if (change.Property == CssProperty || change.Property == CurrentCssProperty)
                current = null;
        }
    }

    /// <summary>
    /// Turns a resource path into a CachedSvgImage; it keeps nothing itself, despite its name.
    /// </summary>
    public class SvgImageCache
    {
        public IImage GetSvgImage(string url)
        {
            // Null is rejected here, but an empty string passes and yields an image that draws
            // nothing and has zero size.
            if (url == null)
                throw new ArgumentNullException(nameof(url));

            return LoadImage(url);
        }

        static CachedSvgImage LoadImage(string url)
        {
            return new CachedSvgImage() { Path = url };
        }
    }

    class SvgImageCssCache
    {
        /// <summary>
        /// Lazy with its default mode creates the single instance once, even if several threads ask
        /// at the same moment.
        /// </summary>
        static readonly Lazy<SvgImageCssCache> instance = new Lazy<SvgImageCssCache>();
        public static SvgImageCssCache Instance => instance.Value;

        /// <summary>
        /// Entries are only added, never removed in this code, so each distinct path and CSS
        /// combination stays loaded for the life of the process.
        /// </summary>
        readonly ConcurrentDictionary<Key, IImage> stateCache = new ConcurrentDictionary<Key, IImage>();

        /// <summary>
        /// A record compares by value, so two keys with equal strings, both nulls included, find
        /// the same entry.
        /// </summary>
        record Key(string? Path, string? Css, string? CurrentCss);

        public IImage GetImage(string path, string? css, string? currentCss)
        {
            // The factory ignores x and uses the captured arguments, which hold the same values as
            // the key. GetOrAdd may run the factory more than once under contention, but only one
            // result is stored and returned to all callers.
            return stateCache.GetOrAdd(GetKey(path, css, currentCss), x => new global::Avalonia.Svg.Skia.SvgImage()
            {
                // The SVG is parsed here, once per key. Several keys that share a path but differ
                // in CSS each load their own copy.
                Source = global::Avalonia.Svg.Skia.SvgSource.Load(path, null),
                Css = css,
                CurrentCss = currentCss
            });
        }

        static Key GetKey(string path, string? css, string? currentCss)
        {
            return new Key(path, css, currentCss);
        }
    }
}


/// <summary>
/// Groups an XML prefix, a namespace identifier and the two CLR namespaces that declare the icon
/// classes; IconsOtherNamespace matches the namespace of the folder classes above.
/// </summary>
internal static class XmlnsConstants
{
    public const string IconsPrefix = "mxi";
    public const string IconsNamespaceDefinition = "https://schemas.eremexcontrols.net/avalonia/icons";

    public const string IconsNamespace = "Zenlavo.AvaloniaUI.Icons";
    public const string IconsOtherNamespace = "Zenlavo.AvaloniaUI.Icons.Other";
}
