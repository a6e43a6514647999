/*
 * Defines a property-grid row whose editor is a ComboBoxEditor built from a ComboBoxRowParameters
 * value. The constructor copies the caption and stores a DataTemplate whose factory creates a
 * fresh editor each time it runs. Each editor's enabled state, edited value and item list are
 * bound to the paths given in the parameters.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.Templates;
using Zenlavo.AvaloniaUI.Controls.Editors;

namespace SyvaRa.PropertyRows;

public class ComboBoxPropertyRow : BasePropertyRow
{
    public ComboBoxPropertyRow(ComboBoxRowParameters parameters)
    {
        Caption = parameters.Caption;
        DataTemplate = new DataTemplate
        {
            Content = new Func<IServiceProvider, object>(_ =>
            {
                // A null binding path becomes an empty path here rather than leaving the property
                // unbound.
                var comboBox = new ComboBoxEditor
                {
                    DisplayFormatString = parameters.DisplayFormatString,
                    DisplayMember = parameters.DisplayMember,
                    Margin = new Thickness(2),
                    AllowNullInput = parameters.AllowNull,
                    [!InputElement.IsEnabledProperty] = new Binding(parameters.BindingIsEnabled ?? ""),
                    [!BaseEditor.EditorValueProperty] = new Binding(parameters.BindingEditValue ?? ""),
                    [!ComboBoxEditor.ItemsSourceProperty] = new Binding(parameters.BindingItemSource ?? "")
                };

                // The null check is attached only when a message is given and nulls are
                // disallowed; with AllowNull true, TextErrorNull is ignored. The handler sets
                // ErrorContent only for a null value and leaves other values untouched.
                if (parameters.TextErrorNull != null && !parameters.AllowNull)
                {
                    comboBox.Validate += (s, by) =>
                    {
                        if (by.Value == null)
                        {
                            by.ErrorContent = parameters.TextErrorNull;
                        }
                    };
                }

                // The editor itself is the template root, with no name scope supplied.
                return new TemplateResult<Control>(comboBox, null);
            })
        };
    }

    /// <summary>
    /// Only Caption is required. The defaults are display format " {0}" with a leading space,
    /// display member Name, and null input rejected.
    /// </summary>
    public struct ComboBoxRowParameters(string caption)
    {
        public string Caption = caption;
        public string? BindingEditValue = null;
        public string? BindingItemSource = null;
        public string? BindingIsEnabled = null;
        public string DisplayFormatString = " {0}";
        public string DisplayMember = "Name";
        public bool AllowNull = false;
        public string? TextErrorNull = null;
        public string? TextNull = null;
    }
}
