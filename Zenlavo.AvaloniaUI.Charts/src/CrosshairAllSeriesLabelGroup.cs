/*
 * Builds the crosshair label section for one argument from a grouping of series labels keyed by
 * the raw and formatted argument. UpdateData copies the key into Argument and FormattedArgument
 * and maintains one series item per label in grouping order. It updates existing items in place,
 * appends new ones and removes any left over, so a bound list sees edits rather than a full
 * rebuild.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Zenlavo.AvaloniaUI.Charts.Native;
using System.Collections.ObjectModel;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Charts
{
	public partial class CrosshairAllSeriesLabelGroup : ObservableObject
	{
		[ObservableProperty]
		object argument;
		public string ArgumentPrefix { get; private set; } = string.Empty;
		[ObservableProperty]
		string formattedArgument = string.Empty;
		public ObservableCollection<CrosshairAllSeriesLabelSeriesItem> SeriesItems { get; } = [];
		internal CrosshairAllSeriesLabelGroup(IGrouping<(object argument, string formattedArgument), CrosshairSeriesLabel> groupByArgument)
		{
			UpdateData(groupByArgument);
		}
		internal void UpdateData(IGrouping<(object argument, string formattedArgument), CrosshairSeriesLabel> groupByArgument)
		{
			Argument = groupByArgument.Key.argument;
			FormattedArgument = groupByArgument.Key.formattedArgument;
			// Only the first label's series decides the argument prefix for the whole group.
			ArgumentPrefix = groupByArgument.First().Series.DataAdapter.GetDataMemberPrefix(SeriesDataMemberType.Argument);
			// True only when every label has exactly one entry in Values and blank or null
			// underlying data; with two labels of one value each it is true, and one label with
			// two values makes it false.
			var commonValueMode = groupByArgument.All(label => label.Values.Count == 1 && string.IsNullOrWhiteSpace(label.UnderlyingData));
			var seriesIndex = 0;
			foreach (var label in groupByArgument)
			{
				// The argument is shown once at group level, so each series item gets only its
				// non-argument member types.
				var types = label.Values.Keys.Where(key => key != SeriesDataMemberType.Argument);
				if (seriesIndex < SeriesItems.Count)
					SeriesItems[seriesIndex].UpdateData(label, types, commonValueMode);
				else
					SeriesItems.Add(new CrosshairAllSeriesLabelSeriesItem(label, types, commonValueMode));
				seriesIndex++;
			}
			// Trims from the end so items that were reused keep their positions.
			while (SeriesItems.Count > seriesIndex)
				SeriesItems.RemoveAt(SeriesItems.Count - 1);
		}
	}
}
