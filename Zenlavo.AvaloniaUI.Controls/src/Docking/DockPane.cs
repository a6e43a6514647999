/*
 * Defines a dockable pane that carries content, a header and a set of styled options for glyphs,
 * tab headers, close, float, auto-hide, minimize and maximize permissions, and document-switcher
 * text. Class handlers registered once in the static constructor keep logical children in step
 * with Content and Header, pass IsActive changes to the owning DockManager, and refresh commands
 * when a permission or the close command changes. When the pane sits in a TabbedGroup, a
 * multi-binding derives its tab strip placement, which then appears as a pseudo-class for styling.
 * Float size and location values set on the pane are forwarded to the root FloatGroup while the
 * pane is that group's floating root item. Serialization saves and restores those float values and
 * the auto-hide sizes.
 */
using Avalonia;
using Avalonia.LogicalTree;
using Avalonia.Controls.Templates;
using System;
using System.Collections.Generic;
using Avalonia.Markup.Xaml.MarkupExtensions;
using System.Windows.Input;
using Avalonia.Controls.Primitives;
using Avalonia.Media;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Metadata;
using Avalonia.Controls;
using Zenlavo.AvaloniaUI.Controls.Docking.Internal;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Docking {
    public class DockPane : DockItemBase {
        /// <summary>
        /// Class handlers are registered once per type and then fire for every DockPane instance,
        /// so per-instance reactions live in the instance methods they call.
        /// </summary>
        static DockPane() {
            // Content and Header can both hold controls, so each change moves the old value out of
            // the logical tree and the new value into it.
            ContentProperty.Changed.AddClassHandler<DockPane>((x, e) => x.AddRemoveLogicalChild(e));
            HeaderProperty.Changed.AddClassHandler<DockPane>((x, e) => x.AddRemoveLogicalChild(e));
            IsActiveProperty.Changed.AddClassHandler<DockPane>((x, _) => x.OnIsActiveChanged());
            AllowCloseProperty.Changed.AddClassHandler<DockPane>((x, _) => x.OnAllowCloseChanged());
            AllowAutoHideProperty.Changed.AddClassHandler<DockPane>((x, _) => x.OnAllowAutoHideChanged());
            AllowMinimizeProperty.Changed.AddClassHandler<DockPane>((x, _) => x.OnAllowMinimizeChanged());
            AllowMaximizeProperty.Changed.AddClassHandler<DockPane>((x, _) => x.OnAllowMaximizeChanged());
            // Unlike the other handlers, this one passes the change arguments on, because the old
            // and new Dock values are needed to swap pseudo-classes.
            TabStripPlacementProperty.Changed.AddClassHandler<DockPane>((x, v) => x.OnTabStripPlacementChanged(v));
        }

        public DockPane() {
        }

        #region Properties

        /// <summary>
        /// Marks Content as the XAML content property, so a child element written inside a DockPane
        /// in markup is assigned here.
        /// </summary>
        [Content]
        public object Content {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        public static readonly StyledProperty<object> ContentProperty =
            AvaloniaProperty.Register<DockPane, object>(nameof(Content));

        #region ContentTemplate

        public IDataTemplate ContentTemplate {
            get { return GetValue(ContentTemplateProperty); }
            set { SetValue(ContentTemplateProperty, value); }
        }

        public static readonly StyledProperty<IDataTemplate> ContentTemplateProperty =
            AvaloniaProperty.Register<DockPane, IDataTemplate>(nameof(ContentTemplate));

        #endregion

        #region Header

        public object Header {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public static readonly StyledProperty<object> HeaderProperty =
            AvaloniaProperty.Register<DockPane, object>(nameof(Header));

        #endregion

        #region HeaderTemplate

        public IDataTemplate HeaderTemplate {
            get { return GetValue(HeaderTemplateProperty); }
            set { SetValue(HeaderTemplateProperty, value); }
        }

        public static readonly StyledProperty<IDataTemplate> HeaderTemplateProperty =
            AvaloniaProperty.Register<DockPane, IDataTemplate>(nameof(HeaderTemplate));

        #endregion

        #region IsHeaderVisible

        /// <summary>
        /// Starts true and is recomputed each time the dock parent changes; it becomes false only
        /// while the parent is a DocumentGroup.
        /// </summary>
        private bool isHeaderVisible = true;

        public bool IsHeaderVisible {
            get { return isHeaderVisible; }
            private set { SetAndRaise(IsHeaderVisibleProperty, ref isHeaderVisible, value); }
        }

        public static readonly DirectProperty<DockPane, bool> IsHeaderVisibleProperty =
            AvaloniaProperty.RegisterDirect<DockPane, bool>(nameof(IsHeaderVisible), x => x.IsHeaderVisible);

        #endregion

        #region IsActive

        public bool IsActive {
            get { return GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }

        /// <summary>
        /// The default binding mode is two-way, so activation done through SetIsActive is written
        /// back to a bound source.
        /// </summary>
        public static readonly StyledProperty<bool> IsActiveProperty =
            AvaloniaProperty.Register<DockPane, bool>(nameof(IsActive), defaultBindingMode: BindingMode.TwoWay);

        #endregion

        #region AllowClose

        public bool AllowClose {
            get { return GetValue(AllowCloseProperty); }
            set { SetValue(AllowCloseProperty, value); }
        }

        public static readonly StyledProperty<bool> AllowCloseProperty =
            AvaloniaProperty.Register<DockPane, bool>(nameof(AllowClose), true);

        #endregion

        #region AllowAutoHide

        public bool AllowAutoHide {
            get { return GetValue(AllowAutoHideProperty); }
            set { SetValue(AllowAutoHideProperty, value); }
        }

        public static readonly StyledProperty<bool> AllowAutoHideProperty =
            AvaloniaProperty.Register<DockPane, bool>(nameof(AllowAutoHide), true);

        #endregion

        #region AllowMinimize

        public bool AllowMinimize {
            get { return GetValue(AllowMinimizeProperty); }
            set { SetValue(AllowMinimizeProperty, value); }
        }

        public static readonly StyledProperty<bool> AllowMinimizeProperty =
            AvaloniaProperty.Register<DockPane, bool>(nameof(AllowMinimize), true);

        #endregion

        #region AllowMaximize

        public bool AllowMaximize {
            get { return GetValue(AllowMaximizeProperty); }
            set { SetValue(AllowMaximizeProperty, value); }
        }

        public static readonly StyledProperty<bool> AllowMaximizeProperty =
            AvaloniaProperty.Register<DockPane, bool>(nameof(AllowMaximize), true);

        #endregion

        #region Glyph

        public IImage Glyph {
            get { return GetValue(GlyphProperty); }
            set { SetValue(GlyphProperty, value); }
        }

        public static readonly StyledProperty<IImage> GlyphProperty =
            AvaloniaProperty.Register<DockPane, IImage>(nameof(Glyph));

        #endregion

        #region GlyphSize

        public Size GlyphSize {
            get { return GetValue(GlyphSizeProperty); }
            set { SetValue(GlyphSizeProperty, value); }
        }

        /// <summary>
        /// Default shared by GlyphSize and TabGlyphSize, with both dimensions set to NaN.
        /// </summary>
        static readonly Size DefaultGlyphSize = new Size(Double.NaN, Double.NaN);

        public static readonly StyledProperty<Size> GlyphSizeProperty =
            AvaloniaProperty.Register<DockPane, Size>(nameof(GlyphSize), DefaultGlyphSize);

        #endregion

        #region AllowFloat

        public bool AllowFloat {
            get { return GetValue(AllowFloatProperty); }
            set { SetValue(AllowFloatProperty, value); }
        }

        public static readonly StyledProperty<bool> AllowFloatProperty =
            AvaloniaProperty.Register<DockPane, bool>(nameof(AllowFloat), true);

        #endregion

        #region CloseCommand

        public ICommand CloseCommand {
            get { return GetValue(CloseCommandProperty); }
            set { SetValue(CloseCommandProperty, value); }
        }

        public static readonly StyledProperty<ICommand> CloseCommandProperty =
            AvaloniaProperty.Register<DockPane, ICommand>(nameof(CloseCommand));

        #endregion

        #region CloseCommandParameter

        public object CloseCommandParameter {
            get { return GetValue(CloseCommandParameterProperty); }
            set { SetValue(CloseCommandParameterProperty, value); }
        }

        public static readonly StyledProperty<object> CloseCommandParameterProperty =
            AvaloniaProperty.Register<DockPane, object>(nameof(CloseCommandParameter));

        #endregion

        #region TabHeader

        public object TabHeader {
            get { return GetValue(TabHeaderProperty); }
            set { SetValue(TabHeaderProperty, value); }
        }

        public static readonly StyledProperty<object> TabHeaderProperty =
            AvaloniaProperty.Register<DockPane, object>(nameof(TabHeader));

        #endregion

        #region TabHeaderTemplate

        public IDataTemplate TabHeaderTemplate {
            get { return GetValue(TabHeaderTemplateProperty); }
            set { SetValue(TabHeaderTemplateProperty, value); }
        }

        public static readonly StyledProperty<IDataTemplate> TabHeaderTemplateProperty =
            AvaloniaProperty.Register<DockPane, IDataTemplate>(nameof(TabHeaderTemplate));

        #endregion

        #region TabGlyph

        public IImage TabGlyph {
            get { return GetValue(TabGlyphProperty); }
            set { SetValue(TabGlyphProperty, value); }
        }

        public static readonly StyledProperty<IImage> TabGlyphProperty =
            AvaloniaProperty.Register<DockPane, IImage>(nameof(TabGlyph));

        #endregion

        #region TabGlyphSize

        public Size TabGlyphSize {
            get { return GetValue(TabGlyphSizeProperty); }
            set { SetValue(TabGlyphSizeProperty, value); }
        }


        public static readonly StyledProperty<Size> TabGlyphSizeProperty =
          AvaloniaProperty.Register<DockPane, Size>(nameof(TabGlyphSize), DefaultGlyphSize);

        #endregion

        #region ShowGlyphMode

        public ShowGlyphMode ShowGlyphMode {
            get { return GetValue(ShowGlyphModeProperty); }
            set { SetValue(ShowGlyphModeProperty, value); }
        }

        public static readonly StyledProperty<ShowGlyphMode> ShowGlyphModeProperty =
            AvaloniaProperty.Register<DockPane, ShowGlyphMode>(nameof(ShowGlyphMode), ShowGlyphMode.BeforeText);

        #endregion

        #region ShowTabGlyphMode


        /// <summary>
        /// Nullable with no default set, so it stays null until assigned, unlike ShowGlyphMode,
        /// which defaults to BeforeText.
        /// </summary>
        public ShowGlyphMode? ShowTabGlyphMode {
            get { return GetValue(ShowTabGlyphModeProperty); }
            set { SetValue(ShowTabGlyphModeProperty, value); }
        }

        public static readonly StyledProperty<ShowGlyphMode?> ShowTabGlyphModeProperty =
            AvaloniaProperty.Register<DockPane, ShowGlyphMode?>(nameof(ShowTabGlyphMode));
        #endregion

        #region DocumentSwitcherDescription

        public string DocumentSwitcherDescription {
            get { return GetValue(DocumentSwitcherDescriptionProperty); }
            set { SetValue(DocumentSwitcherDescriptionProperty, value); }
        }

        public static readonly StyledProperty<string> DocumentSwitcherDescriptionProperty =
            AvaloniaProperty.Register<DockPane, string>(nameof(DocumentSwitcherDescription));

        #endregion

        #region DocumentSwitcherFooterDescription

        public string DocumentSwitcherFooterDescription {
            get { return GetValue(DocumentSwitcherFooterDescriptionProperty); }
            set { SetValue(DocumentSwitcherFooterDescriptionProperty, value); }
        }

        public static readonly StyledProperty<string> DocumentSwitcherFooterDescriptionProperty =
            AvaloniaProperty.Register<DockPane, string>(nameof(DocumentSwitcherFooterDescription));

        #endregion

        #region ShowInDocumentSwitcher

        public bool ShowInDocumentSwitcher {
            get { return GetValue(ShowInDocumentSwitcherProperty); }
            set { SetValue(ShowInDocumentSwitcherProperty, value); }
        }

        public static readonly StyledProperty<bool> ShowInDocumentSwitcherProperty =
            AvaloniaProperty.Register<DockPane, bool>(nameof(ShowInDocumentSwitcher), true);

        #endregion

        /// <summary>
        /// Backing field for the internal selection flag; OnPropertyChanged stamps
        /// LastSelectionDateTime whenever this becomes true.
        /// </summary>
        bool isSelected;

        internal bool IsSelected {
            get { return isSelected; }
            set { SetAndRaise(IsSelectedProperty, ref isSelected, value); }
        }

        internal static readonly DirectProperty<DockPane, bool> IsSelectedProperty =
            AvaloniaProperty.RegisterDirect<DockPane, bool>(nameof(IsSelected), x => x.IsSelected, (x, v) => x.IsSelected = v);

        /// <summary>
        /// Set only by the binding created in OnDockParentChanged or cleared to null there; the
        /// registered setter is what lets Bind write through the private setter.
        /// </summary>
        Dock? tabStripPlacement;

        internal Dock? TabStripPlacement {
            get { return tabStripPlacement; }
            private set { SetAndRaise(TabStripPlacementProperty, ref tabStripPlacement, value); }
        }

        static readonly DirectProperty<DockPane, Dock?> TabStripPlacementProperty =
            AvaloniaProperty.RegisterDirect<DockPane, Dock?>(nameof(TabStripPlacement), x => x.TabStripPlacement, (x, v) => x.TabStripPlacement = v);

        /// <summary>
        /// Reset to DateTime.MinValue when the pane is removed from a group, while
        /// LastActivationDateTime below is never reset in this class.
        /// </summary>
        internal DateTime LastSelectionDateTime { get; private set; }
        internal DateTime LastActivationDateTime { get; private set; }
        #endregion


        /// <summary>
        /// Does three jobs: forwards float values to a floating root, refreshes commands when the
        /// close command or its parameter changes, and records the selection time.
        /// </summary>
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            base.OnPropertyChanged(change);
            // The root is a FloatGroup only while the pane is floating; in any other case the cast
            // yields null and forwarding is skipped.
            FloatGroup root = this.GetRoot() as FloatGroup;
            // Forwarding happens only when this pane is the root's FloatingRootItem and
            // AvaloniaPropertyHelper.IsPropertySet reports the changed property as set on the
            // pane.
            if (root != null && root.FloatingRootItem == this && AvaloniaPropertyHelper.IsPropertySet(this, change.Property)) {
                if (change.Property == FloatGroup.FloatHeightProperty ||
                    change.Property == FloatGroup.FloatWidthProperty) {
                    // A float width of 300 set on the pane is copied to the root as 300. NaN, zero
                    // or a negative value is not copied, so the root keeps its own size.
                    double value = change.GetNewValue<double>();
                    if (!double.IsNaN(value) && value > 0)
                        root.SetValue(change.Property, value);
                } else if (change.Property == FloatGroup.FloatLocationProperty && AvaloniaPropertyHelper.IsPropertySet(this, FloatGroup.FloatLocationProperty)) {
                    // The new PixelPoint is copied without any range check.
                    root.SetValue(change.Property, change.GetNewValue<PixelPoint>());
                }
            }

            // The CanExecuteChanged subscription is moved from the old command to the new one
            // before the refresh, so later changes in the command's state keep refreshing the
            // commands.
            if (change.Property == CloseCommandProperty) {
                OnCloseCommandChanged(change.GetOldValue<ICommand>(), change.GetNewValue<ICommand>());
                UpdateSelfAndRootCommands();
            } else if (change.Property == CloseCommandParameterProperty) {
                UpdateSelfAndRootCommands();
            } else if (change.Property == IsSelectedProperty) {
                // Only a change to true records a time; deselecting keeps the last selection time
                // so panes can still be ordered by it.
                if (IsSelected) {
                    LastSelectionDateTime = DateTime.Now;
                }
            }
        }

        protected internal override void AfterRemove(DockGroup oldParent) {
            base.AfterRemove(oldParent);
            // Clearing the time after removal gives a detached pane the oldest possible selection
            // time.
            LastSelectionDateTime = DateTime.MinValue;
        }

        /// <summary>
        /// Restores float and auto-hide values as attached properties on the pane. If the pane is
        /// already a float root's FloatingRootItem, the float values then pass through
        /// OnPropertyChanged and may be forwarded to that root.
        /// </summary>
        protected override void ApplySerializationInfo(ItemSerializationInfo serializationInfo) {
            base.ApplySerializationInfo(serializationInfo);
            // With any other serialization type the cast yields null and only the base values are
            // applied.
            DockPaneSerializationInfo dockPaneInfo = serializationInfo as DockPaneSerializationInfo;
            if (dockPaneInfo != null) {
                FloatGroup.SetFloatHeight(this, dockPaneInfo.FloatHeight);
                FloatGroup.SetFloatWidth(this, dockPaneInfo.FloatWidth);
                FloatGroup.SetFloatLocation(this, dockPaneInfo.FloatLocation);
                AutoHideGroup.SetAutoHideHeight(this, dockPaneInfo.AutoHideHeight);
                AutoHideGroup.SetAutoHideWidth(this, dockPaneInfo.AutoHideWidth);
            }
        }
        /// <summary>
        /// Supplies the type that PrepareSerializationInfo and ApplySerializationInfo cast to; an
        /// override returning another type makes both skip the pane-specific values.
        /// </summary>
        private protected override ItemSerializationInfo CreateSerializationInfo() {
            return new DockPaneSerializationInfo();
        }
        private protected override void PrepareSerializationInfo(ItemSerializationInfo serializationInfo) {
            base.PrepareSerializationInfo(serializationInfo);
            DockPaneSerializationInfo dockPaneInfo = serializationInfo as DockPaneSerializationInfo;
            if (dockPaneInfo != null) {
                dockPaneInfo.FloatHeight = FloatGroup.GetFloatHeight(this);
                dockPaneInfo.FloatWidth = FloatGroup.GetFloatWidth(this);
                dockPaneInfo.FloatLocation = FloatGroup.GetFloatLocation(this);
                dockPaneInfo.AutoHideHeight = AutoHideGroup.GetAutoHideHeight(this);
                dockPaneInfo.AutoHideWidth = AutoHideGroup.GetAutoHideWidth(this);
            }
        }

        IDisposable tabStripPlacementDisposable;
        /// <summary>
        /// Recomputes header visibility and rebuilds the tab strip placement binding each time the
        /// pane moves to another group.
        /// </summary>
        private protected override void OnDockParentChanged(DockGroup oldParent, DockGroup newParent) {
            base.OnDockParentChanged(oldParent, newParent);
            // Panes inside a DocumentGroup hide their own header.
            IsHeaderVisible = !(DockParent is DocumentGroup);
            // The binding to the previous group is disposed first so that group can no longer
            // drive this pane's placement. It is left undisposed but replaced when the new parent
            // is another TabbedGroup.
            tabStripPlacementDisposable?.Dispose();
            if (newParent is TabbedGroup tg) {
                // Combines the group's TabStripPlacement and IsTabPanelVisible through the
                // converter below. A group with Bottom placement and a visible tab panel gives
                // Bottom, and a hidden tab panel gives null.
                tabStripPlacementDisposable = this.Bind(TabStripPlacementProperty, new MultiBinding() {
                    Converter = DockPaneTabStripPlacementConverter.Instance,
                    Bindings = new List<IBinding>() {
                        new Binding(nameof(TabbedGroup.TabStripPlacement)) { Source = tg },
                        new Binding(nameof(TabbedGroup.IsTabPanelVisible)) { Source = tg },
                    }
                });
            } else {
                // Outside a TabbedGroup the placement is cleared, which removes any dock
                // pseudo-class through OnTabStripPlacementChanged.
                TabStripPlacement = null;
            }
        }

        /// <summary>
        /// Cached so OnIsActiveChanged can reach the current manager without looking it up again.
        /// </summary>
        DockManager dockManager;
        private protected override void OnDockManagerChanged(DockManager oldManager, DockManager newManager) {
            base.OnDockManagerChanged(oldManager, newManager);
            // The old manager drops this pane, and an already active pane registers with the new
            // manager at once instead of waiting for its next IsActive change.
            oldManager?.Deactivate(this);
            this.dockManager = newManager;
            if(dockManager != null && IsActive) {
                dockManager.Activate(this);
            }
        }

        /// <summary>
        /// Moves the CanExecuteChanged handler between commands; either side may be null, as when a
        /// command is first assigned or cleared.
        /// </summary>
        void OnCloseCommandChanged(ICommand oldValue, ICommand newValue) {
            if(oldValue != null) {
                oldValue.CanExecuteChanged -= CloseCommand_CanExecuteChanged;
            }
            if(newValue != null) {
                newValue.CanExecuteChanged += CloseCommand_CanExecuteChanged;
            }
        }

        /// <summary>
        /// A change in whether the close command can run refreshes the commands on the pane and on
        /// any floating root.
        /// </summary>
        void CloseCommand_CanExecuteChanged(object sender, EventArgs e) {
            UpdateSelfAndRootCommands();
        }

        /// <summary>
        /// Only values that implement ILogical join the logical tree; a string or other plain data
        /// content is rendered but never added as a logical child.
        /// </summary>
        void AddRemoveLogicalChild(AvaloniaPropertyChangedEventArgs e) {
            if (e.OldValue is ILogical oldLogical)
                LogicalChildren.Remove(oldLogical);
            if (e.NewValue is ILogical newLogical)
                LogicalChildren.Add(newLogical);
        }

        /// <summary>
        /// Without a manager the flag still changes and activation is still time-stamped, but no
        /// manager is told.
        /// </summary>
        void OnIsActiveChanged() {
            if (dockManager != null) {
                if (IsActive)
                    dockManager.Activate(this);
                else
                    dockManager.Deactivate(this);
            }
            // Deactivation keeps the last activation time, mirroring how selection time is kept.
            if(IsActive) {
                LastActivationDateTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Refreshes this pane's commands and then those of the root FloatGroup, if the pane is
        /// floating, so the floating window's commands follow this pane's state as well.
        /// </summary>
        void UpdateSelfAndRootCommands() {
            UpdateCommands();
            (this.GetRoot() as FloatGroup)?.UpdateCommands();
        }
        void OnAllowCloseChanged() {
            UpdateSelfAndRootCommands();
        }
        /// <summary>
        /// Only the pane's own commands are refreshed here, whereas close, minimize and maximize
        /// changes also refresh the floating root.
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
        /// Replaces the pseudo-class for the old dock side with one for the new side: Dock.Left
        /// becomes ":left". A null value on either side adds or removes nothing.
        /// </summary>
        void OnTabStripPlacementChanged(AvaloniaPropertyChangedEventArgs eventArgs) {
            static string GetDockPseudoClass(Dock dock) => ":" + dock.ToString().ToLower();
            if (eventArgs.OldValue is Dock oldDock) {
                PseudoClasses.Remove(GetDockPseudoClass(oldDock));
            }
            if (eventArgs.NewValue is Dock newDock) {
                PseudoClasses.Add(GetDockPseudoClass(newDock));
            }
        }

        /// <summary>
        /// Goes through the IsActive property, so the change handler notifies the manager and a
        /// two-way binding is updated.
        /// </summary>
        protected internal override void SetIsActive(bool isActive) {
            IsActive = isActive;
        }

        /// <summary>
        /// Returns the dock side only when exactly two values arrive, the first a Dock and the
        /// second boxed true. (Dock.Top, true) gives Top, and (Dock.Top, false) or an unset value
        /// gives null.
        /// </summary>
        sealed class DockPaneTabStripPlacementConverter : IMultiValueConverter {
            public static readonly IMultiValueConverter Instance = new DockPaneTabStripPlacementConverter();
            public object Convert(IList<object> values, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
                if (values.Count == 2 && values[0] is Dock dock && values[1] is true) {
                    return dock;
                }
                return null;
            }
        }
    }
}
