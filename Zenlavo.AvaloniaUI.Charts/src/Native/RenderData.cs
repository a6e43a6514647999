/*
 * Holds what a painter draws: argument X values, one or more equally long value lists and index
 * intervals. The factories build it from refined series data in sorted order, in user order, or as
 * just the first and last point.
 */
namespace Zenlavo.AvaloniaUI.Charts.Native;


public sealed class RenderData
{
    public static RenderData CreateSortedXY(SeriesInteraction interaction, RefinedDataContainer data, SeriesDataMemberType valueType = SeriesDataMemberType.Value) {
        var intervals = interaction.GetSortedIntervals(data);
        var values = new List<IList<double>> { data.SortedData[valueType] };
        return new RenderData(data.SortedData[SeriesDataMemberType.Argument], values, intervals, true);
    }

    public static RenderData CreateUserXY(RefinedDataContainer data, SeriesDataMemberType valueType = SeriesDataMemberType.Value) {
        var intervals = data.UserIntervals;
        var values = new List<IList<double>> { data.UserData[valueType] };
        return new RenderData(data.UserData[SeriesDataMemberType.Argument], values, intervals, false);
    }

    /// <summary>
    /// Keeps only the first and last user point with one interval (0, 1), marked sorted; First and
    /// Last throw on empty data.
    /// </summary>
    public static RenderData CreateMinMax(RefinedDataContainer data, SeriesDataMemberType valueType = SeriesDataMemberType.Value) {
        var arguments = new List<double>();
        arguments.Add(data.UserData[SeriesDataMemberType.Argument].First());
        arguments.Add(data.UserData[SeriesDataMemberType.Argument].Last());
        var values = new List<IList<double>> { new List<double> { data.UserData[valueType].First(), data.UserData[valueType].Last() } };
        var intervals = new List<(int start, int end)> { (0, 1) };
        return new RenderData(arguments, values, intervals, true);
    }

    public bool IsSorted { get; }
    public int Count => Arguments.Count;


    // argument X
    // optionally multiple value Y
    public IList<double> Arguments { get; }
    public List<IList<double>> Values { get; }

    /// <summary>
    /// Pairs of start and end indices into Arguments; the painters loop over them inclusive of the
    /// end.
    /// </summary>
    public IList<(int start, int end)> Intervals { get; }


    /// <summary>
    /// Throws ArgumentException when there is no value list or any list's length differs from the
    /// argument count. The lists are stored as given, and Values stays a List so AddZeroValues can
    /// append later.
    /// </summary>
    public RenderData(IList<double> arguments, List<IList<double>> values, IList<(int start, int end)> intervals, bool isSorted) {
        if(values.Count == 0)
            throw new ArgumentException();
        foreach(var v in values)
            if(v.Count != arguments.Count)
                throw new ArgumentException();
        Arguments = arguments;
        Values = values;
        Intervals = intervals;
        IsSorted = isSorted;
    }
}
