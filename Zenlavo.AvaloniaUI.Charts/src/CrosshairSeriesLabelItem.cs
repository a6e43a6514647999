/*
 * These view models describe one crosshair label row per series, each with a collection of value
 * rows, one per data member. CrosshairSeriesLabelItem.UpdateData copies the series name and the
 * formatted argument, and can sort the member types by value. It then reuses, appends or trims
 * CrosshairSeriesLabelSeriesValueItem entries in the same way the parent list is kept. The marker
 * colour sits on the series row when the label reports a single colour, and on each value row
 * otherwise. Change notifications come from the properties generated for the [ObservableProperty]
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Avalonia.Media;
// CommunityToolkit's attributes, so the properties get generated (Zenlavo.AvaloniaUI.Controls's kit has markers of the same names).
using ObservablePropertyAttribute = CommunityToolkit.Mvvm.ComponentModel.ObservablePropertyAttribute;
using NotifyPropertyChangedForAttribute = CommunityToolkit.Mvvm.ComponentModel.NotifyPropertyChangedForAttribute;
using Zenlavo.AvaloniaUI.Charts.Native;
using Zenlavo.Common.Contracts.Internal.Mvvm;

namespace Zenlavo.AvaloniaUI.Charts {
    public partial class CrosshairSeriesLabelSeriesValueItem : ViewModelBase {
        public string ValuePrefix { get; private set; } = string.Empty;
        internal CrosshairSeriesLabelSeriesValueItem(CrosshairSeriesLabel seriesLabel, SeriesDataMemberType valueType, bool showMarker) {
            UpdateData(seriesLabel, valueType, showMarker);
        }

        protected internal virtual void UpdateData(CrosshairSeriesLabel seriesLabel, SeriesDataMemberType newValueType, bool newShowMarker) {
            // ValuePrefix is a plain property; it is announced through the ValueType change
            // notification declared on that field, so it is set first.
            ValuePrefix = seriesLabel.Series.DataAdapter.GetDataMemberPrefix(newValueType);
            ValueType = newValueType;
            ShowMarker = newShowMarker;
            CrosshairSeriesLabelValue value = seriesLabel.Values[newValueType];
            if(ShowMarker) {
                // A new brush is created only when the colour differs, so an unchanged colour
                // keeps the same brush instance and raises no change notification.
                if(Color == null || Color.Color != value.Color) {
                    Color = new SolidColorBrush(value.Color);
                }
            }
            else {
                // With no marker there is no brush, and the view has nothing to draw.
                Color = null;
            }
            Value = value.Value;
            // The text is formatted by the Y axis from the refined value, while Value keeps the
            // raw value.
            FormattedValue = seriesLabel.AxisY.Data.GetCrosshairText(value.RefinedValue);
        }

        [ObservableProperty]
        private object value;
        [ObservableProperty, NotifyPropertyChangedFor(nameof(ValuePrefix))]
        private SeriesDataMemberType valueType;
        [ObservableProperty]
        private SolidColorBrush color;
        [ObservableProperty]
        private bool showMarker;
        [ObservableProperty]
        private string formattedValue = string.Empty;
    }

    public partial class CrosshairSeriesLabelItem : ViewModelBase {
        internal CrosshairSeriesLabelItem(CrosshairSeriesLabel seriesLabel, IEnumerable<SeriesDataMemberType> types, bool isSingleValueMode, ICrosshairOptions options) {
            UpdateData(seriesLabel, types, isSingleValueMode, options);
        }

        internal void UpdateData(CrosshairSeriesLabel seriesLabel, IEnumerable<SeriesDataMemberType> types, bool isSingleValueMode, ICrosshairOptions options) {
            SeriesName = seriesLabel.Series.ActualSeriesName;
            Argument = seriesLabel.Argument;
            // The argument is formatted by the X axis from the refined argument, and Argument
            // keeps the raw one.
            FormattedArgument = seriesLabel.AxisX.Data.GetCrosshairText(seriesLabel.RefinedArgument);
            ArgumentPrefix = seriesLabel.Series.DataAdapter.GetDataMemberPrefix(SeriesDataMemberType.Argument);
            IsSingleValue = isSingleValueMode;
            int viewModelItemIndex = 0;
            if(options.SeriesLabelItemSortMode == CrosshairSeriesLabelItemSortMode.ByValue) {
                List<SeriesDataMemberType> list = types.ToList();
                // Sorts member types by refined value in descending order; for example, Open=5 and
                // Close=9 become Close, then Open.
                list.Sort((l, r) => seriesLabel.Values[r].RefinedValue.CompareTo(seriesLabel.Values[l].RefinedValue));
                types = list;
            }
            Avalonia.Media.Color? singleColor = seriesLabel.GetSingleColor();
            // This must be set before the loop, because each value row receives !ShowMarker to
            // decide whether it shows its own marker.
            ShowMarker = singleColor != null;
            foreach(SeriesDataMemberType type in types) {
                if(viewModelItemIndex < ValueItems.Count) {
                    // A value item gets its own marker only while the series row has none.
                    ValueItems[viewModelItemIndex].UpdateData(seriesLabel, type, !ShowMarker);
                }
                else {
                    ValueItems.Add(new CrosshairSeriesLabelSeriesValueItem(seriesLabel, type, !ShowMarker));
                }
                ++viewModelItemIndex;
            }
            // The row colour is the label's single colour when there is one. With exactly one
            // value row, the row borrows that row's brush but ShowMarker stays false. With zero or
            // several value rows, the row has no colour.
            if(singleColor != null) {
                Color = new SolidColorBrush(singleColor.Value);
                ShowMarker = true;
            }
            else if(viewModelItemIndex == 1) {
                Color = ValueItems[0].Color;
            }
            else {
                Color = null;
            }
            // Removes value rows left over from an earlier update that had more members.
            while(ValueItems.Count > viewModelItemIndex) {
                ValueItems.RemoveAt(ValueItems.Count - 1);
            }
            UnderlyingData = seriesLabel.UnderlyingData;
            UnderlyingDataPrefix = seriesLabel.Series.DataAdapter.GetUnderlyingDataPrefix();
            // Raises IsSingleValue on every update, even when the generated setter saw no change.
            OnPropertyChanged(nameof(IsSingleValue));
        }
        /// <summary>
        /// Change is announced through the NotifyPropertyChangedFor attribute on the underlyingData
        /// field.
        /// </summary>
        public bool HasUnderlyingData => UnderlyingData is not null;

        public ObservableCollection<CrosshairSeriesLabelSeriesValueItem> ValueItems { get; } = new ObservableCollection<CrosshairSeriesLabelSeriesValueItem>();
        [ObservableProperty]
        private string seriesName = string.Empty;
        [ObservableProperty]
        private bool isSingleValue;
        [ObservableProperty]
        private bool showMarker;
        [ObservableProperty]
        private SolidColorBrush color;
        /// <summary>
        /// These are plain properties without their own change notification; they are assigned only
        /// inside UpdateData.
        /// </summary>
        public string UnderlyingDataPrefix { get; private set; } = string.Empty;
        public string ArgumentPrefix { get; private set; } = string.Empty;
        [ObservableProperty]
        private object argument;
        [ObservableProperty]
        private string formattedArgument = string.Empty;
        [ObservableProperty, NotifyPropertyChangedFor(nameof(HasUnderlyingData))]
        private string underlyingData;
    }
}
