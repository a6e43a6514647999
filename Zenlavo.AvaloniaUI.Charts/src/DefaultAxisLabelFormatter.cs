/*
 * Formats axis labels by handing each value to the assigned grid alignment, so GridAlignment must
 * be set before Format is called.
 */
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts
{
    class DefaultAxisLabelFormatter : IAxisLabelFormatter
    {
        public IGridAlignment GridAlignment { get; set; }

        public string Format(object value)
        {
            return GridAlignment.Format(value);
        }
    }
}
