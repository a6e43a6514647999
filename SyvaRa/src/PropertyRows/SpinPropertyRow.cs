/*
 * Defines a property-grid row that edits a number with a SpinEditor configured from
 * SpinRowParameters. The constructor stores the caption and a DataTemplate whose factory builds a
 * new editor on each call. Each editor gets its range, step, prefix and suffix from literal
 * values, with its edited value and enabled state bound to the given paths.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.Templates;
using Zenlavo.AvaloniaUI.Controls.Editors;

namespace SyvaRa.PropertyRows
{
    public class SpinPropertyRow:BasePropertyRow
    {
        public SpinPropertyRow(SpinRowParameters spinRowParameters)
        {
            Caption = spinRowParameters.Caption;
            // The optional numbers are doubles converted to decimal. A null MaxValue or MinValue
            // leaves the range at decimal.MaxValue or decimal.MinValue, a null Increment gives a
            // step of 1, and Increment 0.25 becomes 0.25m. The explicit double-to-decimal cast
            // throws OverflowException for NaN, infinities or magnitudes beyond decimal's range of
            // about 7.9e28.
            DataTemplate = new DataTemplate
            {
                Content = new Func<IServiceProvider, object>(_ =>
                {
                    // The literal Minimum and Maximum are assigned first; the min and max bindings,
                    // when given, are applied afterwards so the bound values take effect.
                    var spinEdit = new SpinEditor
                    {
                        Margin = new Thickness(2),
                        HorizontalContentAlignment = HorizontalAlignment.Center,
                        Maximum = spinRowParameters.MaxValue == null ? decimal.MaxValue : (decimal)spinRowParameters.MaxValue.Value,
                        Minimum = spinRowParameters.MinValue == null ? decimal.MinValue : (decimal)spinRowParameters.MinValue.Value,
                        [!BaseEditor.EditorValueProperty] = new Binding(spinRowParameters.BindingEditValue ?? ""),
                        [!InputElement.IsEnabledProperty] = new Binding(spinRowParameters.BindingIsEnabled ?? ""),
                        Increment = spinRowParameters.Increment == null ? 1 : (decimal)spinRowParameters.Increment.Value,
                        Suffix = spinRowParameters.Suffix ?? "",
                        Prefix = spinRowParameters.Prefix?? ""
                    };
                    // When a path is null, no binding is set and the literal limit from the
                    // initializer stays in force.
                    if (spinRowParameters.BindingMinValue != null)
                        spinEdit[!SpinEditor.MinimumProperty] = new Binding(spinRowParameters.BindingMinValue);
                    if (spinRowParameters.BindingMaxValue != null)
                        spinEdit[!SpinEditor.MaximumProperty] = new Binding(spinRowParameters.BindingMaxValue);
                    // The editor itself is the template root, with no name scope supplied.
                    return new TemplateResult<Control>(spinEdit, null);
                })
            };
        }

        /// <summary>
        /// Only Caption is required; a null Prefix or Suffix becomes an empty string, and a null
        /// binding path becomes an empty path.
        /// </summary>
        public struct SpinRowParameters(string caption)
        {
            public string Caption = caption;
            public string? Suffix = null;
            public string? Prefix = null;
            public string? BindingEditValue = null;
            public string? BindingMinValue = null;
            public string? BindingMaxValue = null;
            public string? BindingIsEnabled = null;
            public double? MinValue = null;
            public double? MaxValue = null;
            public double? Increment = null;
        }
            
    }
}
