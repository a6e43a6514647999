using System;
using System.Collections.Generic;
using System.Linq;
using SyvaRa;

namespace SOLBELIA
{
    /// <summary>
    /// Shared calculations of the LF methods: the HF step of the PDU sweep, column headers of the
    /// result tables and the octave filter (1/1 and 1/3 octave bands of a spectrum).
    /// </summary>
    public static class ToolsMethodLF
    {
        /// <summary>
        /// Automatic HF step of the PDU sweep at frequency (Hz): 1 % of the frequency, so a sweep
        /// from 100 MHz starts in 1 MHz steps and the step grows with the frequency; 0 Hz gives a
        /// step of 0, which the sweep refuses ("Настройте шаг!").
        /// </summary>
        public static double GetStepPDU(double frequency)
        {
            return frequency / 100.0;
        }

        /// <summary>
        /// Header of a level column: its name and the unit, e.g. "с+ш, дБ(мкВ)".
        /// </summary>
        public static string GetHeaderColumn(string name, UnitMeasure unitMeasure)
        {
            return $"{name}, {unitMeasure.Name}";
        }

        /// <summary>
        /// Header of the signal/noise column. Tools.GetSignalAndSNR gives the ratio in dB whatever
        /// the level unit is.
        /// </summary>
        public static string GetHeaderColumnSnr(UnitMeasure unitMeasure)
        {
            return "с/ш, дБ";
        }

        public static class OctaveFilter
        {
            /// <summary>
            /// Input of ApplyFilter: the bands (lower edge, centre, upper edge in Hz), the spectrum
            /// in µV with its resolution, the sensor sensitivities and the unit of the result.
            /// </summary>
            public class OctaveFilterData
            {
                public (double, double, double)[] OctaveRange = Array.Empty<(double, double, double)>();
                public double[] Spectrum_mkV = Array.Empty<double>();
                public double Resolution;
                public double MicrophoneSensitivity;
                public double VibrationSensorSensitivity;
                public UnitMeasure.Types ResultTypeUnits;
            }

            /// <summary>
            /// Band centres and band levels, index-aligned, and the total level.
            /// </summary>
            public class OctaveFilterResult
            {
                public double[] Frequencies = Array.Empty<double>();
                public double[] Values = Array.Empty<double>();
                public double Sum;
            }

            /// <summary>
            /// The levels of the bands data.OctaveRange, calculated as GetOctaveResearchDataNew does.
            /// </summary>
            public static OctaveFilterResult ApplyFilter(OctaveFilterData data)
            {
                var list = data.OctaveRange.Select(r => (Llimit: r.Item1, central: r.Item2, Ulimit: r.Item3)).ToList();
                GetOctaveData(list, data.Spectrum_mkV, data.Resolution, data.MicrophoneSensitivity, data.VibrationSensorSensitivity,
                    data.ResultTypeUnits, out double[] values, out double[] frequencies, out double sum);
                return new OctaveFilterResult { Frequencies = frequencies, Values = values, Sum = sum };
            }

            /// <summary>
            /// Получение 1/1-октавного и 1/3-октавного спектра
            /// </summary>
            /// <param name="spectrum_mkV">Спектр в мкВ или мм/c, гфор2</param>
            /// <param name="resolution">Разрешение по частоте</param>
            /// <param name="microphoneSensitivity">Чувствительность микрофона</param>
            /// <param name="vibrationSensorSensitivity">Чувствительность виброизмерительного преобразователя</param>
            /// <param name="typeListFreqsNoiseMeter">Тип октавного спектра</param>
            /// <param name="typeUnits">Единицы измерения</param>
            /// <param name="dataNoiseMeter">Октавный спектр</param>
            /// <param name="freqs">Центральные частоты, Гц</param>
            /// <param name="sum">Обобщенный уровень</param>
            public static void GetOctaveResearchDataNew(double[] spectrum_mkV, double resolution, double microphoneSensitivity,
                double vibrationSensorSensitivity, TypeListFreqsLF typeListFreqsNoiseMeter, UnitMeasure.Types typeUnits, out double[] dataNoiseMeter, out double[] freqs, out double sum)
            {

                // Band limits and centres in Hz for the octave mode. Each band runs from Llimit to
                // Ulimit around its central frequency.
                var listTreeThirdsOfOctave = new List<(double Llimit, double central, double Ulimit)>()
                {
                    (88,125,177),
                    (177,250,355),
                    (355,500,710),
                    (710,1000,1420),
                    (1420,2000,2840),
                    (2840,4000,5680),
                    (5680,8000,11360),
                };

                // Band limits and centres in Hz for the third-octave mode, 125 Hz to 10 kHz.
                var listTreeThirdsOfOctave2 = new List<(double Llimit, double central, double Ulimit)>()
                {
                    (112,125,141),
                    (141,160,178),
                    (178,200,224),
                    (224,250,282),
                    (282,315,355),
                    (355,400,447),
                    (447,500,562),
                    (562,630,708),
                    (708,800,891),
                    (891,1000,1122),
                    (1122,1250,1413),
                    (1413,1600,1778),
                    (1778,2000,2239),
                    (2239,2500,2818),
                    (2818,3150,3548),
                    (3548,4000,4467),
                    (4467,5000,5623),
                    (5623,6300,7079),
                    (7079,8000,8913),
                    (8913,10000,11220),
                };

                // Only the 1/1-octave type selects the first list. Any other type selects the
                // third-octave list.
                var list = typeListFreqsNoiseMeter == TypeListFreqsLF._1_1_Octave ? listTreeThirdsOfOctave : listTreeThirdsOfOctave2;
                GetOctaveData(list, spectrum_mkV, resolution, microphoneSensitivity, vibrationSensorSensitivity, typeUnits, out dataNoiseMeter, out freqs, out sum);
            }

            /// <summary>
            /// The bands of list (lower edge, centre, upper edge in Hz) from spectrum_mkV: each band is the
            /// root of the summed squares of its bins, converted to typeUnits; sum is the arithmetic total.
            /// Shared by GetOctaveResearchDataNew and ApplyFilter.
            /// </summary>
            static void GetOctaveData(IList<(double Llimit, double central, double Ulimit)> list, double[] spectrum_mkV, double resolution,
                double microphoneSensitivity, double vibrationSensorSensitivity, UnitMeasure.Types typeUnits, out double[] dataNoiseMeter, out double[] freqs, out double sum)
            {
                sum = 0;
                var f = new List<double>();
                var dfs = new List<double>();

                foreach (var el in list)
                {
                    double gfor2 = 0.0;

                    double delta;
                    double s;
                    double s1;
                    double s2;
                        delta = resolution;
                        s = Math.Round(el.central / delta);
                        s1 = Math.Round(el.Llimit / delta);
                        s2 = Math.Round(el.Ulimit / delta);

                    // Bins from round(Llimit/resolution) up to, but not including,
                    // round(Ulimit/resolution) fall in the band. At 1 Hz resolution the 88–177 Hz band
                    // takes bins 88..176. The spectrum must therefore reach bin
                    // round(Ulimit/resolution) − 1 of the last band.
                    for (var j = s1; j < s2; j++)
                    {
                        gfor2 += (spectrum_mkV[(int)j] * spectrum_mkV[(int)j]);
                    }

                    // The band level is the root of the summed squares of its bins. Two bins of 3 and
                    // 4 µV give 5 µV.
                    gfor2 = Math.Sqrt(gfor2);
                    f.Add(el.central);
                    dfs.Add(gfor2);
                    // The total adds the band levels arithmetically, before unit conversion. It is
                    // converted with the same rules as the bands.
                    sum = sum + gfor2;
                }

                freqs = f.ToArray();
                var length = dfs.Count;

                dataNoiseMeter = new double[length];

                // Spectrum values are in µV, so dividing by 1 000 000 gives volts before conversion.
                double value = sum / 1000000;

                switch (typeUnits)
                {
                    // Voltage units and dBV are converted from volts by the shared converter. The
                    // sensor sensitivities are not used for them.
                    case UnitMeasure.Types.mkV:
                    case UnitMeasure.Types.mV:
                    case UnitMeasure.Types.V:
                    case UnitMeasure.Types.dB_V:
                    case UnitMeasure.Types.dB_mV:
                    case UnitMeasure.Types.dB_mkV:
                        sum = ConverterUnitMeasure.ConvertFromV(value, typeUnits, 1); break;
                    case UnitMeasure.Types.Pa:
                        // Volts times 1000 divided by the sensitivity, so the sensitivity is taken in
                        // mV per Pa. 0.05 V at 50 mV/Pa gives 1 Pa.
                        sum = value * 1000 / microphoneSensitivity; break;
                    case UnitMeasure.Types.dB_Pa:
                        // The reference is 2e-5 Pa: 1 Pa gives 20·log10(50000) ≈ 94 dB. A band with no
                        // energy gives log10(0), which is negative infinity.
                        sum = 20 * Math.Log10(value * 1000 / microphoneSensitivity / (2.0 * Math.Pow(10, -5))); break;
                    case UnitMeasure.Types.m_c2:
                        // As for pascals, the sensitivity is taken in mV per m/s².
                        sum = value * 1000 / vibrationSensorSensitivity; break;
                    case UnitMeasure.Types.dB_m_c2:
                        // The reference is 1e-6 m/s². 1 m/s² gives 120 dB. A zero band gives negative
                        // infinity.
                        sum = 20 * Math.Log10(value * 1000 / vibrationSensorSensitivity / (0.000001)); break;
                }

                for (int i = 0; i < length; i++)
                {
                    // Each band is converted from µV to volts exactly as the total is.
                    value = dfs[i] / 1000000;
                    switch (typeUnits)
                    {
                        case UnitMeasure.Types.mkV:
                        case UnitMeasure.Types.mV:
                        case UnitMeasure.Types.V:
                        case UnitMeasure.Types.dB_V:
                        case UnitMeasure.Types.dB_mV:
                        case UnitMeasure.Types.dB_mkV:
                            dataNoiseMeter[i] = ConverterUnitMeasure.ConvertFromV(value, typeUnits, 1); break;
                        case UnitMeasure.Types.Pa:
                            dataNoiseMeter[i] = value * 1000 / microphoneSensitivity; break;
                        case UnitMeasure.Types.dB_Pa:
                            dataNoiseMeter[i] = 20 * Math.Log10(value * 1000 / microphoneSensitivity / (2.0 * Math.Pow(10, -5))); break;
                        case UnitMeasure.Types.m_c2:
                            dataNoiseMeter[i] = value * 1000 / vibrationSensorSensitivity; break;
                        case UnitMeasure.Types.dB_m_c2:
                            dataNoiseMeter[i] = 20 * Math.Log10(value * 1000 / vibrationSensorSensitivity / (0.000001)); break;
                    }
                }
            }
        }
    }
}
