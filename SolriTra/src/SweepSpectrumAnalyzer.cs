/*
 * Simulates a swept-tuned spectrum analyzer over a block of time samples. Analyze steps a local
 * oscillator across Points bins. For each bin it mixes the input with a cosine, low-pass filters
 * with a window-shaped FIR whose length follows RBW, and optionally smooths with a VBW moving
 * average. A detector then reduces each bin to one value. The window coefficients are cached and
 * rebuilt only by the constructor, SetRBW and SetWindow, so RBW and WindowType changes must go
 * through those methods. CalculateSweepSpectrum is a separate static, simpler variant that
 * correlates with a sine and spaces bins by rbw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics;

namespace SolriTra
{
    public class SweepSpectrumAnalyzer
    {
        //--------------------------
        // Публичные свойства
        //--------------------------
        public double CenterFrequency { get; set; } = 1000; // Центральная частота (Гц)
        public double Span { get; set; } = 2000;           // Полоса обзора (Гц)
        public double RBW { get; set; } = 10;              // Полоса разрешения (Гц)
        public double VBW { get; set; } = 10;              // Видеополоса (Гц)
        /// <summary>
        /// With the defaults, Analyze steps 2000 / 100 = 20 Hz and starts at 1000 - 1000 = 0 Hz.
        /// </summary>
        public int Points { get; set; } = 100;             // Количество точек (бинов)
        public TypeWindow.Types WindowType { get; set; } = TypeWindow.Types.FlatTop;
        public TypeDetector.Types DetectorType { get; set; }

        //--------------------------
        // Внутренние и защищенные поля
        //--------------------------
        private double[] windowCoefficients;
        /// <summary>
        /// Sets both the time axis of the oscillator and, with RBW, the FIR length.
        /// </summary>
        private double SamplingRate { get; set; }

        public SweepSpectrumAnalyzer(double samplingRate)
        {
            SamplingRate = samplingRate;

            UpdateWindowCoefficients();
        }

        private void UpdateWindowCoefficients()
        {
            // The tap count is truncated, e.g. 10000 Hz / 10 Hz gives 1000 taps, so a narrower RBW
            // means a longer filter.
            int filterLength = (int)(SamplingRate / RBW);
            windowCoefficients = CreateWindow(filterLength, WindowType);
        }

        public void SetRBW(double rbw)
        {
            RBW = rbw;
            UpdateWindowCoefficients();
        }

        public void SetWindow(TypeWindow.Types windowType)
        {
            WindowType = windowType;
            UpdateWindowCoefficients();
        }

        //--------------------------
        // Основная функция анализа
        //--------------------------
        public List<double> Analyze(double[] timeSamples, out double start, out double binSize)
        {
            List<double> spectrumResults = new List<double>();

            double startFrequency = CenterFrequency - Span / 2;
            double endFrequency = CenterFrequency + Span / 2;

            // Bin k sits at start + k * delta, so the last bin is 1980 Hz with the defaults, one
            // step short of endFrequency.
            double deltaFrequency = Span / Points; // Шаг по частоте
            int filterSize = windowCoefficients.Length;

            double[] heterodyneSignal = new double[timeSamples.Length];

            // Анализ по частотным бинам
            for (int bin = 0; bin < Points; bin++)
            {
                // 1. Вычисляем текущую частоту гетеродина
                double heterodyneFrequency = startFrequency + bin * deltaFrequency;

                // 2. Генерируем опорный сигнал (гетеродина)
                heterodyneSignal = GenerateHeterodyne(heterodyneFrequency, timeSamples.Length);

                // 3. Перемножаем сигналы входа и гетеродина
                double[] mixedSignal = new double[timeSamples.Length];
                for (int i = 0; i < timeSamples.Length; i++)
                {
                    // With input A·cos(2πft) and oscillator 2·cos(2πft), the product is A +
                    // A·cos(4πft); the low-pass filter keeps the constant A, so a tone on the bin
                    // frequency reads at its own amplitude.
                    mixedSignal[i] = timeSamples[i] * heterodyneSignal[i];
                }

                // 4. Применяем фильтр
                double[] filteredSignal = ApplyFilter(mixedSignal, windowCoefficients);

                // ВПФ
                double[] vpfSignal = ApplyVBWFilter(filteredSignal, VBW);                

                // 5. Выбираем значение по детектору
                double spectrumValue = ApplyDetector(vpfSignal, DetectorType);

                // Записываем результат
                spectrumResults.Add(spectrumValue);
            }

            // Callers rebuild the frequency axis from these, bin k being at start + k * binSize.
            binSize = deltaFrequency;
            start = startFrequency;
            return spectrumResults;
        }


        /// <summary>
        /// Uses bins rbw apart, e.g. 0 to 2000 Hz at rbw 30 gives ceil(66.7) = 67 bins, each
        /// averaged over sampleRate / rbw samples.
        /// </summary>
        public static double[] CalculateSweepSpectrum(double[] inputVoltage, double sampleRate, double startFreq, double stopFreq, double rbw, double vbw, TypeWindow.Types windowType, TypeDetector.Types detectorType)
        {
            int numBins = (int)Math.Ceiling((stopFreq - startFreq) / rbw);
            double[] spectrum = new double[numBins];

            int windowLength = (int)(sampleRate / rbw); // Количество точек для интегрирования

            // Анализируем спектр, перебирая частоты
            for (int bin = 0; bin < numBins; bin++)
            {
                double heterodyneFreq = startFreq + bin * rbw; // Частота гетеродина
                double[] mixedSignal = new double[windowLength];

                // Перемножение входного сигнала на синусоиду
                for (int n = 0; n < windowLength; n++)
                {
                    // When the window is longer than the input, the last input sample is repeated
                    // for the remaining points.
                    int idx = Math.Min(n, inputVoltage.Length - 1); // Чтобы не выйти за пределы
                    double time = n / sampleRate;
                    double heterodyneSignal = Math.Sin(2 * Math.PI * heterodyneFreq * time);
                    mixedSignal[n] = inputVoltage[idx] * heterodyneSignal;
                }

                // Интегрирование результата для получения амплитуды
                spectrum[bin] = Math.Abs(mixedSignal.Average()); // Среднее значение как аппроксимация интеграла
            }

            return spectrum;
        }

        //----------------------------------------
        // Создание синусоиды-гетеродина
        //----------------------------------------
        private double[] GenerateHeterodyne(double frequency, int length)
        {
            double[] signal = new double[length];

            for (int n = 0; n < length; n++)
            {
                double time = n / SamplingRate; // time в секундах
                // The factor 2 offsets the halving that mixing two cosines causes, giving unity
                // conversion gain.
                signal[n] = 2 * Math.Cos(2 * Math.PI * frequency * time);
            }

            return signal;
        }

        //--------------------------
        // Применение цифрового фильтра
        //--------------------------
        private double[] ApplyFilter(double[] samples, double[] coefficients)
        {
            int filterLength = coefficients.Length;
            // Dividing by the coefficient sum gives unity gain at zero frequency, so the
            // mixed-down constant keeps its level.
            double gain = coefficients.Sum();
            double[] filteredSignal = new double[samples.Length];

            // Свертка сигнала с фильтром
            for (int i = 0; i < samples.Length; i++)
            {
                filteredSignal[i] = 0;
                // This is a causal convolution. The first filterLength - 1 outputs sum fewer taps
                // but are still divided by the full gain, so the output ramps up before settling.
                for (int j = int.Max(0, i - filterLength + 1); j <= i; j++)
                {
                    filteredSignal[i] += samples[j] * coefficients[i - j];
                }
                filteredSignal[i] /= gain;
            }

            return filteredSignal;
        }

        //--------------------------
        // Применение видеополосного фильтра
        //--------------------------
        private double[] ApplyVBWFilter(double[] samples, double vbw)
        {
            // Фильтр не нужен, если vbw не меньше rbw
            if (vbw >= RBW)
            {
                return samples;
            }

            // For example, RBW 10 and VBW 3 give a 3-sample moving average. VBW 7 gives a ratio of
            // 1.43, which truncates to 1, so no smoothing is applied.
            int filterLength = (int)(RBW / vbw); // Длина фильтра зависит от соотношения RBW и VBW

            if (filterLength < 1)
            {
                filterLength = 1;
            }

            double[] filteredSignal = new double[samples.Length];
            double accumulator = 0.0;

            for (int i = 0; i < samples.Length; i++)
            {
                accumulator += samples[i];
                // The running sum drops the sample leaving the window, keeping each step
                // constant-time regardless of length.
                if (i >= filterLength)
                {
                    accumulator -= samples[i - filterLength];
                    filteredSignal[i] = accumulator / filterLength;
                }
                else
                {
                    // Until the window fills, the output averages only the samples seen so far
                    // instead of padding with zeros.
                    filteredSignal[i] = accumulator / (i + 1);
                }
            }

            return filteredSignal;
        }

        //--------------------------
        // Вывод значения в зависимости от типа детектора
        //--------------------------
        private double ApplyDetector(double[] samples, TypeDetector.Types detectorType)
        {
            // Each detector reduces the whole filtered record, settling transient included. An
            // empty record makes Max, Min, Average and Last throw, so Analyze needs at least one
            // sample.
            switch (detectorType)
            {
                case TypeDetector.Types.Peak:
                    return samples.Max();
                case TypeDetector.Types.MinPeak:
                    return samples.Min();
                case TypeDetector.Types.RMS:
                    return Math.Sqrt(samples.Average(x => x * x));
                case TypeDetector.Types.Average:
                    return samples.Average();
                case TypeDetector.Types.Sample:
                    // The last sample is taken after the filters have had the full record to
                    // settle.
                    return samples.Last();
                default:
                    // Unlisted detector types fall back to peak detection.
                    return samples.Max();
            }
        }

        //--------------------------
        // Создание оконных коэффициентов
        //--------------------------
        private static double[] CreateWindow(int size, TypeWindow.Types windowType)
        {
            // Rectangular maps to Dirichlet, MathNet's all-ones window. An unlisted type throws
            // here, so the constructor or SetWindow would throw.
            return windowType switch
            {
                TypeWindow.Types.Rectangular => MathNet.Numerics.Window.Dirichlet(size),
                TypeWindow.Types.FlatTop => MathNet.Numerics.Window.FlatTop(size),
                TypeWindow.Types.Blackman => MathNet.Numerics.Window.Blackman(size),
                TypeWindow.Types.Hann => MathNet.Numerics.Window.Hann(size),
                TypeWindow.Types.Hamming => MathNet.Numerics.Window.Hamming(size),
                _ => throw new ArgumentException("Unknown window type")
            };
        }
    }
}
