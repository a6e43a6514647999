using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Charts.Native {
	public class CrosshairSeriesData {
		readonly Dictionary<SeriesDataMemberType, double> values;
		readonly Dictionary<SeriesDataMemberType, double> realValues;
		readonly string underlyingData;

		/// <summary>
		/// Gets the values to be displayed in a crosshair panel.
		/// The <see cref="SeriesDataMemberType.Argument"/> value in the returned dictionary specifies the position of a crosshair label along X-axis.
		/// </summary>
		public Dictionary<SeriesDataMemberType, double> Values { get { return values; } }
		/// <summary>
		/// Gets the real values to be displayed in a crosshair panel.
		/// </summary>
		public Dictionary<SeriesDataMemberType, double> RealValues { get { return realValues; } }

		public string UnderlyingData { get { return underlyingData; } }

		/// <summary>
		/// An empty Values dictionary tells callers that no point was found.
		/// </summary>
		public CrosshairSeriesData() : this(new Dictionary<SeriesDataMemberType, double>(), null) {
		}
		
		/// <summary>
		/// When no separate real values are given, the same dictionary is used for both display and
		/// real values.
		/// </summary>
		public CrosshairSeriesData(Dictionary<SeriesDataMemberType, double> values, string underlyingData) : 
				this(values, values, underlyingData) {
		}

		public CrosshairSeriesData(Dictionary<SeriesDataMemberType, double> values, Dictionary<SeriesDataMemberType, double> realValues, string underlyingData) {
			this.values = values;
			this.realValues = realValues;
			this.underlyingData = underlyingData;
		}

	}
}
