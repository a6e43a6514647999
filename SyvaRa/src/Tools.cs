/*
 * Static helpers for signal and spectrum work: they parse and format numbers, map spectrum bin
 * indices to frequencies, generate test waveforms and noise, resample and average arrays,
 * interpolate across frequency, measure SNR from a spectrum, run a zero-phase Butterworth
 * low-pass, scale gain, and show a name-input dialog. Nothing is kept between calls. Bin k sits at
 * start + k * binSize, and Interpolation builds on GetFrequencyByIndex for this. The cosine and
 * square generators build their phase or time axes with Linspace. AveragingArray applies Averaging
 * element by element, and GetSignalAndSNR delegates to SNR.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static System.Linq.Enumerable;

namespace SyvaRa
{
    public static class Tools
    {
        /// <summary>
        /// Null gives NaN and false, and a boxed double is returned as is. Any other value is
        /// parsed from its ToString text, up to three times. If every attempt fails, TryParse
        /// leaves d at 0 and the method returns false.
        /// </summary>
        public static bool ValueToDouble(object? value, out double d)
        {
            if (value == null)
            {
                d = double.NaN;
                return false;
            }
            if (value is double dou1)
            {
                d = dou1;
                return true;
            }
            if (double.TryParse(value.ToString(), out d))
            {
                return true;
            }
            // Every attempt uses the current culture, so swapping the separators lets text written
            // with the other decimal mark parse. For example, under a culture where '.' is neither
            // the decimal nor the group separator, "3.5" fails the first try and succeeds here as
            // "3,5".
            if (double.TryParse(value.ToString()?.Replace('.', ','), out d))
            {
                return true;
            }
            if (double.TryParse(value.ToString()?.Replace(',', '.'), out d))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Very small or large magnitudes use three significant digits, and the rest use two
        /// decimals. For example, 0.0123 gives "0.0123", 12345 gives "1.23E+04", 12.3456 gives
        /// "12.35" and 0 gives "0". The separator follows the current culture.
        /// </summary>
        public static string ValueToString(double value)
        {
            if (Math.Abs(value) < 0.09 || Math.Abs(value) > 9999)
            {
                return value.ToString("G3");
            }

            return value.ToString("F2");
        }

        /// <summary>
        /// Rounds to the nearest bin with Math.Round's default to-even rule. For example, start
        /// 100, bin 10 and frequency 134 give 3.4, which rounds to 3; an exact 2.5 rounds to 2.
        /// </summary>
        public static int GetIndexByFrequency(double frequency, double traceStartFrequency, double traceBinSize) 
            => (int)Math.Round((frequency - traceStartFrequency) / traceBinSize);

        /// <summary>
        /// Inverse of GetIndexByFrequency: index 3 with start 100 and bin 10 gives 130.
        /// </summary>
        public static double GetFrequencyByIndex(int index, double traceStartFrequency, double traceBinSize)
            => (index * traceBinSize) + traceStartFrequency;


        #region SignalGenerate
        /// <summary>
        /// Генерация синуса
        /// </summary>
        /// <param name="sample_rate">частота дискретизации</param>
        public static double[] SinGen(int count, double sample_rate, double frequency = 100, double amplitude_V = 1.0, double offset_V = 0.0)
        {
            double[] arry = new double[count];
            for (int i = 0; i < count; i++)
            {
                // The count terms cancel, so the phase step is 2*pi*frequency/sample_rate. For
                // example, with sample_rate 1000 and frequency 100, each cycle spans 10 samples,
                // whatever count is.
                arry[i] = offset_V + amplitude_V * Math.Sin(2 * Math.PI * i * (frequency / (sample_rate / count)) / count);
            };


            return arry;
        }

        /// <summary>
        /// Sums one unit sine per frequency at time t = i/sample_rate, then applies a single
        /// amplitude and offset. Peaks can therefore reach amplitude_V times the number of
        /// frequencies. With no frequencies, every sample equals offset_V.
        /// </summary>
        public static double[] MixSinGen(int count, double sample_rate, double amplitude_V, 
            double offset_V, params double[] frequencies)
        {
            double[] arry = new double[count];

            for (int i = 0; i < count; i++)
            {
                double t = i / sample_rate;
                double summary = 0;

                foreach (var frequency in frequencies) 
                {
                    summary += Math.Sin(2 * Math.PI * frequency * t); 
                }

                arry[i] = offset_V + amplitude_V * summary;
            }

            return arry;
        }

        /// <summary>
        /// SquareGen
        /// генерация меандра
        /// </summary>
        public static double[] SquareGen(int count, double sample_rate, double frequency = 100, double amplitude_V = 1.0, double offset_V = 0.0)
        {
            double[] arry = new double[count];

            for (int i = 0; i < count; i++)
            {
                // The fractional part of i divided by (count/frequency) gives the position inside
                // one period of count/frequency samples. For example, count 1000 and frequency 10
                // give a 100-sample period whose first 50 samples are high.
                if ((i / (count / frequency)) % 1 < 0.5)
                {
                    arry[i] = amplitude_V + offset_V;
                }
                else
                {
                    arry[i] = - amplitude_V + offset_V;
                }
            };

            return arry;
        }

        /// <summary>
        /// Subtracts one power from another. In log mode, both dB values go to linear power, are
        /// subtracted, and return to dB.
        /// </summary>
        public static double Psignal(double P1, double P2, bool LogScale)
        {
            double P_signal;
            if (LogScale)
            {

                // For example, P1 = 10 dB and P2 = 7 dB give 10 - 5.01 = 4.99, which is about 6.98
                // dB. When P2 >= P1 the Log10 argument is zero or negative, so the result is
                // -Infinity or NaN.
                P_signal = 10 * Math.Log10(Math.Pow(10, 0.1 * P1) - Math.Pow(10, 0.1 * P2));
            }
            else
            {
                P_signal = P1 - P2;
            }
            return P_signal;

        }

        /// <summary>
        /// Change of base: log10(x)/log10(2), so 8 gives 3.
        /// </summary>
        public static double Log2(double x)
        {
            return Math.Log10(x) / Math.Log10(2);
        }
        /// <summary>
        /// Returns the exponent, not the power. For example, 1000 gives ceil(9.97) = 10, so the
        /// power is 1 &lt;&lt; 10 = 1024.
        /// </summary>
        public static int NextPow2(int x)
        {
            return (int)Math.Ceiling(Log2(x));
        }
        /// <summary>
        /// Amplitude ratio to decibels, with 20 used for amplitude rather than power. A ratio of 10
        /// gives 20 dB, and 0 gives -Infinity.
        /// </summary>
        public static double ToDb(double value)
        {
            return 20 * Math.Log10(value);
        } 
        /// <summary>
        /// In auto mode the step widens with frequency. Up to 499 it adds 1, from 500 to 999 it
        /// adds 3, and up to 15000 it adds 5. Above 15000 it returns the frequency unchanged.
        /// Values between the ranges, such as 499.5, and negative values reach the third branch and
        /// step by 5. In manual mode it simply adds step.
        /// </summary>
        public static double NextFreq(double freq, bool isAuto, double step)
        {
            if (isAuto)
            {

                if (freq >= 0 && freq <= 499)
                {
                    return freq + 1;
                }
                else if (freq >= 500 && freq <= 999)
                {
                    return freq + 3;
                }
                else if (freq <= 15000)
                {
                    return freq + 5;
                }
                return freq;
            }
            else
            {
                return freq + step;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Writes num approximate normal samples into massive, which must hold at least num
        /// elements. A new Random is created on each call.
        /// </summary>
        public static void GaussMethod(double[] massive, double mu, double sigma, int num)
        {
            double sum = 0;
            double z = 0;
            Random rand = new Random();

            for (int j = 0; j < num; j++)
            {
                sum = 0;
                // Twelve uniform [0,1) draws sum to a value with mean 6 and variance 1, so
                // subtracting 6 gives an approximate standard normal. The result is then scaled by
                // sigma, shifted by mu and rounded to 3 decimals.
                for (int i = 0; i <= 11; i++)
                {
                    double r = rand.NextDouble();
                    sum += r;
                }

                z = Math.Round(mu + (sigma * (sum - 6)), 3);
                massive[j] = z;
            }
        }
        #endregion

        #region Функции

        /// <summary>
        /// Widens the floats into a List&lt;double&gt;, resamples through the List overload, then
        /// widens the float results back to double.
        /// </summary>
        public static double[] ArrayResizeUsingInterpolate(float[] array, int newSize, bool isScale = false)
        {
            List<double> dataList = new List<double>();
            for (int i = 0; i < array.Length; i++)
            {
                dataList.Add(array[i]);
            }

            return Array.ConvertAll<float, double>(ArrayResizeUsingInterpolate(dataList, newSize, isScale).ToArray(), x => x);
        }

        /// <summary>
        /// Linear resampling. Output i maps to old position i*(n-1)/newSize, split into an integer
        /// part pos and a remainder zpos, both computed in long arithmetic. Since pos is below n-1
        /// whenever zpos &gt; 0, pos+1 stays in range. An empty input with newSize &gt; 0 throws on
        /// the first read.
        /// </summary>
        public static List<float> ArrayResizeUsingInterpolate(List<double> array, int newSize, bool isScale = false)
        {
            List<float> dense = new List<float>(newSize);
            long arraySize = array.Count; //старый размер массива
            long newArraySize = newSize; // новый размер массива

            long pos = 0; // позиция в массиве старого размера, например для преобразования 100 в 50 это будет идти 0, 2, 4
            long zpos = 0; // остаток от деления, то есть остаток от 100 на 50, это постоянно будет 0
            double max = double.MinValue;
            double min = double.MaxValue;

            // The min and max are collected only when the result is scaled to 0..1.
            if (isScale)
            {
                foreach (var value in array)
                {
                    if (value > max)
                    {
                        max = value;
                    }
                    if (value < min)
                    {
                        min = value;
                    }
                }
            }

            float Amplituda = 1f;

            // Идем по всем элементам нового массива
            for (long i = 0; i < newSize; i++)
            {
                pos = i * (arraySize - 1) / newArraySize; // получаем позицию старого массива
                zpos = (i * (arraySize - 1)) % newArraySize; // получаем остаток

                float value;
                if (zpos == 0) // Если остатка нет
                {
                    value = (float)array[(int)pos]; // то просто копируем значения из старого массива в новый
                }
                else // если остаток есть, то нам нужно получить среднее значение, например для преобразования 100 в 30, мы будем брать элемент 0, 3, 6, 9 из старого массива
                     // и получать среднее значение так, чтобы, например 3 элемент был похож на 0 и 6, то есть среднее значение равно значению между 0 и 6 элементом старого массива.
                {

                    double Norm = (double)zpos / newSize; // берем долю
                    // For example, n = 5 and newSize = 3: i = 1 gives 4/3, so pos = 1, zpos = 1
                    // and Norm = 1/3, and the value is a[1]*2/3 + a[2]*1/3. The last output, i =
                    // 2, blends a[2] and a[3], so it lands before the final input sample.
                    value = (float)((float)array[(int)pos] * (1 - Norm) + (float)array[(int)pos + 1] * Norm);
                }
                if (isScale)
                {
                    // Min-max normalisation maps the input minimum to 0 and the maximum to 1. If
                    // every value is equal, max - min is 0 and the result is NaN.
                    value = (float)((value - min) / (max - min));
                }


                value = value * Amplituda;
                dense.Add(value);
            }
            return dense;
        }

        /// <summary>
        /// Nearest-lower picking with no interpolation. For example, 10 values resized to 4 give
        /// scale 2.5 and read indices 0, 2, 5 and 7.
        /// </summary>
        public static List<float> ArrayResize(List<float> array, int newSize)
        {
            float scale = (float)array.Count / newSize;
            List<float> dense = new List<float>(newSize);
            for (int i = 0; i < newSize; i++)
            {
                dense.Add((float)array[(int)(i * scale)]);
            }
            
            return dense;
        }
        /// <summary>
        /// Same picking as the float overload, narrowing each double to float.
        /// </summary>
        public static List<float> ArrayResize(List<double> array, int newSize)
        {
            float scale = (float)array.Count / newSize;
            List<float> dense = new List<float>(newSize);
            for (int i = 0; i < newSize; i++)
            {
                dense.Add((float)array[(int)(i * scale)]);
            }

            return dense;
        }

        public static double GetAverageArithmetic(List<double> array)
        {
            //среднее арифметическое
            double sum = 0;
            foreach (var item in array) { sum += item; }
            // An empty list gives 0/0, which is NaN.
            return sum / array.Count;
        }

        public static double GetAverageArithmetic(double[] array)
        {
            //среднее арифметическое
            double sum = 0;
            foreach (var item in array) { sum += item; }
            return sum / array.Length;
        }

        /// <summary>
        /// Root mean square: sqrt of the mean of squares. For example, {3, 4} gives sqrt(12.5),
        /// about 3.54. An empty list gives NaN.
        /// </summary>
        public static double GetAverageQuadratic(List<double> array)
        {
            //среднее квадратическое

            double sum = 0;
            foreach (var item in array) { sum += Math.Pow(item, 2); }
            return Math.Sqrt(sum / array.Count);
        }

        /// <param name="algoritm">0 - косинус, 1 - косигус + частота, 2 - меандр</param>
        public static List<double>? FunctionGenerator(int algoritm, int sampleRate, int lf, double df, 
            double amp, double offset = 0.0)
        {
            // Chooses the generator by algoritm; any code other than 0, 1 or 2 returns null.
            switch (algoritm)
            {
                case 0:
                    return GenOutSigFun_0(sampleRate, lf, amp, offset);

                case 1:
                    return GenOutSigFun_1(sampleRate, lf, df, amp, offset);

                case 2:
                    return SquardSigFun(sampleRate, lf, amp, offset);

                default:
                    return null;
            }
        }

        public static List<double> GenOutSigFun_0(int sampleRate, int lf, double amp, double offset=0.0)
        {
            // One period holds sampleRate/lf samples. For example, 48000/1000 gives 48. Linspace
            // makes N+1 phase points from 0 to 2*pi, and the loop turns only the first N of them
            // into cosine values; the extra endpoint is removed afterwards.
            int N = (int)(sampleRate / (double)lf);
            List<double>? y1 = new (N);
            y1 = Linspace(0, 2 * Math.PI, N + 1);
            for (int i = 0; i < N; i++)
            {
                y1[i] = offset + amp * Math.Cos(y1[i]);
            }
            y1.RemoveAt(y1.Count - 1);
            return y1;
        }

        /// <summary>
        /// Builds N = sampleRate/df samples with phase running from 0 to 2*pi*lf/df, so the buffer
        /// holds lf/df cycles. The per-sample step is 2*pi*lf/sampleRate. For example, 48000, lf
        /// 1000 and df 10 give 4800 samples and 100 cycles, which are whole cycles whenever lf is a
        /// multiple of df.
        /// </summary>
        public static List<double> GenOutSigFun_1(int sampleRate, int lf, double df, double amp, double offset = 0.0)
        {
            int N = (int)(sampleRate / (double)df);
            List<double>? y1 = new(N);
            y1 = Linspace(0, 2 * Math.PI * (lf / df), N + 1);
            for (int i = 0; i < N; i++)
            {
                y1[i] = offset + amp * Math.Cos(y1[i]);
            }
            // The last Linspace point still holds raw phase rather than a cosine value. Removing
            // it leaves exactly N samples.
            y1.RemoveAt(y1.Count - 1);
            return y1;
        }

        /// <summary>
        /// Returns a new list and leaves both inputs unchanged. If the lengths differ, it returns
        /// an empty list instead of failing.
        /// </summary>
        public static List<double> AveragingArray(List<double> array, double[] newArray, int countAveraging, int maxCountAveraging)
        {
            List<double> returnedArray = new List<double>();
            if (array.Count == newArray.Length)//проверка идентичности размера массивов куда и откуда
            {
                for (int i = 0; i < array.Count; i++)
                {
                    returnedArray.Add(Averaging(array[i], newArray[i], countAveraging, maxCountAveraging));
                }
                return returnedArray;
            }
            else
            {
                return returnedArray;
            }

        }

        /// <summary>
        /// Averages into array in place. It returns false and changes nothing when the lengths
        /// differ.
        /// </summary>
        public static bool AveragingArray(double[] array, double[] newArray, int countAveraging, int maxCountAveraging)
        {
            if (array.Length == newArray.Length)//проверка идентичности размера массивов куда и откуда
            {
                for (int i = 0; i < array.Length; i++)
                {
                    array[i] = Averaging(array[i], newArray[i], countAveraging, maxCountAveraging);
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Float version of the in-place overload, with the same length check.
        /// </summary>
        public static bool AveragingArray(float[] array, float[] newArray, int countAveraging, int maxCountAveraging)
        {
            if (array.Length == newArray.Length)//проверка идентичности размера массивов куда и откуда
            {
                for (int i = 0; i < array.Length; i++)
                {
                    array[i] = Averaging(array[i], newArray[i], countAveraging, maxCountAveraging);
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Running mean. While countAveraging &lt;= maxCountAveraging, the old value gets weight
        /// (n-1)/n, so count 1 returns newdata and count 4 gives (3*old + new)/4. Once the count
        /// exceeds the cap, it becomes an exponential average with weight 1/max. For example, count
        /// 20 and max 10 give (9*old + new)/10. countAveraging must be at least 1, because 0
        /// divides by zero.
        /// </summary>
        public static double Averaging(double olddata, double newdata, int countAveraging, int maxCountAveraging)
        {
            if (countAveraging > maxCountAveraging)
            {
                return (olddata * (maxCountAveraging - 1) + newdata) / maxCountAveraging;
            }
            else
            {
                return (olddata * (countAveraging - 1) + newdata) / countAveraging;
            }
        }

        /// <summary>
        /// Float version of the same running mean, including the same cap on the weight.
        /// </summary>
        public static float Averaging(float olddata, float newdata, int countAveraging, int maxCountAveraging)
        {
            if (countAveraging > maxCountAveraging)
            {
                return (olddata * (maxCountAveraging - 1) + newdata) / maxCountAveraging;
            }
            else
            {
                return (olddata * (countAveraging - 1) + newdata) / countAveraging;
            }
        }

        /// <summary>
        /// Builds one period Tau = 1/lf from lenY1 = sampleRate*Tau samples. Convert.ToInt32 rounds
        /// to even here. The time axis comes from Linspace with its endpoint removed, so t[i] =
        /// i*Tau/lenY1.
        /// </summary>
        public static List<double> SquardSigFun(int sampleRate, int lf, double amp, double offset = 0.0)
        {
            double Tau = 1.0 / lf;
            int lenY1 = Convert.ToInt32(sampleRate * Tau);
            List<double> y1 = new List<double>(lenY1 - 1);
            List<double>? t = new List<double>(lenY1);
            t = Linspace(0, Tau, lenY1 + 1);
            t.RemoveAt(t.Count - 1);
            for (int i = 0; i < t.Count; i++)
            {
                // Samples before mid-period give offset+amp and later ones give offset-amp.
                // Math.Round's to-even rule sends an exact 0.5 to 0, so a sample landing on the
                // midpoint counts as high.
                if ((int)Math.Round(t[i] / Tau) == 0)
                {
                    y1.Add(offset + amp);
                }
                else
                {
                    y1.Add(offset - amp);
                }
            }
            // The output ends one sample short of a full period. For example, 48000 Hz and lf 1000
            // give lenY1 = 48 and return 47 samples.
            y1.RemoveAt(y1.Count - 1);
            return y1;
        }

        /// <summary>
        /// Evenly spaced points, built by repeated addition, so the last point can differ from
        /// EndValue by rounding. For example, (0, 1, 5) gives 0, 0.25, 0.5, 0.75 and 1. One point
        /// returns just StartValue, zero points returns an empty list, and a negative count fails
        /// at the capacity.
        /// </summary>
        public static List<double> Linspace(double StartValue, double EndValue, int numberofpoints)
        {
            List<double> result = new List<double>(numberofpoints - 1 + 1);

            // The step uses the absolute span, so the points always climb upward from StartValue.
            double Step = Math.Abs(StartValue - EndValue) / Convert.ToDouble(numberofpoints - 1);
            double data = StartValue;
            int index = 0;

            for (int i = 0; i <= numberofpoints - 1; i++)
            {
                result.Add(data);
                index++;
                if (index > numberofpoints) //На всякий случай отлавливаем за пределы массива;)
                {
                    throw new System.IndexOutOfRangeException();

                }
                data = data + Step; //Берем следующее значение
            }

            return result;
        }

        /// <summary>
        /// Resamples a spectrum onto a new grid from startFreq up to, but not including, stopFreq.
        /// Each new frequency i is bracketed by the first bin above it, or by the last two bins
        /// when i equals the last bin. Then i is interpolated linearly or on a log-frequency axis.
        /// i must lie between the first and last bin frequencies, and below the first bin
        /// values[-1] throws. When no bracket is found, size, x1 and x2 keep the values from the
        /// previous point.
        /// </summary>
        public static double[] Interpolation(double[] values, double traceStartFrequency, 
                                            double traceBinSize, double startFreq, double stopFreq, double newBinsize, bool isLog)
        {
            List<double> data = new List<double>();
            double tempD;
            double x1 = 0.0, x2 = 0.0;
            int size = 0;
            // The loop variable accumulates newBinsize in floating point, so the number of points
            // is about (stopFreq-startFreq)/newBinsize, give or take one.
            for (double i = startFreq; i < stopFreq; i+= newBinsize) 
            { 
                for (int j = 0; j < values.Length; j++) 
                {
                    GetFrequencyByIndex(j, traceStartFrequency, traceBinSize);
                    // For example, with start 0 and bin 10, i = 15 first stops at j = 2, giving x1
                    // = 10 and x2 = 20.
                    if(i < GetFrequencyByIndex(j, traceStartFrequency, traceBinSize))
                    {
                        x1 = GetFrequencyByIndex(j-1, traceStartFrequency, traceBinSize);
                        x2 = GetFrequencyByIndex(j, traceStartFrequency, traceBinSize);
                        size = j;
                        break;
                    }
                    if (i == GetFrequencyByIndex(values.Length - 1, traceStartFrequency, traceBinSize))
                    {
                        x1 = GetFrequencyByIndex(values.Length - 2, traceStartFrequency, traceBinSize);
                        x2 = GetFrequencyByIndex(values.Length - 1, traceStartFrequency, traceBinSize);
                        size = values.Length - 1;
                    }
                }

                if (isLog)
                {
                    // The weights are log distances, so both frequencies must be positive. At i =
                    // sqrt(x1*x2) the two values weigh equally; for example, 10 and 100 give equal
                    // weight at about 31.6.
                    tempD = (values[size] * Math.Log10(i / x1) + values[size - 1] * Math.Log10(x2 / i)) / 
                            Math.Log10(x2 / x1);
                }
                else
                {
                    // With x1 = 10, x2 = 20 and i = 15, this lands halfway between values[size-1]
                    // and values[size].
                    tempD = values[size - 1] + (values[size] - values[size - 1]) * (i - x1) / (x2 - x1);
                }
                data.Add(tempD);
            }
            return data.ToArray();
        }

        /// <summary>
        /// Interpolates y at x over (x, y) pairs sorted by ascending x, with weights linear in
        /// log10 x. x must lie between the first and last x values. Below the first, vector[-1] is
        /// read. Above the last, ind stays 0 and vector[-1] is read in the formula. All x values
        /// must be positive.
        /// </summary>
        public static double Log_Interpolation((double, double)[] vector, double x)
        {
            double Interpol_x_f_y;
            double xb = 0, xe = 0;
            int ind = 0;

            for (int i = 0; i < vector.Length; i++)
            {
                if (x < vector[i].Item1)
                {
                    xb = vector[i - 1].Item1;
                    xe = vector[i].Item1;
                    ind = i;
                    break;
                }
                if (x == vector[vector.Length - 1].Item1)
                {
                    xb = vector[vector.Length - 2].Item1;
                    xe = vector[vector.Length - 1].Item1;
                    ind = vector.Length - 1;
                }
            }
            // For example, for pairs (10, 0) and (100, 1), x = 31.6 gives about 0.5, because
            // log10(31.6/10) equals log10(100/31.6).
            Interpol_x_f_y = (vector[ind].Item2 * Math.Log10(x / xb) + vector[ind - 1].Item2 * Math.Log10(xe / x)) /
                             Math.Log10(xe / xb);
            return Interpol_x_f_y;
        }

        /// <summary>
        /// Same log interpolation over parallel arrays, with the same range rules. When x equals
        /// the last x, ind comes from vectorY's length, so vectorY must pair index for index with
        /// vectorX.
        /// </summary>
        public static double Log_Interpolation(double[] vectorX, double[] vectorY, double x)
        {
            double Interpol_x_f_y;
            double xb = 0, xe = 0;
            int ind = 0;

            for (int i = 0; i < vectorX.Length; i++)
            {
                if (x < vectorX[i])
                {
                    xb = vectorX[i - 1];
                    xe = vectorX[i];
                    ind = i;
                    break;
                }
                if (x == vectorX[vectorX.Length - 1])
                {
                    xb = vectorX[vectorX.Length - 2];
                    xe = vectorX[vectorX.Length - 1];
                    ind = vectorY.Length - 1;
                }
            }
            Interpol_x_f_y = (vectorY[ind] * Math.Log10(x / xb) + vectorY[ind - 1] * Math.Log10(xe / x)) /
                             Math.Log10(xe / xb);
            return Interpol_x_f_y;
        }

        /// <summary>
        /// Linear interpolation over sorted (x, y) pairs, valid only for x between the first and
        /// last x values. For example, (0, 0) and (10, 100) at x = 2.5 give 25.
        /// </summary>
        public static double Lin_Interpolation((double, double)[] vector, double x)
        {
            double Interpol_x_f_y;
            double xb = 0, xe = 0;
            int ind = 0;
            for (int i = 0; i < vector.Length; i++)
            {
                if (x < vector[i].Item1)
                {
                    xb = vector[i - 1].Item1;
                    xe = vector[i].Item1;
                    ind = i;
                    break;
                }
                if (x == vector[vector.Length - 1].Item1)
                {
                    xb = vector[vector.Length - 2].Item1;
                    xe = vector[vector.Length - 1].Item1;
                    ind = vector.Length - 1;
                }
            }
            Interpol_x_f_y = vector[ind - 1].Item2 + (vector[ind].Item2 - vector[ind - 1].Item2) * (x - xb) / (xe - xb);
            return Interpol_x_f_y;
        }

        /// <summary>
        /// Parallel-array form of linear interpolation, with the same range rule and the same
        /// pairing rule as the log overload.
        /// </summary>
        public static double Lin_Interpolation(double[] vectorX, double[] vectorY, double x)
        {
            double Interpol_x_f_y;
            double xb = 0, xe = 0;
            int ind = 0;
            for (int i = 0; i < vectorX.Length; i++)
            {
                if (x < vectorX[i])
                {
                    xb = vectorX[i - 1];
                    xe = vectorX[i];
                    ind = i;
                    break;
                }
                if (x == vectorX[vectorX.Length - 1])
                {
                    xb = vectorX[vectorX.Length - 2];
                    xe = vectorX[vectorX.Length - 1];
                    ind = vectorY.Length - 1;
                }
            }
            Interpol_x_f_y = vectorY[ind - 1] + (vectorY[ind] - vectorY[ind - 1]) * (x - xb) / (xe - xb);
            return Interpol_x_f_y;
        }

        /// <summary>
        /// Takes the signal level from spectrum and the SNR from spectrum_mkV. Both assume bin k
        /// lies at k*resolution, starting at 0 Hz. For example, 1000 Hz at resolution 10 reads bin
        /// 100.
        /// </summary>
        public static void GetSignalAndSNR(double frequencyLF, double span, double resolution, double[] spectrum, double[] spectrum_mkV, out double signal, out double snr)
        {
            int x = (int)Math.Round(frequencyLF / resolution);
            signal = spectrum[x];
            snr = SNR(spectrum_mkV, frequencyLF, span, resolution);

            snr = snr > 0 ? snr : 0;        //запрет отрицательных отношений с/ш
        }

        /// <summary>
        /// Compares the squared signal bin with the mean squared level of Span/2/df bins on each
        /// side, skipping the signal bin, and returns the ratio in dB. Array.Copy widens the float
        /// values into the double buffer.
        /// </summary>
        public static double SNR(float[] Arry, double Lf, double Span, double df)
        {
            double sum = 0;
            int num = (int)Math.Ceiling(Span / df);
            double[] S0 = new double[num - 1 + 1];
            // For example, Lf = 1000, Span = 100 and df = 10 give num = 10. This copy takes 5 bins
            // starting at index 95, covering 95 to 99.
            Array.Copy(Arry, (int)((Lf - Span / 2) / df), S0, 0, (int)((Span / 2) / df));
            // The upper half starts just past the signal bin, so the same example copies bins 101
            // to 105. If the two halves together exceed num, Array.Copy throws.
            Array.Copy(Arry, (int)(Lf / df) + 1, S0, (int)((Span / 2) / df), Convert.ToInt32((Span / 2) / df));
            double SLF = Math.Pow(Arry[(int)(Lf / df)], 2);
            foreach (var item in S0){ sum += Math.Pow(item, 2); }
            sum = sum / num;
            // 10*log10 is applied to a ratio of squared amplitudes, so it is a power ratio in dB.
            sum = 10 * Math.Log10(SLF / sum);
            return sum;
        }

        /// <summary>
        /// Double version of the float SNR, with identical indexing.
        /// </summary>
        public static double SNR(double[] Arry, double Lf, double Span, double df)
        {
            double sum = 0;
            int num = (int)Math.Ceiling(Span / df);
            double[] S0 = new double[num - 1 + 1];

            Array.Copy(Arry, (int)((Lf - Span / 2) / df), S0, 0, (int)((Span / 2) / df));
            Array.Copy(Arry, (int)(Lf / df) + 1, S0, (int)((Span / 2) / df), Convert.ToInt32((Span / 2) / df));

            double SLF = Math.Pow(Arry[(int)(Lf / df)], 2);
            foreach (var item in S0){ sum += Math.Pow(item, 2); }
            sum = sum / num;
            sum = 10 * Math.Log10(SLF / sum);
            return sum;
        }

        /// <summary>
        /// Second-order Butterworth low-pass, run forward and then backward so the phase shifts
        /// cancel. A CutOff of 0 returns the input untouched. Otherwise the results are written
        /// into indata itself, because data is the same reference, and that array is returned. An
        /// empty array throws at indata[0].
        /// </summary>
        public static double[] Butterworth(double[] indata, double Samplingrate, double CutOff)
        {
            if (CutOff == 0) { return indata; }
            long npnt = indata.Length - 1;
            // Two copies of the first sample are placed before the data and two of the last after
            // it. This primes the two-sample history of each pass.
            double[] inar = new double[npnt + 4];
            double[] data = indata;
            for (long i = 0; i < npnt; i++)
            {
                inar[2 + i] = indata[i];
            }
            inar[1] = inar[0] = indata[0];
            inar[npnt + 3] = inar[npnt + 2] = indata[npnt];
            // The bilinear transform with prewarping. For example, fs = 1000 and fc = 100 give wc
            // = tan(0.1*pi), about 0.3249, and k1 is about 0.0675, k4 about 1.143 and k5 about
            // -0.413. The DC gain (k1+k2+k3)/(1-k4-k5) then equals 1.
            double wc = Math.Tan(CutOff * Math.PI / Samplingrate);
            double k1 = (wc * wc) / (1 + wc * Math.Sqrt(2) + wc * wc);
            double k2 = 2 * k1;
            double k3 = k1;
            double k4 = -k2 + k2 / (wc * wc);
            double k5 = 1 - k2 - k2 / (wc * wc);
            double[] inarb = new double[npnt + 4];
            inarb[1] = inarb[0] = indata[0];
            // Forward pass. Each output uses the current and two previous inputs and the two
            // previous outputs, so it must run in ascending order.
            for (long i = 2; i < npnt + 2; i++)
            {
                inarb[i] = k1 * inar[i] + k2 * inar[i - 1] + k3 * inar[i - 2] + k4 * inarb[i - 1] + k5 * inarb[i - 2];
            }
            inarb[npnt + 3] = inarb[npnt + 2] = inarb[npnt + 1];
            double[] inarf = new double[npnt + 2];
            inarf[npnt] = inarb[npnt + 2];
            inarf[npnt + 1] = inarb[npnt + 3];
            // Backward pass over output indices npnt-1 down to 0. It reads the forward result
            // shifted by 2 and this pass's own two later outputs, which the tail of the forward
            // result seeds.
            for (long i = -npnt + 1; i <= 0; i++)
            {
                inarf[-i] = k1 * inarb[-i + 2] + k2 * inarb[-i + 3] + k3 * inarb[-i + 4] + k4 * inarf[-i + 1] + k5 * inarf[-i + 2];
            }
            for (long i = 0; i < npnt; i++)
            {
                data[i] = inarf[i];
            }
            return data;
        }

        /// <summary>
        /// Scales the signal so half its peak-to-peak span equals amplitude_V, without removing any
        /// offset. For example, samples 0..4 with amplitude 1 give gain 0.5 and a result of 0..2. A
        /// constant input gives an infinite gain, and an empty one makes Max throw.
        /// </summary>
        public static double[] AutoGain(double[] indata_V, double amplitude_V)
        {
            double[] outdata_V = new double[indata_V.Length];

            double VPeak = (indata_V.Max() - indata_V.Min()) / 2;

            double Kgain = amplitude_V / VPeak;

            for (int i = 0; i < indata_V.Length; i++)
            {
                outdata_V[i] = indata_V[i] * Kgain;
            }

            return outdata_V;
        }

        #endregion
            /// <summary>
        /// Normal values (mean mu, deviation sigma), num of them, made as GaussMethod fills an array.
        /// </summary>
        public static double[] GaussMethod(double mu, double sigma, int num)
        {
            double[] massive = new double[num];
            GaussMethod(massive, mu, sigma, num);
            return massive;
        }

        /// <summary>
        /// Linear resampling of a double array to newSize points (see the List overload).
        /// </summary>
        public static double[] ArrayResizeUsingInterpolate(double[] array, int newSize, bool isScale = false)
        {
            // Results pass through float inside the List overload, so about 7 significant digits
            // survive.
            return ArrayResizeUsingInterpolate(array.ToList(), newSize, isScale).Select(x => (double)x).ToArray();
        }

        /// <summary>
        /// Asks for a name in a dialog; null when cancelled or left empty.
        /// </summary>
        public static async System.Threading.Tasks.Task<string?> GetNameTab(string title)
        {
            var textBox = new Avalonia.Controls.TextBox { Width = 250 };
            var panel = new Avalonia.Controls.DockPanel
            {
                Children =
                {
                    new Avalonia.Controls.TextBlock { Text = "Название", Margin = new Avalonia.Thickness(0, 0, 5, 0), VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center },
                    textBox
                }
            };
            // When ShowPanel's awaited result is false, null is returned before the text box is
            // read.
            if (!await SyvaRa.MessageBox.MessageBoxWindow.ShowPanel(panel, title, SyvaRa.MessageBox.TypeButtonsMessageBox.OkCancel))
                return null;
            // Whitespace-only text counts as empty. Otherwise the surrounding spaces are trimmed,
            // so "  Tab 1 " becomes "Tab 1".
            return string.IsNullOrWhiteSpace(textBox.Text) ? null : textBox.Text.Trim();
        }
    }
}
