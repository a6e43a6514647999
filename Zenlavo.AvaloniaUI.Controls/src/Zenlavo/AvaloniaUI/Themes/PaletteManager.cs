/*
 * Provides a lazily created shared instance and builds the resource keys used to look up SVG
 * palette strings. Its static constructor registers handlers for the whole application. These run
 * only after the class is first used, for example through Default or DisposableBindingProperty.
 * When an Image's Source becomes an SVG image, the image's CSS properties are bound to the Image's
 * attached Svg CSS values, and the bindings are stored on the Image so that a later Source change
 * can dispose them. Tooltips and notification cards get a "no-shadow" class when the platform
 * lacks transparency support.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Svg.Skia;
using Zenlavo.AvaloniaUI.Icons;
using SvgHelpers = Zenlavo.AvaloniaUI.Icons.SvgHelpers;
using Svg.Skia;
using System;
using System.Reactive.Disposables;

namespace Zenlavo.AvaloniaUI.Themes {
    public class PaletteManager {
        static readonly Lazy<PaletteManager> @default = new Lazy<PaletteManager>();
        /// <summary>
        /// Holds the bindings that the Source handler created for each Image, so that they can be
        /// released on the next Source change.
        /// </summary>
        public static readonly AttachedProperty<IDisposable> DisposableBindingProperty =
                AvaloniaProperty.RegisterAttached<PaletteManager, AvaloniaObject, IDisposable>("DisposableBinding");
        public static IDisposable GetDisposableBinding(AvaloniaObject aObject) {
            return aObject.GetValue(DisposableBindingProperty);
        }
        public static void SetDisposableBinding(AvaloniaObject aObject, IDisposable value) {
            aObject.SetValue(DisposableBindingProperty, value);
        }
        static PaletteManager() {
            SKSvg.CacheOriginalStream = true;

            Image.SourceProperty.Changed.AddClassHandler<Image>((x, e) => {

                // The previous SVG source's bindings are disposed before new ones are made, so the
                // old image stops following this Image's CSS values.
                if (e.OldValue != null && e.OldValue is SvgImage) {
                    var disposable = GetDisposableBinding(x);
                    if (disposable != null)
                        disposable.Dispose();
                }

                if (x.Source is SvgImage img) {
                    // Both CSS values flow one way from the Image into the SVG image, and
                    // combining them lets a single Dispose call release both.
                    var compositeDisposable = new CompositeDisposable(
                        img.Bind(SvgImage.CssProperty, x.GetObservable(Avalonia.Svg.Skia.Svg.CssProperty).ToBinding()),
                        img.Bind(SvgImage.CurrentCssProperty, x.GetObservable(Avalonia.Svg.Skia.Svg.CurrentCssProperty).ToBinding())
                    );
                    SetDisposableBinding(x, compositeDisposable);
                }

                if (x.Source is SvgHelpers.CachedSvgImage cachedImg) {
                    var compositeDisposable = new CompositeDisposable(
                        cachedImg.Bind(SvgHelpers.CachedSvgImage.CssProperty, x.GetObservable(Avalonia.Svg.Skia.Svg.CssProperty).ToBinding()),
                        cachedImg.Bind(SvgHelpers.CachedSvgImage.CurrentCssProperty, x.GetObservable(Avalonia.Svg.Skia.Svg.CurrentCssProperty).ToBinding())
                    );
                    SetDisposableBinding(x, compositeDisposable);
                }
            });
            ToolTip.LoadedEvent.AddClassHandler<ToolTip>((x, e) => {
                // Set adds the class when its condition is true and removes it otherwise, so every
                // load reapplies the platform check.
                x.Classes.Set("no-shadow", !Zenlavo.AvaloniaUI.Controls.Utils.PlatformHelper.SupportsTransparency);
            });
            Avalonia.Controls.Notifications.NotificationCard.LoadedEvent.AddClassHandler<Avalonia.Controls.Notifications.NotificationCard>((x, e) => {
                x.Classes.Set("no-shadow", !Zenlavo.AvaloniaUI.Controls.Utils.PlatformHelper.SupportsTransparency);
            });
        }

        public static PaletteManager Default {
            get { return @default.Value; }
        }

        public string FindPalette(Control control, PaletteType paletteType, PaletteState paletteState) {
            // For enum members named Icon and Hover, the key becomes "icon_hover_svg_palette".
            string key = GetPaletteKey(paletteType, paletteState);
            // The lookup walks the control's resource scopes upward; a missing resource or a value
            // that is not a string returns null.
            return control.FindResource(key) as string;
        }

        public static string GetPaletteKey(PaletteType paletteType, PaletteState paletteState) {
            return GetPaletteName(paletteType, paletteState) + "_svg_palette";
        }

        public static string GetPaletteName(PaletteType paletteType, PaletteState paletteState) {
            return paletteType.ToString().ToLower() + "_" + paletteState.ToString().ToLower();
        }
    }
}
