/*
 * A header control for a dock pane. It takes header, template, glyph, glyph size and glyph mode
 * values shared with DockPane, each in a general and a tab-specific form, and resolves every pair
 * into a read-only Actual property that a template can bind to. OnPropertyChanged recomputes only
 * the pair whose input changed. When the resolved glyph or glyph mode changes, it refreshes the
 * glyph-placement pseudo-classes. While attached to the visual tree, it mirrors the owning
 * DockPane's IsActive into an active pseudo-class through a subscription that is disposed on
 * detach.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Media;
using Avalonia.Metadata;
using System;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
    public class DockPaneHeaderControl : TemplatedControl {
        public static readonly StyledProperty<object> HeaderProperty
            = DockPane.HeaderProperty.AddOwner<DockPaneHeaderControl>();

        public static readonly StyledProperty<IDataTemplate> HeaderTemplateProperty
            = DockPane.HeaderTemplateProperty.AddOwner<DockPaneHeaderControl>();

        public static readonly StyledProperty<IImage> GlyphProperty
            = DockPane.GlyphProperty.AddOwner<DockPaneHeaderControl>();

        public static readonly StyledProperty<Size> GlyphSizeProperty
            = DockPane.GlyphSizeProperty.AddOwner<DockPaneHeaderControl>();

        public static readonly StyledProperty<object> TabHeaderProperty
            = DockPane.TabHeaderProperty.AddOwner<DockPaneHeaderControl>();

        public static readonly StyledProperty<IDataTemplate> TabHeaderTemplateProperty
            = DockPane.TabHeaderTemplateProperty.AddOwner<DockPaneHeaderControl>();

        public static readonly StyledProperty<IImage> TabGlyphProperty
            = DockPane.TabGlyphProperty.AddOwner<DockPaneHeaderControl>();

        public static readonly StyledProperty<Size> TabGlyphSizeProperty
            = DockPane.TabGlyphSizeProperty.AddOwner<DockPaneHeaderControl>();

        public static readonly StyledProperty<ShowGlyphMode> ShowGlyphModeProperty
            = DockPane.ShowGlyphModeProperty.AddOwner<DockPaneHeaderControl>();

        /// <summary>
        /// Unlike the other inputs, this one is registered on this control itself rather than
        /// shared with DockPane. It is nullable so that null can mean "fall back to ShowGlyphMode".
        /// </summary>
        public static readonly StyledProperty<ShowGlyphMode?> ShowTabGlyphModeProperty =
            AvaloniaProperty.Register<DockPaneHeaderControl, ShowGlyphMode?>(nameof(ShowTabGlyphMode));

        /// <summary>
        /// The Actual properties have private setters and are written only by OnPropertyChanged.
        /// SetAndRaise raises a change notification only when the new value differs from the stored
        /// field.
        /// </summary>
        public static readonly DirectProperty<DockPaneHeaderControl, object> ActualHeaderProperty =
            AvaloniaProperty.RegisterDirect<DockPaneHeaderControl, object>(
                nameof(ActualHeader),
                x => x.ActualHeader);

        public static readonly DirectProperty<DockPaneHeaderControl, IDataTemplate> ActualHeaderTemplateProperty =
            AvaloniaProperty.RegisterDirect<DockPaneHeaderControl, IDataTemplate>(
                nameof(ActualHeaderTemplate),
                x => x.ActualHeaderTemplate);

        public static readonly DirectProperty<DockPaneHeaderControl, IImage> ActualGlyphProperty =
            AvaloniaProperty.RegisterDirect<DockPaneHeaderControl, IImage>(
                nameof(ActualGlyph),
                x => x.ActualGlyph);

        public static readonly DirectProperty<DockPaneHeaderControl, Size> ActualGlyphSizeProperty =
            AvaloniaProperty.RegisterDirect<DockPaneHeaderControl, Size>(nameof(ActualGlyphSize), x => x.ActualGlyphSize);

        /// <summary>
        /// BeforeText is registered as this property's unset value.
        /// </summary>
        public static readonly DirectProperty<DockPaneHeaderControl, ShowGlyphMode> ActualShowGlyphModeProperty =
            AvaloniaProperty.RegisterDirect<DockPaneHeaderControl, ShowGlyphMode>(nameof(ActualShowGlyphMode), x => x.ActualShowGlyphMode, unsetValue: ShowGlyphMode.BeforeText);

        object? actualHeader;
        IDataTemplate? actualHeaderTemplate;
        /// <summary>
        /// Holds the IsActive subscription made on attach. It stays null if the control was never
        /// attached under a DockPane.
        /// </summary>
        IDisposable isActiveDisposable;
        IImage actualGlyph;
        Size actualGlyphSize;
        ShowGlyphMode actualShowGlyphMode;

        /// <summary>
        /// Applies the pseudo-classes once at construction. With no glyph resolved yet, GlyphHidden
        /// is set and GlyphBefore and GlyphAfter are cleared before any property has changed.
        /// </summary>
        public DockPaneHeaderControl() => UpdateShowGlyphModeClasses();

        /// <summary>
        /// Marks Header as the content property, so XAML content between the tags sets it.
        /// </summary>
        [Content]
        public object Header {
            get => GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }
        public IDataTemplate HeaderTemplate {
            get => GetValue(HeaderTemplateProperty);
            set => SetValue(HeaderTemplateProperty, value);
        }
        public object ActualHeader {
            get => actualHeader;
            private set => SetAndRaise(ActualHeaderProperty, ref actualHeader, value);
        }
        public IDataTemplate ActualHeaderTemplate {
            get => actualHeaderTemplate;
            private set => SetAndRaise(ActualHeaderTemplateProperty, ref actualHeaderTemplate, value);
        }
        public IImage Glyph {
            get => GetValue(GlyphProperty);
            set => SetValue(GlyphProperty, value);
        }
        public IImage ActualGlyph {
            get => actualGlyph;
            private set => SetAndRaise(ActualGlyphProperty, ref actualGlyph, value);
        }
        public Size GlyphSize {
            get => GetValue(GlyphSizeProperty);
            set => SetValue(GlyphSizeProperty, value);
        }
        public Size ActualGlyphSize {
            get => actualGlyphSize;
            private set => SetAndRaise(ActualGlyphSizeProperty, ref actualGlyphSize, value);
        }
        public object TabHeader {
            get => GetValue(TabHeaderProperty);
            set => SetValue(TabHeaderProperty, value);
        }
        public IDataTemplate TabHeaderTemplate {
            get => GetValue(TabHeaderTemplateProperty);
            set => SetValue(TabHeaderTemplateProperty, value);
        }
        public IImage TabGlyph {
            get => GetValue(TabGlyphProperty);
            set => SetValue(TabGlyphProperty, value);
        }
        public Size TabGlyphSize {
            get => GetValue(TabGlyphSizeProperty);
            set => SetValue(TabGlyphSizeProperty, value);
        }
        public ShowGlyphMode ShowGlyphMode {
            get => GetValue(ShowGlyphModeProperty);
            set => SetValue(ShowGlyphModeProperty, value);
        }
        public ShowGlyphMode? ShowTabGlyphMode {
            get => GetValue(ShowTabGlyphModeProperty);
            set => SetValue(ShowTabGlyphModeProperty, value);
        }
        public ShowGlyphMode ActualShowGlyphMode {
            get => actualShowGlyphMode;
            private set => SetAndRaise(ActualShowGlyphModeProperty, ref actualShowGlyphMode, value);
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            // A size counts as unset only when both dimensions are NaN. A size such as (NaN, 16)
            // is treated as explicit and used as is.
            static bool IsDefaultSize(Size size) => double.IsNaN(size.Width) && double.IsNaN(size.Height);

            base.OnPropertyChanged(change);
            // A non-null tab value wins, otherwise the general one is used. For example, with
            // TabHeader null and Header "Files", ActualHeader becomes "Files".
            if(change.Property == HeaderProperty || change.Property == TabHeaderProperty)
                ActualHeader = TabHeader ?? Header;
            if(change.Property == HeaderTemplateProperty || change.Property == TabHeaderTemplateProperty)
                ActualHeaderTemplate = TabHeaderTemplate ?? HeaderTemplate;
            if(change.Property == GlyphProperty || change.Property == TabGlyphProperty)
                ActualGlyph = TabGlyph ?? Glyph;
            // Size is a struct and cannot be null, so the NaN-by-NaN convention replaces the null
            // fallback used for the other pairs.
            if(change.Property == GlyphSizeProperty || change.Property == TabGlyphSizeProperty) {
                var tabGlyphSize = TabGlyphSize;
                ActualGlyphSize = IsDefaultSize(tabGlyphSize) ? GlyphSize : tabGlyphSize;
            }
            if(change.Property == ShowGlyphModeProperty || change.Property == ShowTabGlyphModeProperty)
                ActualShowGlyphMode = ShowTabGlyphMode ?? ShowGlyphMode;
            // The Actual setters above raise their own change notifications, which re-enter this
            // method and reach this check. That is how a new Glyph or ShowGlyphMode ends up
            // refreshing the pseudo-classes.
            if(change.Property == ActualShowGlyphModeProperty || change.Property == ActualGlyphProperty)
                UpdateShowGlyphModeClasses();
        }

        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
            base.OnAttachedToVisualTree(e);
            // The subscription is made only when the dock item found for this control is a
            // DockPane. Otherwise the Active pseudo-class is left untouched.
            if(DockManager.GetDockItem(this) is DockPane pane) {
                // GetObservable emits the current value on subscribe, so the Active pseudo-class
                // is correct right after attach, not only after the next IsActive change.
                isActiveDisposable = pane.GetObservable(DockPane.IsActiveProperty)
                    .Subscribe(x => PseudoClasses.Set(DockingClasses.Active, x));
            }
        }
        protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e) {
            base.OnDetachedFromVisualTree(e);
            // The null check covers a detach without a prior pane subscription.
            isActiveDisposable?.Dispose();
        }
        void UpdateShowGlyphModeClasses() {
            bool hasGlyph = ActualGlyph is not null;
            // Sets at most one of the three classes. With no glyph, only GlyphHidden is set,
            // whatever the mode. With a glyph and AfterText, only GlyphAfter is set. With a glyph
            // and Hidden, only GlyphHidden is set.
            PseudoClasses.Set(DockingClasses.GlyphHidden, !hasGlyph || ActualShowGlyphMode == ShowGlyphMode.Hidden);
            PseudoClasses.Set(DockingClasses.GlyphBefore, hasGlyph && ActualShowGlyphMode == ShowGlyphMode.BeforeText);
            PseudoClasses.Set(DockingClasses.GlyphAfter, hasGlyph && ActualShowGlyphMode == ShowGlyphMode.AfterText);
        }
    }

}
