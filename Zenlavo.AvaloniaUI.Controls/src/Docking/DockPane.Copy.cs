/*
 * Implements a dockable pane that hosts a content object and a header, and keeps its state in step
 * with its dock parent, its DockManager and any floating root. The static constructor hooks class
 * handlers so that changes to content, header, activity, the Allow* flags and tab strip placement
 * each run an instance method. IsActive is pushed to the current DockManager, while close-command,
 * parameter and Allow* changes refresh commands on the pane and, for most of them, on an enclosing
 * FloatGroup root. When the pane is the floating root item, float size and location set on it are
 * copied to that FloatGroup. Tab strip placement is bound from a parent TabbedGroup through a
 * multi-value converter and shown as a style pseudo-class, and serialization saves and restores
 * the pane's float and auto-hide sizes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Avalonia.Metadata;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Docking {
    public class DockPane : DockItemBase {
        /// <summary>
        /// Class handlers registered here run for every DockPane instance whenever the matching
        /// property changes, so each instance method below receives the change without subscribing
        /// itself.
        /// </summary>
        static DockPane() {
            // Content and Header share one handler that swaps the old value out of LogicalChildren
            // and the new one in, so only the current objects stay in the logical tree.
            ContentProperty.Changed.AddClassHandler<DockPane>((x, e) => x.AddRemoveLogicalChild(e));
            HeaderProperty.Changed.AddClassHandler<DockPane>((x, e) => x.AddRemoveLogicalChild(e));
            IsActiveProperty.Changed.AddClassHandler<DockPane>((x, _) => x.OnIsActiveChanged());
            AllowCloseProperty.Changed.AddClassHandler<DockPane>((x, _) => x.OnAllowCloseChanged());
            AllowAutoHideProperty.Changed.AddClassHandler<DockPane>((x, _) => x.OnAllowAutoHideChanged());
            AllowMinimizeProperty.Changed.AddClassHandler<DockPane>((x, _) => x.OnAllowMinimizeChanged());
            AllowMaximizeProperty.Changed.AddClassHandler<DockPane>((x, _) => x.OnAllowMaximizeChanged());
            // This handler gets the full change arguments, because both the old and the new
            // placement are needed to swap pseudo-classes.
            TabStripPlacementProperty.Changed.AddClassHandler<DockPane>((x, v) => x.OnTabStripPlacementChanged(v));
        }

        /// <summary>
        /// A size of NaN in both dimensions is the default for GlyphSize and TabGlyphSize.
        /// </summary>
        static readonly Size DefaultGlyphSize = new Size(double.NaN, double.NaN);
        public static readonly StyledProperty<object> ContentProperty = AvaloniaProperty.Register<DockPane, object>(nameof(Content));
        public static readonly StyledProperty<IDataTemplate> ContentTemplateProperty = AvaloniaProperty.Register<DockPane, IDataTemplate>(nameof(ContentTemplate));
        public static readonly StyledProperty<object> HeaderProperty = AvaloniaProperty.Register<DockPane, object>(nameof(Header));
        public static readonly StyledProperty<IDataTemplate> HeaderTemplateProperty = AvaloniaProperty.Register<DockPane, IDataTemplate>(nameof(HeaderTemplate));
        /// <summary>
        /// This is a read-only direct property: its setter is private and it is recomputed in
        /// OnDockParentChanged whenever the dock parent changes.
        /// </summary>
        public static readonly DirectProperty<DockPane, bool> IsHeaderVisibleProperty = AvaloniaProperty.RegisterDirect<DockPane, bool>(
            nameof(IsHeaderVisible), x => x.IsHeaderVisible);
        /// <summary>
        /// TwoWay by default, so a binding on IsActive receives activation changes made by the pane
        /// itself through SetIsActive.
        /// </summary>
        public static readonly StyledProperty<bool> IsActiveProperty = AvaloniaProperty.Register<DockPane, bool>(
            nameof(IsActive), defaultBindingMode: BindingMode.TwoWay);
        public static readonly StyledProperty<bool> AllowCloseProperty = AvaloniaProperty.Register<DockPane, bool>(nameof(AllowClose), true);
        public static readonly StyledProperty<bool> AllowAutoHideProperty = AvaloniaProperty.Register<DockPane, bool>(nameof(AllowAutoHide), true);
        public static readonly StyledProperty<bool> AllowMinimizeProperty = AvaloniaProperty.Register<DockPane, bool>(nameof(AllowMinimize), true);
        public static readonly StyledProperty<bool> AllowMaximizeProperty = AvaloniaProperty.Register<DockPane, bool>(nameof(AllowMaximize), true);
        public static readonly StyledProperty<IImage> GlyphProperty = AvaloniaProperty.Register<DockPane, IImage>(nameof(Glyph));
        public static readonly StyledProperty<Size> GlyphSizeProperty = AvaloniaProperty.Register<DockPane, Size>(nameof(GlyphSize), DefaultGlyphSize);
        public static readonly StyledProperty<bool> AllowFloatProperty = AvaloniaProperty.Register<DockPane, bool>(nameof(AllowFloat), true);
        public static readonly StyledProperty<ICommand> CloseCommandProperty = AvaloniaProperty.Register<DockPane, ICommand>(nameof(CloseCommand));
        public static readonly StyledProperty<object> CloseCommandParameterProperty =
            AvaloniaProperty.Register<DockPane, object>(nameof(CloseCommandParameter));
        public static readonly StyledProperty<object> TabHeaderProperty = AvaloniaProperty.Register<DockPane, object>(nameof(TabHeader));
        public static readonly StyledProperty<IDataTemplate> TabHeaderTemplateProperty = AvaloniaProperty.Register<DockPane, IDataTemplate>(nameof(TabHeaderTemplate));
        public static readonly StyledProperty<IImage> TabGlyphProperty = AvaloniaProperty.Register<DockPane, IImage>(nameof(TabGlyph));
        public static readonly StyledProperty<Size> TabGlyphSizeProperty = AvaloniaProperty.Register<DockPane, Size>(nameof(TabGlyphSize), DefaultGlyphSize);
        public static readonly StyledProperty<ShowGlyphMode> ShowGlyphModeProperty = AvaloniaProperty.Register<DockPane, ShowGlyphMode>(
            nameof(ShowGlyphMode), ShowGlyphMode.BeforeText);
        /// <summary>
        /// This property is nullable and has no registered default, unlike ShowGlyphMode, so it
        /// stays null until it is set.
        /// </summary>
        public static readonly StyledProperty<ShowGlyphMode?> ShowTabGlyphModeProperty = AvaloniaProperty.Register<DockPane, ShowGlyphMode?>(nameof(ShowTabGlyphMode));
        public static readonly StyledProperty<string> DocumentSwitcherDescriptionProperty =
            AvaloniaProperty.Register<DockPane, string>(nameof(DocumentSwitcherDescription));
        public static readonly StyledProperty<string> DocumentSwitcherFooterDescriptionProperty =
            AvaloniaProperty.Register<DockPane, string>(nameof(DocumentSwitcherFooterDescription));
        public static readonly StyledProperty<bool> ShowInDocumentSwitcherProperty = AvaloniaProperty.Register<DockPane, bool>(nameof(ShowInDocumentSwitcher), true);

        [Content]
        public object Content { get => GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public IDataTemplate ContentTemplate { get => GetValue(ContentTemplateProperty); set => SetValue(ContentTemplateProperty, value); }
        public object Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public IDataTemplate HeaderTemplate { get => GetValue(HeaderTemplateProperty); set => SetValue(HeaderTemplateProperty, value); }

        bool isHeaderVisible = true;
        public bool IsHeaderVisible {
            get => isHeaderVisible;
            private set => SetAndRaise(IsHeaderVisibleProperty, ref isHeaderVisible, value);
        }

        public bool IsActive { get => GetValue(IsActiveProperty); set => SetValue(IsActiveProperty, value); }
        public bool AllowClose { get => GetValue(AllowCloseProperty); set => SetValue(AllowCloseProperty, value); }
        public bool AllowAutoHide { get => GetValue(AllowAutoHideProperty); set => SetValue(AllowAutoHideProperty, value); }
        public bool AllowMinimize { get => GetValue(AllowMinimizeProperty); set => SetValue(AllowMinimizeProperty, value); }
        public bool AllowMaximize { get => GetValue(AllowMaximizeProperty); set => SetValue(AllowMaximizeProperty, value); }
        public IImage Glyph { get => GetValue(GlyphProperty); set => SetValue(GlyphProperty, value); }
        public Size GlyphSize { get => GetValue(GlyphSizeProperty); set => SetValue(GlyphSizeProperty, value); }
        public bool AllowFloat { get => GetValue(AllowFloatProperty); set => SetValue(AllowFloatProperty, value); }
        public ICommand CloseCommand { get => GetValue(CloseCommandProperty); set => SetValue(CloseCommandProperty, value); }
        public object CloseCommandParameter { get => GetValue(CloseCommandParameterProperty); set => SetValue(CloseCommandParameterProperty, value); }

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
        public string DocumentSwitcherDescription {
            get => GetValue(DocumentSwitcherDescriptionProperty);
            set => SetValue(DocumentSwitcherDescriptionProperty, value);
        }
        public string DocumentSwitcherFooterDescription {
            get => GetValue(DocumentSwitcherFooterDescriptionProperty);
            set => SetValue(DocumentSwitcherFooterDescriptionProperty, value);
        }

        public bool ShowInDocumentSwitcher {
            get => GetValue(ShowInDocumentSwitcherProperty);
            set => SetValue(ShowInDocumentSwitcherProperty, value);
        }
        /// <summary>
        /// An internal direct property. Setting it to true records LastSelectionDateTime in
        /// OnPropertyChanged.
        /// </summary>
        internal static readonly DirectProperty<DockPane, bool> IsSelectedProperty = AvaloniaProperty.RegisterDirect<DockPane, bool>(
            nameof(IsSelected), x => x.IsSelected, (x, v) => x.IsSelected = v);
        /// <summary>
        /// The value comes only from the multi-binding set up in OnDockParentChanged, or is cleared
        /// to null there. OneWay keeps the pane from writing back to the group.
        /// </summary>
        static readonly DirectProperty<DockPane, Dock?> TabStripPlacementProperty = AvaloniaProperty.RegisterDirect<DockPane, Dock?>(
            nameof(TabStripPlacement), x => x.TabStripPlacement, (x, v) => x.TabStripPlacement = v, defaultBindingMode: BindingMode.OneWay);

        bool isSelected;
        internal bool IsSelected {
            get => isSelected;
            set => SetAndRaise(IsSelectedProperty, ref isSelected, value);
        }

        Dock? tabStripPlacement;

        internal Dock? TabStripPlacement {
            get => tabStripPlacement;
            private set => SetAndRaise(TabStripPlacementProperty, ref tabStripPlacement, value);
        }

        /// <summary>
        /// Set when IsSelected becomes true and reset to DateTime.MinValue in AfterRemove, so a
        /// removed pane carries no selection time.
        /// </summary>
        internal DateTime LastSelectionDateTime { get; private set; }
        internal DateTime LastActivationDateTime { get; private set; }

        /// <summary>
        /// The base call comes first. Float values are then forwarded to the root, and the command
        /// and selection cases are handled after that.
        /// </summary>
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            base.OnPropertyChanged(change);
            // Forwarding applies only when the pane's root is a FloatGroup whose FloatingRootItem
            // is this pane, so a pane nested deeper in a float group never resizes the window
            // group.
            if (DockItemExtensions.GetRoot(this) is FloatGroup root && root.FloatingRootItem == this) {
                if (AvaloniaPropertyHelper.IsPropertySet(this, change.Property)) {
                    if (change.Property == FloatGroup.FloatHeightProperty
                        || change.Property == FloatGroup.FloatWidthProperty) {
                        double newValue = change.GetNewValue<double>();
                        // Only a real positive size is copied to the root. For example, a width of
                        // 300 is forwarded, but 0, a negative value or NaN is ignored and the root
                        // keeps its current value.
                        if (!double.IsNaN(newValue) && newValue > 0) {
                            root.SetValue(change.Property, newValue);
                        }
                    } else if (change.Property == FloatGroup.FloatLocationProperty && AvaloniaPropertyHelper.IsPropertySet(this, FloatGroup.FloatLocationProperty)) {
                        root.SetValue(change.Property, change.GetNewValue<PixelPoint>());
                    }
                }
            }
            // A new close command moves the CanExecuteChanged subscription from the old command to
            // the new one before commands are refreshed.
            if (change.Property == CloseCommandProperty) {
                OnCloseCommandChanged(change.GetOldValue<ICommand>(), change.GetNewValue<ICommand>());
                UpdateSelfAndRootCommands();
            } else if (change.Property == CloseCommandParameterProperty) {
                UpdateSelfAndRootCommands();
            } else if (change.Property == IsSelectedProperty && IsSelected) {
                LastSelectionDateTime = DateTime.Now;
            }
        }
        /// <summary>
        /// Clearing the selection time after removal means a pane that is docked again starts with
        /// no selection history.
        /// </summary>
        protected internal override void AfterRemove(DockGroup oldParent) {
            base.AfterRemove(oldParent);
            LastSelectionDateTime = DateTime.MinValue;
        }
        /// <summary>
        /// The saved float and auto-hide values are written as attached properties on the pane
        /// itself. If the pane is the floating root, OnPropertyChanged then forwards the float
        /// values to its FloatGroup.
        /// </summary>
        protected override void ApplySerializationInfo(Internal.ItemSerializationInfo serializationInfo) {
            base.ApplySerializationInfo(serializationInfo);
            if (serializationInfo is Internal.DockPaneSerializationInfo info) {
                FloatGroup.SetFloatHeight(this, info.FloatHeight);
                FloatGroup.SetFloatWidth(this, info.FloatWidth);
                FloatGroup.SetFloatLocation(this, info.FloatLocation);
                AutoHideGroup.SetAutoHideHeight(this, info.AutoHideHeight);
                AutoHideGroup.SetAutoHideWidth(this, info.AutoHideWidth);
            }
        }
        /// <summary>
        /// Returning the pane-specific info type is what lets the type checks in
        /// PrepareSerializationInfo and ApplySerializationInfo succeed.
        /// </summary>
        private protected override Internal.ItemSerializationInfo CreateSerializationInfo() => new Internal.DockPaneSerializationInfo();
        private protected override void PrepareSerializationInfo(Internal.ItemSerializationInfo serializationInfo) {
            base.PrepareSerializationInfo(serializationInfo);
            if (serializationInfo is Internal.DockPaneSerializationInfo info) {
                info.FloatHeight = FloatGroup.GetFloatHeight(this);
                info.FloatWidth = FloatGroup.GetFloatWidth(this);
                info.FloatLocation = FloatGroup.GetFloatLocation(this);
                info.AutoHideHeight = AutoHideGroup.GetAutoHideHeight(this);
                info.AutoHideWidth = AutoHideGroup.GetAutoHideWidth(this);
            }
        }
        /// <summary>
        /// This runs on every parent change. It recomputes header visibility and rebuilds the tab
        /// strip placement binding for the new parent.
        /// </summary>
        private protected override void OnDockParentChanged(DockGroup oldParent, DockGroup newParent) {
            base.OnDockParentChanged(oldParent, newParent);
            // The header is hidden only while the parent is a DocumentGroup.
            IsHeaderVisible = !(DockParent is DocumentGroup);
            // The previous binding is disposed first. Without this, the old TabbedGroup would keep
            // writing its placement into this pane after the move.
            tabStripPlacementDisposable?.Dispose();
            if (newParent is TabbedGroup group) {
                // The placement follows the group's TabStripPlacement only while IsTabPanelVisible
                // is true; the converter returns null otherwise.
                tabStripPlacementDisposable = this.Bind(TabStripPlacementProperty, new MultiBinding() {
                    Converter = DockPaneTabStripPlacementConverter.Instance,
                    Bindings = new List<BindingBase>() {
                        new Binding("TabStripPlacement") { Source = group },
                        new Binding("IsTabPanelVisible") { Source = group },
                    }
                });
            } else {
                // Outside a TabbedGroup the placement is cleared, which through
                // OnTabStripPlacementChanged removes any placement pseudo-class.
                TabStripPlacement = null;
            }
        }
        /// <summary>
        /// The pane is deactivated in the old manager, the new one is stored, and the pane is
        /// activated there only if it is already active, so activity carries over to the new
        /// manager.
        /// </summary>
        private protected override void OnDockManagerChanged(DockManager oldManager, DockManager newManager) {
            base.OnDockManagerChanged(oldManager, newManager);
            oldManager?.Deactivate(this);
            this.dockManager = newManager;
            if (this.dockManager != null && IsActive) {
                this.dockManager.Activate(this);
            }
        }
        /// <summary>
        /// Unsubscribing from the old command means a replaced command no longer triggers command
        /// refreshes on this pane.
        /// </summary>
        void OnCloseCommandChanged(ICommand oldValue, ICommand newValue) {
            if(oldValue != null) {
                oldValue.CanExecuteChanged -= CommandChanged;
            }
            if(newValue != null) {
                newValue.CanExecuteChanged += CommandChanged;
            }
        }
        void CommandChanged(object sender, EventArgs e) {
            UpdateSelfAndRootCommands();
        }
        /// <summary>
        /// Only values that implement ILogical are added or removed; other objects such as strings
        /// are left out of the logical tree.
        /// </summary>
        void AddRemoveLogicalChild(AvaloniaPropertyChangedEventArgs e) {
            if (e.OldValue is ILogical oldChild)
                LogicalChildren.Remove(oldChild);
            if (e.NewValue is ILogical newChild)
                LogicalChildren.Add(newChild);
        }
        /// <summary>
        /// Activation is reported to the manager only when one is attached. The activation time is
        /// recorded either way, but only when the pane becomes active.
        /// </summary>
        void OnIsActiveChanged() {
            if (this.dockManager != null) {
                if (IsActive) {
                    this.dockManager.Activate(this);
                } else {
                    this.dockManager.Deactivate(this);
                }
            }
            if (IsActive) {
                LastActivationDateTime = DateTime.Now;
            }
        }
        /// <summary>
        /// The pane's own commands are refreshed first, and then those of a FloatGroup root if the
        /// pane has one.
        /// </summary>
        void UpdateSelfAndRootCommands() {
            UpdateCommands();
            ((DockItemExtensions.GetRoot(this) as FloatGroup))?.UpdateCommands();
        }
        void OnAllowCloseChanged() {
            UpdateSelfAndRootCommands();
        }
        /// <summary>
        /// Unlike the close, minimize and maximize flags, AllowAutoHide refreshes only the pane's
        /// own commands and not the floating root's.
        /// </summary>
        void OnAllowAutoHideChanged() {
            UpdateCommands();
        }
        void OnAllowMinimizeChanged() {
            UpdateSelfAndRootCommands();
        }
        void OnAllowMaximizeChanged() {
            UpdateSelfAndRootCommands();
        }
        /// <summary>
        /// The Dock name is lowercased and prefixed with a colon. For example, a change from Top to
        /// Bottom removes ":top" and adds ":bottom"; a null value on either side is skipped.
        /// </summary>
        void OnTabStripPlacementChanged(AvaloniaPropertyChangedEventArgs eventArgs) {
            if (eventArgs.OldValue is Dock oldValue) {
                PseudoClasses.Remove(":" + oldValue.ToString().ToLower());
            }
            if (eventArgs.NewValue is Dock newValue) {
                PseudoClasses.Add(":" + newValue.ToString().ToLower());
            }
        }
        IDisposable tabStripPlacementDisposable;
        /// <summary>
        /// Assigning the styled property raises the IsActive class handler, so the DockManager and
        /// the activation time are updated just as for any other IsActive change.
        /// </summary>
        protected internal override void SetIsActive(bool isActive) {
            IsActive = isActive;
        }
        DockManager dockManager;

        /// <summary>
        /// Combines a group's placement with its tab panel visibility into a nullable Dock for
        /// TabStripPlacement.
        /// </summary>
        sealed class DockPaneTabStripPlacementConverter : IMultiValueConverter {
            public static readonly IMultiValueConverter Instance = new DockPaneTabStripPlacementConverter();

            public object Convert(IList<object> values, Type targetType, object parameter, CultureInfo culture) {
                if(values.Count == 2) {
                    // The Dock passes through only when exactly two values arrive and the second
                    // is true. For example, (Bottom, true) gives Bottom, while (Bottom, false), an
                    // unset value or any other count gives null.
                    if(values[0] is Dock value && values[1] is bool isTabPanelVisible && isTabPanelVisible) {
                        return value;
                    }
                }
                return null;
            }
        }
    }
}
