/*
 * Maps an auto-filter condition to its text from ControlsResources, covering the same ten
 * conditions as the image lookup so each condition has both a label and an icon.
 */
using Zenlavo.AvaloniaUI.Controls.Localization;
using System;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Internal {
    public static class AutoFilterConditionLocalizedStringProvider {
        public static string GetString(AutoFilterCondition condition) {
            // Each arm reads its ControlsResources property only when that condition matches; a
            // value with no case, such as a new enum member, throws NotImplementedException, so
            // adding a condition means adding a case here and in the image lookup.
            return condition switch {
                AutoFilterCondition.Equals => ControlsResources.DataControl_AutoFilterCondition_Equals,
                AutoFilterCondition.DoesNotEqual => ControlsResources.DataControl_AutoFilterCondition_DoesNotEqual,
                AutoFilterCondition.Contains => ControlsResources.DataControl_AutoFilterCondition_Contains,
                AutoFilterCondition.DoesNotContain => ControlsResources.DataControl_AutoFilterCondition_DoesNotContain,
                AutoFilterCondition.StartsWith => ControlsResources.DataControl_AutoFilterCondition_StartsWith,
                AutoFilterCondition.EndsWith => ControlsResources.DataControl_AutoFilterCondition_EndsWith,
                AutoFilterCondition.Greater => ControlsResources.DataControl_AutoFilterCondition_Greater,
                AutoFilterCondition.GreaterOrEqual => ControlsResources.DataControl_AutoFilterCondition_GreaterOrEqual,
                AutoFilterCondition.Less => ControlsResources.DataControl_AutoFilterCondition_Less,
                AutoFilterCondition.LessOrEqual => ControlsResources.DataControl_AutoFilterCondition_LessOrEqual,
                _ => throw new NotImplementedException(),
            };
        }
    }
}
