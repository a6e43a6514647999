/*
 * Extends the Avalonia TabControl with a control box at the end of the tab strip, close and "new"
 * buttons, drag reordering, a computed header orientation and separators between tabs. Each tab
 * gets an MxTabItem container, and PrepareContainerForItemOverride binds the container's layout,
 * close-button, orientation and render-mode properties to this control. When the selection
 * changes, CloseCommand is rebound to the selected tab's own close command, and OnApplyTemplate
 * forwards that command and NewCommand into the control box. A finished drag raises a cancelable
 * event and then moves the data item, with auto-scrolling suppressed during the move. The
 * hasControlBoxContent and isHorizontal fields hold state that the separator logic and the
 * pseudo-class logic read.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using System;
using System.Windows.Input;
using System.Reactive.Disposables;
using Zenlavo.AvaloniaUI.Controls.Bars.Helpers;
using System.Linq;
using System.Reflection;
using Avalonia.Styling;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.Internal;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Zenlavo.Common.Contracts.Internal.Mvvm;
using Zenlavo.AvaloniaUI.Themes;
using System.Collections;

namespace Zenlavo.AvaloniaUI.Controls {
    public class MxTabControl : TabControl {
        /// <summary>
        /// Light sets the TabControlClasses.Light pseudo-class through UpdateRenderModeClass, and
        /// each MxTabItem receives the value through the binding made in
        /// PrepareContainerForItemOverride.
        /// </summary>
        internal enum TabControlRenderMode {
            Default,
            Light
        }

        /// <summary>
        /// This command does nothing and its CanExecute always returns false. It is the default of
        /// CloseCommandProperty and the fallback in UpdateCloseCommand, so a button bound to
        /// CloseCommand is disabled while no selected tab supplies a command.
        /// </summary>
        static readonly ICommand defaultCloseCommand = new DelegateCommand(() => { }, () => false);
        /// <summary>
        /// Makes TabPanel the default items panel, used whenever no ItemsPanel is set explicitly.
        /// </summary>
        static readonly FuncTemplate<Panel?> DefaultPanel = new FuncTemplate<Panel?>(() => new TabPanel());
        /// <summary>
        /// OnDragCompleted holds this lock around MoveItemOnDrag. CoerceAutoScrollToSelectedItem
        /// tests it to force auto-scrolling off while an item is being moved.
        /// </summary>
        readonly Locker moveItemOnDragLocker = new Locker();

        /// <summary>
        /// Found under the name PART_ControlBox in OnApplyTemplate. It is kept so that its events
        /// can be unsubscribed when the template is applied again.
        /// </summary>
        TabControlControlBox? controlBox;
        ScrollViewer? scrollViewer;
        /// <summary>
        /// These hold the bindings from this control's command properties to the control box, and
        /// are disposed before a new template is wired.
        /// </summary>
        IDisposable? closeButtonDisposable;
        IDisposable? newButtonDisposable;
        /// <summary>
        /// Holds the bindings from the selected tab's close command to this control.
        /// UpdateCloseCommand replaces it on every selection change.
        /// </summary>
        IDisposable? closeCommandDisposable;
        /// <summary>
        /// Recomputed in OnPropertyChanged. It decides whether the last tab shows a separator,
        /// since nothing but the control box follows that tab.
        /// </summary>
        bool hasControlBoxContent;
        Orientation actualTabHeaderOrientation;
        TabControlRenderMode renderMode;
        /// <summary>
        /// Cached by UpdateTabStripPlacementClasses so that UpdateScrollViewerOrientation can reuse
        /// it when the scroll viewer appears later.
        /// </summary>
        bool isHorizontal;

        public static readonly StyledProperty<TabStripLayoutType> TabStripLayoutTypeProperty =
            AvaloniaProperty.Register<MxTabControl, TabStripLayoutType>(nameof(TabStripLayoutType), TabStripLayoutType.MultiLine);

        public static readonly StyledProperty<object?> ControlBoxContentProperty =
            AvaloniaProperty.Register<MxTabControl, object?>(nameof(ControlBoxContent));
        public static readonly StyledProperty<IDataTemplate?> ControlBoxContentTemplateProperty =
            AvaloniaProperty.Register<MxTabControl, IDataTemplate?>(nameof(ControlBoxContentTemplate));
        public static readonly StyledProperty<HorizontalAlignment> HorizontalControlBoxContentAlignmentProperty =
            AvaloniaProperty.Register<MxTabControl, HorizontalAlignment>(nameof(HorizontalControlBoxContentAlignment), HorizontalAlignment.Stretch);
        public static readonly StyledProperty<VerticalAlignment> VerticalControlBoxContentAlignmentProperty =
            AvaloniaProperty.Register<MxTabControl, VerticalAlignment>(nameof(VerticalControlBoxContentAlignment), VerticalAlignment.Stretch);
        public static readonly StyledProperty<TabControlCloseButtonShowMode> CloseButtonShowModeProperty =
            AvaloniaProperty.Register<MxTabControl, TabControlCloseButtonShowMode>(nameof(CloseButtonShowMode), TabControlCloseButtonShowMode.None);
        public static readonly StyledProperty<TabControlNewButtonShowMode> NewButtonShowModeProperty =
            AvaloniaProperty.Register<MxTabControl, TabControlNewButtonShowMode>(nameof(NewButtonShowMode), TabControlNewButtonShowMode.None);
        public static readonly StyledProperty<bool> IsTabPanelVisibleProperty =
            AvaloniaProperty.Register<MxTabControl, bool>(nameof(IsTabPanelVisible), true);
        /// <summary>
        /// Set only by UpdateCloseCommand, which either binds it to the selected MxTabItem or
        /// resets it to defaultCloseCommand.
        /// </summary>
        internal static readonly StyledProperty<ICommand?> CloseCommandProperty =
            AvaloniaProperty.Register<MxTabControl, ICommand?>(nameof(CloseCommand), defaultCloseCommand);
        internal static readonly StyledProperty<object?> CloseCommandParameterProperty =
            AvaloniaProperty.Register<MxTabControl, object?>(nameof(CloseCommandParameter));
        public static readonly StyledProperty<ICommand?> NewCommandProperty =
            AvaloniaProperty.Register<MxTabControl, ICommand?>(nameof(NewCommand));
        public static readonly StyledProperty<object?> NewCommandParameterProperty =
            AvaloniaProperty.Register<MxTabControl, object?>(nameof(NewCommandParameter));

        public static readonly StyledProperty<TabDragMode> TabDragModeProperty =
            AvaloniaProperty.Register<MxTabControl, TabDragMode>(nameof(TabDragMode), TabDragMode.Reorder);
        public static readonly StyledProperty<TabHeaderOrientation> TabHeaderOrientationProperty =
            AvaloniaProperty.Register<MxTabControl, TabHeaderOrientation>(nameof(TabHeaderOrientation), TabHeaderOrientation.Auto);

        /// <summary>
        /// A read-only direct property that is computed by GetActualTabHeaderOrientation and pushed
        /// into every MxTabItem's HeaderOrientation.
        /// </summary>
        internal static readonly DirectProperty<MxTabControl, Orientation> ActualTabHeaderOrientationProperty =
            AvaloniaProperty.RegisterDirect<MxTabControl, Orientation>(
                nameof(ActualTabHeaderOrientation), x => x.ActualTabHeaderOrientation);

        public static readonly RoutedEvent<RoutedEventArgs> CloseButtonClickEvent =
            RoutedEvent.Register<MxTabControl, RoutedEventArgs>(nameof(CloseButtonClick), RoutingStrategies.Bubble);

        public static readonly RoutedEvent<RoutedEventArgs> NewButtonClickEvent =
            RoutedEvent.Register<MxTabControl, RoutedEventArgs>(nameof(NewButtonClick), RoutingStrategies.Bubble);

        internal static readonly DirectProperty<MxTabControl, TabControlRenderMode> RenderModeProperty =
            AvaloniaProperty.RegisterDirect<MxTabControl, TabControlRenderMode>(
                nameof(RenderMode), x => x.RenderMode, (x, v) => x.RenderMode = v);

        static MxTabControl() {
            ItemsPanelProperty.OverrideDefaultValue<MxTabControl>(DefaultPanel);
            // Keeps an object assigned as ControlBoxContent in this control's logical tree (see
            // OnControlBoxContentChanged).
            ControlBoxContentProperty.Changed.AddClassHandler<MxTabControl>((x, e) => x.OnControlBoxContentChanged(e));
            // handledEventsToo is set so that the close command is rebound even when a tab item
            // marks its selection-change event as handled.
            IsSelectedChangedEvent.AddClassHandler<MxTabControl>(
                (x, e) => x.ContainerSelectionChanged(e), RoutingStrategies.Direct | RoutingStrategies.Bubble, handledEventsToo: true);
            SelectedItemProperty.Changed.AddClassHandler<MxTabControl>((x, e) => x.OnSelectedItemChanged(e));
            // Adds a coercion so that auto-scrolling to the selected item can be turned off during
            // a drag move, without losing the value set by the user.
            AutoScrollToSelectedItemProperty.OverrideMetadata(typeof(MxTabControl),
                new StyledPropertyMetadata<bool>(coerce: CoerceAutoScrollToSelectedItem));
        }
        public MxTabControl() {
            // The value of PaletteManager.Default is read and discarded; only evaluating the
            // property matters here.
            _ = PaletteManager.Default;
            // OnPropertyChanged runs only when a property changes, so the pseudo-classes for the
            // default placement must be set once here.
            UpdateTabStripPlacementClasses();
            ContainerPrepared += OnContainerPrepared;
            ContainerIndexChanged += OnContainerIndexChanged;
        }

        #region Routed Events
        public event EventHandler<TabControlCloseButtonClickEventArgs>? CloseButtonClick {
            add { AddHandler(CloseButtonClickEvent, value); }
            remove { RemoveHandler(CloseButtonClickEvent, value); }
        }
        public event EventHandler<TabControlNewButtonClickEventArgs>? NewButtonClick {
            add { AddHandler(NewButtonClickEvent, value); }
            remove { RemoveHandler(NewButtonClickEvent, value); }
        }
        #endregion Routed Events

        public event EventHandler<TabItemStartDraggingEventArgs>? TabItemStartDragging;
        public event EventHandler<TabItemCompleteDraggingEventArgs>? TabItemCompleteDragging;

        #region Properties

        /// <summary>
        /// Specifies how tabs are placed in the TabStrip.
        /// </summary>
        public TabStripLayoutType TabStripLayoutType {
            get => GetValue(TabStripLayoutTypeProperty);
            set => SetValue(TabStripLayoutTypeProperty, value);
        }

        /// <summary>
        /// Specifies the item content displayed in the TabControl's control box at the end of the tab header panel.
        /// </summary>
        public object? ControlBoxContent {
            get => GetValue(ControlBoxContentProperty);
            set => SetValue(ControlBoxContentProperty, value);
        }

        /// <summary>
        /// Specifies the data template used to display the content at the end of the TabControl's tab header panel.
        /// </summary>
        public IDataTemplate? ControlBoxContentTemplate {
            get => GetValue(ControlBoxContentTemplateProperty);
            set => SetValue(ControlBoxContentTemplateProperty, value);
        }

        /// <summary>
        /// Specifies the horizontal alignment of the content displayed in the TabControl's control box at the end of the tab header panel.
        /// </summary>
        public HorizontalAlignment HorizontalControlBoxContentAlignment {
            get => GetValue(HorizontalControlBoxContentAlignmentProperty);
            set => SetValue(HorizontalControlBoxContentAlignmentProperty, value);
        }

        /// <summary>
        /// Specifies the vertical alignment of the content displayed in the TabControl's control box at the end of the tab header panel.
        /// </summary>
        public VerticalAlignment VerticalControlBoxContentAlignment {
            get => GetValue(VerticalControlBoxContentAlignmentProperty);
            set => SetValue(VerticalControlBoxContentAlignmentProperty, value);
        }

        /// <summary>
        /// Specifies the type of a close button displayed in TabControl headers.
        /// </summary>
        public TabControlCloseButtonShowMode CloseButtonShowMode {
            get => GetValue(CloseButtonShowModeProperty);
            set => SetValue(CloseButtonShowModeProperty, value);
        }

        /// <summary>
        /// Specifies how and where the TabControl displays a "New" ("Add") button.
        /// </summary>
        public TabControlNewButtonShowMode NewButtonShowMode {
            get => GetValue(NewButtonShowModeProperty);
            set => SetValue(NewButtonShowModeProperty, value);
        }

        /// <summary>
        /// Specifies the orientation of tab items.
        /// </summary>
        public TabHeaderOrientation TabHeaderOrientation {
            get => GetValue(TabHeaderOrientationProperty);
            set => SetValue(TabHeaderOrientationProperty, value);
        }

        internal ICommand? CloseCommand {
            get => GetValue(CloseCommandProperty);
            private set => SetValue(CloseCommandProperty, value);
        }

        internal object? CloseCommandParameter {
            get => GetValue(CloseCommandParameterProperty);
            private set => SetValue(CloseCommandParameterProperty, value);
        }

        public ICommand? NewCommand {
            get => GetValue(NewCommandProperty);
            set => SetValue(NewCommandProperty, value);
        }

        public object? NewCommandParameter {
            get => GetValue(NewCommandParameterProperty);
            set => SetValue(NewCommandParameterProperty, value);
        }

        /// <summary>
        /// Gets or sets whether tab panel is visible.
        /// This is a Avalonia property.
        /// </summary>
        public bool IsTabPanelVisible {
            get => GetValue(IsTabPanelVisibleProperty);
            set => SetValue(IsTabPanelVisibleProperty, value);
        }

        public TabDragMode TabDragMode {
            get => GetValue(TabDragModeProperty);
            set => SetValue(TabDragModeProperty, value);
        }

        internal Orientation ActualTabHeaderOrientation {
            get => actualTabHeaderOrientation;
            private set => SetAndRaise(ActualTabHeaderOrientationProperty, ref actualTabHeaderOrientation, value);
        }

        internal TabControlRenderMode RenderMode {
            get => renderMode;
            set => SetAndRaise(RenderModeProperty, ref renderMode, value);
        }

        protected Panel HeadersPanel { get; private set; }
        #endregion Properties

        #region Internal methods
        /// <summary>
        /// A tab's separator is drawn after that tab. It is shown only if neither the tab nor its
        /// right neighbour is selected or under the pointer. This method therefore also refreshes
        /// the previous tab, whose separator depends on this one. For example, with tabs 0, 1 and 2
        /// and tab 1 selected, the separators after tab 0 and after tab 1 are both disabled.
        /// </summary>
        internal void UpdateItemAppearance(MxTabItem tabItem) {
            int currentIndex = IndexFromContainer(tabItem);
            // The `as` cast leaves prevTabItem null when the container at that index is absent or
            // is not an MxTabItem, so only this tab's own separator is updated.
            MxTabItem? prevTabItem = ContainerFromIndex(currentIndex - 1) as MxTabItem;
            if(prevTabItem != null) {
                bool prevTabSeparatorEnabled = !prevTabItem.IsPointerOver && !prevTabItem.IsSelected && !tabItem.IsPointerOver && !tabItem.IsSelected;
                prevTabItem.UpdateSeparatorState(prevTabSeparatorEnabled);
            }
            Control? nextControl = ContainerFromIndex(currentIndex + 1);
            bool currentTabSeparatorEnabled = !tabItem.IsSelected && !tabItem.IsPointerOver;
            if(nextControl is MxTabItem nextTabItem) {
                currentTabSeparatorEnabled = currentTabSeparatorEnabled && !nextTabItem.IsSelected && !nextTabItem.IsPointerOver;
            }
            else {
                currentTabSeparatorEnabled = currentTabSeparatorEnabled && hasControlBoxContent;
            }
            tabItem.UpdateSeparatorState(currentTabSeparatorEnabled);
        }
        /// <summary>
        /// Only realized containers exist to update. Containers realized later are handled by
        /// OnContainerPrepared.
        /// </summary>
        internal void UpdateItemAppearance() {
            foreach(Control control in GetRealizedContainers()) {
                if(control is MxTabItem tabItem)
                    UpdateItemAppearance(tabItem);
            }
        }
        /// <summary>
        /// Maps the clicked container back to its data item before raising CloseButtonClick.
        /// </summary>
        internal void OnCloseButtonClick(MxTabItem container, RoutedEventArgs? originalEvent) {
            object? item = ItemFromContainer(container);
            OnCloseButtonClick(container, item, originalEvent);
        }
        #endregion Internal methods

        #region Base overrides
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            base.OnPropertyChanged(change);
            if(change.Property == TabStripPlacementProperty) {
                UpdateTabStripPlacementClasses();
            }
            else if(change.Property == IsTabPanelVisibleProperty) {
                UpdateTabPanelClasses();
            }
            else if(change.Property == ControlBoxContentProperty || change.Property == ControlBoxContentTemplateProperty || change.Property == CloseButtonShowModeProperty || change.Property == NewButtonShowModeProperty) {
                // The flag is true if content or a template is set, or if either button is shown
                // in the header panel. Every realized tab is then refreshed, because only the last
                // tab's separator depends on this flag.
                hasControlBoxContent = ControlBoxContent != null ||
                    ControlBoxContentTemplate != null ||
                    CloseButtonShowMode.HasFlag(TabControlCloseButtonShowMode.InHeaderPanel) ||
                    NewButtonShowMode.HasFlag(TabControlNewButtonShowMode.InHeaderPanel);
                UpdateItemAppearance();
            }
            else if(change.Property == TabStripLayoutTypeProperty) {
                // Invalidates the measure of the ScrollContentPresenter inside the template's
                // first ScrollViewer, so the tab strip is measured again for the new layout type.
                this.GetTemplateDescendants().OfType<ScrollViewer>().FirstOrDefault()?.GetTemplateDescendants().OfType<ScrollContentPresenter>().FirstOrDefault()?.InvalidateMeasure();
            }
            else if(change.Property == RenderModeProperty) {
                UpdateRenderModeClass();
            }

            // This is a separate if, not part of the else-if chain, because a change to
            // TabStripPlacement must also update the placement classes in the first branch.
            if(change.Property == TabStripPlacementProperty || change.Property == TabHeaderOrientationProperty) {
                ActualTabHeaderOrientation = GetActualTabHeaderOrientation();
            }
        }

        protected override bool NeedsContainerOverride(object? item, int index, out object? recycleKey) {
            // Items that are already MxTabItem instances serve as their own containers; any other
            // item gets a new container.
            return NeedsContainer<MxTabItem>(item, out recycleKey);
        }

        protected override Control CreateContainerForItemOverride(object? item, int index, object? recycleKey) {
            return new MxTabItem();
        }

        protected override void PrepareContainerForItemOverride(Control element, object? item, int index) {
            // The base preparation runs through ExceptionHelper, and the bindings below are still
            // applied afterwards.
            ExceptionHelper.Default.RunWithExceptionHandling(this, () => base.PrepareContainerForItemOverride(element, item, index));
            if(element is MxTabItem tabItem) {
                // Each OwnerBinding links the tab item's property to the named property of its
                // owning tab control, so later changes on the control reach every tab.
                tabItem.Bind(MxTabItem.TabStripLayoutTypeProperty, new OwnerBinding<TabStripLayoutType, TabControl, TabItem>(tabItem, TabStripLayoutTypeProperty));
                tabItem.Bind(MxTabItem.CloseButtonShowModeProperty, new OwnerBinding<TabControlCloseButtonShowMode, TabControl, TabItem>(tabItem, CloseButtonShowModeProperty));
                tabItem.Bind(MxTabItem.HeaderOrientationProperty, new OwnerBinding<Orientation, MxTabControl, MxTabItem>(tabItem, ActualTabHeaderOrientationProperty));
                tabItem.Bind(MxTabItem.RenderModeProperty, new OwnerBinding<TabControlRenderMode, MxTabControl, MxTabItem>(tabItem, RenderModeProperty));
            }
        }

        /// <summary>
        /// When a container is cleared, the layout type and close-button mode values that were
        /// bound in PrepareContainerForItemOverride are removed.
        /// </summary>
        protected override void ClearContainerForItemOverride(Control element) {
            base.ClearContainerForItemOverride(element);
            if(element is MxTabItem tabItem) {
                tabItem.ClearValue(MxTabItem.TabStripLayoutTypeProperty);
                tabItem.ClearValue(MxTabItem.CloseButtonShowModeProperty);
            }
        }

        protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
            // The old control box must be unsubscribed and its bindings disposed before a new
            // template replaces it. Otherwise the old box would keep invoking handlers on this
            // control.
            if(controlBox != null) {
                controlBox.CloseButtonClick -= OnCloseButtonClick;
                controlBox.NewButtonClick -= OnNewButtonClick;
                closeButtonDisposable?.Dispose();
                newButtonDisposable?.Dispose();
            }
            base.OnApplyTemplate(e);

            controlBox = e.NameScope.Find<TabControlControlBox>("PART_ControlBox");
            if(controlBox != null) {
                controlBox.CloseButtonClick += OnCloseButtonClick;
                controlBox.NewButtonClick += OnNewButtonClick;
                // After these bindings, the close button in the control box carries the selected
                // tab's command and parameter, through CloseCommand as maintained by
                // UpdateCloseCommand.
                closeButtonDisposable = new CompositeDisposable(
                    controlBox.Bind(TabControlControlBox.CloseCommandProperty, this.GetObservable(CloseCommandProperty)),
                    controlBox.Bind(TabControlControlBox.CloseCommandParameterProperty, this.GetObservable(CloseCommandParameterProperty)));
                newButtonDisposable = new CompositeDisposable(
                    controlBox.Bind(TabControlControlBox.NewCommandProperty, this.GetObservable(NewCommandProperty)),
                    controlBox.Bind(TabControlControlBox.NewCommandParameterProperty, this.GetObservable(NewCommandParameterProperty)));
            }

            if(scrollViewer != null) {
                scrollViewer.TemplateApplied -= OnScrollViewerTemplateApplied;
            }

            // The first ScrollViewer in the template is taken. Its own template may be applied
            // later, so the repeat buttons are styled in OnScrollViewerTemplateApplied.
            scrollViewer = this.GetTemplateDescendants().OfType<ScrollViewer>().FirstOrDefault();
            if(scrollViewer != null) {
                scrollViewer.TemplateApplied += OnScrollViewerTemplateApplied;
                UpdateScrollViewerOrientation();
            }

            // Exposed to subclasses as HeadersPanel. Find returns null if the template has no part
            // named PART_StretchPanel.
            HeadersPanel = e.NameScope.Find<Panel>("PART_StretchPanel");
        }

        /// <summary>
        /// Returns false when any TabItemStartDragging handler sets Cancel, which tells the caller
        /// to abandon the drag.
        /// </summary>
        internal bool OnDragStarted(Control dragItem) {
            var args = new TabItemStartDraggingEventArgs(dragItem as MxTabItem, ItemFromContainer(dragItem));
            TabItemStartDragging?.Invoke(this, args);
            return !args.Cancel;
        }

        /// <summary>
        /// Handlers may set Cancel to veto the move. A newIndex of -1 means there is no drop
        /// position, and nothing is moved.
        /// </summary>
        internal void OnDragCompleted(Control dragItem, int oldIndex, int newIndex) {
            var args = new TabItemCompleteDraggingEventArgs(dragItem as MxTabItem, ItemFromContainer(dragItem), oldIndex, newIndex);
            TabItemCompleteDragging?.Invoke(this, args);
            if(!args.Cancel && newIndex != -1) {
                // Coercing inside the lock makes AutoScrollToSelectedItem false while the item is
                // removed and reinserted. The second coercion, after the block, computes the
                // property again from its base value.
                using(moveItemOnDragLocker.Lock()) {
                    CoerceValue(AutoScrollToSelectedItemProperty);
                    MoveItemOnDrag(dragItem, oldIndex, newIndex);
                }
                CoerceValue(AutoScrollToSelectedItemProperty);
            }
        }

        /// <summary>
        /// SelectedItem is saved and restored because moving an item, by Move or by Remove and
        /// Insert, can change the selection. When the indexes are equal, nothing is done.
        /// </summary>
        private protected virtual void MoveItemOnDrag(Control container, int oldIndex, int newIndex) {
            if(newIndex != oldIndex) {
                object? selectedItem = SelectedItem;
                object? dragItem = ItemFromContainer(container);
                if(dragItem != null) {
                    // Items is read-only when ItemsSource is in use, so the move then goes to the
                    // bound source collection instead.
                    IEnumerable? items = !Items.IsReadOnly ? Items : ItemsSource;
                    MoveItem(items, dragItem, oldIndex, newIndex);
                }
                SelectedItem = selectedItem;
            }
        }
        #endregion Base overrides

        #region Protected Class members
        /// <summary>
        /// Raises the bubbling CloseButtonClick event. When the click came from a routed event,
        /// that event's Handled flag is copied from this event, so a handler that marks it handled
        /// also stops the original click.
        /// </summary>
        private protected virtual void OnCloseButtonClick(MxTabItem container, object? item, RoutedEventArgs? originalEvent = null) {
            TabControlCloseButtonClickEventArgs ea = new TabControlCloseButtonClickEventArgs(container, item);
            RaiseEvent(ea);
            if(originalEvent != null)
                originalEvent.Handled = ea.Handled;
        }
        #endregion Protected Class members

        #region Event Handlers
        void ContainerSelectionChanged(RoutedEventArgs e) {
            UpdateCloseCommand();
        }

        void OnSelectedItemChanged(AvaloniaPropertyChangedEventArgs e) {
            UpdateCloseCommand();
        }
        /// <summary>
        /// A container that is already selected when it is realized may not have existed when
        /// UpdateCloseCommand last ran. The command is therefore rebound here.
        /// </summary>
        void OnContainerPrepared(object? sender, ContainerPreparedEventArgs e) {
            if(e.Container is ISelectable container && container.IsSelected)
                UpdateCloseCommand();

            if(e.Container is MxTabItem tabItem)
                UpdateItemAppearance(tabItem);
        }
        void OnContainerIndexChanged(object? sender, ContainerIndexChangedEventArgs e) {
            if(e.Container is MxTabItem tabItem)
                UpdateItemAppearance(tabItem);
        }

        /// <summary>
        /// The previous bindings are disposed first, so only the currently selected tab drives
        /// CloseCommand. If there is no selected item or no MxTabItem container, the default
        /// disabled command is restored and the parameter is cleared.
        /// </summary>
        void UpdateCloseCommand() {
            closeCommandDisposable?.Dispose();
            if(SelectedItem != null) {
                MxTabItem? tabItem = ContainerFromItem(SelectedItem) as MxTabItem;
                if(tabItem != null) {
                    closeCommandDisposable = new CompositeDisposable(
                        Bind(CloseCommandProperty, tabItem.GetObservable(MxTabItem.CloseCommandProperty)),
                        Bind(CloseCommandParameterProperty, tabItem.GetObservable(MxTabItem.CloseCommandParameterProperty)));
                    return;
                }
            }
            CloseCommand = defaultCloseCommand;
            ClearValue(CloseCommandParameterProperty);
        }

        /// <summary>
        /// The close button in the control box always acts on the selected tab. No original event
        /// is passed, so no Handled flag is copied back.
        /// </summary>
        void OnCloseButtonClick(object? sender, EventArgs e) {
            OnCloseButtonClick(ContainerFromIndex(SelectedIndex) as MxTabItem, SelectedItem);
        }

        /// <summary>
        /// Only the routed event is raised here. NewCommand reaches the control box through the
        /// binding made in OnApplyTemplate.
        /// </summary>
        void OnNewButtonClick(object? sender, EventArgs e) {
            RaiseEvent(new TabControlNewButtonClickEventArgs());
        }

        void OnScrollViewerTemplateApplied(object? sender, TemplateAppliedEventArgs e) {
            // Attaches the palette mixin to every RepeatButton inside the scroll viewer's
            // template.
            scrollViewer?.GetTemplateDescendants().OfType<RepeatButton>().ForEach(x => SetPaletteMixin.Attach(x));
        }

        void UpdateTabStripPlacementClasses() {
            // Top and Bottom count as horizontal, and Left and Right as vertical. The scroll
            // viewer's classes are updated as well, so its styles follow the placement.
            isHorizontal = TabStripPlacement == Dock.Top || TabStripPlacement == Dock.Bottom;
            PseudoClasses.Set(":horizontal", isHorizontal);
            PseudoClasses.Set(":vertical", !isHorizontal);
            UpdateScrollViewerOrientation();
        }
        void UpdateScrollViewerOrientation() {
            if(scrollViewer != null) {
                scrollViewer.Classes.Set("Horizontal", isHorizontal);
                scrollViewer.Classes.Set("Vertical", !isHorizontal);
            }
        }
        void UpdateTabPanelClasses() {
            // NoHeader is set when the tab panel is hidden, so that styles can remove the header
            // area.
            PseudoClasses.Set(TabControlClasses.NoHeader, !IsTabPanelVisible);
        }
        void UpdateRenderModeClass() {
            PseudoClasses.Set(TabControlClasses.Light, RenderMode == TabControlRenderMode.Light);
        }

        /// <summary>
        /// Adding the content to LogicalChildren places it in this control's logical tree, where it
        /// inherits resources and DataContext. The old value is removed only if it is still
        /// present, so a removal is never attempted for an object that is not a child.
        /// </summary>
        void OnControlBoxContentChanged(AvaloniaPropertyChangedEventArgs ea) {
            if(ea.OldValue is ILogical oldChild &&LogicalChildren.Contains(oldChild)) {
                LogicalChildren.Remove(oldChild);
            }

            if (ea.NewValue is ILogical newChild) {
                LogicalChildren.Add(newChild);
            }
        }

        /// <summary>
        /// The static callback needed by StyledPropertyMetadata. It forwards to the instance
        /// overload when the object is an MxTabControl and otherwise returns the base value
        /// unchanged.
        /// </summary>
        static bool CoerceAutoScrollToSelectedItem(AvaloniaObject aObject, bool baseValue) {
            if(aObject is MxTabControl tabControl) {
                return tabControl.CoerceAutoScrollToSelectedItem(baseValue);
            }
            return baseValue;
        }
        /// <summary>
        /// Returns false when the locker tests true, and otherwise returns the value the user set.
        /// </summary>
        bool CoerceAutoScrollToSelectedItem(bool baseValue) {
            if(moveItemOnDragLocker)
                return false;
            else
                return baseValue;
        }

        /// <summary>
        /// Explicit Horizontal or Vertical wins. Auto follows the placement: for example,
        /// TabStripPlacement set to Left gives Vertical, and Top gives Horizontal.
        /// </summary>
        Orientation GetActualTabHeaderOrientation() {
            return TabHeaderOrientation switch {
                TabHeaderOrientation.Horizontal => Orientation.Horizontal,
                TabHeaderOrientation.Vertical   => Orientation.Vertical,
                _ => (TabStripPlacement is Dock.Top || TabStripPlacement is Dock.Bottom) ? Orientation.Horizontal : Orientation.Vertical,
            };
        }
        #endregion Event Handlers
        /// <summary>
        /// If no collection is given, nothing happens. Otherwise ValidateItems runs before the Move
        /// lookup, so even a collection that has a Move method must be a non-array IList. A
        /// Move(int, int) method, such as the one on ObservableCollection&lt;T&gt;, is preferred
        /// because it moves the item in one operation.
        /// </summary>
        internal static void MoveItem(object? items, object item, int oldIndex, int newIndex) {
            if(items == null) return;
            ValidateItems(items);
            MethodInfo? MoveMethod = PropertyHelper.GetMethodInfo(items, "Move", [typeof(int), typeof(int)]);
            if(MoveMethod != null) {
                MoveMethod.Invoke(items, new Object[] { oldIndex, newIndex });
            }
            else if(items is ItemCollection itemCollection) {
                // This is the fallback of removing the item and inserting it again. For example,
                // [A, B, C] with A moved from 0 to 2 becomes [B, C] after the removal and [B, C,
                // A] after the insert at index 2.
                itemCollection.Remove(item);
                itemCollection.Insert(newIndex, item);
            }
            else if(items is IList list) {
                list.Remove(item);
                list.Insert(newIndex, item);
            }
        }
        /// <summary>
        /// Throws NotSupportedException when the collection is not an IList. It also throws for an
        /// Array, which implements IList but has a fixed size and cannot insert or remove.
        /// </summary>
        internal static void ValidateItems(object? items) {
            if(!(items is IList))
                throw new NotSupportedException("ItemsSource should implement the IList interface");
            if(items is Array)
                throw new NotSupportedException("ItemsSource should support Insert/Remove operations");
        }
    }
}
