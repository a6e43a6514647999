/*
 * The contract through which a chart series reads its data: a point count, a sortedness flag,
 * scale types per axis, typed accessors by index and member, and a change event. Two default
 * methods supply label prefixes.
 */
using System;
using System.Collections.Generic;
using Zenlavo.AvaloniaUI.Charts.Localization;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts;

public interface ISeriesDataAdapter {
    int ItemCount { get; }
    bool IsDataSorted { get; }
    
    event SeriesDataAdapterDataChangedEventHandler DataChanged;
    
    Dictionary<AxisType, ScaleType> GetScaleTypes();
    double GetNumericalValue(int index, SeriesDataMemberType dataMember);
    DateTime GetDateTimeValue(int index, SeriesDataMemberType dataMember);
    TimeSpan GetTimeSpanValue(int index, SeriesDataMemberType dataMember);
    string GetQualitativeValue(int index, SeriesDataMemberType dataMember);
    string GetUnderlyingData(int index);

    public string GetDataMemberPrefix(SeriesDataMemberType dataMember) {
        return dataMember.GetPrefix();
    }

    /// <summary>
    /// Default interface members can only be called through an ISeriesDataAdapter reference unless
    /// a class implements them itself.
    /// </summary>
    public string GetUnderlyingDataPrefix() {
        return ControlResources.CrosshairUnderlyingDataPrefix;
    }
}
