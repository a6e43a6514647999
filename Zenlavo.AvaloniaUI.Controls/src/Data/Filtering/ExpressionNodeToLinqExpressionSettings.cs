/*
 * Holds the culture and case choice used for conversion; an unset Culture falls back to the
 * current culture on each GetCulture call, and IgnoreCase maps to CompareOptions.
 */
using System.Globalization;

namespace Zenlavo.AvaloniaUI.Controls.Data.Filtering
{
    class ExpressionNodeToLinqExpressionSettings
    {
        public CultureInfo Culture { get; init; }
        public CultureInfo GetCulture()
        {
            return Culture ?? CultureInfo.CurrentCulture;
        }
        public bool IgnoreCase { get; init; }
        public CompareOptions GetCompareOptionsIgnoreCase()
        {
            if (!IgnoreCase)
                return CompareOptions.None;
            return CompareOptions.IgnoreCase;
        }
    }
}
