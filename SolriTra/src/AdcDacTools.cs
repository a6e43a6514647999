using CommunityToolkit.Mvvm.ComponentModel;
using MathNet.Numerics.IntegralTransforms;
using SyvaRa;
using static SyvaRa.UnitMeasure;
using System;

namespace SolriTra;

/// <summary>
/// ADC/DAC tools
/// </summary>
public static class AdcDacTools
{
    /// <summary>
    /// Load the power units (mW, dB(mW)) are taken across, Ω.
    /// </summary>
    private const double ResistanceOhm = 50;

    /// <summary>
    /// Преобразует осциллограмму в спектр в мкВ
    /// </summary>
    /// <param name="oscillogram_V">[V]</param>
    /// <param name="spectrum_mkV">[uV] Results</param>
    /// <param name="spectrum">Results</param>
    /// <param name="typeUnits">Types measurement units</param>
    /// <param name="microphoneSensitivity_mV_Pa">[mV/Pa] Sensitivity microphone</param>
    /// <param name="vibrationSensorSensitivity">[mV/(m/s^2)] Vibration plate sensor</param>
    public static void OscillogrammaToSpectrum(double[] oscillogram_V, out double[] spectrum_mkV, out double[] spectrum, Types typeUnits, bool isUnitsRMS, double microphoneSensitivity_mV_Pa, double vibrationSensorSensitivity)
    {
        int iNumberTakes = oscillogram_V.Length;
        // Only the first N/2 bins are kept. With an odd N the last bin is dropped.
        int numbersFreqs = iNumberTakes / 2;

        double[] spectrumImaginary = new double[oscillogram_V.Length];
        // The transform runs in place. oscillogram_V is overwritten with the real part, and the
        // caller's array is changed.
        Fourier.Forward(oscillogram_V, spectrumImaginary, FourierOptions.NoScaling);//FFT

        spectrum_mkV = new double[numbersFreqs];//uV
        spectrum = new double[numbersFreqs];

        for (int index = 0; index < numbersFreqs; ++index)
        {
            // Single-sided amplitude is 2|X|/N. A 1 V peak sine on a bin with N = 8192 gives |X| =
            // 4096 and an amplitude of 1.0, or about 0.707 as RMS.
            double rvalue = 2 * Math.Sqrt(oscillogram_V[index] * oscillogram_V[index] + spectrumImaginary[index] * spectrumImaginary[index]) / iNumberTakes;

            if (isUnitsRMS) rvalue /= Math.Sqrt(2);

            spectrum_mkV[index] = rvalue * 1E6;

            switch (typeUnits)
            {
                case Types.mkV:
                case Types.mV:
                case Types.V:
                case Types.dB_mkV:
                case Types.dB_mV:
                case Types.dB_V:
                case Types.mW:
                case Types.dB_mW:
                    spectrum[index] = ConverterUnitMeasure.ConvertFromV(rvalue, typeUnits, ResistanceOhm);
                    break;
                case Types.Pa:
                    // mV divided by mV/Pa gives Pa. A zero sensitivity yields infinity.
                    spectrum[index] = rvalue * 1000 / microphoneSensitivity_mV_Pa;
                    break;
                case Types.dB_Pa:
                    // dB re 20 µPa, so 1 Pa gives about 94 dB.
                    spectrum[index] = 20 * Math.Log10(rvalue * 1000 / microphoneSensitivity_mV_Pa / (2 * Math.Pow(10, -5)));
                    break;
                case Types.m_c2:
                    spectrum[index] = rvalue * 1000 / vibrationSensorSensitivity;
                    break;
                case Types.dB_m_c2:
                    // dB re 1e-6 m/s² from mV divided by mV/(m/s²).
                    spectrum[index] = 20 * Math.Log10(rvalue * 1000 / vibrationSensorSensitivity / (1E-6));
                    break;
                // Other units leave spectrum at zero.
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Below 0.5 Hz resolution, A is used when a multiple of Fc not above half the maximum rate
    /// reaches freqMax. Otherwise B is used.
    /// </summary>
    public static void CalculateSamplingRate(int freqMax, int Fc, double sampleRateMinimum, double sampleRateMaximum, double df, out uint Rate_Output, out uint Rate_Input)
    {
        int algoritm = 0;
        if (df < 0.5)
        {
            if (Fc * Math.Floor(sampleRateMaximum / 2d / Fc) >= freqMax)
            {
                SamplingRate_A(freqMax, Fc, sampleRateMaximum, out Rate_Output, out Rate_Input, out algoritm);
            }
            else
            {
                SamplingRate_B(freqMax, Fc, sampleRateMaximum, out Rate_Output, out Rate_Input, out algoritm);
            }
        }
        else
        {
            SamplingRate_C(freqMax, Fc, df, sampleRateMinimum, sampleRateMaximum, out Rate_Output, out Rate_Input, out algoritm);
        }
    }

    /// <summary>
    /// Для формирование управляющего кода задержки между фронтами импульсов выводимых по 1 каналу
    /// </summary>
    /// <param name="freqMax"></param>
    /// <param name="Fc"></param>
    /// <param name="sampleRateMaximum"></param>
    /// <param name="Rate_Output">Скорость работы Выходного таймера</param>
    /// <param name="Rate_Input">Скорость работы Входного таймера</param>
    private static void SamplingRate_A(int freqMax, int Fc, double sampleRateMaximum, out uint Rate_Output, out uint Rate_Input, out int algoritm)
    {
        //Для алгоритма тестирования 2

        //формируем текущее значение задержки для 0 канала
        int f_out = 1;
        while (true)
        {
            // Stops at the first f_out with 2·Fc·f_out above the maximum. For Fc = 1000 and a
            // maximum of 204800 it stops at 103, so delay = 204 and Rate_Output = 204000.
            if ((2 * Fc * f_out) > sampleRateMaximum) break;
            f_out++;
        }
        int delay = 2 * (f_out - 1);
        Rate_Output = (uint)(Fc * delay);//Скорость прокрутки выходного счетчика рассчитывается по задержке чтобы получить заданную минимальную частоту

        int[] dividers_in = [1, 2, 4, 8, 16];

        int rI = 0;
        int current_divider = 0;
        // Halves the rate until half of it drops below freqMax or the rate is odd, then uses the
        // previous divider. For 204000 and freqMax 20000 it stops at divider 8, so Rate_Input =
        // 51000. Divider 16 is never tested.
        for (int i = 0; i < dividers_in.Length - 1; i++)//Высчитываем минимально возможную скорость входного счетчика
        {
            rI = (int)Rate_Output / dividers_in[i];
            current_divider = i;
            if (((rI / 2) < freqMax) | (rI % 2 != 0)) break;
        }

        Rate_Input = Rate_Output / (uint)dividers_in[current_divider - 1];//Уменьшаем скорость прокрутки входного счетчика 
        algoritm = 0;
    }
    /// <summary>
    /// Для установки некоторых скоростей работы каналов Preffered sampleRate:219300-218750-259000-282600-195000-205574-196064-212291-200000
    /// </summary>
    private static void SamplingRate_B(int freqMax, int Fc, double sampleRateMaximum, out uint Rate_Output, out uint Rate_Input, out int algoritm)
    {
        // The output runs at the maximum rate and the input at the maximum times a power of two
        // from Tools.NextPow2.
        int fs1 = Tools.NextPow2((int)Math.Ceiling((double)(2 * freqMax / sampleRateMaximum)));
        Rate_Input = (uint)(sampleRateMaximum * Math.Pow(2, fs1));
        Rate_Output = (uint)sampleRateMaximum;
        algoritm = 1;
    }
    private static void SamplingRate_C(int freqMax, int Fc, double df, double sampleRateMinimum, double sampleRateMaximum, out uint Rate_Output, out uint Rate_Input, out int algoritm)
    {
        //Для алгоритма тестирования 2
        int n = (int)(freqMax / df);
        int fs = (int)Math.Pow(2, Tools.NextPow2(n));
        // At least 8192 points. With df = 1 and fs = 8192, rfs = 8192 and Rate_Input = 16384.
        if (fs < 8192) fs = 8192;
        int rfs = (int)(fs * df);
        if (rfs >= sampleRateMaximum / 2)//Расчитываемая частота оцифровки входным модулем выше чем можно выбрать
        {
            if (Fc * Math.Floor(sampleRateMaximum / 2d / Fc) >= freqMax)//fd alg.1/2 < fc
            {
                SamplingRate_A(freqMax, Fc, sampleRateMaximum, out Rate_Output, out Rate_Input, out algoritm);
            }
            else
            {
                SamplingRate_B(freqMax, Fc, sampleRateMaximum, out Rate_Output, out Rate_Input, out algoritm);
            }
        }
        else
        {
            Rate_Input = (uint)(rfs * 2);
            algoritm = 1;


            int l = 0;
            double[] dividers_in = [1, 2, 4, 8, 16, 32, 64, 128, 256];
            // Takes the largest power-of-two multiple of Rate_Input not above the maximum. For
            // 16384 and 204800 that is ×8 = 131072. If even ×1 exceeds the maximum, ×1 is still
            // used.
            for (int i = 0; i < dividers_in.Length; i++)
            {
                Rate_Output = (uint)(Rate_Input * dividers_in[i]);
                if ((Rate_Output) > sampleRateMaximum) break;
                l = i;
            }
            Rate_Output = (uint)(Rate_Input * dividers_in[l]);
        }
    }
}
