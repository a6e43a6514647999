/*
 * A toolbar button that also holds a checked state. A click, a default action or a left-button
 * release on the content border either checks it or toggles it. Items that share a GroupName act
 * like radio buttons through the static group manager. Items without a GroupName defer to their
 * parent ToolbarCheckItemGroup. The group may block a change in the IsChecked setter and is told
 * about it afterwards. Once the value is stored, OnPropertyChanged updates pseudo-classes, borders
 * and the layout panel, clears peers and raises CheckedChanged, while style and alignment changes
 * are pushed to the layout panel and laid out again.
 */
using Avalonia;
using Avalonia.Interactivity;
using Avalonia.Controls;
using System;
using Zenlavo.AvaloniaUI.Controls.Ribbon;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Data;

namespace Zenlavo.AvaloniaUI.Controls.Bars
{
    public class ToolbarCheckItem : ToolbarButtonItem
    {
        #region Static
        /// <summary>
        /// Pseudo-class set on the item and on its border controls while it is checked, so styles
        /// can target the checked look.
        /// </summary>
        internal static readonly string CheckedClass = ":checked";
        #endregion
        #region Fields
        private bool isChecked;
        #endregion
        public ToolbarCheckItem()
        {
            // Makes a change of CheckBoxAlignment invalidate measure, so a new check box placement
            // is measured again.
            AffectsMeasure<ToolbarCheckItem>([CheckBoxAlignmentProperty]);
        }
        #region Properties
        public CheckBoxStyle CheckBoxStyle { get => GetValue(CheckBoxStyleProperty); set => SetValue(CheckBoxStyleProperty, value); }
        public bool IsChecked { get => isChecked;
            set
            {
                // A named group takes priority over a parent CheckGroup, and either one can refuse
                // the change, in which case the field keeps its old value and no change
                // notification is raised.
                if (!string.IsNullOrEmpty(GroupName))
                {
                    if (!ToolbarCheckItemGroupManager.AllowItemCheckedChanging(this, GroupName, value))
                        return;
                }
                else if (CheckGroup is not null && !CheckGroup.AllowItemCheckedChanging(this, value))
                    return;
                // SetAndRaise stores the value and raises the property change only when it
                // differs, which reaches OnPropertyChanged and from there OnIsCheckedChanged.
                SetAndRaise(IsCheckedProperty, ref isChecked, value);
            }
        }
        public string GroupName { get => GetValue(GroupNameProperty); set => SetValue(GroupNameProperty, value); }
        public CheckBoxAlignment CheckBoxAlignment { get => GetValue(CheckBoxAlignmentProperty); set => SetValue(CheckBoxAlignmentProperty, value); }
        /// <summary>
        /// Null when the item has no Group or its Group is not a ToolbarCheckItemGroup, so an item
        /// with neither this nor a GroupName can be checked and unchecked freely.
        /// </summary>
        protected ToolbarCheckItemGroup CheckGroup => Group as ToolbarCheckItemGroup;
        #endregion
        #region Events
        public event EventHandler<RoutedEventArgs> CheckedChanged
        {
            add => AddHandler(CheckedChangedEvent, value);
            remove => RemoveHandler(CheckedChangedEvent, value);
        }
        #endregion
        #region Overrides
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);
            if (change.Property == IsCheckedProperty)
                OnIsCheckedChanged(IsChecked);
            else if (change.Property == GroupNameProperty)
            {
                (var oldValue, var newValue) = change.GetOldAndNewValue<string>();
                OnGroupNameChanged(oldValue, newValue);
            }
            else if (change.Property == CheckBoxAlignmentProperty)
                OnCheckBoxAlignmentChanged();
            else if(change.Property == CheckBoxStyleProperty)
                OnCheckBoxStyleChanged(change);
        }
        private void OnCheckBoxStyleChanged(AvaloniaPropertyChangedEventArgs change)
        {
            ResetRibbonLayoutState();
            // Pushes the effective style from GetCheckBoxStyle rather than the raw property, so an
            // item with a visible drop-down arrow keeps the CheckButton style.
            if (LayoutPanel is ToolbarCheckItemLayoutPanel panel)
                panel.CheckBoxStyle = GetCheckBoxStyle();
            InvalidateLayoutPanel();
        }
        protected virtual void OnCheckBoxAlignmentChanged()
        {
            ResetRibbonLayoutState();
            if (LayoutPanel is ToolbarCheckItemLayoutPanel panel)
                panel.CheckBoxAlignment = CheckBoxAlignment;
            InvalidateLayoutPanel();
        }
        /// <summary>
        /// The UI update runs first because it unchecks group peers, so their CheckedChanged events
        /// fire before this item's own.
        /// </summary>
        protected virtual void OnIsCheckedChanged(bool value)
        {
            UpdateCheckUIState();
            RaiseCheckedChanged();
        }
        private void OnGroupNameChanged(string oldValue, string newValue)
        {
            // Moves the item's registration from the old named group to the new one, where a null
            // or empty name means no named group.
            if (!string.IsNullOrEmpty(oldValue))
                ToolbarCheckItemGroupManager.Unregister(this, oldValue);
            if (!string.IsNullOrEmpty(newValue))
                ToolbarCheckItemGroupManager.Register(this, newValue);
        }
        private void RaiseCheckedChanged()
        {
            RaiseEvent(new RoutedEventArgs(CheckedChangedEvent));
        }
        protected virtual void UpdateCheckUIState()
        {
            PseudoClasses.Set(CheckedClass, IsChecked);
            UpdateBorderClass(IsChecked);
            ((ToolbarCheckItemLayoutPanel)LayoutPanel)?.UpdateCheck();
            // In a named group the manager clears peers only when this item is now checked, and
            // without a name the parent CheckGroup is told of every change.
            var name = GroupName;
            if (!string.IsNullOrEmpty(name))
                ToolbarCheckItemGroupManager.UpdateCheckItems(this, name);
            else
                CheckGroup?.OnItemCheckedChanged(this);
        }
        protected void UpdateBorderClass(bool isChecked)
        {
            // Nothing is updated before the layout panel exists, and OnBorderInitialized catches
            // up later. With a drop-down arrow the item has separate content and arrow borders,
            // and both get the pseudo-class.
            if (LayoutPanel is null) return;
            if (LayoutPanel.ShowDropDownArrow)
            {
                LayoutPanel.ElementContentBorder?.UpdatePseudoClasses(CheckedClass, isChecked);
                LayoutPanel.ElementDropDownArrowBorder?.UpdatePseudoClasses(CheckedClass, isChecked);
            }
            else
                LayoutPanel.ElementBorder?.UpdatePseudoClasses(CheckedClass, isChecked);
        }
        #endregion
        #region Protected Overrides
        protected internal override void OnBorderInitialized(ToolbarItemBorderControl border)
        {
            base.OnBorderInitialized(border);
            // Borders created after the checked state was set pick it up here.
            UpdateBorderClass(IsChecked);
        }
        protected internal override void OnClick(EventArgs e)
        {
            // In a named group a click always checks, like a radio button, and otherwise it
            // toggles: a checked item with no GroupName becomes unchecked.
            this.IsChecked = !string.IsNullOrEmpty(GroupName) || !this.IsChecked;
            base.OnClick(e);
        }
        protected internal override void OnContentBordrerRelease(PointerEventArgs e)
        {
            base.OnContentBordrerRelease(e);
            // Only items that show a check box react to a left-button release on the content
            // border, and the release is marked handled after changing the state.
            if (CheckBoxStyle != CheckBoxStyle.None)
            {
                if (e.GetCurrentPoint(this).Properties.PointerUpdateKind == PointerUpdateKind.LeftButtonReleased)
                {
                    this.IsChecked = !string.IsNullOrEmpty(GroupName) || !this.IsChecked;
                    e.Handled = true;
                }
            }
        }
        protected internal override void DoDefaultAction()
        {
            // Same rule as a click: check in a named group, otherwise toggle.
            this.IsChecked = !string.IsNullOrEmpty(GroupName) || !this.IsChecked;
            base.DoDefaultAction();
        }
        #endregion
        /// <summary>
        /// Binds the copy's IsChecked two-way to this item, so checking either one updates the
        /// other.
        /// </summary>
        internal override void AssignItemProperties(ToolbarItem item)
        {
            base.AssignItemProperties(item);
            (item as ToolbarCheckItem).Bind(IsCheckedProperty, new Binding(nameof(IsChecked)) { Mode = BindingMode.TwoWay, Source = this });
        }
        protected internal override RibbonItemDisplayMode GetAllowedRibbonDisplayModes()
        {
            // An item that shows a check box is limited to the small ribbon display modes.
            if (CheckBoxStyle != CheckBoxStyle.None)
                return RibbonItemDisplayMode.Small | RibbonItemDisplayMode.SmallGlyph;
            return base.GetAllowedRibbonDisplayModes();
        }
        protected internal CheckBoxStyle GetCheckBoxStyle()
        {
            // A visible drop-down arrow forces the CheckButton style whatever the CheckBoxStyle
            // property says.
            if (GetDropDownArrowVisibility() != DropDownArrowVisibility.Hide)
                return CheckBoxStyle.CheckButton;
            return this.CheckBoxStyle;
        }
        public static readonly StyledProperty<string> GroupNameProperty = AvaloniaProperty.Register<ToolbarCheckItem, string>(
            nameof(GroupName));
        /// <summary>
        /// Direct property whose accessors go through the IsChecked property, so the group checks
        /// in its setter also apply to bindings and SetValue, and bindings are two-way by default.
        /// </summary>
        public static readonly DirectProperty<ToolbarCheckItem, bool> IsCheckedProperty =
            AvaloniaProperty.RegisterDirect<ToolbarCheckItem, bool>(nameof(IsChecked),
                o => o.IsChecked, (o, value) => o.IsChecked = value, defaultBindingMode: BindingMode.TwoWay);
        /// <summary>
        /// Direct routing means only handlers attached to this item are invoked, and the event does
        /// not bubble.
        /// </summary>
        public static readonly RoutedEvent<RoutedEventArgs> CheckedChangedEvent =
            RoutedEvent.Register<ToolbarCheckItem, RoutedEventArgs>(nameof(CheckedChanged), RoutingStrategies.Direct);
        public static readonly StyledProperty<CheckBoxAlignment> CheckBoxAlignmentProperty = AvaloniaProperty.Register<ToolbarCheckItem, CheckBoxAlignment>(
            nameof(CheckBoxAlignment), CheckBoxAlignment.Before);
        public static readonly StyledProperty<CheckBoxStyle> CheckBoxStyleProperty = AvaloniaProperty.Register<ToolbarCheckItem, CheckBoxStyle>(
            nameof(CheckBoxStyle), CheckBoxStyle.CheckButton);
    }
}
