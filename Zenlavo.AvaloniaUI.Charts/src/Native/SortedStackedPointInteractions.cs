/*
 * Groups the values of several series by argument for stacking. Add returns the one interaction
 * for an argument, creating it and inserting it in argument order when it is absent. Calculate
 * then walks every interaction, filling the start and height of each series value: positive values
 * stack upward from zero and negative values downward, each on its own running total. The
 * per-point ranges are merged into the field behind MinMax.
 */
using System;
using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Charts.Native
{
    class SortedStackedPointInteractions : SortedList<StackedPointInteraction>
    {
        private class ArgumentInteractionComparer : Comparer<StackedPointInteraction>
        {
            public override int Compare(StackedPointInteraction x, StackedPointInteraction y) {
                return x.Argument.CompareTo(y.Argument);
            }
        }

        private readonly bool truncateNegativeValues;
        private readonly IList<Series> seriesList;
        private IMinMaxValues minMax;

        public IList<Series> Series => seriesList;
        /// <summary>
        /// The range is anchored at zero: from 0 to the max when the max is positive, otherwise
        /// from the min to 0.
        /// </summary>
        public IMinMaxValues MinMax => minMax.Max > 0 ? new MinMaxValues(0, minMax.Max) : new MinMaxValues(minMax.Min, 0);

        public SortedStackedPointInteractions(IList<Series> series, bool truncateNegativeValues)
            : base(new ArgumentInteractionComparer())
        {
            this.seriesList = series;
            this.truncateNegativeValues = truncateNegativeValues;
        }

        /// <summary>
        /// minValue holds the running total of positive values and maxValue that of negative
        /// values. Example: values 5, -2, 3 without truncation give starts 0, 0, 5, totals 8 and
        /// -2, and a range of -2 to 8.
        /// </summary>
        protected virtual IMinMaxValues CalculatePointInteraction(StackedPointInteraction interaction)
        {
            double min = double.PositiveInfinity;
            double max = double.NegativeInfinity;

            double minValue = 0;
            double maxValue = 0.0;
            for (int i = 0; i < Series.Count; i++)
            {
                // A missing value falls back to what ActualValues already holds, which is 0 for a
                // new interaction.
                double value = interaction.Values[i]!=null ? interaction.Values[i].GetValueOrDefault() : interaction.ActualValues[i];
                interaction.ActualValues[i] = truncateNegativeValues && value < 0 ? 0 : value;
                //Skip NaN
                if (double.IsFinite(value)) {
                    double startValue;
                    if (value < 0) {
                        startValue = maxValue;
                        // With truncation, a negative value is recorded as zero height at the top
                        // of the positive stack, but it still moves the negative running total.
                        interaction.StartValues[i] = truncateNegativeValues ? minValue : maxValue;
                        maxValue += value;
                    }
                    else {
                        startValue = minValue;
                        interaction.StartValues[i] = minValue;
                        minValue += value;
                    }

                    // The range tracks the stacked ends only. Example: a lone value of 4 gives min
                    // and max of 4, not 0 to 4.
                    double result = startValue + value;
                    min = Math.Min(min, result);
                    max = Math.Max(max, result);
                }

            }

            return new MinMaxValues(min, max);
        }

        /// <summary>
        /// Recalculates each point in argument order and merges the point ranges with
        /// MinMaxValues.Intersect; with no points it falls back to a default MinMaxValues.
        /// </summary>
        public void Calculate()
        {
            IMinMaxValues minMax = null;
            for (int i = 0; i < Count; i++)
            {
                StackedPointInteraction interaction = this[i];
                IMinMaxValues interactionResult = CalculatePointInteraction(interaction);
                minMax = minMax != null ? MinMaxValues.Intersect(minMax, interactionResult) : interactionResult;
            }

            this.minMax = minMax ?? new MinMaxValues();
        }

        /// <summary>
        /// On a miss the complement of the search result is the insertion point, which keeps the
        /// list ordered. An existing argument returns the stored interaction, and the new one is
        /// discarded.
        /// </summary>
        public StackedPointInteraction Add(double argument)
        {
            var interaction = new StackedPointInteraction(argument, Series.Count);
            int index = BinarySearch(interaction);
            if (index < 0)
            {
                Insert(~index, interaction);
                return interaction;
            }
            return this[index];
        }
    }
    
    /// <summary>
    /// Holds one argument's data across all series, in arrays of length valueCount: Values are the
    /// source values (null when missing), ActualValues the drawn heights and StartValues where each
    /// segment begins.
    /// </summary>
    public class StackedPointInteraction
    {
        public int Count => values.Length;
        private readonly bool isSupply;
        public bool IsSupply => isSupply;
        private readonly int[] adapterIndices;
        public int[] AdapterIndices => adapterIndices;
        private readonly double argument;
        public double Argument => argument;
        private readonly double?[] values;
        public double?[] Values => values;
        private readonly double[] actualValues;
        public double[] ActualValues => actualValues;
        private readonly double[] startValues;
        public double[] StartValues => startValues;

        public StackedPointInteraction(double argument, int valueCount, bool isSupply = false)
        {
            this.isSupply = isSupply;
            this.argument = argument;
            values = new double?[valueCount];
            actualValues = new double[valueCount];
            startValues = new double[valueCount];
            adapterIndices = new int[valueCount];
        }

        public bool IsMissing(int index)
        {
            return values[index] == null;
        }
        /// <summary>
        /// The three states do not overlap: missing means null, empty means present but not finite,
        /// such as NaN, and regular means present and finite.
        /// </summary>
        public bool IsEmpty(int index)
        {
            return values[index] != null && !double.IsFinite(values[index].GetValueOrDefault());
        }
        public bool IsRegular(int index)
        {
            return values[index] != null && double.IsFinite(values[index].GetValueOrDefault());
        }
        /// <summary>
        /// True only when every series has a finite value here; with no series it returns true.
        /// </summary>
        public bool IsRegular() {
            for (int i = 0; i < values.Length; i++)
            {
                if (!IsRegular(i))
                    return false;
            }

            return true;
        }
    }
}
