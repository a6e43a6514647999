/*
 * A ribbon page control that holds its groups and takes part in the ribbon's keyboard navigation
 * and key tips. Selection comes from a pointer press, from the ribbon, or from keyboard navigation
 * through IsNavigationSelected. Each change goes through OnPropertyChanged, which updates the
 * ":selected" pseudo-class and writes the result back to the owning RibbonControl's SelectedPage.
 * Hiding a page deselects it. RibbonPageCollection links each page to its ribbon when the page is
 * inserted and unlinks it when removed or cleared; duplicate inserts are ignored.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.Bars.Controls;
using Zenlavo.AvaloniaUI.Controls.Bars.Helpers;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.Common.Internal;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.Ribbon
{
    public class RibbonPage : TemplatedControl, INavigationItem
    {
        string mKeyTip;
        public string KeyTip
        {
            get { return mKeyTip; }
            set { SetAndRaise(KeyTipProperty, ref mKeyTip, value); }
        }

        bool mIsNavigationSelected;
        /// <summary>
        /// Only the explicit INavigationItem.IsSelected can set this, and its property registration
        /// has no setter, so outside code can only read it. OnIsNavigationSelected copies it into
        /// IsSelected.
        /// </summary>
        internal bool IsNavigationSelected
        {
            get { return mIsNavigationSelected; }
            private set { SetAndRaise(IsNavigationSelectedProperty, ref mIsNavigationSelected, value); }
        }

        public RibbonPage()
        {
            // The collection gets this page as its owner and has no setter, so XAML content adds
            // groups to this one instance.
            groups = new RibbonPageGroupCollection(this);
        } 
        RibbonPageGroupCollection groups;
        [Avalonia.Metadata.Content]
        public RibbonPageGroupCollection Groups { get { return groups; } }


        /// <summary>
        /// This class never reads the value itself. A change only asks the attached ribbon to
        /// rebuild its panel through UpdatePanelControlByPage.
        /// </summary>
        IEnumerable groupsSource;
        public IEnumerable GroupsSource
        {
            get { return groupsSource; }
            set { SetAndRaise(GroupsSourceProperty, ref groupsSource, value); }
        }

        bool isSelected;
        public bool IsSelected
        {
            get { return isSelected; }
            set { SetAndRaise(IsSelectedProperty, ref isSelected, value); }
        }

        #region INavigationItem
        KeyTipPosition INavigationItem.KeyTipAnchor { get { return KeyTipPosition.BottomCenter; } }
        KeyTipPosition INavigationItem.KeyTipAlignment { get { return KeyTipPosition.TopCenter; } }
        KeyTipControl INavigationItem.KeyTipControl { get; set; }

        bool isKeyTipVisible;
        bool INavigationItem.IsKeyTipVisible
        {
            get { return isKeyTipVisible; }
            set
            {
                // Setting the same value again returns here, so ShowKeyTip and HideKeyTip run only
                // when the visibility really changes.
                if (((INavigationItem)this).IsKeyTipVisible == value)
                    return;
                isKeyTipVisible = value;
                OnIsKeyTipVisibleChanged(value);
            }
        }
        protected virtual void OnIsKeyTipVisibleChanged(bool value)
        {
            // If the page has no Ribbon or Manager yet, the flag is still stored but no key tip is
            // shown or hidden.
            if (value)
                Ribbon?.Manager?.KeyTipManager.ShowKeyTip(this);
            else
                Ribbon?.Manager?.KeyTipManager.HideKeyTip(this);
        }
        INavigatable INavigationItem.Navigatable { get { return Ribbon; } }
        /// <summary>
        /// A page does no editing, opening or key handling of its own; as a navigation item it only
        /// takes selection, focus and key-tip execution.
        /// </summary>
        bool INavigationItem.SupportAutoOpen { get { return false; } }
        bool INavigationItem.IsEditing { get { return false; } }
        bool INavigationItem.CanOpenDropdownOnEnterKey { get { return false; } }
        string INavigationItem.AccessKey { get { return ""; } }
        bool INavigationItem.IsSelected { get { return IsNavigationSelected; } set { IsNavigationSelected = value; } }
        void INavigationItem.OnLeave() { }
        void INavigationItem.OnEnter() { }
        bool INavigationItem.AcceptValue() { return false; }
        void INavigationItem.CancelValue() { }
        bool INavigationItem.CanProcessKey(KeyEventArgs e) { return false; }
        void INavigationItem.SetFocusable(bool focusable)
        {
            Focusable = focusable;
        }
        void INavigationItem.OnKeyboardClick() { }
        void INavigationItem.OnExecuteByKeyTip()
        {
            // The order matters. Selecting first makes this the current page, UpdateLayout then
            // measures its content before UpdateNavigationInfo reads positions, and panel key tips
            // come last. Ribbon is used without a null check, so the page must be attached.
            Ribbon.Navigation.Select(this);
            Ribbon.UpdateLayout();
            Ribbon.Navigation.UpdateNavigationInfo();
            var mngr = Ribbon?.Manager.HotKeyManager;
            // The page's panel key tips are shown only if key-tip mode is still active once the
            // page is selected.
            if (mngr != null && mngr.IsKeyTipsActivated)
                Ribbon.Navigation.ActivatePanelKeyTips();
        }
        void INavigationItem.OnKeyboardEnterKeyClick() { }
        void INavigationItem.Focus() { Focus(NavigationMethod.Directional); }
        Rect INavigationItem.NavigationBounds { get; set; }
        /// <summary>
        /// The key-tip area reuses the bounds that navigation stored in NavigationBounds.
        /// </summary>
        Rect INavigationItem.KeyTipAreaBounds { get { return ((INavigationItem)this).NavigationBounds; } }
        Point? INavigationItem.TranslatePoint(Point pt, Visual relativeTo) { return this.TranslatePoint(pt, relativeTo); }
        #endregion

        Avalonia.Media.IImage glyph;
        public Avalonia.Media.IImage Glyph
        {
            get { return glyph; }
            set { SetAndRaise(GlyphProperty, ref glyph, value); }
        }

        object header;
        public object Header
        {
            get { return header; }
            set { SetAndRaise(HeaderProperty, ref header, value); }
        }

        RibbonControl ribbon;
        public RibbonControl Ribbon
        {
            get { return ribbon; }
            set { SetAndRaise(RibbonProperty, ref ribbon, value); }
        }

        protected internal bool IsGeneratedContainer { get; set; }

        /// <summary>
        /// A Ribbon change does three things. It hands the new ribbon to every group as their items
        /// manager, refreshes the pseudo-class, and resyncs selection, so a page marked selected
        /// before it was attached becomes the ribbon's SelectedPage.
        /// </summary>
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);
            if (change.Property == IsSelectedProperty)
                OnIsSelectedChanged();
            else if (change.Property == IsNavigationSelectedProperty)
                OnIsNavigationSelected();
            else if (change.Property == RibbonProperty)
            {
                OnRibbonChanged();
                UpdatePseudoClasses();
                UpdateRibbonSelectedPage();
            }
            else if (change.Property == IsVisibleProperty)
                UpdateRibbonSelectedPageByVisibility();
            else if (change.Property == GroupsSourceProperty)
                OnGroupsSourceChanged();
        }
        void OnGroupsSourceChanged()
        {
            Ribbon?.UpdatePanelControlByPage();
        }
        /// <summary>
        /// With no selection manager, the navigation flag is just mirrored. Deselecting clears the
        /// manager's SelectedItem only if it still points at this page, so a newer selection
        /// elsewhere is kept. IsSelected is set last, after the manager has been updated.
        /// </summary>
        void OnIsNavigationSelected()
        {
            var selManager = Ribbon?.SelectionManager;
            if (selManager == null)
            {
                IsSelected = IsNavigationSelected;
                return;
            }
            if (IsNavigationSelected)
            {
                // Focusability follows the manager's FocusNavigatable setting before the page is
                // registered and focused.
                Focusable = selManager.FocusNavigatable;
                selManager.SetSelected(this);
                FocusPageOnSelected();
            }
            else if (selManager.SelectedItem == this)
                selManager.SelectedItem = null;
            IsSelected = IsNavigationSelected;
        }
        protected virtual void OnIsSelectedChanged()
        {
            UpdatePseudoClasses();
            UpdateRibbonSelectedPage();
        }
        protected virtual void FocusPageOnSelected()
        {
            this.Focus(NavigationMethod.Directional);
        }
        protected virtual void OnRibbonChanged()
        {
            foreach (var group in Groups)
                group.TrySetItemsManager(Ribbon);
        }
        /// <summary>
        /// Showing a page asks the ribbon to choose a page only when none is selected, so a visible
        /// selection is not replaced.
        /// </summary>
        void UpdateRibbonSelectedPageByVisibility()
        {
            if (IsVisible == false)
            {
                IsSelected = false;
                return;
            }
            if (Ribbon != null && Ribbon.SelectedPage == null)
                Ribbon.UpdateSelectedPage();
        }
        /// <summary>
        /// Setting IsSelected to false on a hidden page raises a property change, which runs this
        /// method again before the rest of it continues. A deselected page makes the ribbon choose
        /// again only if it was the SelectedPage; a selected page makes itself the SelectedPage.
        /// </summary>
        void UpdateRibbonSelectedPage()
        {
            if (!IsVisible)
                IsSelected = false;
            if (!IsSelected)
            {
                if (Ribbon != null && Ribbon.SelectedPage == this)
                    Ribbon.UpdateSelectedPage();
            }
            else
            if (Ribbon != null)
                Ribbon.SelectedPage = this;
        }
        void UpdatePseudoClasses()
        {
            // Styles use the ":selected" pseudo-class to show the selected page.
            PseudoClasses.Set(":selected", IsSelected);
        }
        protected internal virtual void ClearGeneratedPage() { }

        protected override void OnPointerPressed(PointerPressedEventArgs e)
        {
            base.OnPointerPressed(e);
            // Any pointer press selects the page, whatever the button and even if the press is
            // already handled.
            IsSelected = true;
        }
        public override string ToString()
        {
            // A string Header is used as text; any other header falls back to the type name.
            return Header as string ?? base.ToString();
        }
        internal Image? ElementImage { get; private set; }

        protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
        {
            base.OnApplyTemplate(e);
            // Find returns null if the template has no PART_Image, and ElementImage is then null.
            ElementImage = e.NameScope.Find<Image?>("PART_Image");
        }
        #region Properties
        public static readonly DirectProperty<RibbonPage, RibbonControl> RibbonProperty =
            AvaloniaProperty.RegisterDirect<RibbonPage, RibbonControl>
            (nameof(Ribbon), o => o.Ribbon, (o, v) => o.Ribbon = v);
        public static readonly DirectProperty<RibbonPage, object> HeaderProperty =
            AvaloniaProperty.RegisterDirect<RibbonPage, object>
            (nameof(Header), o => o.Header, (o, v) => o.Header = v);
        public static readonly DirectProperty<RibbonPage, Avalonia.Media.IImage> GlyphProperty =
            AvaloniaProperty.RegisterDirect<RibbonPage, Avalonia.Media.IImage>
            (nameof(Glyph), o => o.Glyph, (o, v) => o.Glyph = v);
        /// <summary>
        /// TwoWay is the default binding mode, so a bound source is updated when a click or
        /// navigation changes selection.
        /// </summary>
        public static readonly DirectProperty<RibbonPage, bool> IsSelectedProperty =
            AvaloniaProperty.RegisterDirect<RibbonPage, bool>
            (nameof(IsSelected), o => o.IsSelected, (o, v) => o.IsSelected = v, false, Avalonia.Data.BindingMode.TwoWay);
        public static readonly DirectProperty<RibbonPage, bool> IsNavigationSelectedProperty =
            AvaloniaProperty.RegisterDirect<RibbonPage, bool>
            (nameof(IsNavigationSelected), o => o.IsNavigationSelected);
        public static readonly DirectProperty<RibbonPage, string> KeyTipProperty =
            AvaloniaProperty.RegisterDirect<RibbonPage, string>
            (nameof(KeyTip), o => o.KeyTip, (o, v) => o.KeyTip = v);
        public static readonly DirectProperty<RibbonPage, IEnumerable> GroupsSourceProperty =
            AvaloniaProperty.RegisterDirect<RibbonPage, IEnumerable>
            (nameof(GroupsSource), o => o.GroupsSource, (o, v) => o.GroupsSource = v);

        #endregion

        bool INavigationItem.IsVisible { get { return this.IsVisible; } }

        Rect INavigationItem.Bounds { get { return this.Bounds; } }
    }
    public class RibbonPageCollection : ObservableCollection<RibbonPage>
    {
        RibbonControl ribbon;
        /// <summary>
        /// Every page added to this collection is given this ribbon as its Ribbon.
        /// </summary>
        public RibbonPageCollection(RibbonControl ribbon)
        {
            this.ribbon = ribbon;
        }
        protected override void InsertItem(int index, RibbonPage page)
        {
            // A page already in the collection is skipped without raising CollectionChanged, so no
            // page appears twice.
            if (Contains(page))
                return;
            base.InsertItem(index, page);
            // Ribbon is set after base.InsertItem, so CollectionChanged handlers see the page
            // before it is attached.
            page.Ribbon = ribbon;
        }
        protected override void RemoveItem(int index)
        {
            var item = this[index];
            base.RemoveItem(index);
            // A removed page is unlinked only if it still points to this ribbon, so a page already
            // given another ribbon keeps it.
            if (item.Ribbon == ribbon)
                item.Ribbon = null;
        }
        protected override void ClearItems()
        {
            // The pages are copied first because base.ClearItems empties the list. Every page is
            // then unlinked without checking, unlike RemoveItem.
            var items = this.ToList();
            base.ClearItems();
            foreach (var item in items)
                item.Ribbon = null;
        }
    }
}
