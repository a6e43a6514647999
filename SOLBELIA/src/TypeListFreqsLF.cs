using System;
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;

namespace SOLBELIA
{
    /// <summary>
    /// Список исследуемых частот НЧ: доли октавы, списки ФСБ/ФСТЭК или пользовательский список
    /// (Custom: частоты берутся у метода). Fixed instances; compare by Type. The first Types member
    /// is the whole octave (NoiseMeter takes the default Type as 1/1 octave).
    /// </summary>
    public partial class TypeListFreqsLF : ObservableObject
    {
        [ObservableProperty]
        private string _name;

        public readonly Types Type;

        /// <summary>
        /// Frequencies of the list, Hz, ascending (the noise runs read the last one as the highest).
        /// Empty for Custom.
        /// </summary>
        public List<double> Data { get; }

        private TypeListFreqsLF(Types type, string name, IEnumerable<double> data)
        {
            Type = type;
            _name = name;
            Data = data.ToList();
        }

        /// <summary>
        /// Centres of 1/n-octave bands 1000·2^(k/n) Hz from 125 Hz to 10 kHz, rounded to whole Hz.
        /// </summary>
        private static IEnumerable<double> FractionOctave(int n)
        {
            for (int k = -3 * n; k <= (int)Math.Floor(n * Math.Log2(10)); k++)
                yield return Math.Round(1000 * Math.Pow(2, (double)k / n));
        }

        public static TypeListFreqsLF _1_1_Octave = new(Types._1_1_Octave, "1/1 октавы", new double[] { 125, 250, 500, 1000, 2000, 4000, 8000 });
        public static TypeListFreqsLF _1_3_Octave = new(Types._1_3_Octave, "1/3 октавы", new double[] {
            125, 160, 200, 250, 315, 400, 500, 630, 800, 1000, 1250, 1600, 2000, 2500, 3150, 4000, 5000, 6300, 8000, 10000 });
        public static TypeListFreqsLF _1_6_Octave = new(Types._1_6_Octave, "1/6 октавы", FractionOctave(6));
        public static TypeListFreqsLF _1_12_Octave = new(Types._1_12_Octave, "1/12 октавы", FractionOctave(12));
        public static TypeListFreqsLF _1_24_Octave = new(Types._1_24_Octave, "1/24 октавы", FractionOctave(24));
        /// <summary>Octave centres of the speech band, 250–4000 Hz.</summary>
        public static TypeListFreqsLF FSTEK = new(Types.FSTEK, "ФСТЭК", new double[] { 250, 500, 1000, 2000, 4000 });
        /// <summary>Third-octave centres of the speech band, 160–6300 Hz.</summary>
        public static TypeListFreqsLF FSB = new(Types.FSB, "ФСБ", new double[] {
            160, 200, 250, 315, 400, 500, 630, 800, 1000, 1250, 1600, 2000, 2500, 3150, 4000, 5000, 6300 });
        public static TypeListFreqsLF Custom = new(Types.Custom, "Пользовательский", Array.Empty<double>());

        /// <summary>
        /// Every list, in the order the methods offer them.
        /// </summary>
        public static List<TypeListFreqsLF> All => new() { FSB, FSTEK, _1_1_Octave, _1_3_Octave, _1_6_Octave, _1_12_Octave, _1_24_Octave, Custom };

        public enum Types
        {
            _1_1_Octave,
            _1_3_Octave,
            _1_6_Octave,
            _1_12_Octave,
            _1_24_Octave,
            FSB,
            FSTEK,
            Custom,
        }
    }
}
