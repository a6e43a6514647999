/*
 * Defines the fixed set of symmetric input voltage ranges, each pairing an enum value with a
 * display name and minimum and maximum bounds.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;

namespace SolriTra;

public partial class LimitRange : ObservableObject
{
    public enum Types
    {
        _0_1,//-0.1/+0.1
        _0_316,//-0.316/+0.316
        _1,//-1/+1
        _3_16,//-3.16/+3.16
        _10,//-10/+10
        _40,//-40/+40
        _42_4//-42.4/+42.4
    }
    public Types Type;
    [ObservableProperty]
    string name;
    public double Minimum;
    public double Maximum;
    /// <summary>
    /// Builds a range symmetric around zero from one magnitude. For example, 3.16 gives Minimum
    /// -3.16, Maximum 3.16 and the name "±3.16 В". The interpolated number uses the current
    /// culture, so the decimal separator may be a comma.
    /// </summary>
    private LimitRange(Types type, double value)
    {
        Type = type;
        Name = $"±{value} В";
        Minimum = value * -1;
        Maximum = value;
    }

    public static LimitRange _0_1 = new LimitRange(Types._0_1, 0.1);
    public static LimitRange _0_316 = new LimitRange(Types._0_316, 0.316);
    public static LimitRange _1 = new LimitRange(Types._1, 1);
    public static LimitRange _3_16 = new LimitRange(Types._3_16, 3.16);
    public static LimitRange _10 = new LimitRange(Types._10, 10);
    public static LimitRange _40 = new LimitRange(Types._40, 40);
    public static LimitRange _42_4 = new LimitRange(Types._42_4, 42.4);
}
