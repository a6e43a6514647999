/*
 * Groups toolbar check items and enforces the group's CheckType. Default and Multiple impose
 * nothing; any other CheckType means that checking one item unchecks the others.
 * ValidateCheckedItems runs when items change and when CheckType changes, and trims several
 * checked items down to one. Radio also refuses to uncheck an item unless another ungrouped item
 * is checked. The suppressCheckItems flag lets the group's own unchecking skip both rules.
 */
using Avalonia;
using Avalonia.Input;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.Bars {
    public class ToolbarCheckItemGroup : ToolbarItemGroup {
        public static readonly DirectProperty<ToolbarCheckItemGroup, ToolbarItemCheckType> CheckTypeProperty =
            AvaloniaProperty.RegisterDirect<ToolbarCheckItemGroup, ToolbarItemCheckType>(nameof(CheckType),
                o => o.CheckType,
                (o, value) => o.CheckType = value,
                unsetValue: ToolbarItemCheckType.Default
            );

        ToolbarItemCheckType checkType;
        /// <summary>
        /// True only while ValidateCheckedItems unchecks items, so AllowItemCheckedChanging and
        /// OnItemCheckedChanged let those changes through.
        /// </summary>
        bool suppressCheckItems;

        public ToolbarCheckItemGroup() : base() {
        }
        public ToolbarItemCheckType CheckType {
            get { return checkType; }
            set { SetAndRaise(CheckTypeProperty, ref checkType, value); }
        }
        protected override ToolbarItemGroupItemsControl CreateItemsControl() {
            return new ToolbarCheckItemGroupItemsControl(this);
        }
        protected internal override void ValidateItems() {
            base.ValidateItems();
            ValidateCheckedItems();
        }
        /// <summary>
        /// Zero checked items are left as is. Otherwise items are unchecked from the start until
        /// one remains: with A, B and C all checked, A and B are cleared and C stays checked.
        /// </summary>
        protected void ValidateCheckedItems() {
            if (CheckType == ToolbarItemCheckType.Default || CheckType == ToolbarItemCheckType.Multiple)
                return;
            var items = GetItems();
            var checkedItemsCount = items.Count(c => c.IsChecked);
            if (checkedItemsCount == 1)
                return;
            try {
                suppressCheckItems = true;
                if (checkedItemsCount == 0) {
                    return;
                }
                for (int i = 0; i < items.Count; i++) {
                    if (checkedItemsCount == 1)
                        break;
                    if (items[i].IsChecked) {
                        items[i].IsChecked = false;
                        checkedItemsCount--;
                    }
                }
            } finally {
                suppressCheckItems = false;
            }
        }
        /// <summary>
        /// Checking is always allowed. In Radio mode, unchecking is allowed only if some other item
        /// with an empty GroupName is already checked.
        /// </summary>
        protected internal virtual bool AllowItemCheckedChanging(ToolbarCheckItem item, bool isChecked) {
            if (suppressCheckItems) return true;
            if (CheckType != ToolbarItemCheckType.Radio || isChecked)
                return true;
            return GetItems().FirstOrDefault(i => !object.Equals(i, item) && i.IsChecked && string.IsNullOrEmpty(i.GroupName)) != null;
        }
        /// <summary>
        /// Builds a new list on each call, keeping only ToolbarCheckItem entries from the group
        /// control.
        /// </summary>
        protected List<ToolbarCheckItem> GetItems() {
            return GroupControl.GetItems().OfType<ToolbarCheckItem>().ToList();
        }
        /// <summary>
        /// Only a newly checked item triggers this; every other item is then unchecked, and
        /// unchecking an item changes nothing else.
        /// </summary>
        protected internal virtual void OnItemCheckedChanged(ToolbarCheckItem item) {
            if (CheckType == ToolbarItemCheckType.Default || CheckType == ToolbarItemCheckType.Multiple || this.suppressCheckItems)
                return;
            if (!item.IsChecked)
                return;
            var items = GetItems();
            for (int i = 0; i < items.Count; i++) {
                var subItem = items[i];
                if (subItem != item) {
                    subItem.IsChecked = false;
                }
            }
        }
        /// <summary>
        /// Added or replaced items may bring extra checked items, so the one-checked rule is
        /// applied again.
        /// </summary>
        protected override void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            base.OnItemsCollectionChanged(sender, e);
            ValidateCheckedItems();
        }
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            base.OnPropertyChanged(change);
            if (change.Property == CheckTypeProperty) {
                OnCheckTypeChanged();
            }
        }
        /// <summary>
        /// Goes through ValidateItems, so base validation runs before the checked items are
        /// trimmed.
        /// </summary>
        protected virtual void OnCheckTypeChanged() {
            ValidateItems();
        }
    }
}
