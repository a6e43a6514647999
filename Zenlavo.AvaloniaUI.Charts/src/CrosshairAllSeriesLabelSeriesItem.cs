/*
 * Models one series row in the crosshair label: name, an optional series-level marker brush,
 * underlying data text and one value item per member type. UpdateData decides the series-level
 * marker first and then gives each value item the opposite marker flag. A label with a single
 * color therefore shows one marker beside the series name, and otherwise each value shows its own.
 * Value items are reused, appended and trimmed in order.
 */
using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using Zenlavo.AvaloniaUI.Charts.Native;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Charts
{
	public partial class CrosshairAllSeriesLabelSeriesItem : ObservableObject
	{
		[ObservableProperty]
		string seriesName = string.Empty;
		[ObservableProperty]
		bool isSingleValue;
		[ObservableProperty]
		bool showMarker;
		[ObservableProperty]
		SolidColorBrush color;
		public bool HasUnderlyingData => UnderlyingData != null;
		[ObservableProperty]
		[NotifyPropertyChangedFor(nameof(HasUnderlyingData))]
		string underlyingData;
		public string UnderlyingDataPrefix { get; private set; } = string.Empty;
		public ObservableCollection<CrosshairAllSeriesLabelSeriesValueItem> ValueItems { get; } = [];
		internal CrosshairAllSeriesLabelSeriesItem(CrosshairSeriesLabel seriesLabel, IEnumerable<SeriesDataMemberType> types, bool isSingleValueMode)
		{
			UpdateData(seriesLabel, types, isSingleValueMode);
		}
		internal void UpdateData(CrosshairSeriesLabel seriesLabel, IEnumerable<SeriesDataMemberType> types, bool isSingleValueMode)
		{
			SeriesName = seriesLabel.Series.ActualSeriesName;
			// With a single color the series gets a brush and marker; without one Color is null
			// and the marker is hidden.
			var singleColor = seriesLabel.GetSingleColor();
			if (singleColor.HasValue)
			{
				Color = new SolidColorBrush(singleColor.Value);
				ShowMarker = true;
			}
			else
			{
				Color = null;
				ShowMarker = false;
			}
			IsSingleValue = isSingleValueMode;
			var valueIndex = 0;
			foreach (var type in types)
			{
				if (valueIndex < ValueItems.Count)
					ValueItems[valueIndex].UpdateData(seriesLabel, type, !ShowMarker);
				else
					ValueItems.Add(new CrosshairAllSeriesLabelSeriesValueItem(seriesLabel, type, !ShowMarker));
				valueIndex++;
			}
			while (ValueItems.Count > valueIndex)
				ValueItems.RemoveAt(ValueItems.Count - 1);
			UnderlyingData = seriesLabel.UnderlyingData;
			// Plain property with no change notification, so a binding sees a new prefix only when
			// it reads again.
			UnderlyingDataPrefix = seriesLabel.Series.DataAdapter.GetUnderlyingDataPrefix();
			// The generated setter raises IsSingleValue only when the value changes; this call
			// raises it even when it stayed the same.
			OnPropertyChanged(nameof(IsSingleValue));
		}
	}
}
