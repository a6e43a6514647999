/*
 * Performs the same two-step conversion through volts as the other converter, but over the
 * TypeUnitMeasure enum. A value is first turned into volts, using resistance only for mW and dBm,
 * and then into the target unit. An unsupported unit throws ArgumentException.
 */
using System;

namespace SyvaRa;

public static class ConverterUnitsMeasure
{
    public static double Convert(double value, TypeUnitMeasure fromUnit, TypeUnitMeasure toUnit, double resistance)
    {
        var value_V = ConvertToV(value, fromUnit, resistance);

        return ConvertFromV(value_V, toUnit, resistance);
    }

    public static double ConvertToV(double value, TypeUnitMeasure fromUnit, double resistance)
    {
        switch (fromUnit)
        {
            case TypeUnitMeasure.mW:
                // The power is turned into watts, then V = √(P·R): 2 mW at 50 Ω gives √0.1 ≈ 0.316
                // V.
                return Math.Sqrt(value / 1000.0 * resistance);
            case TypeUnitMeasure.dB_mW:
                // 3 dBm is about 2 mW, so at 50 Ω it also gives ≈ 0.316 V.
                return Math.Sqrt(Math.Pow(10, value / 10.0) * resistance / 1000.0);
            case TypeUnitMeasure.V:
                return value;
            case TypeUnitMeasure.mV:
                return value / 1000.0;
            case TypeUnitMeasure.mkV:
                return value / 1000000.0;
            case TypeUnitMeasure.dB_V:
                // 6 dBV gives about 1.995 V.
                return Math.Pow(10, value / 20.0);
            case TypeUnitMeasure.dB_mV:
                return Math.Pow(10, value / 20.0) / 1000.0;
            case TypeUnitMeasure.dB_mkV:
                return Math.Pow(10, value / 20.0) / 1000000.0;

            default:
                throw new ArgumentException("Неподдерживаемая единица измерения");
        }
    }

    /// <summary>
    /// Here fromUnit names the unit being converted to.
    /// </summary>
    public static double ConvertFromV(double value_V, TypeUnitMeasure fromUnit, double resistance)
    {
        switch (fromUnit)
        {
            case TypeUnitMeasure.mW:
                return value_V * value_V / resistance * 1000.0;
            case TypeUnitMeasure.dB_mW:
                // When value_V is zero the logarithm is negative infinity.
                return 10 * Math.Log10(value_V * value_V / resistance * 1000.0);
            case TypeUnitMeasure.V:
                return value_V;
            case TypeUnitMeasure.mV:
                return value_V * 1000.0;
            case TypeUnitMeasure.mkV:
                return value_V * 1000000.0;
            case TypeUnitMeasure.dB_V:
                // 0.5 V gives about −6.02 dBV.
                return 20.0 * Math.Log10(value_V);
            case TypeUnitMeasure.dB_mV:
                return 20.0 * Math.Log10(value_V * 1000.0);
            case TypeUnitMeasure.dB_mkV:
                return 20.0 * Math.Log10(value_V * 1000000.0);

            default:
                throw new ArgumentException("Неподдерживаемая единица измерения");
        }
    }
}
