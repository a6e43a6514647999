/*
 * Maps an auto-filter condition to the icon shown for it, picking one Filter image for each of the
 * ten listed conditions.
 */
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Icons;
using System;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Internal {
    public static class AutoFilterConditionImageProvider {
        public static IImage GetImage(AutoFilterCondition condition) {
            // A value with no case, such as a newly added enum member or an out-of-range cast,
            // throws NotImplementedException rather than getting a fallback icon.
            return condition switch {
                AutoFilterCondition.Equals => Filter.Equally,
                AutoFilterCondition.DoesNotEqual => Filter.Not_equal_to,
                AutoFilterCondition.Contains => Filter.Contains,
                AutoFilterCondition.DoesNotContain => Filter.Does_not_contain,
                AutoFilterCondition.StartsWith => Filter.Starts_with,
                AutoFilterCondition.EndsWith => Filter.Ends_with,
                AutoFilterCondition.Greater => Filter.Longer,
                AutoFilterCondition.GreaterOrEqual => Filter.Larger_than_or_equal_to,
                AutoFilterCondition.Less => Filter.Less,
                AutoFilterCondition.LessOrEqual => Filter.Less_than_or_equal_to,
                _ => throw new NotImplementedException(),
            };
        }
    }
}
