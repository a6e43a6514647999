/*
 * Popup menu that shows a resizable gallery list alongside ordinary menu items. Gallery items come
 * from the local GalleryItems collection unless GalleryItemsSource is set. The effective source,
 * item template and row and column limits are published through Actual properties, which are
 * recomputed in OnPropertyChanged. Applying a template looks up PART_ListView and PART_SizeGrip
 * and wires the list's click and Initialized events. Selection is kept as one shared IList
 * reference between SelectedGalleryItems and the list view. Through IResizeablePopupOwner, the
 * startup size is fitted to the list's best size and clamped to the control's min and max size.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Metadata;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.Internal;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.ListView;
using Zenlavo.AvaloniaUI.Controls.Ribbon.Internal;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;
using Zenlavo.AvaloniaUI.Controls.Bars.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Ribbon;

public class RibbonPopupGallery : PopupMenu, IGalleryItemsOwner, IResizeablePopupOwner {
    public static readonly DirectProperty<RibbonPopupGallery, IEnumerable> GalleryItemsSourceProperty =
        AvaloniaProperty.RegisterDirect<RibbonPopupGallery, IEnumerable>(nameof(GalleryItemsSource), o => o.GalleryItemsSource, (o, v) => o.GalleryItemsSource = v);
    public static readonly DirectProperty<RibbonPopupGallery, IEnumerable> ActualGalleryItemsSourceProperty =
        AvaloniaProperty.RegisterDirect<RibbonPopupGallery, IEnumerable>(nameof(ActualGalleryItemsSource), o => o.ActualGalleryItemsSource);
    public static readonly StyledProperty<int> MaxColumnCountProperty =
        AvaloniaProperty.Register<RibbonPopupGallery, int>(nameof(MaxColumnCount), 7);
    public static readonly StyledProperty<int> MaxRowCountProperty =
        AvaloniaProperty.Register<RibbonPopupGallery, int>(nameof(MaxRowCount), 7);
    /// <summary>
    /// Registered without a setter, so bindings can only read it. The value 7 matches the field
    /// initializer and the fallback used when MaxColumnCount is 0.
    /// </summary>
    public static readonly DirectProperty<RibbonPopupGallery, int> ActualMaxColumnCountProperty =
        AvaloniaProperty.RegisterDirect<RibbonPopupGallery, int>(nameof(ActualMaxColumnCount), o => o.ActualMaxColumnCount, unsetValue: 7);
    public static readonly DirectProperty<RibbonPopupGallery, int> ActualMaxRowCountProperty =
        AvaloniaProperty.RegisterDirect<RibbonPopupGallery, int>(nameof(ActualMaxRowCount), o => o.ActualMaxRowCount, unsetValue: 7);
    public static readonly StyledProperty<IDataTemplate?> GalleryItemTemplateProperty =
        AvaloniaProperty.Register<RibbonPopupGallery, IDataTemplate?>(nameof(GalleryItemTemplate));
    public static readonly DirectProperty<RibbonPopupGallery, IDataTemplate?> ActualGalleryItemTemplateProperty =
        AvaloniaProperty.RegisterDirect<RibbonPopupGallery, IDataTemplate?>(nameof(ActualGalleryItemTemplate), o => o.ActualGalleryItemTemplate, null);
    /// <summary>
    /// Template supplied from outside the popup; UpdateActualItemTemplate uses it only when
    /// GalleryItemTemplate is null.
    /// </summary>
    internal static readonly DirectProperty<RibbonPopupGallery, IDataTemplate?> OwnerGalleryItemTemplateProperty =
        AvaloniaProperty.RegisterDirect<RibbonPopupGallery, IDataTemplate?>(nameof(OwnerGalleryItemTemplate), o => o.OwnerGalleryItemTemplate, (o, v) => o.OwnerGalleryItemTemplate = v, null);
    public static readonly DirectProperty<RibbonPopupGallery, bool> HasMenuItemsProperty =
        AvaloniaProperty.RegisterDirect<RibbonPopupGallery, bool>(nameof(HasMenuItems), o => o.HasMenuItems);
    #region SizeMode
    public static readonly StyledProperty<PopupGallerySizeMode> ResizeModeProperty =
        AvaloniaProperty.Register<RibbonPopupGallery, PopupGallerySizeMode>(nameof(ResizeMode), PopupGallerySizeMode.None);
    /// <summary>
    /// Gets or sets a mode of resizing the gallery with the mouse.
    /// </summary>
    public PopupGallerySizeMode ResizeMode {
        get { return GetValue(ResizeModeProperty); }
        set { SetValue(ResizeModeProperty, value); }
    }
    #endregion SizeMode
    #region HasMenuItems
    bool hasMenuItems;
    /// <summary>
    /// Gets whether the popup gallery has the RibbonPopupMenu items.
    /// </summary>
    public bool HasMenuItems {
        get { return hasMenuItems; }
        private set { SetAndRaise(HasMenuItemsProperty, ref hasMenuItems, value); }
    }
    #endregion HasMenuItems


    /// <summary>
    /// The local collection is created first and becomes the initial ActualGalleryItemsSource, so
    /// the gallery has a source before any GalleryItemsSource is set. The cast assumes the base
    /// PopupCore is a ResizeablePopup and throws InvalidCastException otherwise. Setting Owner lets
    /// that popup call the IResizeablePopupOwner members below.
    /// </summary>
    public RibbonPopupGallery() {
        galleryItems = new GalleryItemCollection(this);
        galleryItems.CollectionChanged += GalleryItemsOnCollectionChanged;
        ActualGalleryItemsSource = GalleryItems;

        ((ResizeablePopup)PopupCore).Owner = this;
    }

    void GalleryItemsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
    }

    protected override void OnPopupMenuPanelChildrenCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        base.OnPopupMenuPanelChildrenCollectionChanged(sender, e);
        // True when at least one panel child is visible. It is recomputed only when the children
        // collection changes, not when an existing child's IsVisible alone changes.
        HasMenuItems = PopupMenuControl.PanelCore.Children.Any(it => it.IsVisible);
    }

    IDataTemplate? ownerGalleryItemTemplate;
    internal IDataTemplate? OwnerGalleryItemTemplate {
        get { return ownerGalleryItemTemplate; }
        set { SetAndRaise(OwnerGalleryItemTemplateProperty, ref ownerGalleryItemTemplate, value); }
    }
    IDataTemplate? actualItemTemplate;
    public IDataTemplate? ActualGalleryItemTemplate {
        get => actualItemTemplate;
        private set => SetAndRaise(ActualGalleryItemTemplateProperty, ref actualItemTemplate, value);
    }
    public IDataTemplate? GalleryItemTemplate
    {
        get { return GetValue(GalleryItemTemplateProperty); }
        set { SetValue(GalleryItemTemplateProperty, value); }
    }
    public int MaxRowCount
    {
        get { return GetValue(MaxRowCountProperty); }
        set { SetValue(MaxRowCountProperty, value); }
    }
    public int MaxColumnCount
    {
        get { return GetValue(MaxColumnCountProperty); }
        set { SetValue(MaxColumnCountProperty, value); }
    }

    int mActualMaxRowCount = 7;
    public int ActualMaxRowCount
    {
        get => mActualMaxRowCount;
        set => SetAndRaise(ActualMaxRowCountProperty, ref mActualMaxRowCount, value);
    }
    int mActualMaxColumnCount = 7;
    public int ActualMaxColumnCount { 
        get => mActualMaxColumnCount;
        set => SetAndRaise(ActualMaxColumnCountProperty, ref mActualMaxColumnCount, value);
    }

    #region GalleryItemSize      

    public static readonly StyledProperty<double> GalleryItemHeightProperty =
        AvaloniaProperty.Register<RibbonPopupGallery, double>(nameof(GalleryItemHeight), 0.0d);
    public double GalleryItemHeight
    {
        get { return GetValue(GalleryItemHeightProperty); }
        set { SetValue(GalleryItemHeightProperty, value); }
    }

    public static readonly StyledProperty<double> GalleryItemWidthProperty =
        AvaloniaProperty.Register<RibbonPopupGallery, double>(nameof(GalleryItemWidth), 0.0d);
    public double GalleryItemWidth
    {
        get { return GetValue(GalleryItemWidthProperty); }
        set { SetValue(GalleryItemWidthProperty, value); }
    }
    #endregion

    #region CloseOnGalleryItemClick
    public static readonly StyledProperty<bool> CloseOnGalleryItemClickProperty =
        AvaloniaProperty.Register<RibbonPopupGallery, bool>(nameof(CloseOnGalleryItemClick), true);
    public bool CloseOnGalleryItemClick
    {
        get { return GetValue(CloseOnGalleryItemClickProperty); }
        set { SetValue(CloseOnGalleryItemClickProperty, value); }
    }
    #endregion

    #region GalleryItemSelectionMode

    public static readonly StyledProperty<RibbonGalleryItemSelectionMode> GalleryItemSelectionModeProperty =
        AvaloniaProperty.Register<RibbonGalleryItem,RibbonGalleryItemSelectionMode>(nameof(GalleryItemSelectionMode), RibbonGalleryItemSelectionMode.Single);

    public RibbonGalleryItemSelectionMode GalleryItemSelectionMode
    {
        get { return GetValue(GalleryItemSelectionModeProperty); }
        set { SetValue(GalleryItemSelectionModeProperty, value); }
    }
    #endregion

    IEnumerable? galleryItemsSource;
    public IEnumerable? GalleryItemsSource
    {
        get { return galleryItemsSource; }
        set { SetAndRaise(GalleryItemsSourceProperty, ref galleryItemsSource, value); }
    }

    IEnumerable? actualGalleryItemsSource;
    public IEnumerable? ActualGalleryItemsSource
    {
        get { return actualGalleryItemsSource; }
        private set { SetAndRaise(ActualGalleryItemsSourceProperty, ref actualGalleryItemsSource, value); }
    }

    GalleryItemCollection? galleryItems;
    [Content]
    public GalleryItemCollection? GalleryItems => galleryItems;

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
        base.OnPropertyChanged(change);
        // Each Actual property has one place where it is computed. A count of zero falls back to
        // 7: MaxColumnCount 0 gives ActualMaxColumnCount 7, while 5 gives 5.
        if(change.Property == GalleryItemsSourceProperty)
            OnItemsSourceChanged();
        else if(change.Property == OwnerGalleryItemTemplateProperty || change.Property == GalleryItemTemplateProperty)
            UpdateActualItemTemplate();
        else if(change.Property == MaxColumnCountProperty)
            ActualMaxColumnCount = MaxColumnCount == 0 ? 7 : MaxColumnCount;
        else if(change.Property == MaxRowCountProperty)
            ActualMaxRowCount = MaxRowCount == 0 ? 7 : MaxRowCount;
    }

    void UpdateActualItemTemplate() {
        // The gallery's own template wins. OwnerGalleryItemTemplate is used only when
        // GalleryItemTemplate is null, and the result is null if both are.
        ActualGalleryItemTemplate = GalleryItemTemplate == null ? OwnerGalleryItemTemplate : GalleryItemTemplate;
    }

    void OnItemsSourceChanged() {
        // A non-null GalleryItemsSource replaces the local GalleryItems, and setting it back to
        // null restores the local collection.
        ActualGalleryItemsSource = GalleryItemsSource ?? GalleryItems;
    }

    protected override bool GetCanOpenPopup() {
        // The popup can open when the base menu can, when local items exist, or when the source
        // yields at least one element. A non-null but empty source does not count.
        return base.GetCanOpenPopup() || (GalleryItems.Count > 0) || (GalleryItemsSource != null && GalleryItemsSource.GetEnumerator().MoveNext());
    }

    protected internal ListViewControl? ListView { get; private set; }
    protected internal PopupContainerSizeGrip? SizeGrip { get; private set; }

    /// <summary>
    /// Handlers come off the old ListView here, before OnApplyNewTemplate replaces the reference.
    /// After that, the previous list no longer closes or syncs this popup.
    /// </summary>
    protected override void OnRemoveOldTemplate(TemplateAppliedEventArgs e) {
        base.OnRemoveOldTemplate(e);
        UnsubscribeGalleryEvents();
    }

    void UnsubscribeGalleryEvents() {
        if(ListView != null) {
            ListView.ItemClick -= ListViewOnItemClick;
            ListView.Initialized -= ListViewOnInitialized;
        }
    }

    protected override void OnApplyNewTemplate(TemplateAppliedEventArgs e) {
        base.OnApplyNewTemplate(e);
        // If a part is missing, the property becomes null, and the subscribe and selection helpers
        // then do nothing.
        ListView = (ListViewControl?)e.NameScope.Find("PART_ListView");
        SizeGrip = (PopupContainerSizeGrip?)e.NameScope.Find("PART_SizeGrip");
        if(SizeGrip != null)
            SizeGrip.Owner = this;
        SubscribeGalleryEvents();
        // Selection is synced right away if the list is already initialized. Otherwise
        // ListViewOnInitialized does it once the list raises Initialized.
        UpdateListView();
    }

    void SubscribeGalleryEvents() {
        if(ListView != null) {
            ListView.ItemClick += ListViewOnItemClick;
            ListView.Initialized += ListViewOnInitialized;
        }
    }

    void ListViewOnInitialized(object? sender, EventArgs e) {
        UpdateListViewSelection();
    }

    void ListViewOnItemClick(object? sender, ListViewItemClickEventArgs e) {
        // A click closes the popup only when the selection mode is not Multiple and
        // CloseOnGalleryItemClick is true.
        if(GalleryItemSelectionMode != RibbonGalleryItemSelectionMode.Multiple && CloseOnGalleryItemClick)
            ClosePopup();
    }

    protected override PopupMenuNavigation CreateNavigation() {
        return new RibbonPopupGalleryNavigation(this);
    }
    protected override void FocuseContentCore() { ListView.Focus(); }

    /// <summary>
    /// Returning false keeps the gallery open when the pointer leaves it.
    /// </summary>
    protected override bool ClosePopupOnPointerLeaveCore { get { return false; } }

    void UpdateListView() { 
        UpdateListViewSelection(); 
    }

    #region IResizeablePopupOwner

    /// <summary>
    /// These bounds impose no limit. ConstrainStartupSize clamps with the control's own MinWidth,
    /// MaxWidth, MinHeight and MaxHeight instead.
    /// </summary>
    double IResizeablePopupOwner.PopupMinWidth => 0;
    double IResizeablePopupOwner.PopupMaxWidth => double.PositiveInfinity;
    double IResizeablePopupOwner.PopupMinHeight => 0;
    double IResizeablePopupOwner.PopupMaxHeight => double.PositiveInfinity;

    double storedWidth;
    double storedHeight;
    /// <summary>
    /// Stores the requested popup size minus the extents MxLayoutHelper reports for ShadowMargin.
    /// </summary>
    void IResizeablePopupOwner.SetSize(double newWidth, double newHeight) {
        storedWidth = newWidth - MxLayoutHelper.Width(ShadowMargin);
        storedHeight = newHeight - MxLayoutHelper.Height(ShadowMargin);
    }

    /// <summary>
    /// A uniform margin of 10 on all four sides, which SetSize subtracts from the popup size.
    /// </summary>
    Thickness shadowMargin = new Thickness(10);
    protected Thickness ShadowMargin => shadowMargin;

    /// <summary>
    /// While the list auto-sizes its height, the result keeps the space around the list (size minus
    /// list bounds) and swaps in the list's best size. Example: size 400x300, list bounds 380x250
    /// and best size 500x200 give offsets 20x50 and a result of 520x250. Otherwise the size passes
    /// through unchanged.
    /// </summary>
    Size ConstrainWithGallerySize(Size size) {
        if(ListView.IsAutoHeight) {
            var availableListSize = ListView.CalcBestSize();
            var offsets = new Size(size.Width - ListView.Bounds.Width, size.Height - ListView.Bounds.Height);
            return new Size(availableListSize.Width + offsets.Width, availableListSize.Height + offsets.Height);
        }
        return size;
    }

    Size IResizeablePopupOwner.ConstrainStartupSize(Size size) {
        size = ConstrainWithGallerySize(size);
        double w = size.Width;
        double h = size.Height;
        // Minimums are applied before maximums, so the maximum wins if they conflict. For example,
        // a height of 900 with MinHeight 100 and MaxHeight 600 becomes 600.
        if(h < MinHeight)
            h = MinHeight;
        if(w < MinWidth)
            w = MinWidth;

        if(h > MaxHeight)
            h = MaxHeight;
        if(w > MaxWidth)
            w = MaxWidth;
        return new Size(w, h);
    }

    void IResizeablePopupOwner.OnDragStarted() { }

    #endregion

    /// <summary>
    /// Auto sizing is off while the popup is open and back on once it closes.
    /// ConstrainWithGallerySize checks IsAutoHeight, so it measures the list's best size only while
    /// the popup is closed.
    /// </summary>
    protected override void OnPopupOpened() {
        base.OnPopupOpened();
        ListView.IsAutoWidth = false;
        ListView.IsAutoHeight = false;
    }

    protected override void OnPopupClosed() {
        base.OnPopupClosed();
        ListView.IsAutoWidth = true;
        ListView.IsAutoHeight = true;
    }
    #region SelectedGalleryItems

    IList? selectedItems;

    /// <summary>
    /// Fallback collection used when no list was supplied; as an ObservableCollection, it raises
    /// change notifications.
    /// </summary>
    IList CreateDefaultSelectedItemsCollection() {
        return new System.Collections.ObjectModel.ObservableCollection<object>();
    }

    public IList SelectedGalleryItems
    {
        get
        {
            // The collection is created lazily. Reading this getter before a setter or list sync
            // fills selectedItems, and UpdateListViewSelection then pushes that collection to the
            // list instead of adopting the list's own.
            if(selectedItems == null)
                selectedItems = CreateDefaultSelectedItemsCollection();
            return selectedItems;
        }
        set
        {
            SetAndRaise(SelectedGalleryItemsProperty, ref selectedItems, value);
            OnSelectedItemsChanged();
        }
    }

    /// <summary>
    /// Reuses ListBox.SelectedItemsProperty through AddOwner, so the property identity is shared
    /// with ListBox while values go through SelectedGalleryItems.
    /// </summary>
    public static readonly DirectProperty<RibbonPopupGallery, IList?> SelectedGalleryItemsProperty =
        Avalonia.Controls.ListBox.SelectedItemsProperty.AddOwner<RibbonPopupGallery>(
            o => o.SelectedGalleryItems,
            (o, v) => o.SelectedGalleryItems = v,
            unsetValue: null,
            defaultBindingMode: BindingMode.Default,
            enableDataValidation: false);

    void OnSelectedItemsChanged()
    {
        UpdateListViewSelection();
    }

    void UpdateListViewSelection()
    {
        // Skips when there is no initialized list, or when both sides already hold the same IList
        // reference. That reference check also ends the call-back when the setter below re-enters
        // here.
        if (ListView == null || !ListView.IsInitialized || selectedItems == ListView.SelectedItems)
            return;        
        // A non-null field wins and is handed to the list; otherwise the list's collection is
        // adopted. For example, with selectedItems null, the setter stores ListView.SelectedItems
        // and calls back here, and the reference check then returns.
        if (selectedItems != null)
            ListView.SelectedItems = SelectedGalleryItems;
        else
            SelectedGalleryItems = ListView.SelectedItems;
    }

    #endregion
}
