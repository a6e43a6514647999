/*
 * A combo-box editor that lists the auto-filter conditions its Column allows and writes the chosen
 * condition back to that column. Assigning Column moves the PropertyChanged subscription to the
 * new column and rebuilds the item list. After that, column changes to filter mode or editor
 * properties rebuild the list, and changes to the auto-filter condition reselect the matching
 * item. Opening the popup focuses the column in the data control and sets
 * IsColumnFilterPopupOpened. Closing it stores the selection in Column.AutoFilterCondition under
 * updateLocker, asks the data control to show its editor and clears the popup flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Controls.DataControl.Internal;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals {
    public class AutoFilterConditionComboBoxEditor : ComboBoxEditor {
        public static readonly DirectProperty<AutoFilterConditionComboBoxEditor, ColumnBase> ColumnProperty =
            AvaloniaProperty.RegisterDirect<AutoFilterConditionComboBoxEditor, ColumnBase>(nameof(Column),
                o => o.Column, (o, v) => o.Column = v);

        /// <summary>
        /// Read-only from outside: its value comes only from the image of the selected
        /// AutoFilterItem, refreshed whenever SelectedItem changes.
        /// </summary>
        public static readonly DirectProperty<AutoFilterConditionComboBoxEditor, IImage> AutoFilterImageProperty =
            AvaloniaProperty.RegisterDirect<AutoFilterConditionComboBoxEditor,IImage> (nameof(AutoFilterImage),
                o => o.AutoFilterImage);

        ColumnBase column;
        IImage autoFilterImage;

        public ColumnBase Column {
            get => column;
            set {
                if (Column == value)
                    return;
                SetAndRaise(ColumnProperty, ref column, value);
            }
        }

        public IImage AutoFilterImage {
            get => autoFilterImage;
            private set {
                if (AutoFilterImage == value)
                    return;
                SetAndRaise(AutoFilterImageProperty, ref autoFilterImage, value);
            }
        }

        /// <summary>
        /// While this lock is held, OnColumnPropertyChanged ignores every notification from the
        /// column. It is taken only around this editor's own write of AutoFilterCondition.
        /// </summary>
        Locker updateLocker = new Locker();

        public AutoFilterConditionComboBoxEditor() {
            PopupOpening += OnPopupOpening;
        }

        /// <summary>
        /// Null when ItemsSource is not an IList&lt;AutoFilterItem&gt;. UpdateSelectedItem then
        /// selects nothing.
        /// </summary>
        protected IList<AutoFilterItem> AutoFilterItems => ItemsSource as IList<AutoFilterItem>;
        protected AutoFilterItem SelectedAutoFilterItem => SelectedItem as AutoFilterItem;
        protected DataControlBase DataControl => Column?.DataControl;

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            base.OnPropertyChanged(change);
            if (change.Property == ColumnProperty) {
                // The old column is unsubscribed so that it no longer rebuilds or reselects this
                // editor once it has been replaced.
                var (oldValue, newValue) = change.GetOldAndNewValue<ColumnBase>();
                if (oldValue != null)
                    oldValue.PropertyChanged -= OnColumnPropertyChanged;
                if (newValue != null)
                    newValue.PropertyChanged += OnColumnPropertyChanged;
                UpdateItemsSource();
            }
            if(change.Property == SelectedItemProperty)
                UpdateAutoFilterImage();
        }

        void UpdateAutoFilterImage() {
            AutoFilterImage = SelectedAutoFilterItem?.Image;
        }

        void OnColumnPropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs e) {
            if (updateLocker.IsLocked)
                return;
            // Filter mode and editor properties decide which conditions IsAllowedCondition
            // accepts, so the whole list is rebuilt.
            if (e.Property == ColumnBase.ColumnFilterModeProperty || e.Property == ColumnBase.ActualEditorPropertiesProperty)
                UpdateItemsSource();
            if (e.Property == ColumnBase.AutoFilterConditionProperty)
                UpdateSelectedItem();
        }

        void UpdateSelectedItem() {
            // Picks the first item whose Condition equals the column's ActualAutoFilterCondition,
            // or null if none matches. The SelectedItem change then refreshes AutoFilterImage
            // through OnPropertyChanged.
            SelectedItem = AutoFilterItems?.FirstOrDefault(x => Column?.ActualAutoFilterCondition == x.Condition);
        }

        protected override void OnPopupClosed(ClosingPopupEventArgs args) {
            base.OnPopupClosed(args);
            // The selection is written back only when the popup closes, not on every SelectedItem
            // change.
            UpdateColumnAutoFilterCondition();
            if(DataControl != null) {
                DataControl.ShowEditor();
                DataControl.IsColumnFilterPopupOpened = false;
            }
        }
        void OnPopupOpening(object? sender, OpeningPopupEventArgs e) {
            FocusCell();
            if (DataControl != null)
                DataControl.IsColumnFilterPopupOpened = true;
        }
        /// <summary>
        /// The column becomes the data control's focused column before the popup appears. Nothing
        /// happens without a data control.
        /// </summary>
        void FocusCell() {
            if (DataControl == null)
                return;
            DataControl.FocusedColumnCore = Column;
            DataControl.FocusedVisibleIndex = int.MinValue + 100;
        }
        void UpdateColumnAutoFilterCondition() {
            if (Column == null)
                return;
            // With no selection the column falls back to AutoFilterCondition.Default. The lock
            // stops the resulting AutoFilterCondition notification from calling UpdateSelectedItem
            // again while the write is in progress.
            using(updateLocker.Lock())
                Column.AutoFilterCondition = SelectedAutoFilterItem?.Condition ?? AutoFilterCondition.Default;
        }

        void UpdateItemsSource() {
            List<AutoFilterItem> items = new List<AutoFilterItem>();
            // Candidates come in the order Enum.GetValues returns them, so the list keeps that
            // order minus the rejected conditions.
            foreach (AutoFilterCondition condition in Enum.GetValues(typeof(AutoFilterCondition))) {
                if (IsAllowedCondition(condition))
                    items.Add(new AutoFilterItem(AutoFilterConditionLocalizedStringProvider.GetString(condition),
                        condition, AutoFilterConditionImageProvider.GetImage(condition)));
            }

            // A new list is assigned each time. Selection is recomputed afterwards so it points at
            // an item of the new list.
            ItemsSource = items;
            UpdateSelectedItem();
        }

        bool IsAllowedCondition(AutoFilterCondition condition) {
            // Default is never offered, and with no column every condition is rejected, which
            // leaves the list empty.
            if (condition == AutoFilterCondition.Default || Column == null)
                return false;
            return Column.IsAllowedFilterCondition(condition);
        }
    }

}
