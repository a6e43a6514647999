/*
 * Maps EParity to and from "none", "even" and "odd". Methods and parameters use the names as they
 * stand.
 */
using System;

namespace TallaRen.Vesta.Common.Enums.Converter;

public static class EParityConverter
{
    /// <summary>
    /// Unknown or null text falls back to None. Writing an undefined EParity value throws.
    /// </summary>
    public static EParity GetBaudRateEnum(string baudRate)
    {
        return baudRate switch
        {
            "none" => EParity.None,
            "even" => EParity.Even,
            "odd" => EParity.Odd,
            _ => EParity.None
        };
    }

    public static string GetBaudRateString(EParity baudRate)
    {
        return baudRate switch
        {
            EParity.None => "none",
            EParity.Odd => "odd",
            EParity.Even => "even",
            _ => throw new ArgumentOutOfRangeException(nameof(baudRate), baudRate, null)
        };
    }
}
