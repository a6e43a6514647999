/*
 * Defines the fixed set of detector modes as instances, each pairing an enum value with a display
 * name. The private constructor limits instances to the five static fields.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;

namespace SolriTra;

public partial class TypeDetector : ObservableObject
{
    public enum Types
    {
        Peak, MinPeak, RMS, Average, Sample
    }
    public Types Type;
    [ObservableProperty]
    string name;
    private TypeDetector(Types type, string name)
    {
        Type = type;
        Name = name;
    }

    public static TypeDetector Peak = new TypeDetector(Types.Peak, "Peak");
    public static TypeDetector MinPeak = new TypeDetector(Types.MinPeak, "MinPeak");
    public static TypeDetector RMS = new TypeDetector(Types.RMS, "RMS");
    public static TypeDetector Average = new TypeDetector(Types.Average, "Average");
    public static TypeDetector Sample = new TypeDetector(Types.Sample, "Sample");
}
