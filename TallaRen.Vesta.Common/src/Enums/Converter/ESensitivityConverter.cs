/*
 * Maps ESensitivity to and from the text digits "0" to "3", from Min to Max.
 */
using System;

namespace TallaRen.Vesta.Common.Enums.Converter;

public static class ESensitivityConverter
{
    /// <summary>
    /// Unknown or null text falls back to MiddleMax ("2"), not Min.
    /// </summary>
    public static ESensitivity GetStateEnum(string sensitivity)
    {
        return sensitivity switch
        {
            "0" => ESensitivity.Min,
            "1" => ESensitivity.MiddleMin,
            "2" => ESensitivity.MiddleMax,
            "3" => ESensitivity.Max,
            _ => ESensitivity.MiddleMax
        };
    }

    /// <summary>
    /// Null writes "2", the same default that GetStateEnum uses, so a missing value reads back as
    /// MiddleMax. An undefined enum value throws.
    /// </summary>
    public static string GetStateString(ESensitivity? sensitivity)
    {
        return sensitivity switch
        {
            ESensitivity.Min => "0",
            ESensitivity.MiddleMin => "1",
            ESensitivity.MiddleMax => "2",
            ESensitivity.Max => "3",
            null => "2",
            _ => throw new ArgumentOutOfRangeException(nameof(sensitivity), sensitivity, null)
        };
    }
}
