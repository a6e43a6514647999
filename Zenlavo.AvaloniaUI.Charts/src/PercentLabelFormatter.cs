/*
 * Formats each label value with the standard percent format P, so 0.25 is shown as 25 with two
 * decimals and a percent sign, following the current culture.
 */
namespace Zenlavo.AvaloniaUI.Charts
{
    public class PercentLabelFormatter : IAxisLabelFormatter
    {
        public string Format(object value)
        {
            return $"{value:P}";
        }
    }
}
