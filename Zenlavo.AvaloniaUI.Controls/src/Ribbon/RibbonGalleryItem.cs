/*
 * Shows a ribbon gallery: an inline, column-limited list of items with up, down and drop-down
 * commands, plus a popup gallery that opens over it. Items come from ItemsSource when set, else
 * from the Items collection, and ActualItemsSource exposes whichever is in use. ActualColumnCount
 * is kept within MinColumnCount and MaxColumnCount and pushed into the templated ListView. Before
 * each popup opens, items, template, sizes and a copy of SelectedItems are pushed into the popup
 * gallery; when it closes, the popup's selection and focused item are copied back. Display mode,
 * placement and key-tip behaviour follow the item's holder and the ribbon command layout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using DynamicData;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Primitives.PopupPositioning;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Avalonia.Metadata;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;
using Zenlavo.AvaloniaUI.Controls.Bars.Items;
using Zenlavo.AvaloniaUI.Controls.Bars.Utils;
using Zenlavo.AvaloniaUI.Controls.Docking.Internal;
using Zenlavo.AvaloniaUI.Controls.ListView;
using Zenlavo.AvaloniaUI.Controls.Ribbon.Internal;

namespace Zenlavo.AvaloniaUI.Controls.Ribbon {
    /// <summary>
    /// Gallery toolbar item that owns a GalleryItemCollection and a RibbonPopupGallery, and keeps
    /// selection and column settings in step between the inline ListView and the popup.
    /// </summary>
    public class RibbonGalleryItem : ToolbarButtonBaseItem, IGalleryItemsOwner {
        public static readonly DirectProperty<RibbonGalleryItem, IEnumerable> ItemsSourceProperty =
            AvaloniaProperty.RegisterDirect<RibbonGalleryItem, IEnumerable>(
                nameof(ItemsSource),
                o => o.ItemsSource,
                (o, v) => o.ItemsSource = v
            );

        public static readonly DirectProperty<RibbonGalleryItem, IEnumerable> ActualItemsSourceProperty =
            AvaloniaProperty.RegisterDirect<RibbonGalleryItem, IEnumerable>(
                nameof(ActualItemsSource),
                o => o.ActualItemsSource);

        /// <summary>
        /// Read-only from outside; the value is created in the constructor and bound to the
        /// template's up button.
        /// </summary>
        public static readonly DirectProperty<RibbonGalleryItem, RibbonGalleryItemCommand> UpCommandProperty =
            AvaloniaProperty.RegisterDirect<RibbonGalleryItem, RibbonGalleryItemCommand>(
                nameof(UpCommand),
                o => o.UpCommand
            );

        public static readonly DirectProperty<RibbonGalleryItem, RibbonGalleryItemCommand> DownCommandProperty =
            AvaloniaProperty.RegisterDirect<RibbonGalleryItem, RibbonGalleryItemCommand>(
                nameof(DownCommand),
                o => o.DownCommand
            );

        public static readonly DirectProperty<RibbonGalleryItem, RibbonGalleryItemCommand> DropDownCommandProperty =
            AvaloniaProperty.RegisterDirect<RibbonGalleryItem, RibbonGalleryItemCommand>(
                nameof(DropDownCommand),
                o => o.DropDownCommand,
                (o, v) => o.DropDownCommand = v
            );

        /// <summary>
        /// Upper bound for ActualColumnCount; also the value ColumnCount falls back to when it is
        /// 0. Default 7.
        /// </summary>
        public static readonly StyledProperty<int> MaxColumnCountProperty =
            AvaloniaProperty.Register<RibbonGalleryItem, int>(nameof(MaxColumnCount), 7);

        /// <summary>
        /// Lower bound for ActualColumnCount. Default 2.
        /// </summary>
        public static readonly StyledProperty<int> MinColumnCountProperty =
            AvaloniaProperty.Register<RibbonGalleryItem, int>(nameof(MinColumnCount), 2);

        /// <summary>
        /// Requested column count; 0 means "use MaxColumnCount". The request is clamped before use,
        /// so it only suggests a value.
        /// </summary>
        public static readonly DirectProperty<RibbonGalleryItem, int> ColumnCountProperty =
            AvaloniaProperty.RegisterDirect<RibbonGalleryItem, int>(nameof(ColumnCount),
                o => o.ColumnCount,
                (o, v) => o.ColumnCount = v);

        /// <summary>
        /// Column count actually applied to the inline ListView, derived by
        /// UpdateActualColumnCount.
        /// </summary>
        public static readonly DirectProperty<RibbonGalleryItem, int> ActualColumnCountProperty =
            AvaloniaProperty.RegisterDirect<RibbonGalleryItem, int>(nameof(ActualColumnCount),
                o => o.ActualColumnCount);

        public static readonly StyledProperty<int> MaxDropDownRowCountProperty =
            AvaloniaProperty.Register<RibbonGalleryItem, int>(nameof(MaxDropDownRowCount), 7);

        /// <summary>
        /// Passed straight to the popup gallery's MaxColumnCount on every open; its default is 0.
        /// </summary>
        public static readonly StyledProperty<int> MaxDropDownColumnCountProperty =
            AvaloniaProperty.Register<RibbonGalleryItem, int>(nameof(MaxDropDownColumnCount));

        public static readonly DirectProperty<RibbonGalleryItem, bool> IsPopupOpenProperty =
            AvaloniaProperty.RegisterDirect<RibbonGalleryItem, bool>(
                nameof(IsPopupOpen),
                o => o.IsPopupOpen,
                (o, value) => o.IsPopupOpen = value);

        public static readonly StyledProperty<IDataTemplate> ItemTemplateProperty =
            AvaloniaProperty.Register<RibbonGalleryItem, IDataTemplate>(nameof(ItemTemplate));

        public static readonly StyledProperty<bool> StretchItemVerticallyProperty =
            AvaloniaProperty.Register<RibbonGalleryItem, bool>(nameof(StretchItemVertically));

        public static readonly StyledProperty<bool> IsDropDownHeaderVisibleProperty =
            AvaloniaProperty.Register<RibbonGalleryItem, bool>(nameof(IsDropDownHeaderVisible));

        public static readonly DirectProperty<RibbonGalleryItem, object> FocusedItemProperty =
            AvaloniaProperty.RegisterDirect<RibbonGalleryItem, object>(nameof(FocusedItem),
                o => o.FocusedItem,
                (o, v) => o.FocusedItem = v);

        /// <summary>
        /// Shares the ListBox selected-items property object, so PopupGalleryOnPropertyChanged can
        /// compare the popup's change against it by identity.
        /// </summary>
        public static readonly DirectProperty<RibbonGalleryItem, IList> SelectedItemsProperty =
            ListBox.SelectedItemsProperty
                .AddOwner<RibbonGalleryItem>(o => o.SelectedItems, (o, v) => o.SelectedItems = v);

        public static readonly StyledProperty<RibbonGalleryItemSelectionMode> ItemSelectionModeProperty =
            AvaloniaProperty.Register<RibbonGalleryItem, RibbonGalleryItemSelectionMode>(nameof(ItemSelectionMode),
                RibbonGalleryItemSelectionMode.Single);

        public static readonly StyledProperty<double> ItemWidthProperty =
            AvaloniaProperty.Register<RibbonGalleryItem, double>(nameof(ItemWidth), 0);

        public static readonly StyledProperty<double> ItemHeightProperty =
            AvaloniaProperty.Register<RibbonGalleryItem, double>(nameof(ItemHeight), 0);

        /// <summary>
        /// Switches between the inline gallery and a plain drop-down button; set only by
        /// UpdateGalleryDisplayMode.
        /// </summary>
        public static readonly DirectProperty<RibbonGalleryItem, RibbonGalleryItemDisplayMode> GalleryDisplayModeProperty =
            AvaloniaProperty.RegisterDirect<RibbonGalleryItem, RibbonGalleryItemDisplayMode>(nameof(GalleryDisplayMode),
                o => o.GalleryDisplayMode, unsetValue: RibbonGalleryItemDisplayMode.Gallery);

        private RibbonGalleryItemDisplayMode mGalleryDisplayMode;
        private object focusedItem;
        private bool isPopupOpen;
        private RibbonGalleryItemCommand dropDownCommand;
        private int actualColumnCount;
        private int columnCount;

        private RibbonGalleryItemCommand downCommand;
        private RibbonGalleryItemCommand upCommand;
        private readonly RibbonPopupGallery popupGallery;
        private IEnumerable actualItemsSource;
        private IEnumerable itemsSource;
        /// <summary>
        /// Created once in the constructor and never replaced, so the CollectionChanged
        /// subscription stays valid for the item's life.
        /// </summary>
        private readonly GalleryItemCollection items;
        /// <summary>
        /// Lazily filled by the SelectedItems getter, so readers never see null.
        /// </summary>
        private IList selectedItems;

        public RibbonGalleryItemDisplayMode GalleryDisplayMode {
            get => mGalleryDisplayMode;
            set => SetAndRaise(GalleryDisplayModeProperty, ref mGalleryDisplayMode, value);
        }

        public double ItemHeight {
            get => GetValue(ItemHeightProperty);
            set => SetValue(ItemHeightProperty, value);
        }

        public double ItemWidth {
            get => GetValue(ItemWidthProperty);
            set => SetValue(ItemWidthProperty, value);
        }

        public RibbonGalleryItemSelectionMode ItemSelectionMode {
            get => GetValue(ItemSelectionModeProperty);
            set => SetValue(ItemSelectionModeProperty, value);
        }

        public object FocusedItem {
            get => focusedItem;
            set => SetAndRaise(FocusedItemProperty, ref focusedItem, value);
        }

        public bool IsDropDownHeaderVisible {
            get => GetValue(IsDropDownHeaderVisibleProperty);
            set => SetValue(IsDropDownHeaderVisibleProperty, value);
        }

        public bool StretchItemVertically {
            get => GetValue(StretchItemVerticallyProperty);
            set => SetValue(StretchItemVerticallyProperty, value);
        }

        public IDataTemplate ItemTemplate {
            get => GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        /// <summary>
        /// In a page group the popup is anchored at the gallery's top-left corner and grows down
        /// and right, so it opens over the inline gallery rather than below it; elsewhere the base
        /// placement applies.
        /// </summary>
        protected override PopupAnchor PlacementAnchorCore {
            get {
                if (HolderType == ToolbarItemsHolderType.PageGroup)
                    return PopupAnchor.TopLeft;
                return base.PlacementAnchorCore;
            }
        }

        protected override PlacementMode PlacementModeCore {
            get {
                if (HolderType == ToolbarItemsHolderType.PageGroup)
                    return PlacementMode.AnchorAndGravity;
                return base.PlacementModeCore;
            }
        }

        protected override PopupGravity PlacementGravityCore {
            get {
                if (HolderType == ToolbarItemsHolderType.PageGroup)
                    return PopupGravity.BottomRight;
                return base.PlacementGravityCore;
            }
        }

        /// <summary>
        /// The popup machinery in the base class operates on the popup gallery, so IsPopupOpen
        /// checks and open/close calls reach it.
        /// </summary>
        protected internal override IPopup PopupCore => PopupGallery;

        public bool IsPopupOpen {
            get => isPopupOpen;
            set => SetAndRaise(IsPopupOpenProperty, ref isPopupOpen, value);
        }

        /// <summary>
        /// Hovering never opens the gallery popup; leaving the pointer closes it only after a
        /// delay.
        /// </summary>
        protected override PopupActionMode GetPointerEnterOpenMode() {
            return PopupActionMode.Never;
        }

        protected override PopupActionMode GetPointerLeaveCloseMode() {
            return PopupActionMode.Delayed;
        }

        public int MaxDropDownColumnCount {
            get => GetValue(MaxDropDownColumnCountProperty);
            set => SetValue(MaxDropDownColumnCountProperty, value);
        }

        public int MaxDropDownRowCount {
            get => GetValue(MaxDropDownRowCountProperty);
            set => SetValue(MaxDropDownRowCountProperty, value);
        }

        public RibbonGalleryItemCommand DropDownCommand {
            get => dropDownCommand;
            set => SetAndRaise(DropDownCommandProperty, ref dropDownCommand, value);
        }

        public int ActualColumnCount {
            get => actualColumnCount;
            private set => SetAndRaise(ActualColumnCountProperty, ref actualColumnCount, value);
        }

        public int ColumnCount {
            get => columnCount;
            set => SetAndRaise(ColumnCountProperty, ref columnCount, value);
        }

        public int MinColumnCount {
            get => GetValue(MinColumnCountProperty);
            set => SetValue(MinColumnCountProperty, value);
        }

        public int MaxColumnCount {
            get => GetValue(MaxColumnCountProperty);
            set => SetValue(MaxColumnCountProperty, value);
        }

        /// <summary>
        /// Hidden from editor completion; the command is created once in the constructor and exists
        /// for the template's scroll buttons.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public RibbonGalleryItemCommand DownCommand {
            get => downCommand;
            private set => SetAndRaise(DownCommandProperty, ref downCommand, value);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public RibbonGalleryItemCommand UpCommand {
            get => upCommand;
            private set => SetAndRaise(UpCommandProperty, ref upCommand, value);
        }

        /// <summary>
        /// Order matters: the popup gallery and commands must exist before ActualItemsSource and
        /// ActualColumnCount are set, because those setters raise property changes that reach
        /// OnPropertyChanged. With the default settings ActualColumnCount starts at 7.
        /// </summary>
        public RibbonGalleryItem() {
            items = new GalleryItemCollection(this);
            items.CollectionChanged += ItemsOnCollectionChanged;
            popupGallery = CreatePopupGallery();
            // Virtual so a derived class can change how the popup created by CreatePopupGallery is
            // wired.
            InitializePopupGallery();
            upCommand = new RibbonGalleryUpCommand(this);
            downCommand = new RibbonGalleryDownCommand(this);
            dropDownCommand = new RibbonGalleryDropDownCommand(this);
            ActualItemsSource = Items;
            ActualColumnCount = MaxColumnCount;
        }

        protected virtual void InitializePopupGallery() {
            // Listening to the popup lets IsPopupOpen follow the popup's open state and lets
            // selection changes in the popup resync the inline list.
            PopupGallery.PropertyChanged += PopupGalleryOnPropertyChanged;
            ((IPopup)PopupGallery).PopupOwner = this;
            ((ISetLogicalParent)PopupGallery.PopupCore).SetParent(this);
        }

        /// <summary>
        /// When the popup's open state changes, IsPopupOpen is updated and returns at once;
        /// OnIsPopupOpenChanged then sees both states equal and does not reopen or reclose the
        /// popup.
        /// </summary>
        void PopupGalleryOnPropertyChanged(object sender, AvaloniaPropertyChangedEventArgs e) {
            if (e.Property == PopupMenu.IsOpenProperty) {
                IsPopupOpen = e.GetNewValue<bool>();
                return;
            }

            if (e.Property == SelectedItemsProperty)
                UpdateListViewSelection();
        }

        protected internal RibbonPopupGallery PopupGallery => popupGallery;

        protected virtual RibbonPopupGallery CreatePopupGallery() {
            return new RibbonPopupGallery();
        }

        /// <summary>
        /// Any add, remove or reset in Items changes whether the drop-down can run, so its
        /// CanExecute is requeried.
        /// </summary>
        private void ItemsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            DropDownCommand.RaiseCanExecuteChanged();
        }

        public IEnumerable ActualItemsSource {
            get => actualItemsSource;
            private set => SetAndRaise(ActualItemsSourceProperty, ref actualItemsSource, value);
        }

        public IEnumerable ItemsSource {
            get => itemsSource;
            set => SetAndRaise(ItemsSourceProperty, ref itemsSource, value);
        }

        /// <summary>
        /// The gallery only offers the large ribbon display mode.
        /// </summary>
        protected internal override RibbonItemDisplayMode GetAllowedRibbonDisplayModes() {
            return RibbonItemDisplayMode.Large;
        }

        /// <summary>
        /// Base handling runs first; each branch returns after its property, so one change triggers
        /// only one reaction.
        /// </summary>
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            base.OnPropertyChanged(change);
            if (change.Property == ItemsSourceProperty) {
                OnItemsSourcePropertyChanged();
                return;
            }

            if (change.Property == MaxColumnCountProperty ||
                change.Property == MinColumnCountProperty ||
                change.Property == ColumnCountProperty) {
                UpdateActualColumnCount();
                return;
            }

            // A new column count is pushed to the ListView, and both its panel and the ribbon's
            // panel control are remeasured so the ribbon can reflow around the new gallery width.
            // Without a template there is no ListView and the value waits for the next template.
            if (change.Property == ActualColumnCountProperty) {
                if (ListView != null) {
                    ListView.MaxColumnCount = ActualColumnCount;
                    MxLayoutHelper.InvalidateMeasure(ListView.PanelCore, Manager?.Ribbon.PanelControl);
                }

                return;
            }

            // Rebuilds the inline list's data so existing items pick up the new template.
            if (change.Property == ItemTemplateProperty) {
                ListView?.RefreshData();
                return;
            }

            if (change.Property == IsPopupOpenProperty)
                OnIsPopupOpenChanged();
        }

        /// <summary>
        /// Keeps the public IsPopupOpen and the real popup in step. If the value already matches
        /// the popup, as when the change came from the popup itself, nothing happens, which stops
        /// an open-close loop.
        /// </summary>
        private void OnIsPopupOpenChanged() {
            if (IsPopupOpen == PopupCore.IsPopupOpen)
                return;
            if (IsPopupOpen)
                OpenDropDown();
            else
                CloseDropDown();
        }

        /// <summary>
        /// Example: ColumnCount 0, Min 2, Max 7 gives 7; ColumnCount 1 gives max(2,1)=2;
        /// ColumnCount 10 gives min(7,10)=7. If Min exceeds Max, Max wins: Min 9, Max 7 gives 7.
        /// </summary>
        private void UpdateActualColumnCount() {
            var maxColumnCount = ColumnCount == 0 ? MaxColumnCount : ColumnCount;
            ActualColumnCount = Math.Min(MaxColumnCount, Math.Max(MinColumnCount, maxColumnCount));
        }

        /// <summary>
        /// Setting ItemsSource to null falls back to the Items collection, so the ListView always
        /// has a source.
        /// </summary>
        private void OnItemsSourcePropertyChanged() {
            ActualItemsSource = ItemsSource ?? Items;
            DropDownCommand?.RaiseCanExecuteChanged();
        }

        [Content]
        public GalleryItemCollection Items => items;

        /// <summary>
        /// Template parts; each may be null when the template lacks it, so callers check before
        /// use.
        /// </summary>
        protected internal ListViewControl ListView { get; private set; }
        protected internal Button UpButton { get; private set; }
        protected internal Button DownButton { get; private set; }
        protected internal Button DropDownButton { get; private set; }

        /// <summary>
        /// Events are removed from the previous ListView before the parts are looked up again,
        /// because a reapplied template would otherwise leave a handler on a discarded ListView.
        /// After the lookup the commands and selection are refreshed for the new parts.
        /// </summary>
        protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
            UnsubscrubeEvents();
            base.OnApplyTemplate(e);
            ListView = e.NameScope.Find<ListViewControl>("PART_ListView");
            UpButton = e.NameScope.Find<Button>("PART_UpButton");
            DownButton = e.NameScope.Find<Button>("PART_DownButton");
            DropDownButton = e.NameScope.Find<Button>("PART_DropDownButton");
            SubscribeEvents();
            UpdateCommands();
            UpdateListView();
        }

        /// <summary>
        /// When the ListView holds a different list instance than this item, this item's list is
        /// assigned to the ListView. The reference check stops repeated assignment when nothing has
        /// changed.
        /// </summary>
        void UpdateListViewSelection() {
            if (ListView != null) {
                if (!ReferenceEquals(SelectedItems, ListView.SelectedItems)) {
                    if (SelectedItems != null)
                        ListView.SelectedItems = SelectedItems;
                    else
                        SelectedItems = ListView.SelectedItems;
                }
            }
        }

        void UpdateListView() {
            UpdateListViewSelection();
        }

        private void SubscribeEvents() {
            if (ListView != null)
                ListView.ScrollChanged += ScrollViewerOnScrollChanged;
        }

        private void UnsubscrubeEvents() {
            if (ListView != null)
                ListView.ScrollChanged -= ScrollViewerOnScrollChanged;
        }

        /// <summary>
        /// Commands are requeried after every measure so the up, down and drop-down buttons
        /// re-evaluate whenever the gallery's size changes.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize) {
            var res = base.MeasureOverride(availableSize);
            UpdateCommands();
            return res;
        }

        private void UpdateCommands() {
            UpCommand.RaiseCanExecuteChanged();
            DownCommand.RaiseCanExecuteChanged();
            DropDownCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Scrolling the inline list changes whether up or down can move further, so their
        /// CanExecute is requeried.
        /// </summary>
        private void ScrollViewerOnScrollChanged(object sender, ScrollChangedEventArgs e) {
            UpdateCommands();
        }

        /// <summary>
        /// Cancels opening when the drop-down button is disabled. Otherwise state is pushed into
        /// the popup on each open, so changes made while it was closed are seen. MinWidth is the
        /// gallery's current width, so the popup is never narrower than the inline gallery.
        /// </summary>
        protected override bool OnBeforeOpenPopup() {
            if (!DropDownButton.IsEffectivelyEnabled) {
                return false;
            }

            PopupGallery.ShowHeader = IsDropDownHeaderVisible;
            PopupGallery.Header = Header;
            PopupGallery.MaxColumnCount = MaxDropDownColumnCount;
            PopupGallery.MinWidth = Bounds.Width;
            PopupGallery.MaxRowCount = MaxDropDownRowCount;
            PopupGallery.GalleryItemsSource = ItemsSource;
            PopupGallery.OwnerGalleryItemTemplate = ItemTemplate;
            // Items are copied in again rather than shared, after clearing, so repeated opens do
            // not duplicate entries.
            PopupGallery.GalleryItems.Clear();
            PopupGallery.GalleryItems.AddRange(Items);
            // The popup works on a copy of the selection; SelectedItems changes only when
            // OnPopupClosedCore copies it back.
            PopupGallery.SelectedGalleryItems.Clear();
            foreach (var item in SelectedItems) {
                PopupGallery.SelectedGalleryItems.Add(item);
            }

            PopupGallery.GalleryItemSelectionMode = ItemSelectionMode;
            PopupGallery.GalleryItemWidth = ItemWidth;
            PopupGallery.GalleryItemHeight = ItemHeight;
            return true;
        }

        /// <summary>
        /// Extra toolbar items shown in the popup; they are stored in the popup gallery itself.
        /// </summary>
        public ToolbarItemCollection DropDownItems => PopupGallery.Items;

        private IList CreateDefaultSelectedItemsCollection() {
            return new ObservableCollection<object>();
        }

        /// <summary>
        /// The getter creates an empty ObservableCollection on first read, so assigning null only
        /// resets to a fresh empty list on the next read. The setter always resyncs the ListView,
        /// even when the same list is assigned again.
        /// </summary>
        public IList SelectedItems {
            get {
                if (selectedItems is null)
                    selectedItems = CreateDefaultSelectedItemsCollection();

                return selectedItems;
            }
            set {
                SetAndRaise(SelectedItemsProperty, ref selectedItems, value);
                OnSelectedItemsChanged();
            }
        }

        private void OnSelectedItemsChanged() {
            UpdateListViewSelection();
        }

        /// <summary>
        /// Closing through IsOpen raises the popup's change, which updates IsPopupOpen through
        /// PopupGalleryOnPropertyChanged.
        /// </summary>
        public void ClosePopup() {
            PopupGallery.IsOpen = false;
        }

        /// <summary>
        /// The popup's selection is copied back by clearing and refilling the existing list, not by
        /// replacing it. The instance the inline ListView was given therefore stays the same and
        /// shows the popup's choices. The popup list's focused item becomes FocusedItem.
        /// </summary>
        protected override void OnPopupClosedCore() {
            base.OnPopupClosedCore();
            SelectedItems.Clear();
            foreach (var item in PopupGallery.SelectedGalleryItems) {
                SelectedItems.Add(item);
            }

            FocusedItem = PopupGallery.ListView.FocusedItem;
        }

        protected override void OnPopupOpenedCore() {
            base.OnPopupOpenedCore();
            // Forces a layout pass right after opening so the popup's size and content are current
            // before the user sees it.
            PopupGallery.UpdateLayout();
        }

        /// <summary>
        /// After a layout reset the gallery asks for its widest form; with the defaults ColumnCount
        /// becomes 7, and OnPropertyChanged updates ActualColumnCount to 7.
        /// </summary>
        internal override void ResetRibbonLayoutState() {
            base.ResetRibbonLayoutState();
            ColumnCount = MaxColumnCount;
        }

        /// <summary>
        /// Enter opens the gallery popup, a press on the drop-down opens it, and the drop-down
        /// arrow is always shown.
        /// </summary>
        protected override bool CanOpenDropdownOnEnterKey {
            get {
                return true;
            }
        }

        protected internal override DropDownOpenMode GetDropDownOpenMode() {
            return DropDownOpenMode.Press;
        }

        protected internal override DropDownArrowVisibility GetDropDownArrowVisibility() {
            return DropDownArrowVisibility.ShowArrow;
        }

        /// <summary>
        /// Display mode is refreshed before the base handles the layout change, so the base sees
        /// the new mode.
        /// </summary>
        protected override void OnRibbonCommandLayoutChanged() {
            UpdateGalleryDisplayMode();
            base.OnRibbonCommandLayoutChanged();
        }

        /// <summary>
        /// The full gallery is shown when there is no holder, or the holder is a page group, and
        /// the ribbon layout is not Simplified. Any other holder, or the Simplified layout, shows a
        /// drop-down button instead.
        /// </summary>
        private void UpdateGalleryDisplayMode() {
            GalleryDisplayMode = ((Holder == null || Holder.Type == ToolbarItemsHolderType.PageGroup) && 
                                 RibbonCommandLayout != RibbonCommandLayout.Simplified) ? RibbonGalleryItemDisplayMode.Gallery :
                                                                  RibbonGalleryItemDisplayMode.DropDownButton;
        }

        protected override void OnHolderChanged(IToolbarItemsHolder prev) {
            UpdateGalleryDisplayMode();
            base.OnHolderChanged(prev);
        }

        /// <summary>
        /// Prepares a copy of this item. The copy must be a RibbonGalleryItem, or the cast throws.
        /// Each listed property of the copy is bound through PropertySubscriber to this item's
        /// property. ColumnCount and FocusedItem are not bound.
        /// </summary>
        internal override void AssignItemProperties(ToolbarItem item) {
            base.AssignItemProperties(item);
            RibbonGalleryItem galleryItem = (RibbonGalleryItem)item;
            galleryItem.Bind(ItemsSourceProperty, new PropertySubscriber<IEnumerable>(galleryItem, this, ItemsSourceProperty));
            galleryItem.Bind(MinColumnCountProperty, new PropertySubscriber<int>(galleryItem, this, MinColumnCountProperty));
            galleryItem.Bind(MaxColumnCountProperty, new PropertySubscriber<int>(galleryItem, this, MaxColumnCountProperty));
            galleryItem.Bind(ItemSelectionModeProperty, new PropertySubscriber<RibbonGalleryItemSelectionMode>(galleryItem, this, ItemSelectionModeProperty));
            galleryItem.Bind(IsDropDownHeaderVisibleProperty, new PropertySubscriber<bool>(galleryItem, this, IsDropDownHeaderVisibleProperty));
            galleryItem.Bind(MaxDropDownRowCountProperty, new PropertySubscriber<int>(galleryItem, this, MaxDropDownRowCountProperty));
            galleryItem.Bind(MaxDropDownColumnCountProperty, new PropertySubscriber<int>(galleryItem, this, MaxDropDownColumnCountProperty));
            galleryItem.Bind(ItemTemplateProperty, new PropertySubscriber<IDataTemplate>(galleryItem, this, ItemTemplateProperty));
            galleryItem.Bind(ItemWidthProperty, new PropertySubscriber<double>(galleryItem, this, ItemWidthProperty));
            galleryItem.Bind(ItemHeightProperty, new PropertySubscriber<double>(galleryItem, this, ItemHeightProperty));
            galleryItem.Bind(SelectedItemsProperty, new PropertySubscriber<IList>(galleryItem, this, SelectedItemsProperty));
            galleryItem.Bind(StretchItemVerticallyProperty, new PropertySubscriber<bool>(galleryItem, this, StretchItemVerticallyProperty));

            // Gallery items are added as the same instances, while drop-down toolbar items are
            // cloned for the copy.
            foreach (GalleryItem dropDownItem in Items) {
                galleryItem.Items.Add(dropDownItem);
            }

            foreach (var dropDownItem in DropDownItems) {
                galleryItem.DropDownItems.Add(dropDownItem.Clone());
            }
        }

        /// <summary>
        /// The key tip is placed over the drop-down button. The navigation bounds are shifted by
        /// the button's offset inside this item and sized to the button. For example, bounds at
        /// (10,20) and a button at (100,5) give a rect at (110,25). If the offset cannot be
        /// computed, the plain navigation bounds are used.
        /// </summary>
        protected override Rect GetKeyTipAreaBounds() {
            var res = ((INavigationItem)this).NavigationBounds;
            var add = DropDownButton.TranslatePoint(new Point(0, 0), this);
            if (!add.HasValue)
                return res;

            return new Rect(res.X + add.Value.X, res.Y + add.Value.Y, DropDownButton.DesiredSize.Width,
                DropDownButton.DesiredSize.Height);
        }

        /// <summary>
        /// Key tips stay active after execution, so navigation can go on inside the opened gallery.
        /// </summary>
        protected override bool ShouldDeactivateKeyTipsOnExecute {
            get { return false; }
        }

        /// <summary>
        /// Switches key-tip navigation into the child items and moves keyboard focus to the popup
        /// gallery's list.
        /// </summary>
        protected override void OnExecuteByKeyTip() {
            base.OnExecuteByKeyTip();
            Ribbon?.Navigation.ActivateChildNavigation(true);
            PopupGallery.ListView.Focus();
        }
    }
}
