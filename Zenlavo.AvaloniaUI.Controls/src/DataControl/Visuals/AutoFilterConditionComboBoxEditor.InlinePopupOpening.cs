/*
 * Combo box for choosing one column's auto-filter condition. Setting Column subscribes to that
 * column's property changes and rebuilds the items from every AutoFilterCondition the column
 * allows. The selection then follows the column's ActualAutoFilterCondition, and the selected
 * item's image is exposed as AutoFilterImage. Opening the popup focuses the column's auto-filter
 * cell and sets IsColumnFilterPopupOpened on the DataControl. Closing it writes the chosen
 * condition back to the column, shows the editor and clears that flag, under a lock that keeps the
 * write from being echoed back into the editor.
 */
using Zenlavo.AvaloniaUI.Controls.DataControl.Internal;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Avalonia;
using Avalonia.Media;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals {
    public class AutoFilterConditionComboBoxEditor : ComboBoxEditor {
        public static readonly DirectProperty<AutoFilterConditionComboBoxEditor, ColumnBase> ColumnProperty = AvaloniaProperty.RegisterDirect<AutoFilterConditionComboBoxEditor, ColumnBase>(nameof(Column), o => o.Column, (o, v) => { o.Column = v; });
        public static readonly DirectProperty<AutoFilterConditionComboBoxEditor, IImage> AutoFilterImageProperty = AvaloniaProperty.RegisterDirect<AutoFilterConditionComboBoxEditor, IImage>(nameof(AutoFilterImage), o => o.AutoFilterImage);
        ColumnBase column;
        IImage autoFilterImage;
        /// <summary>
        /// UpdateColumnAutoFilterCondition holds this lock while it writes to the column, so
        /// OnColumnPropertyChanged skips the change the editor made itself.
        /// </summary>
        readonly Utils.Locker updateLocker = new Utils.Locker();
        public ColumnBase Column {
            get { return column; }
            set { SetAndRaise(ColumnProperty, ref column, value); }
        }
        public IImage AutoFilterImage {
            get { return autoFilterImage; }
            private set { SetAndRaise(AutoFilterImageProperty, ref autoFilterImage, value); }
        }
        public AutoFilterConditionComboBoxEditor()
            : base() {
            PopupOpening += (s, e) => {
                FocusCell();
                if (DataControl != null) {
                    DataControl.IsColumnFilterPopupOpened = true;
                }
            };
        }
        protected IList<AutoFilterItem>? AutoFilterItems => ItemsSource as IList<AutoFilterItem>;
        protected AutoFilterItem? SelectedAutoFilterItem => SelectedItem as AutoFilterItem;
        protected DataControlBase? DataControl => Column?.DataControl;
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            base.OnPropertyChanged(change);
            if (change.Property == ColumnProperty) {
                // Moves the PropertyChanged subscription from the old column to the new one, so
                // only the current column drives updates. It then rebuilds the items, which also
                // reselects.
                var (oldValue, newValue) = change.GetOldAndNewValue<ColumnBase?>();
                if(oldValue != null)
                    oldValue.PropertyChanged -= OnColumnPropertyChanged;
                if(newValue != null)
                    newValue.PropertyChanged += OnColumnPropertyChanged;
                UpdateItemsSource();
            }
            if (change.Property == SelectedItemProperty) {
                UpdateAutoFilterImage();
            }
        }

        void UpdateAutoFilterImage() {
            // This is null when nothing is selected, so the image clears too.
            AutoFilterImage = SelectedAutoFilterItem?.Image;
        }

        void OnColumnPropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs e) {
            if (updateLocker.IsLocked)
                return;
            // A change of filter mode or editor properties rebuilds the whole list, while a
            // condition change only reselects.
            if (e.Property == ColumnBase.ColumnFilterModeProperty || e.Property == ColumnBase.ActualEditorPropertiesProperty)
                UpdateItemsSource();
            if (e.Property == ColumnBase.AutoFilterConditionProperty)
                UpdateSelectedItem();
        }
        void UpdateSelectedItem() {
            // Picks the first item whose condition equals the column's actual condition. If none
            // matches, for example when that condition is Default, which is never listed, the
            // selection becomes null.
            SelectedItem = AutoFilterItems?.FirstOrDefault(x => Column?.ActualAutoFilterCondition == x.Condition);
        }

        protected override void OnPopupClosed(ClosingPopupEventArgs args) {
            base.OnPopupClosed(args);
            UpdateColumnAutoFilterCondition();
            if (DataControl != null) {
                DataControl.ShowEditor();
                DataControl.IsColumnFilterPopupOpened = false;
            }
        }
        void FocusCell() {
            if (DataControl == null)
                return;
            DataControl.FocusedColumnCore = Column;
            // This is the same sentinel index that FocusedElementAdornerPanel maps to the
            // DataControl's AutoFilterRowControl.
            DataControl.FocusedVisibleIndex = -2147483548;
        }
        void UpdateColumnAutoFilterCondition() {
            if (Column == null)
                return;
            using (updateLocker.Lock()) {
                // An empty selection resets the column to AutoFilterCondition.Default.
                Column.AutoFilterCondition = SelectedAutoFilterItem?.Condition ?? AutoFilterCondition.Default;
            }
        }
        void UpdateItemsSource() {
            var source = new List<AutoFilterItem>();
            // Items follow the enum's declaration order, and a null Column yields an empty list.
            // New item objects are built on each call, so the selection has to be looked up again
            // afterwards.
            foreach (AutoFilterCondition condition in Enum.GetValues(typeof(AutoFilterCondition))) {
                if (IsAllowedCondition(condition))
                    source.Add(new AutoFilterItem(AutoFilterConditionLocalizedStringProvider.GetString(condition), condition, AutoFilterConditionImageProvider.GetImage(condition)));
            }
            ItemsSource = source;
            UpdateSelectedItem();
        }
        bool IsAllowedCondition(AutoFilterCondition condition) {
            if(condition == AutoFilterCondition.Default || Column == null)
                return false;
            return Column.IsAllowedFilterCondition(condition);
        }
    }
}
