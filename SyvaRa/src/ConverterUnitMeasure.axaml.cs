/*
 * Converts a level between power units (mW, dBm) and voltage units (V, mV, µV and their dB forms)
 * by passing it through volts. Power units go through P = V²/R with the given resistance, while
 * voltage units ignore it. An unknown unit in either step throws ArgumentException.
 */
using System;

namespace SyvaRa;

public static class ConverterUnitMeasure
{
    public static double Convert(double value, UnitMeasure.Types fromUnit, UnitMeasure.Types toUnit, double resistance)
    {
        var value_V = ConvertToV(value, fromUnit, resistance);

        return ConvertFromV(value_V, toUnit, resistance);
    }

    public static double ConvertToV(double value, UnitMeasure.Types fromUnit, double resistance)
    {
        switch (fromUnit)
        {
            case UnitMeasure.Types.mW:
                // mW is turned into W, and V = √(P·R); for example, 1 mW at 50 Ω gives √0.05 ≈
                // 0.224 V.
                return Math.Sqrt(value / 1000.0 * resistance);
            case UnitMeasure.Types.dB_mW:
                // 10^(x/10) turns dBm into mW, so 0 dBm at 50 Ω also gives ≈ 0.224 V.
                return Math.Sqrt(Math.Pow(10, value / 10.0) * resistance / 1000.0);
            case UnitMeasure.Types.V:
                return value;
            case UnitMeasure.Types.mV:
                return value / 1000.0;
            case UnitMeasure.Types.mkV:
                return value / 1000000.0;
            case UnitMeasure.Types.dB_V:
                // Voltage decibels use 20·log: 20 dBV gives 10 V, and the mV and µV forms divide
                // the result by 1000 and 10⁶.
                return Math.Pow(10, value / 20.0);
            case UnitMeasure.Types.dB_mV:
                return Math.Pow(10, value / 20.0) / 1000.0;
            case UnitMeasure.Types.dB_mkV:
                return Math.Pow(10, value / 20.0) / 1000000.0;

            default:
                throw new ArgumentException("Неподдерживаемая единица измерения");
        }
    }

    /// <summary>
    /// Despite its name, fromUnit is the target unit here; Convert passes toUnit.
    /// </summary>
    public static double ConvertFromV(double value_V, UnitMeasure.Types fromUnit, double resistance)
    {
        switch (fromUnit)
        {
            case UnitMeasure.Types.mW:
                return value_V * value_V / resistance * 1000.0;
            case UnitMeasure.Types.dB_mW:
                // A zero voltage makes Math.Log10 return negative infinity rather than throw; a
                // negative one gives NaN.
                return 10 * Math.Log10(value_V * value_V / resistance * 1000.0);
            case UnitMeasure.Types.V:
                return value_V;
            case UnitMeasure.Types.mV:
                return value_V * 1000.0;
            case UnitMeasure.Types.mkV:
                return value_V * 1000000.0;
            case UnitMeasure.Types.dB_V:
                return 20.0 * Math.Log10(value_V);
            case UnitMeasure.Types.dB_mV:
                return 20.0 * Math.Log10(value_V * 1000.0);
            case UnitMeasure.Types.dB_mkV:
                return 20.0 * Math.Log10(value_V * 1000000.0);

            default:
                throw new ArgumentException("Неподдерживаемая единица измерения");
        }
    }
}
