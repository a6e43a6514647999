/*
 * Maps threshold levels to and from their integer codes, and throws ArgumentOutOfRangeException in
 * either direction for any code or level outside the three known pairs.
 */
using System;

namespace TallaRen.Vesta.Common.Enums.Converter;

public static class EThresholdLevelConverter
{
    /// <summary>
    /// The codes run opposite to the names: Min is the largest code (144) and Max is 0.
    /// </summary>
    private const int MinValue = 144;
    private const int MeanValue = 80;
    private const int MaxValue = 0;

    /// <summary>
    /// Only the three exact codes match; 100, for example, throws.
    /// </summary>
    public static EThresholdLevel GetThresholdLevelEnum(int value)
    {
        return value switch
        {
            MeanValue => EThresholdLevel.Mean,
            MaxValue => EThresholdLevel.Max,
            MinValue => EThresholdLevel.Min,
            _ => throw new ArgumentOutOfRangeException(nameof(value), value, null)
        };
    }

    public static int GetThresholdLevelInt(EThresholdLevel thresholdLevel)
    {
        return thresholdLevel switch
        {
            EThresholdLevel.Min => MinValue,
            EThresholdLevel.Mean => MeanValue,
            EThresholdLevel.Max => MaxValue,
            _ => throw new ArgumentOutOfRangeException(nameof(thresholdLevel), thresholdLevel, null)
        };
    }
}
