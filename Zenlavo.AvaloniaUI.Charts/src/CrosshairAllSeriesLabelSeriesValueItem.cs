/*
 * Models one value of one series in the crosshair label: its member type and prefix, the raw
 * value, text formatted by the Y axis, and an optional marker brush. UpdateData reads the entry
 * for the given type from the label's Values.
 */
using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts
{
	public partial class CrosshairAllSeriesLabelSeriesValueItem : ObservableObject
	{
		[ObservableProperty]
		object value;
		[ObservableProperty]
		[NotifyPropertyChangedFor(nameof(ValuePrefix))]
		SeriesDataMemberType valueType;
		public string ValuePrefix { get; private set; } = string.Empty;
		[ObservableProperty]
		SolidColorBrush color;
		[ObservableProperty]
		bool showMarker;
		[ObservableProperty]
		string formattedValue = string.Empty;
		internal CrosshairAllSeriesLabelSeriesValueItem(CrosshairSeriesLabel seriesLabel, SeriesDataMemberType valueType, bool showMarker)
		{
			UpdateData(seriesLabel, valueType, showMarker);
		}
		protected internal virtual void UpdateData(CrosshairSeriesLabel seriesLabel, SeriesDataMemberType newValueType, bool newShowMarker)
		{
			ValuePrefix = seriesLabel.Series.DataAdapter.GetDataMemberPrefix(newValueType);
			ValueType = newValueType;
			ShowMarker = newShowMarker;
			var value = seriesLabel.Values[newValueType];
			if (ShowMarker)
			{
				// The brush is replaced only when absent or a different color, so an unchanged
				// color keeps the same instance and raises no change.
				if (Color == null || Color.Color != value.Color)
					Color = new SolidColorBrush(value.Color);
			}
			else
				Color = null;
			Value = value.Value;
			// Text comes from RefinedValue through the Y axis, not from the raw Value.
			FormattedValue = seriesLabel.AxisY.Data.GetCrosshairText(value.RefinedValue);
		}
	}
}
