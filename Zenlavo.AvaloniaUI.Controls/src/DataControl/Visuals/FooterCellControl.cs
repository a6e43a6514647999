/*
 * Shows one footer summary cell. The control's DataContext must be a FooterCellData, which
 * Initialize fills with the column and which turns summary tuples into multi-line DisplayValue
 * text and raises PropertyChanged. The column's data control drives the cell through ICellControl:
 * UpdateContainerProperties caches whether the cell counts as last, and
 * UpdateVerticalLineVisibility then reads that cache, so the two must run in that order. Alignment
 * and vertical-line visibility are read-only direct properties that only code inside the assembly
 * can set.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Mixins;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Avalonia.Media;
using System;
using System.ComponentModel;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals {
    public class FooterCellControl : TemplatedControl, ICellControl {
        public static readonly DirectProperty<FooterCellControl, bool> IsVerticalLineVisibleProperty =
            AvaloniaProperty.RegisterDirect<FooterCellControl, bool>(nameof(IsVerticalLineVisible),
                o => o.IsVerticalLineVisible, null, default(bool), BindingMode.OneWay);

        /// <summary>
        /// Casts DataContext, so the data context must already be a FooterCellData when Initialize
        /// or the ICellControl methods run.
        /// </summary>
        private FooterCellData CellData { get { return (FooterCellData)DataContext; } }

        /// <summary>
        /// isLast is written by UpdateContainerProperties and read only by
        /// UpdateVerticalLineVisibility; isVerticalLineVisible backs the direct property.
        /// </summary>
        bool isLast, isVerticalLineVisible;

        ColumnBase GetColumn() {
            return CellData.Column;
        }
        protected internal virtual void Initialize(ColumnBase column) {
            CellData.Column = column;
            // Alignment follows the column's data type through
            // ColumnBase.GetDefaultHorizontalContentAlignment, and SetAndRaise notifies bindings
            // only when the value changes.
            HorizontalContentAlignment = ColumnBase.GetDefaultHorizontalContentAlignment(column.DataType);
        }

        public static readonly DirectProperty<FooterCellControl, HorizontalAlignment> HorizontalContentAlignmentProperty =
            AvaloniaProperty.RegisterDirect<FooterCellControl, HorizontalAlignment>(nameof(HorizontalContentAlignment),
            o => o.HorizontalContentAlignment, null, default(HorizontalAlignment), BindingMode.OneWay);

        HorizontalAlignment horizontalContentAlignment;
        public HorizontalAlignment HorizontalContentAlignment {
            get { return horizontalContentAlignment; }
            internal set { SetAndRaise(HorizontalContentAlignmentProperty, ref horizontalContentAlignment, value); }
        }

        public bool IsVerticalLineVisible {
            get { return isVerticalLineVisible; }
            internal set { SetAndRaise(IsVerticalLineVisibleProperty, ref isVerticalLineVisible, value); }
        }

        bool ICellControl.IsAutoWidth { get { return false; } }

        void ICellControl.UpdateAdditionalElements() {
        }
        void ICellControl.UpdateContainerProperties(int index) {
            ColumnBase column = GetColumn();
            // Until Initialize sets a column, isLast keeps its previous value.
            if(column == null) return;
            // A fixed column counts as last whenever it is the last column. A scrolling last
            // column counts only when star columns fill the width or right fixed columns take
            // space. For example, a last scrolling column with no star columns and a
            // FixedRightColumnWidthCore of 0 gives isLast false, so its vertical line stays shown.
            if(column.FixedMode != FixedMode.None) {
                isLast = column.IsLast;
                return;
            }
            isLast = column.IsLast && (column.DataControl.HasStarColumns || column.DataControl.FixedRightColumnWidthCore > 0);
        }
        void ICellControl.UpdateVerticalLineVisibility() {
            ColumnBase column = GetColumn();
            // Uses the isLast cached by the previous UpdateContainerProperties call.
            IsVerticalLineVisible = column.DataControl.ShowVerticalLinesCore && !isLast;
        }
    }

    public class FooterCellData : INotifyPropertyChanged {
        string displayValue = string.Empty;
        private ColumnBase column;

        public ColumnBase Column {
            get => column;
            set => column = value;
        }

        public string DisplayValue {
            get { return displayValue; }
            set {
                // Skips the notification when the text is unchanged.
                if(Equals(displayValue, value))
                    return;
                displayValue = value;
                NotifyPropertyChanged(nameof(DisplayValue));
            }
        }

        public FooterCellData() {
        }

        public void UpdateValue((SummaryItemType, object, string)[] values) {
            // Each (type, value, name) tuple becomes one line. With an empty name, (Sum, 42, "")
            // gives "Sum=42"; with a name, (Count, 5, "Orders") gives "Count of Orders is 5". An
            // empty array yields an empty string.
            DisplayValue = string.Join(Environment.NewLine,
                values.Select(x => {
                    return string.IsNullOrEmpty(x.Item3) ? string.Format(FormatShort(x.Item1), x.Item2) : string.Format(FormatLong(x.Item1), x.Item3, x.Item2);
                }));
        }

        static string FormatShort(SummaryItemType sumType) {
            string result;
            switch(sumType) {
                case SummaryItemType.Average:
                    result = "Avg={0}";
                    break;
                case SummaryItemType.Count:
                    result = "Count={0}";
                    break;
                case SummaryItemType.Max:
                    result = "Max={0}";
                    break;
                case SummaryItemType.Min:
                    result = "Min={0}";
                    break;
                case SummaryItemType.Sum:
                    result = "Sum={0}";
                    break;
                // An unknown type gives an empty format, so string.Format produces an empty line
                // for it.
                default:
                    result = string.Empty;
                    break;
            }
            return result;
        }
        private static string FormatLong(SummaryItemType sumType) {
            string result;
            switch(sumType) {
                case SummaryItemType.Average:
                    result = "Avg of {0} is {1}";
                    break;
                case SummaryItemType.Count:
                    result = "Count of {0} is {1}";
                    break;
                case SummaryItemType.Max:
                    result = "Max of {0} is {1}";
                    break;
                case SummaryItemType.Min:
                    result = "Min of {0} is {1}";
                    break;
                case SummaryItemType.Sum:
                    result = "Sum of {0} is {1}";
                    break;
                default:
                    result = string.Empty;
                    break;
            }
            return result;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        void NotifyPropertyChanged(string propertyName) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
