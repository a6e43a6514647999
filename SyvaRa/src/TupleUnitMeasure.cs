/*
 * Holds a fixed catalogue of measurement units, each a Tuple whose Item1 is a TypeUnitMeasure
 * value and whose Item2 is the Russian label shown for it; the struct has no instance data and is
 * used only through its static properties.
 */
using Avalonia.Controls;
using System;

namespace SyvaRa
{
    public struct TupleUnitMeasure
    {
        /// <summary>
        /// Each property is initialised once, when the type is first used, and the private setter
        /// lets only this struct replace it, so every read returns the same Tuple instance.
        /// </summary>
        public static Tuple<TypeUnitMeasure, string> dB_mW { get; private set; } = new Tuple<TypeUnitMeasure, string>(TypeUnitMeasure.dB_mW, "дБ(мВт)");

        public static Tuple<TypeUnitMeasure, string> mW { get; private set; } = new Tuple<TypeUnitMeasure, string>(TypeUnitMeasure.mW, "мВт");
        public static Tuple<TypeUnitMeasure, string> dB_mkV { get; private set; } = new Tuple<TypeUnitMeasure, string>(TypeUnitMeasure.dB_mkV, "дБ(мкВ)");

        public static Tuple<TypeUnitMeasure, string> mkV { get; private set; } = new Tuple<TypeUnitMeasure, string>(TypeUnitMeasure.mkV, "мкВ");
        public static Tuple<TypeUnitMeasure, string> dB_mV { get; private set; } = new Tuple<TypeUnitMeasure, string>(TypeUnitMeasure.dB_mV, "дБ(мВ)");

        public static Tuple<TypeUnitMeasure, string> mV { get; private set; } = new Tuple<TypeUnitMeasure, string>(TypeUnitMeasure.mV, "мВ");

        public static Tuple<TypeUnitMeasure, string> V { get; private set; } = new Tuple<TypeUnitMeasure, string>(TypeUnitMeasure.V, "В");

        public static Tuple<TypeUnitMeasure, string> Pa { get; private set; } = new Tuple<TypeUnitMeasure, string>(TypeUnitMeasure.Pa, "Па");
        /// <summary>
        /// The decibel labels carry their reference level, as here 20 мкПа for sound pressure,
        /// while the linear units show only the unit itself.
        /// </summary>
        public static Tuple<TypeUnitMeasure, string> dB_Pa { get; private set; } = new Tuple<TypeUnitMeasure, string>(TypeUnitMeasure.dB_Pa, "дБ(20 мкПа)");

        public static Tuple<TypeUnitMeasure, string> m_c2 { get; private set; } = new Tuple<TypeUnitMeasure, string>(TypeUnitMeasure.m_c2, "м/с^2");
        public static Tuple<TypeUnitMeasure, string> dB_m_c2 { get; private set; } = new Tuple<TypeUnitMeasure, string>(TypeUnitMeasure.dB_m_c2, "дБ(10^-6 м/с^2)");

    }

}
