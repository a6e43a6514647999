/*
 * Adapts a caller-supplied function into an axis label formatter. Each value is passed straight to
 * the function, and its returned text is used as the label.
 */
using System;

namespace Zenlavo.AvaloniaUI.Charts
{
    public class FuncLabelFormatter : IAxisLabelFormatter
    {
        readonly Func<object, string> formatFunc;

        public FuncLabelFormatter(Func<object, string> formatFunc)
        {
            this.formatFunc = formatFunc;
        }

        public string Format(object value)
        {
            return formatFunc(value);
        }
    }
}
