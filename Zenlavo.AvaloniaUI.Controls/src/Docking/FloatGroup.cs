/*
 * Represents a docking group shown in its own floating window, carrying header, glyph, window
 * title, icon and window-state properties plus a size and screen location. Size and location are
 * attached properties, so other objects can carry them as well. The constructor refuses
 * non-desktop lifetimes and sets up the initial style classes, and later property changes keep
 * those classes and the commands in sync. UpdateGroupStyle inspects the visible children to choose
 * between a single-item look and a grouped look, and marks a lone item as the floating root.
 * Serialization copies location, size, window state and screen bounds to and from a
 * FloatGroupSerializationInfo.
 */
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Layout;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Controls.Docking.Internal;
using Zenlavo.AvaloniaUI.Controls.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.Docking {
    [TemplatePart("PART_Grid", typeof(Grid))]
    public class FloatGroup : DockGroup {
        /// <summary>
        /// AddOwner reuses DockPane's properties rather than registering new ones, so styles and
        /// bindings written against DockPane's header and glyph properties also apply to this
        /// group.
        /// </summary>
        public static readonly StyledProperty<object?> HeaderProperty = DockPane.HeaderProperty.AddOwner<FloatGroup>();
        public static readonly StyledProperty<IDataTemplate?> HeaderTemplateProperty = DockPane.HeaderTemplateProperty.AddOwner<FloatGroup>();
        public static readonly StyledProperty<IImage?> GlyphProperty = DockPane.GlyphProperty.AddOwner<FloatGroup>();
        public static readonly StyledProperty<Size> GlyphSizeProperty = DockPane.GlyphSizeProperty.AddOwner<FloatGroup>();
        public static readonly StyledProperty<ShowGlyphMode> ShowGlyphModeProperty = DockPane.ShowGlyphModeProperty.AddOwner<FloatGroup>();

        /// <summary>
        /// These sizes become the defaults only for FloatGroup instances, through the static
        /// constructor. Any other object carrying the attached size properties keeps the NaN
        /// default.
        /// </summary>
        internal const double DefaultFloatWidth = 200.0;
        internal const double DefaultFloatHeight = 200.0;

        /// <summary>
        /// Read-only to outside code because its setter is private. Its value is derived only by
        /// UpdateGroupStyle.
        /// </summary>
        internal static readonly DirectProperty<FloatGroup, FloatGroupStyle> GroupStyleProperty =
            AvaloniaProperty.RegisterDirect<FloatGroup, FloatGroupStyle>(
                nameof(GroupStyle),
                o => o.GroupStyle,
                unsetValue: FloatGroupStyle.Single);

        public static readonly StyledProperty<WindowState> WindowStateProperty =
            AvaloniaProperty.Register<FloatGroup, WindowState>(nameof(WindowState), WindowState.Normal);
        public static readonly StyledProperty<bool> ShowSystemChromeProperty =
            AvaloniaProperty.Register<FloatGroup, bool>(nameof(ShowSystemChrome));
        /// <summary>
        /// Attachable to any AvaloniaObject. The NaN default is overridden to 200 for FloatGroup.
        /// </summary>
        public static readonly AttachedProperty<double> FloatWidthProperty =
            AvaloniaProperty.RegisterAttached<FloatGroup, AvaloniaObject, double>(
                nameof(FloatWidth), defaultValue: double.NaN);
        public static readonly AttachedProperty<double> FloatHeightProperty =
            AvaloniaProperty.RegisterAttached<FloatGroup, AvaloniaObject, double>(
                nameof(FloatHeight),
                defaultValue: double.NaN);
        /// <summary>
        /// Expressed in device pixels as a PixelPoint, and defaults to (0,0).
        /// </summary>
        public static readonly AttachedProperty<PixelPoint> FloatLocationProperty =
            AvaloniaProperty.RegisterAttached<FloatGroup, AvaloniaObject, PixelPoint>(nameof(FloatLocation));
        public static readonly StyledProperty<string?> WindowTitleProperty =
             AvaloniaProperty.Register<FloatGroup, string?>(nameof(WindowTitle));
        public static readonly StyledProperty<WindowIcon?> WindowIconProperty =
            AvaloniaProperty.Register<FloatGroup, WindowIcon?>(nameof(WindowIcon));

        static FloatGroup() {
            FloatHeightProperty.OverrideDefaultValue<FloatGroup>(DefaultFloatHeight);
            FloatWidthProperty.OverrideDefaultValue<FloatGroup>(DefaultFloatWidth);
        }
        /// <summary>
        /// Throws NotSupportedException when the application lifetime is not a desktop one.
        /// </summary>
        public FloatGroup() {
            if(!PlatformHelper.IsDesktop())
                throw new NotSupportedException("Application lifetime doesn't support windowing platform");
            if(NativeHelper.IsX11Forwarding) {
                // SetCurrentValue turns system chrome on without making it a local value, so a
                // value set later by the caller or a binding can still override it.
                SetCurrentValue(ShowSystemChromeProperty, true);
            }
            // These classes are set here because OnPropertyChanged runs only on changes. Without
            // this call the default Single style and the chrome state would never get their
            // classes.
            UpdateGroupStyleClasses();
            UpdateSystemChromeClasses();
            UpdateBorderClasses();
            // After each layout pass the caption area's desired size is copied into
            // DecorationsSize.
            LayoutUpdated += OnLayoutUpdated;
        }
        public object? Header {
            get => GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }
        public IDataTemplate? HeaderTemplate {
            get => GetValue(HeaderTemplateProperty);
            set => SetValue(HeaderTemplateProperty, value);
        }
        public IImage? Glyph {
            get => GetValue(GlyphProperty);
            set => SetValue(GlyphProperty, value);
        }
        public Size GlyphSize {
            get => GetValue(GlyphSizeProperty);
            set => SetValue(GlyphSizeProperty, value);
        }
        public ShowGlyphMode ShowGlyphMode {
            get => GetValue(ShowGlyphModeProperty);
            set => SetValue(ShowGlyphModeProperty, value);
        }
        public double FloatWidth {
            get => GetValue(FloatWidthProperty);
            set => SetValue(FloatWidthProperty, value);
        }
        public double FloatHeight {
            get => GetValue(FloatHeightProperty);
            set => SetValue(FloatHeightProperty, value);
        }
        public PixelPoint FloatLocation {
            get => GetValue(FloatLocationProperty);
            set => SetValue(FloatLocationProperty, value);
        }
        public WindowState WindowState {
            get => GetValue(WindowStateProperty);
            set => SetValue(WindowStateProperty, value);
        }
        public bool ShowSystemChrome {
            get => GetValue(ShowSystemChromeProperty);
            set => SetValue(ShowSystemChromeProperty, value);
        }
        public string? WindowTitle {
            get => GetValue(WindowTitleProperty);
            set => SetValue(WindowTitleProperty, value);
        }
        public WindowIcon? WindowIcon {
            get => GetValue(WindowIconProperty);
            set => SetValue(WindowIconProperty, value);
        }
        internal FloatGroupStyle GroupStyle {
            get => groupStyle;
            private set => SetAndRaise(GroupStyleProperty, ref groupStyle, value);
        }
        /// <summary>
        /// Assigned from outside this class. It is null until a window hosts the group.
        /// </summary>
        internal FloatWindow? Window { get; set; }
        internal bool IsDocumentRoot { get; private set; }
        /// <summary>
        /// Set only when serialization info is applied. It holds the bounds of the screen the
        /// window was on when its layout was saved.
        /// </summary>
        internal PixelRect Screen { get; private set; }
        public static double GetFloatWidth(AvaloniaObject aObject) => aObject.GetValue(FloatWidthProperty);
        public static void SetFloatWidth(AvaloniaObject aObject, double value) => aObject.SetValue(FloatWidthProperty, value);
        public static double GetFloatHeight(AvaloniaObject aObject) => aObject.GetValue(FloatHeightProperty);
        public static void SetFloatHeight(AvaloniaObject aObject, double value) => aObject.SetValue(FloatHeightProperty, value);
        public static PixelPoint GetFloatLocation(AvaloniaObject aObject) => aObject.GetValue(FloatLocationProperty);
        public static void SetFloatLocation(AvaloniaObject aObject, PixelPoint value) => aObject.SetValue(FloatLocationProperty, value);

        /// <summary>
        /// Walks the visible items breadth-first. A group that is not a TabbedGroup is flattened by
        /// enqueuing its visible children, while a TabbedGroup or a leaf counts as one item. The
        /// loop stops as soon as two items are collected or a DocumentGroup is reached. Items whose
        /// ActualIsVisible is false are skipped.
        /// </summary>
        internal void UpdateGroupStyle() {
            var q = new Queue<DockItemBase>(VisibleItems);
            List<DockItemBase> items = new List<DockItemBase>();
            bool hasDocumentGroupItem = false;
            while(items.Count <= 1 && q.Count > 0) {
                DockItemBase item = q.Dequeue();
                if(item.ActualIsVisible) {
                    if(item is DockGroup gr && gr is not TabbedGroup) {
                        gr.VisibleItems.ForEach(x => q.Enqueue(x));
                    }
                    else {
                        items.Add(item);
                    }
                    if(item is DocumentGroup) {
                        hasDocumentGroupItem = true;
                        break;
                    }
                }
            }
            // Worked example: a single visible layout group holding two panes enqueues both panes,
            // so items.Count becomes 2 and the style is Group. A lone TabbedGroup gives a count of
            // 1 and the style is Single. Reaching a DocumentGroup forces Group even when it is the
            // only item.
            bool hasSeveralItems = items.Count > 1 || hasDocumentGroupItem;
            GroupStyle = hasSeveralItems ? FloatGroupStyle.Group : FloatGroupStyle.Single;
            // The floating root is null in Group style, and also when no visible item was found.
            FloatingRootItem = hasSeveralItems ? null : items.FirstOrDefault();
        }
        /// <summary>
        /// Restores what PrepareSerializationInfo stored. Info of any other type leaves these
        /// properties untouched.
        /// </summary>
        protected override void ApplySerializationInfo(ItemSerializationInfo serializationInfo) {
            base.ApplySerializationInfo(serializationInfo);
            if(serializationInfo is FloatGroupSerializationInfo info) {
                FloatLocation = info.FloatLocation;
                FloatHeight = info.FloatHeight;
                FloatWidth = info.FloatWidth;
                WindowState = info.WindowState;
                Screen = info.Screen;
            }
        }
        private protected override ItemSerializationInfo CreateSerializationInfo() =>
            new FloatGroupSerializationInfo();
        private protected override void PrepareSerializationInfo(ItemSerializationInfo serializationInfo) {
            base.PrepareSerializationInfo(serializationInfo);
            if(serializationInfo is FloatGroupSerializationInfo info) {
                info.FloatLocation = FloatLocation;
                info.FloatHeight = FloatHeight;
                info.FloatWidth = FloatWidth;
                info.WindowState = WindowState;
                // If there is no window, or no screen is found for it, info.Screen keeps whatever
                // value it already had.
                var screen = Window?.Screens.ScreenFromWindow(Window);
                if(screen != null) {
                    info.Screen = screen.Bounds;
                }
            }
        }
        /// <summary>
        /// Minimum sizes are recomputed because the caption's size feeds into them.
        /// </summary>
        private protected override void OnDecorationsSizeChanged() {
            base.OnDecorationsSizeChanged();
            UpdateActualMinHeight();
            UpdateActualMinWidth();
        }
        protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
            base.OnApplyTemplate(e);
            // The part may be missing from the template. In that case PartCaption is null and
            // DecorationsSize falls back to an empty size.
            PartCaption = e.NameScope.Find<Layoutable>("PART_CaptionArea");
        }

        /// <summary>
        /// Keeps the IsFloatingRootItem flag on at most one item: the previous item is cleared
        /// before the new one is marked. Assigning the current value again does nothing.
        /// </summary>
        internal DockItemBase? FloatingRootItem {
            get => floatingRootItem;
            set {
                if(floatingRootItem == value)
                    return;
                if(floatingRootItem != null) {
                    floatingRootItem.IsFloatingRootItem = false;
                }
                floatingRootItem = value;
                if(floatingRootItem != null) {
                    floatingRootItem.IsFloatingRootItem = true;
                }
            }
        }
        /// <summary>
        /// True when enumerating items from this group yields at least one DocumentGroup.
        /// </summary>
        internal void UpdateDocumentRoot() {
            IsDocumentRoot = new DockItemsEnumerator(this).OfType<DocumentGroup>().Any();
        }
        /// <summary>
        /// Only Normal switches to Maximized. Any other state, including Minimized, switches back
        /// to Normal.
        /// </summary>
        internal void ToggleWindowState() => WindowState = WindowState == WindowState.Normal
                    ? WindowState.Maximized
                    : WindowState.Normal;

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {

            // The base handler runs first, so inherited reactions happen before the class and
            // command updates below.
            base.OnPropertyChanged(change);

            if(change.Property == GroupStyleProperty) {
                UpdateGroupStyleClasses();
            }
            if(change.Property == WindowStateProperty) {
                // Commands on the group and on its floating root item are re-evaluated so that any
                // command depending on the window state reflects the new state.
                UpdateCommands();
                FloatingRootItem?.UpdateCommands();
            }
            if(change.Property == ShowSystemChromeProperty) {
                UpdateSystemChromeClasses();
            }
        }

        void UpdateGroupStyleClasses() {
            Classes.Set(DockingClasses.FloatGroupStyleSingle, GroupStyle == FloatGroupStyle.Single);
            Classes.Set(DockingClasses.FloatGroupStyleGroup, GroupStyle == FloatGroupStyle.Group);
        }
        void UpdateSystemChromeClasses() {
            // On Windows this pseudo-class is never set. Elsewhere it is set only while system
            // chrome is off.
            PseudoClasses.Set(DockingClasses.NoSystemChrome, !ShowSystemChrome &&
                !OperatingSystem.IsWindows());
        }
        void UpdateBorderClasses() {
            // The NoBorder pseudo-class is only ever added here, and nothing in this class removes
            // it.
            if(PlatformHelper.IsWindows11) {
                PseudoClasses.Set(Common.WindowClasses.NoBorder, true);
            }
        }
        void OnLayoutUpdated(object? sender, EventArgs e) {
            // DesiredSize comes from the last measure of the caption part, and is an empty size
            // when the template has no caption part.
            DecorationsSize = PartCaption?.DesiredSize ?? default;
        }

        /// <summary>
        /// Assigned in OnApplyTemplate and read after every layout pass.
        /// </summary>
        private Layoutable? PartCaption;
        private DockItemBase? floatingRootItem;
        private FloatGroupStyle groupStyle;
    }
}
