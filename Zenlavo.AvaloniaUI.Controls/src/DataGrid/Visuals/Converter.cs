/*
 * Supplies value converters and the group-row container used by the grid's visual templates. Three
 * converters turn bound numbers into a left margin, a top margin or a width, and each returns
 * itself from ProvideValue so it can be written directly in XAML as a markup extension.
 * DataGridGroupRowControl fills its group properties from a GroupNode in Initialize and, when
 * IsExpanded is changed afterwards, asks the grid to expand or collapse the matching row.
 */
using System;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data.Converters;
using Avalonia.Markup.Xaml;
using Zenlavo.AvaloniaUI.Controls.DataControl.Data;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid.Visuals {
    /// <summary>
    /// Indents by group depth, expecting exactly two values, an int level and a double indent per
    /// level, and multiplying them into a left margin.
    /// </summary>
    public class LevelAndIndentToThicknessConverter : MarkupExtension, IMultiValueConverter {
        public object Convert(IList<object> values, Type targetType, object? parameter, System.Globalization.CultureInfo culture) {
            // Any other count or type yields a zero Thickness instead of throwing; for example,
            // level 2 with indent 16 gives a left margin of 32.
            if(values.Count==2) {
                if(values[0] is int level && values[1] is double indent)
                    return new Thickness(level * indent, 0, 0, 0);
            }
            return default(Thickness);
        }
        public override object ProvideValue(IServiceProvider serviceProvider) {
            return this;
        }
    }
    /// <summary>
    /// Turns a group level into a top margin of TopLevelIndent per level, so TopLevelIndent 4 at
    /// level 3 gives a top of 12; only the forward direction is supported.
    /// </summary>
    public class GroupLevelToThicknessConverter : MarkupExtension, IValueConverter {
        public double TopLevelIndent { get; set; }
        public object Convert(object value, Type targetType, object? parameter, System.Globalization.CultureInfo culture) {
            // The value must be a boxed int, or the cast throws.
            return new Thickness(0, TopLevelIndent * (int)value, 0, 0);
        }
        public object? ConvertBack(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture) {
            throw new NotSupportedException();
        }
        public override object ProvideValue(IServiceProvider serviceProvider) {
            return this;
        }
    }
    /// <summary>
    /// Computes the width of the fixed-column area from a column width, a right-to-left flag and an
    /// indicator width, in that order.
    /// </summary>
    public class FixedColumnsAndIndicatorWidthConverter : MarkupExtension, IMultiValueConverter {
        public object Convert(IList<object> values, Type targetType, object? parameter, System.Globalization.CultureInfo culture) {
            if (values.Count == 3) {
                if (values[0] is double columnWidth && values[1] is bool isRightToLeft && values[2] is double indicatorWidth) {
                    // A zero column width stays zero so the indicator width is never added on its
                    // own; otherwise right-to-left adds it, so 120 with indicator 20 gives 140
                    // while left-to-right gives 120. A wrong count or type also gives 0.0.
                    if(columnWidth==0)
                        return 0.0;
                    return columnWidth+(isRightToLeft ? indicatorWidth : 0);
                }
            }
            return 0.0;
        }
        public override object ProvideValue(IServiceProvider serviceProvider) {
            return this;
        }
    }

    /// <summary>
    /// Container for one group row. IsExpanded is registered with a setter and can be written
    /// through bindings, while GroupValue, GroupValueDisplayText and Column have only getters and
    /// are set from Initialize.
    /// </summary>
    public class DataGridGroupRowControl : RowControlBase {
        public static readonly DirectProperty<DataGridGroupRowControl, bool> IsExpandedProperty =
            AvaloniaProperty.RegisterDirect<DataGridGroupRowControl, bool>(nameof(IsExpanded), o => o.IsExpanded, (o, v) => o.IsExpanded = v, unsetValue: false);
        public static readonly DirectProperty<DataGridGroupRowControl, object?> GroupValueProperty =
            AvaloniaProperty.RegisterDirect<DataGridGroupRowControl, object?>(nameof(GroupValue), o => o.GroupValue);
        public static readonly DirectProperty<DataGridGroupRowControl, string> GroupValueDisplayTextProperty =
            AvaloniaProperty.RegisterDirect<DataGridGroupRowControl, string>(nameof(GroupValueDisplayText), o => o.GroupValueDisplayText);
        public static readonly DirectProperty<DataGridGroupRowControl, GridColumn?> ColumnProperty =
            AvaloniaProperty.RegisterDirect<DataGridGroupRowControl, GridColumn?>(nameof(Column), o => o.Column);
        private bool isExpanded;
        private object? groupValue;
        private string? groupValueDisplayText;
        private GridColumn? column;
        public bool IsExpanded {
            get { return isExpanded; }
            set { SetAndRaise(IsExpandedProperty, ref isExpanded, value); }
        }
        public object? GroupValue {
            get { return groupValue; }
            private set { SetAndRaise(GroupValueProperty, ref groupValue, value); }
        }
        public string? GroupValueDisplayText {
            get { return groupValueDisplayText; }
            private set { SetAndRaise(GroupValueDisplayTextProperty, ref groupValueDisplayText, value); }
        }
        public GridColumn? Column {
            get { return column; }
            private set { SetAndRaise(ColumnProperty, ref column, value); }
        }
        protected DataGridControl DataGrid { get { return (DataGridControl)DataControl; } }
        /// <summary>
        /// Guards Initialize: OnPropertyChanged ignores IsExpanded changes while the locker is
        /// held, so loading state from a GroupNode does not lead to expand or collapse calls.
        /// </summary>
        private Utils.Locker updateLocker = new Utils.Locker();
        /// <summary>
        /// Data must be a GroupNode, or the cast fails. Level is used as an index into
        /// SortedColumns, so the grouping column for level N is the Nth sorted column. The display
        /// text is requested with the row index found from this container's visible Index, and
        /// base.Initialize runs last, still inside the lock.
        /// </summary>
        protected internal override void Initialize(object? data) {
            updateLocker.DoLockedAction(() => {
                var groupNode = ((GroupNode)data!);
                IsExpanded = groupNode.IsExpanded;
                Level = groupNode.Level;
                Column = (GridColumn)DataGrid.SortedColumns[Level];
                GroupValue = groupNode.GroupValue;                
                GroupValueDisplayText = DataGrid.GetGroupValueDisplayText(DataGrid.GetRowIndexByVisibleRowIndex(Index), Column, groupNode.GroupValue);
                base.Initialize(data);
            });
        }
        protected internal override object Key { get { return Index; } }
        protected internal override ContainerType ContainerType { get { return ContainerType.GroupRow; } }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            base.OnPropertyChanged(change);
            if(change.Property == IsExpandedProperty && !updateLocker.IsLocked)
                ChangeGroupExpanded();
        }
        /// <summary>
        /// Passes the row index from DataController.GetRowIndex(Index), not Index itself, to
        /// ExpandGroupRow or CollapseGroupRow.
        /// </summary>
        private void ChangeGroupExpanded() {
            int rowIndex = DataGrid.DataController.GetRowIndex(Index);
            if(IsExpanded)
                DataGrid?.ExpandGroupRow(rowIndex);
            else
                DataGrid?.CollapseGroupRow(rowIndex);
        }
    }
}
