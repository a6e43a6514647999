/*
 * Defines the fixed set of frequency resolution steps, each pairing an enum value with a numeric
 * value and a display name in hertz.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;

namespace SolriTra;

public partial class Resolution : ObservableObject
{
    public enum Types
    {
        _0_1,
        _0_2,
        _0_5,
        _1,
        _2,
        _5,
        _10
    }
    public Types Type;
    [ObservableProperty]
    string name;
    public double Value;
    /// <summary>
    /// The name comes from the value with the current culture, so 0.5 may display as "0,5 Гц".
    /// Value keeps the exact double for calculations.
    /// </summary>
    private Resolution(Types type, double value)
    {
        Type = type;
        Name = $"{value} Гц";
        Value = value;
    }

    public static Resolution _0_1 = new Resolution(Types._0_1, 0.1);
    public static Resolution _0_2 = new Resolution(Types._0_2, 0.2);
    public static Resolution _0_5 = new Resolution(Types._0_5, 0.5);
    public static Resolution _1 = new Resolution(Types._1, 1);
    public static Resolution _2 = new Resolution(Types._2, 2);
    public static Resolution _5 = new Resolution(Types._5, 5);
    public static Resolution _10 = new Resolution(Types._10, 10);
}
