/*
 * A ribbon page group is a templated control that holds toolbar items and shows them through an
 * inner RibbonPageGroupControl, which it creates itself and feeds with either ItemsSource or, when
 * that is null, its own Items collection. When the template is applied, the control finds its
 * named parts. It pushes its current key tips, header command and command layout into the header
 * button and popup button, then hooks their events. Property changes go through OnPropertyChanged,
 * which sends each change to one update routine that works only on parts already found. A popup
 * copy of the group is created lazily and refilled each time the popup opens, so it mirrors the
 * current items, header and glyph.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Metadata;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;
using Zenlavo.AvaloniaUI.Controls.Bars.Items;
using Zenlavo.AvaloniaUI.Controls.Ribbon.Internal;

namespace Zenlavo.AvaloniaUI.Controls.Ribbon
{
    /// <summary>
    /// Acts as an IToolbarItemsHolder of type PageGroup. The toolbar manager and ribbon come from
    /// the owning page unless RibbonCore was set directly.
    /// </summary>
    public class RibbonPageGroup : TemplatedControl, IToolbarItemsHolder
    {
        /// <summary>
        /// Registered without a setter, so only the internal Page setter can change it. Each change
        /// hands the new page's ribbon manager to the group control.
        /// </summary>
        public static readonly DirectProperty<RibbonPageGroup, RibbonPage> PageProperty =
            AvaloniaProperty.RegisterDirect<RibbonPageGroup, RibbonPage>(
                nameof(Page),
                o => o.Page);

        public static readonly DirectProperty<RibbonPageGroup, object> HeaderProperty =
            AvaloniaProperty.RegisterDirect<RibbonPageGroup, object>(
                nameof(Header),
                o => o.Header,
                (o, v) => o.Header = v);

        /// <summary>
        /// The unset value true matches the backing field's initial value, so the header button
        /// starts out visible.
        /// </summary>
        public static readonly DirectProperty<RibbonPageGroup, bool> IsHeaderButtonVisibleProperty =
            AvaloniaProperty.RegisterDirect<RibbonPageGroup, bool>(
                nameof(IsHeaderButtonVisible),
                o => o.IsHeaderButtonVisible,
                (o, v) => o.IsHeaderButtonVisible = v,
                unsetValue: true);

        public static readonly DirectProperty<RibbonPageGroup, IImage> GlyphProperty =
            AvaloniaProperty.RegisterDirect<RibbonPageGroup, IImage>(
                nameof(Glyph),
                o => o.Glyph,
                (o, v) => o.Glyph = v);

        /// <summary>
        /// Shares the Toolbar Items property through AddOwner. It has no setter because the
        /// collection is created once in the constructor.
        /// </summary>
        public static readonly DirectProperty<RibbonPageGroup, ToolbarItemCollection> ItemsProperty =
            Toolbar.ItemsProperty.AddOwner<RibbonPageGroup>(
                x => x.Items);

        public static readonly DirectProperty<RibbonPageGroup, IEnumerable> ItemsSourceProperty =
            Toolbar.ItemsSourceProperty.AddOwner<RibbonPageGroup>(
                x => x.ItemsSource,
                (x, v) => x.ItemsSource = v);

        public static readonly DirectProperty<RibbonPageGroup, ICommand> HeaderButtonCommandProperty =
            AvaloniaProperty.RegisterDirect<RibbonPageGroup, ICommand>(
                nameof(HeaderButtonCommand),
                o => o.HeaderButtonCommand,
                (o, v) => o.HeaderButtonCommand = v);

        public static readonly DirectProperty<RibbonPageGroup, object> HeaderButtonCommandParameterProperty =
            AvaloniaProperty.RegisterDirect<RibbonPageGroup, object>(
                nameof(HeaderButtonCommandParameter),
                o => o.HeaderButtonCommandParameter,
                (o, v) => o.HeaderButtonCommandParameter = v);

        /// <summary>
        /// The owner type given is RibbonControl, but this control raises the event, and it bubbles
        /// up through the ancestors.
        /// </summary>
        public static readonly RoutedEvent<RoutedEventArgs> HeaderButtonClickEvent =
            RoutedEvent.Register<RibbonControl, RoutedEventArgs>("HeaderButtonClick", RoutingStrategies.Bubble);

        public static readonly RoutedEvent<RoutedEventArgs> HeaderButtonPressEvent =
            RoutedEvent.Register<RibbonControl, RoutedEventArgs>("HeaderButtonPress", RoutingStrategies.Bubble);

        /// <summary>
        /// An attached property that items inside a group can carry. It defaults to AdaptiveLayout
        /// when not set.
        /// </summary>
        public static readonly AttachedProperty<RibbonItemGroupLayoutMode> ItemGroupLayoutModeProperty =
            AvaloniaProperty
                .RegisterAttached<RibbonPageGroup, AvaloniaObject,
                    RibbonItemGroupLayoutMode>("ItemGroupLayoutMode", RibbonItemGroupLayoutMode.AdaptiveLayout);

        /// <summary>
        /// The setter lambda ignores the value, so assigning through the property system has no
        /// effect. Only the internal RibbonCommandLayout setter changes it, and that change raises
        /// OnCommandLayoutChanged.
        /// </summary>
        public static readonly DirectProperty<RibbonPageGroup, RibbonCommandLayout> RibbonCommandLayoutProperty =
            RibbonControl.CommandLayoutProperty.AddOwner<RibbonPageGroup>(
                g => g.RibbonCommandLayout,
                (g, value) => { },
                unsetValue: RibbonCommandLayout.Classic);


        /// <summary>
        /// Backing fields for the two key tip properties; the header button and popup button
        /// receive copies of these values.
        /// </summary>
        private string mKeyTip;
        private string mHeaderButtonKeyTip;

        public static readonly DirectProperty<RibbonPageGroup, string> HeaderButtonKeyTipProperty =
            AvaloniaProperty.RegisterDirect<RibbonPageGroup, string>(
                nameof(HeaderButtonKeyTip),
                o => o.HeaderButtonKeyTip,
                (o, v) => o.HeaderButtonKeyTip = v);

        public static readonly DirectProperty<RibbonPageGroup, string> KeyTipProperty =
            AvaloniaProperty.RegisterDirect<RibbonPageGroup, string>(
                nameof(KeyTip),
                o => o.KeyTip,
                (o, v) => o.KeyTip = v);

        public string KeyTip {
            get => mKeyTip;
            set => SetAndRaise(KeyTipProperty, ref mKeyTip, value);
        }

        public string HeaderButtonKeyTip {
            get => mHeaderButtonKeyTip;
            set => SetAndRaise(HeaderButtonKeyTipProperty, ref mHeaderButtonKeyTip, value);
        }

        public static void SetItemGroupLayoutMode(AvaloniaObject element, RibbonItemGroupLayoutMode value) =>
            element.SetValue(ItemGroupLayoutModeProperty, value);

        public static RibbonItemGroupLayoutMode GetItemGroupLayoutMode(AvaloniaObject element) =>
            element.GetValue(ItemGroupLayoutModeProperty);


        /// <summary>
        /// Backing field for RibbonCommandLayout. It is written only through SetAndRaise, so every
        /// change reaches OnPropertyChanged.
        /// </summary>
        private RibbonCommandLayout ribbonCommandLayout;

        public RibbonCommandLayout RibbonCommandLayout {
            get => ribbonCommandLayout;
            internal set => SetAndRaise(RibbonCommandLayoutProperty, ref ribbonCommandLayout, value);
        }


        /// <summary>
        /// An attached per-item layout hint that defaults to Default. This class does not read it.
        /// </summary>
        public static readonly AttachedProperty<RibbonItemLayoutMode> ItemLayoutModeProperty = AvaloniaProperty
            .RegisterAttached<RibbonPageGroup, AvaloniaObject, RibbonItemLayoutMode>("ItemLayoutMode",
                RibbonItemLayoutMode.Default);

        public static void SetItemLayoutMode(AvaloniaObject element, RibbonItemLayoutMode value) =>
            element.SetValue(ItemLayoutModeProperty, value);

        public static RibbonItemLayoutMode GetItemLayoutMode(AvaloniaObject element) =>
            element.GetValue(ItemLayoutModeProperty);


        /// <summary>
        /// Read-only from outside; only the internal IsCollapsed setter raises changes.
        /// </summary>
        public static readonly DirectProperty<RibbonPageGroup, bool> IsCollapsedProperty =
            AvaloniaProperty.RegisterDirect<RibbonPageGroup, bool>(
                nameof(IsCollapsed), o => o.IsCollapsed);

        /// <summary>
        /// A styled property, unlike the direct ones, so styles and templates can set it. It
        /// defaults to true.
        /// </summary>
        public static readonly StyledProperty<bool> AllowCollapseProperty =
            AvaloniaProperty.Register<RibbonPageGroup, bool>(
                nameof(AllowCollapse), true);

        /// <summary>
        /// A change of command layout marks the measure as invalid, so the group is measured again
        /// with the new layout.
        /// </summary>
        static RibbonPageGroup() => AffectsMeasure<RibbonPageGroup>(RibbonCommandLayoutProperty);

        bool isCollapsed;
        object headerButtonCommandParameter;
        ICommand headerButtonCommand;
        IImage glyph;
        object header;
        RibbonPage page;
        /// <summary>
        /// Created in the constructor and handed to ItemsPresenter once the template is applied. It
        /// can be swapped later through GroupControl.
        /// </summary>
        RibbonPageGroupControl _groupControl;
        ToolbarItemCollection items;
        bool isHeaderButtonVisible = true;
        IEnumerable itemsSource;

        /// <summary>
        /// The order matters. The group control and items collection are both created with this
        /// group as owner, the collection-changed hook is attached, and only then does the group
        /// control start showing Items. It keeps showing Items until ItemsSource is set.
        /// </summary>
        public RibbonPageGroup()
        {
            _groupControl = new RibbonPageGroupControl(this);
            items = new ToolbarItemCollection(this);
            items.CollectionChanged += ItemsOnCollectionChanged;
            _groupControl.ItemsSource = Items;
        }

        /// <summary>
        /// A hook for derived classes, called on every change to Items. The base does nothing.
        /// </summary>
        protected virtual void ItemsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="RibbonPageGroup"/> can collapse when ribbon control size is reduced.
        /// </summary>
        /// <value><c>true</c> if can collapse; otherwise, <c>false</c>.</value>
        public bool AllowCollapse {
            get => GetValue(AllowCollapseProperty);
            set => SetValue(AllowCollapseProperty, value);
        }

        public bool IsCollapsed {
            get => isCollapsed;
            internal set => SetAndRaise(IsCollapsedProperty, ref isCollapsed, value);
        }

        public object HeaderButtonCommandParameter {
            get => headerButtonCommandParameter;
            set => SetAndRaise(HeaderButtonCommandParameterProperty, ref headerButtonCommandParameter, value);
        }

        public ICommand HeaderButtonCommand {
            get => headerButtonCommand;
            set => SetAndRaise(HeaderButtonCommandProperty, ref headerButtonCommand, value);
        }

        public IImage Glyph {
            get => glyph;
            set => SetAndRaise(GlyphProperty, ref glyph, value);
        }

        public bool IsHeaderButtonVisible {
            get => isHeaderButtonVisible;
            set => SetAndRaise(IsHeaderButtonVisibleProperty, ref isHeaderButtonVisible, value);
        }

        public object Header {
            get => header;
            set => SetAndRaise(HeaderProperty, ref header, value);
        }

        public RibbonPage Page {
            get => page;
            internal set => SetAndRaise(PageProperty, ref page, value);
        }

        [Content] public ToolbarItemCollection Items {
            get => items;
            private set => SetAndRaise(ItemsProperty, ref items, value);
        }

        public IEnumerable ItemsSource {
            get => itemsSource;
            set => SetAndRaise(ItemsSourceProperty, ref itemsSource, value);
        }

        /// <summary>
        /// Resolves through Page and Ribbon, and yields null while the group is not on a page
        /// inside a ribbon.
        /// </summary>
        ToolbarManager IToolbarItemsHolder.Manager => Page?.Ribbon?.Manager;
        /// <summary>
        /// A ribbon set directly through RibbonCore takes priority over the one reached through the
        /// page.
        /// </summary>
        RibbonControl IToolbarItemsHolder.Ribbon => RibbonCore ?? Page?.Ribbon;
        ToolbarItemsHolderType IToolbarItemsHolder.Type => ToolbarItemsHolderType.PageGroup;
        ToolbarDisplayMode IToolbarItemsHolder.ToolbarDisplayMode => ToolbarDisplayMode.Default;

        void IToolbarItemsHolder.UpdateItems()
        {
            UpdateLayoutPanel();
        }

        protected internal void UpdateLayoutPanel()
        {
        }

        /// <summary>
        /// Navigation is resolved through the overridable NavigatableCore.
        /// </summary>
        INavigatable IToolbarItemsHolder.Navigatable => NavigatableCore;

        /// <summary>
        /// By default the page's ribbon handles navigation, and this is null when there is no page
        /// or ribbon.
        /// </summary>
        protected virtual INavigatable NavigatableCore => Page?.Ribbon;

        void IToolbarItemsHolder.ShowDropTarget(bool show)
        {
        }

        void IToolbarItemsHolder.ShowDropTarget(ToolbarItem item, bool show)
        {
        }

        DropTargetIndicatorControl IToolbarItemsHolder.DropIndicator => null;

        /// <summary>
        /// Without ItemsSource the Items themselves are the containers. With ItemsSource the
        /// containers are the ones the group control generated, and any that are not ToolbarItem
        /// are skipped.
        /// </summary>
        IEnumerable<ToolbarItem> IToolbarItemsHolder.Containers => ItemsSource == null ? Items : _groupControl.ContainerGenerator.Containers.OfType<ToolbarItem>();

        void IToolbarItemsHolder.OnItemRemoved(ToolbarItem item)
        {
        }

        void IToolbarItemsHolder.OnItemAdded(ToolbarItem item)
        {
        }

        protected ToolbarManager Manager => Page?.Ribbon.Manager;

        /// <summary>
        /// The base handler runs first. Each branch returns after handling its property, so a
        /// single change triggers at most one update routine.
        /// </summary>
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);
            if (change.Property == ItemsSourceProperty)
            {
                OnItemsSourceChanged();
                return;
            }

            if (change.Property == PageProperty)
            {
                OnPageChanged(change);
                return;
            }

            // Any of these three properties refreshes the whole header button: command, parameter,
            // key tip and layout.
            if (change.Property == HeaderButtonCommandProperty || change.Property == HeaderButtonCommandParameterProperty || change.Property == HeaderButtonKeyTipProperty)
            {
                UpdateHeaderButton();
                return;
            }

            if (change.Property == KeyTipProperty)
            {
                // Also copies the current command layout, not just the key tip.
                UpdatePopupButton();
                return;
            }

            if (change.Property == RibbonCommandLayoutProperty)
            {
                OnCommandLayoutChanged(change);
            }
        }

        /// <summary>
        /// Does nothing before the template supplies PopupButton. OnApplyTemplate calls it again
        /// once the part exists.
        /// </summary>
        private void UpdatePopupButton()
        {
            if (PopupButton != null)
            {
                PopupButton.KeyTip = KeyTip;
                PopupButton.RibbonCommandLayout = RibbonCommandLayout;
            }
        }

        /// <summary>
        /// Overridable so derived groups can react to a new ItemsSource. The base only redirects
        /// the group control.
        /// </summary>
        protected virtual void OnItemsSourceChanged()
        {
            UpdateItemsSource();
        }

        /// <summary>
        /// A null command removes the button's local Command and CommandParameter with ClearValue
        /// rather than setting null, so any lower-priority value such as a style can apply again.
        /// </summary>
        void UpdateHeaderButton()
        {
            if (HeaderButton == null)
                return;

            HeaderButton.KeyTip = HeaderButtonKeyTip;
            HeaderButton.RibbonCommandLayout = RibbonCommandLayout;
            if (HeaderButtonCommand == null)
            {
                HeaderButton.ClearValue(Button.CommandProperty);
                HeaderButton.ClearValue(Button.CommandParameterProperty);
            }
            else
            {
                HeaderButton.Command = HeaderButtonCommand;
                HeaderButton.CommandParameter = HeaderButtonCommandParameter;
            }
        }

        void OnPageChanged(AvaloniaPropertyChangedEventArgs e)
        {
            // When the group leaves a page, Page is null and the group control receives a null
            // manager.
            TrySetItemsManager(Page?.Ribbon);
        }

        void UpdateItemsSource()
        {
            // ItemsSource wins when set. Setting it back to null makes the group control show
            // Items again.
            _groupControl.ItemsSource = ItemsSource ?? Items;
        }

        public virtual void ResetNavigation()
        {
            Page?.Ribbon?.ResetNavigation();
        }

        public void UpdateRibbonLayout()
        {
        }

        /// <summary>
        /// Template parts, all null until OnApplyTemplate runs. Each update routine checks for null
        /// before using them.
        /// </summary>
        internal protected ContentControl BorderControl { get; protected set; }
        internal protected ContentPresenter ItemsPresenter { get; protected set; }
        internal protected ContentControl HeaderControl { get; protected set; }
        internal protected ContentPresenter HeaderPresenter { get; protected set; }
        internal protected ToolbarButtonItem HeaderButton { get; protected set; }
        internal protected PageGroupPopupButton PopupButton { get; protected set; }

        internal RibbonPageGroupControl GroupControl {
            get => _groupControl;
            // Assigning the same instance does nothing. Otherwise the previous control is stored
            // first so it can be passed to OnGroupControlChanged.
            set {
                if (GroupControl == value) return;
                var previous = GroupControl;
                _groupControl = value;
                OnGroupControlChanged(previous);
            }
        }

        protected virtual void OnGroupControlChanged(RibbonPageGroupControl prev)
        {
            if (ItemsPresenter != null)
            {
                // Clearing Content before assigning detaches whatever the presenter held before
                // the new group control goes in.
                ItemsPresenter.Content = null;
                ItemsPresenter.Content = GroupControl;
            }

            if (GroupControl != null)
            {
                // Links the new control back to this group and gives it the current command
                // layout.
                GroupControl.PageGroup = this;
                GroupControl.RibbonCommandLayout = RibbonCommandLayout;
            }
        }

        protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
        {
            base.OnApplyTemplate(e);

            // Event handlers are removed from the old parts before the references are replaced.
            // Otherwise a previous template's buttons would keep raising this group's events.
            UnsubscribeEvents();

            // Releases the group control from the old presenter before the new presenter takes it.
            if (ItemsPresenter != null) ItemsPresenter.Content = null;

            ItemsPresenter = e.NameScope.Get<ContentPresenter>("PART_ItemsPresenter");
            BorderControl = e.NameScope.Get<ContentControl>("PART_BorderControl");
            HeaderControl = e.NameScope.Get<ContentControl>("PART_HeaderControl");
            // The template supplies a RibbonPageGroupHeaderButton, which is stored as a
            // ToolbarButtonItem.
            HeaderButton = e.NameScope.Get<RibbonPageGroupHeaderButton>("PART_HeaderButton");
            HeaderPresenter = e.NameScope.Get<ContentPresenter>("PART_HeaderPresenter");
            PopupButton = e.NameScope.Get<PageGroupPopupButton>("PART_PopupButton");

            // State is pushed into the new parts before any handlers are attached, then the group
            // control is placed and the events are subscribed.
            UpdateHeaderButton();
            UpdatePopupButton();
            UpdateItemsPresenter();
            SubscribeEvents();
        }

        void UnsubscribeEvents()
        {
            if (HeaderButton != null)
            {
                HeaderButton.Press -= OnHeaderButtonPress;
                HeaderButton.Click -= OnHeaderButtonClick;
            }

            // Detaches the popup from the old popup button; SubscribeEvents attaches it to the new
            // one.
            if (PopupButton != null) PopupButton.DropDownControl = null;
        }

        /// <summary>
        /// Created on first access and reused afterwards. The copied Page is refreshed again on
        /// every opening.
        /// </summary>
        protected internal RibbonPopupPageGroup PopupGroup {
            get {
                if (popupGroup == null) popupGroup = CreatePopupGroup();
                return popupGroup;
            }
        }

        protected virtual RibbonPopupPageGroup CreatePopupGroup()
        {
            return new RibbonPopupPageGroup { Page = Page };
        }

        protected internal RibbonPopupControl PopupControl {
            get {
                if (popupControl == null) popupControl = CreatePopupCore();
                return popupControl;
            }
        }

        /// <summary>
        /// Runs once, when PopupControl is first read. It links the popup and the popup group in
        /// both directions and subscribes to Opening and Closed.
        /// </summary>
        protected virtual RibbonPopupControl CreatePopupCore()
        {
            var popup = CreatePopup();
            popup.Child = PopupGroup;
            PopupGroup.OwnerPopup = popup;
            popup.Opening += OnPopupGroupOpening;
            popup.Closed += OnPopupGroupClosed;
            return popup;
        }

        protected virtual RibbonPopupControl CreatePopup()
        {
            return new RibbonPopupControl();
        }

        void OnPopupGroupClosed(object sender, EventArgs e)
        {
        }

        private RibbonPopupPageGroup popupGroup;
        RibbonPopupControl popupControl;

        /// <summary>
        /// Before each opening the popup group is emptied so old contents cannot mix with new ones.
        /// An ItemsSource is shared as is, while each item in Items is cloned so the popup gets its
        /// own instances and this group's items stay where they are.
        /// </summary>
        void OnPopupGroupOpening(object sender, CancelEventArgs e)
        {
            PopupGroup.ItemsSource = null;
            PopupGroup.Items.Clear();
            if (ItemsSource != null)
                PopupGroup.ItemsSource = ItemsSource;
            else
                foreach (var item in Items)
                    PopupGroup.Items.Add(item.Clone());
            PopupGroup.ResetNavigation();
            PopupGroup.Page = Page;
            PopupGroup.Glyph = Glyph;
            PopupGroup.Header = Header;
            // The popup group is at least as tall as this group is at the moment the popup opens.
            PopupGroup.MinHeight = this.Bounds.Height;
        }

        /// <summary>
        /// A string Header is returned as the text, so a Header of "Clipboard" gives "Clipboard".
        /// Any other header falls back to the base text.
        /// </summary>
        public override string ToString()
        {
            return Header as string ?? base.ToString();
        }

        /// <summary>
        /// Turns the header button's own Click into this group's bubbling HeaderButtonClick routed
        /// event.
        /// </summary>
        void OnHeaderButtonClick(object sender, RoutedEventArgs e)
        {
           RaiseEvent(new RoutedEventArgs(HeaderButtonClickEvent));
        }

        /// <summary>
        /// Turns the header button's Press into the bubbling HeaderButtonPress routed event.
        /// </summary>
        void OnHeaderButtonPress(object sender, EventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(HeaderButtonPressEvent));
        }

        void SubscribeEvents()
        {
            if (HeaderButton != null)
            {
                HeaderButton.Press += OnHeaderButtonPress;
                HeaderButton.Click += OnHeaderButtonClick;
            }

            // Reading PopupControl here creates the popup and popup group the first time a
            // template with a popup button is applied.
            if (PopupButton != null) PopupButton.DropDownControl = PopupControl;
        }

        void UpdateItemsPresenter()
        {
            // Puts whatever group control is current into the presenter.
            if (ItemsPresenter != null) ItemsPresenter.Content = _groupControl;
        }


        /// <summary>
        /// A null ribbon gives the group control a null manager.
        /// </summary>
        internal void TrySetItemsManager(RibbonControl ribbon)
        {
            _groupControl.SetItemsManager(ribbon?.Manager);
        }

        /// <summary>
        /// Lets other code raise HeaderButtonClick directly. The argument is ignored and fresh
        /// event arguments are created.
        /// </summary>
        internal void OnHeaderButtonClick(RoutedEventArgs routedEventArgs)
        {
            RaiseEvent(new RoutedEventArgs(HeaderButtonClickEvent));
        }

        /// <summary>
        /// Same as above for HeaderButtonPress; the passed arguments are not reused.
        /// </summary>
        internal void OnHeaderButtonPress(RoutedEventArgs routedEventArgs)
        {
            RaiseEvent(new RoutedEventArgs(HeaderButtonPressEvent));
        }

        /// <summary>
        /// Occurs when the end-user clicks the header button of the current <see cref="RibbonPageGroup"/> object.
        /// </summary>
        public event EventHandler<RoutedEventArgs> HeaderButtonClick {
            add => AddHandler(HeaderButtonClickEvent, value);
            remove => RemoveHandler(HeaderButtonClickEvent, value);
        }
        
        /// <summary>
        /// Occurs when the end-user begins clicking the header button of the current <see cref="RibbonPageGroup"/> object.
        /// </summary>
        public event EventHandler<RoutedEventArgs> HeaderButtonPress {
            add => AddHandler(HeaderButtonPressEvent, value);
            remove => RemoveHandler(HeaderButtonPressEvent, value);
        }

        /// <summary>
        /// Invalidates only while the measure is still valid. If a measure is already pending,
        /// nothing is queued again.
        /// </summary>
        public void InvalidateLayout()
        {
            if (!IsMeasureValid) return;
            InvalidateMeasure();
        }

        /// <summary>
        /// When OwnerPopup is non-null, the instance is one shown inside a popup.
        /// </summary>
        internal RibbonPopupControl OwnerPopup { get; set; }
        internal virtual bool IsPopupGroup => OwnerPopup != null;
        /// <summary>
        /// When set, this ribbon takes priority over Page.Ribbon in IToolbarItemsHolder.Ribbon.
        /// </summary>
        internal RibbonControl RibbonCore { get; set; }
        internal bool IsGeneratedContainer { get; set; }

        /// <summary>
        /// Maps the holder's visibility to the control's own IsVisible.
        /// </summary>
        bool IToolbarItemsHolder.IsVisible => IsVisible;

        /// <summary>
        /// Pushes the new command layout to the group control and to each template part already
        /// present. Parts found later get the layout from UpdateHeaderButton and UpdatePopupButton
        /// in OnApplyTemplate.
        /// </summary>
        protected internal void OnCommandLayoutChanged(AvaloniaPropertyChangedEventArgs change)
        {
            if(GroupControl != null)
                 GroupControl.RibbonCommandLayout = change.GetNewValue<RibbonCommandLayout>();
            if(PopupButton != null)
                PopupButton.RibbonCommandLayout = change.GetNewValue<RibbonCommandLayout>();
            if(HeaderButton != null)
                 HeaderButton.RibbonCommandLayout = change.GetNewValue<RibbonCommandLayout>();
        }
    }
}
