/*
 * Shows a dock group's visible children as tabs and keeps SelectedIndex, an index into Items, on a
 * visible child. When visible items change, when SelectedIndex changes, or when the selected item
 * is about to be removed, a replacement is chosen by SelectTabOnClose. If nothing is selected, the
 * first visible item is selected. Tab strip visibility follows the visible item count and
 * ShowTabStripForSingleChild, and the strip's size counts toward decorations on the axis set by
 * TabStripPlacement. Inserts lock ItemsLocker, so a Select made mid-insert runs after the insert
 * finishes.
 */
using System;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Zenlavo.AvaloniaUI.Controls.Docking.Internal;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Docking;

/// <summary>
/// Defines the way tabs are closed.
/// </summary>
[Flags]
public enum SelectTabOnClose {
    /// <summary>
    /// The most recently opened tab is selected when closing the current tab. This is a default mode.
    /// </summary>
    MostRecentlyOpened = 0,
    /// <summary>
    /// The previous tab is selected when closing the current tab.
    /// </summary>
    Previous = 1,
    /// <summary>
    /// The next tab is selected when closing the current tab.
    /// </summary>
    Next = 2,
}
public class TabbedGroup : DockGroup {
    readonly ItemsLocker itemsLocker = new ItemsLocker();
    bool isTabPanelVisible;

    #region Dependency Properties


    /// <summary>
    /// Defaults to -1, meaning no tab selected, and binds two-way by default so a bound source
    /// receives selection changes made by the group itself.
    /// </summary>
    public static readonly StyledProperty<int> SelectedIndexProperty =
        AvaloniaProperty.Register<TabbedGroup, int>(nameof(SelectedIndex), -1, defaultBindingMode: BindingMode.TwoWay);



    public static readonly StyledProperty<Dock> TabStripPlacementProperty =
        AvaloniaProperty.Register<TabbedGroup, Dock>(nameof(TabStripPlacement), Dock.Bottom);

    public static readonly StyledProperty<bool> ShowTabStripForSingleChildProperty =
        AvaloniaProperty.Register<TabbedGroup, bool>(nameof(ShowTabStripForSingleChild));

    public static readonly StyledProperty<TabStripLayoutType> TabStripLayoutTypeProperty =
        AvaloniaProperty.Register<TabbedGroup, TabStripLayoutType>(nameof(TabStripLayoutType),
            TabStripLayoutType.Scroll);

    public static readonly StyledProperty<TabHeaderOrientation> TabHeaderOrientationProperty =
        MxTabControl.TabHeaderOrientationProperty.AddOwner<TabbedGroup>();

    public static readonly StyledProperty<TabControlCloseButtonShowMode> CloseButtonShowModeProperty =
        AvaloniaProperty.Register<TabbedGroup, TabControlCloseButtonShowMode>(nameof(CloseButtonShowMode), TabControlCloseButtonShowMode.None);

    public static readonly StyledProperty<bool> AllowFloatProperty = DockPane.AllowFloatProperty.AddOwner<TabbedGroup>();
    public static readonly StyledProperty<SelectTabOnClose> SelectTabOnCloseProperty =
        AvaloniaProperty.Register<TabbedGroup, SelectTabOnClose>(nameof(SelectTabOnClose));

    internal static readonly DirectProperty<TabbedGroup, bool> IsTabPanelVisibleProperty =
        AvaloniaProperty.RegisterDirect<TabbedGroup, bool>(nameof(IsTabPanelVisible), o => o.IsTabPanelVisible,
            (o, v) => o.IsTabPanelVisible = v);

    /// <summary>
    /// A ShowTabStripForSingleChild change recomputes IsTabPanelVisible, and every SelectedIndex
    /// change rechecks that the selected item is visible.
    /// </summary>
    static TabbedGroup() {
        ShowTabStripForSingleChildProperty.Changed.AddClassHandler<TabbedGroup>((o, e) => o.OnShowTabPanelForSinglePageChanged());
        SelectedIndexProperty.Changed.AddClassHandler<TabbedGroup>((o, e) => o.OnSelectedIndexChanged());
    }

    #endregion

    public TabbedGroup() {
        UpdateIsTabPanelVisible();
    }

    #region Public

    public Dock TabStripPlacement { get => GetValue(TabStripPlacementProperty); set => SetValue(TabStripPlacementProperty, value); }
    public int SelectedIndex { get => GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
    public TabStripLayoutType TabStripLayoutType { get => GetValue(TabStripLayoutTypeProperty); set => SetValue(TabStripLayoutTypeProperty, value); }
    public TabHeaderOrientation TabHeaderOrientation { get => GetValue(TabHeaderOrientationProperty); set => SetValue(TabHeaderOrientationProperty, value); }
    public bool ShowTabStripForSingleChild {
        get => GetValue(ShowTabStripForSingleChildProperty);
        set => SetValue(ShowTabStripForSingleChildProperty, value);
    }

    public TabControlCloseButtonShowMode CloseButtonShowMode {
        get => GetValue(CloseButtonShowModeProperty);
        set => SetValue(CloseButtonShowModeProperty, value);
    }

    public bool AllowFloat { get => GetValue(AllowFloatProperty); set => SetValue(AllowFloatProperty, value); }

    public SelectTabOnClose SelectTabOnClose {
        get => GetValue(SelectTabOnCloseProperty);
        set => SetValue(SelectTabOnCloseProperty, value);
    }

    protected internal override bool IgnoreOrientation => true;

    internal bool IsTabPanelVisible {
        get => isTabPanelVisible;
        set => SetAndRaise(IsTabPanelVisibleProperty, ref isTabPanelVisible, value);
    }

    internal int SerializableSelectedIndex { get; set; }

    /// <summary>
    /// Indexes Items, not VisibleItems, and yields null for -1 or any index at or beyond
    /// Items.Count.
    /// </summary>
    internal DockItemBase SelectedTabItem => SelectedIndex < 0 || SelectedIndex >= Items.Count ? null : Items[SelectedIndex];

    #endregion

    #region Internal/Protected

    protected override void ApplySerializationInfo(ItemSerializationInfo serializationInfo) {
        base.ApplySerializationInfo(serializationInfo);
        if(serializationInfo is TabbedGroupSerializationInfo info)
            SerializableSelectedIndex = info.SelectedIndex;
    }
    /// <summary>
    /// Hides the base Select. The index is looked up inside the deferred action, so after an insert
    /// it sees the item's final position.
    /// </summary>
    internal new void Select(DockItemBase item) {
        itemsLocker.Run(() => { SelectedIndex = Items.IndexOf(item); });
    }
    private protected override ItemSerializationInfo CreateSerializationInfo() => new TabbedGroupSerializationInfo();
    private protected override void PrepareSerializationInfo(ItemSerializationInfo serializationInfo) {
        base.PrepareSerializationInfo(serializationInfo);
        if(serializationInfo is TabbedGroupSerializationInfo info)
            info.SelectedIndex = SelectedIndex;
    }
    private protected override void OnVisibleItemsChanged(AvaloniaPropertyChangedEventArgs e) {
        base.OnVisibleItemsChanged(e);
        UpdateIsTabPanelVisible();
        CheckSelectedItemVisibility();
    }

    protected internal override void UpdateCommands() {
        if(SelectedIndex < 0 || SelectedIndex >= Items.Count)
            return;
        Items[SelectedIndex].UpdateCommands();
    }
    /// <summary>
    /// Locking before the base insert logic means any Select triggered by the insert is deferred.
    /// </summary>
    protected internal override void BeforeItemInsert(int index, DockItemBase item) {
        itemsLocker.Lock();
        base.BeforeItemInsert(index, item);
    }

    /// <summary>
    /// Unlocking only after the base work lets a deferred Select find the new item at its final
    /// index.
    /// </summary>
    protected internal override void AfterItemInsert(int index, DockItemBase item) {
        base.AfterItemInsert(index, item);
        itemsLocker.Unlock();
    }
    /// <summary>
    /// Runs while the item is still present, so a replacement for a selected tab is chosen before
    /// it disappears.
    /// </summary>
    protected internal override void BeforeItemRemove(int index, DockItemBase item) {
        base.BeforeItemRemove(index, item);
        CheckSelectionOnVisibleItemChanged(index, item);
    }

    /// <summary>
    /// Takes the largest finite minimum among visible children, ignoring NaN and infinite values;
    /// for example minimums 50, NaN and 120 give 120, and no finite value gives 0.
    /// </summary>
    private protected override double GetItemMinSize(DirectPropertyBase<double> property) {
        var properties = VisibleItems.Select(x => x.GetValue(property)).Where(x => !double.IsNaN(x) && !double.IsInfinity(x)).ToArray();
        if(properties.Length == 0) return 0;
        return properties.Max();
    }

    /// <summary>
    /// Takes the smallest finite maximum; maximums 300, infinity and 200 give 200, and no finite
    /// value gives positive infinity, meaning unbounded.
    /// </summary>
    private protected override double GetItemMaxSize(DirectPropertyBase<double> property) {
        var properties = VisibleItems.Select(x => x.GetValue(property)).Where(x => !double.IsNaN(x) && !double.IsInfinity(x)).ToArray();
        if(properties.Length == 0) return double.PositiveInfinity;
        return properties.Min();
    }

    #region Layout algorithm related

    /// <summary>
    /// The tab strip height counts only when the strip is shown and sits at the top or bottom; a
    /// side strip contributes to width instead.
    /// </summary>
    private protected override double GetDecorationsHeight() {
        if(IsTabPanelVisible && TabStripPlacement is Dock.Bottom or Dock.Top)
            return DecorationsSize.Height;
        return 0;
    }
    private protected override double GetDecorationsWidth() {
        if(IsTabPanelVisible && TabStripPlacement is Dock.Left or Dock.Right)
            return DecorationsSize.Width;
        return 0;
    }
    /// <summary>
    /// Updates the minimum on the axis the strip occupies; the choice follows TabStripPlacement
    /// alone, not whether the strip is visible.
    /// </summary>
    private protected override void OnDecorationsSizeChanged() {
        base.OnDecorationsSizeChanged();
        if(TabStripPlacement is Dock.Bottom or Dock.Top)
            UpdateActualMinHeight();
        else
            UpdateActualMinWidth();
    }

    #endregion
    #endregion

    #region Private
    /// <summary>
    /// Does nothing unless index is the current selection. Otherwise picks the next selection from
    /// the visible items other than item; a null pick clears the selection to -1.
    /// </summary>
    void CheckSelectionOnVisibleItemChanged(int index, DockItemBase item) {
        if(index != SelectedIndex)
            return;
        DockItemBase nextItem = null;
        switch (SelectTabOnClose) {
            case SelectTabOnClose.MostRecentlyOpened:
                // Only DockPane children take part, and the one selected most recently wins.
                nextItem = VisibleItems.Where(x => x != item).OfType<DockPane>().MaxBy(x => x.LastSelectionDateTime);
                break;
            case SelectTabOnClose.Previous:
                // With visible items A, B, C, closing B selects A; closing A, at position 0, falls
                // back to the first other item, B.
                var prevIndex = VisibleItems.IndexOf(x => x == item);
                if(prevIndex <= 0)
                    nextItem = VisibleItems.FirstOrDefault(x => x != item);
                else
                    nextItem = VisibleItems.ElementAt(prevIndex - 1);
                break;
            case SelectTabOnClose.Next:
                // With A, B, C, closing B selects C; closing C, the last position, falls back to
                // the last other item, B.
                var nextIndex = VisibleItems.IndexOf(x => x == item);
                if(nextIndex >= VisibleItems.Count - 1)
                    nextItem = VisibleItems.LastOrDefault(x => x != item);
                else
                    nextItem = VisibleItems.ElementAt(nextIndex + 1);
                break;
            // Values are matched exactly, so a combination of the flags reaches this branch and
            // throws.
            default:
                throw new ArgumentOutOfRangeException();
        }

        // Stores the item's position in Items, which can differ from its position in VisibleItems;
        // the change re-enters CheckSelectedItemVisibility.
        if(nextItem != null)
            SelectedIndex = Items.IndexOf(nextItem);
        else
            SelectedIndex = -1;
    }
    void OnSelectedIndexChanged() {
        CheckSelectedItemVisibility();
    }
    /// <summary>
    /// A selected but hidden item is replaced as if closing. Only an index of exactly -1 selects
    /// the first visible item; an out-of-range positive index is left as is.
    /// </summary>
    void CheckSelectedItemVisibility() {
        var item = SelectedTabItem;
        if(item != null) {
            if(!item.IsVisible)
                CheckSelectionOnVisibleItemChanged(SelectedIndex, item);
        }
        else if(HasVisibleItems && SelectedIndex == -1) {
            var first = VisibleItems.First();
            Select(first);
        }
    }

    void OnShowTabPanelForSinglePageChanged() {
        UpdateIsTabPanelVisible();
    }

    /// <summary>
    /// Zero visible items hides the strip; one shows it only when ShowTabStripForSingleChild is
    /// set; two or more always show it.
    /// </summary>
    void UpdateIsTabPanelVisible() {
        IsTabPanelVisible = VisibleItems.Count > 0 && (VisibleItems.Count > 1 || ShowTabStripForSingleChild);
    }
    #endregion
    /// <summary>
    /// Keeps at most one pending action: a later Run while locked replaces the earlier one, and the
    /// action is cleared once it has run.
    /// </summary>
    sealed class ItemsLocker : Locker {
        Action unlockedAction;

        public ItemsLocker() {
            Unlocked += OnUnlocked;
        }

        void OnUnlocked(object sender, EventArgs e) {
            unlockedAction?.Invoke();
            unlockedAction = null;
        }

        /// <summary>
        /// Runs the action at once when unlocked, otherwise stores it for the Unlocked event.
        /// </summary>
        public void Run(Action action) {
            if(IsLocked) {
                unlockedAction = action;
                return;
            }

            action();
        }
    }
}
