/*
 * Turns the base stacking into a 100% stack. Once the base class has stacked a point, each
 * positive height and start is divided by the positive total, each negative one by the magnitude
 * of the negative total, and the returned bounds are -1, 0 or 1.
 */
using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Charts.Native
{
    class SortedFullStackedPointInteractions : SortedStackedPointInteractions
    {
        public SortedFullStackedPointInteractions(IList<Series> series, bool truncateNegativeValues)
            : base(series, truncateNegativeValues)
        { }
        protected override IMinMaxValues CalculatePointInteraction(StackedPointInteraction interaction) {
            IMinMaxValues result = base.CalculatePointInteraction(interaction);

            for (int i = 0; i < interaction.Count; i++) {
                double actualValue = interaction.ActualValues[i];
                // Example: values 30 and 10 reach a positive total of 40, so heights become 0.75
                // and 0.25 and starts become 0 and 0.75.
                interaction.ActualValues[i] = actualValue < 0 ? actualValue / -result.Min : actualValue / result.Max;
                actualValue = interaction.StartValues[i];
                interaction.StartValues[i] = actualValue < 0 ? actualValue / -result.Min : actualValue / result.Max;
            }

            // A bound is -1 or 1 only when the point has a negative or positive stacked end;
            // otherwise it is 0.
            double min = result.Min < 0 ? -1 : 0;
            double max = result.Max > 0 ? 1 : 0;
            return new MinMaxValues(min, max);
        }
    }
}
