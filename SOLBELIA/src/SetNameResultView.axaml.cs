/*
 * Provides a user control for entering a name that must not repeat any name in a supplied list.
 * The editor's Validate event checks the typed value against ExistingNamesResult and either shows
 * an error message or clears it. Two styled properties expose widths with defaults of 65 and 200.
 */
using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls;
using Zenlavo.AvaloniaUI.Controls.Editors;

namespace SOLBELIA
{
    public partial class SetNameResultView : UserControl
    {
        public static readonly StyledProperty<double> WidthLabelProperty =
            AvaloniaProperty.Register<SetNameResultView, double>(nameof(WidthLabel), defaultValue: 65);

        public double WidthLabel
        {
            get => GetValue(WidthLabelProperty);
            set => SetValue(WidthLabelProperty, value);
        }

        
        public static readonly StyledProperty<double> WidthSetValueProperty =
            AvaloniaProperty.Register<SetNameResultView, double>(nameof(WidthSetValue), defaultValue: 200);

        public double WidthSetValue
        {
            get => GetValue(WidthSetValueProperty);
            set => SetValue(WidthSetValueProperty, value);
        }
        
        
        public static readonly StyledProperty<string> NameResultProperty =
            AvaloniaProperty.Register<SetNameResultView, string>(nameof(NameResult), defaultValue: "");

        public string NameResult
        {
            get => GetValue(NameResultProperty);
            set => SetValue(NameResultProperty, value);
        }
        
        
        public static readonly StyledProperty<List<string>> ExistingNamesResultProperty =
            AvaloniaProperty.Register<SetNameResultView, List<string>>(nameof(ExistingNamesResult), defaultValue: new List<string>());

        public List<string> ExistingNamesResult
        {
            get => GetValue(ExistingNamesResultProperty);
            set => SetValue(ExistingNamesResultProperty, value);
        }
        
        
        public SetNameResultView()
        {
            this.InitializeComponent();
            // Gives each instance its own list, so names added to one control's list never appear
            // in another's through the registered default.
            this.ExistingNamesResult = new List<string>();
            textEditor.Validate += (s, a) =>
            {
                // With an empty list the loop does nothing and validation is cleared.
                foreach (var ned in this.ExistingNamesResult)
                {
                    // Matching trims both sides but keeps case: " Alpha " matches "Alpha", while
                    // "alpha" does not.
                    if (a.Value != null &&
                        a.Value.ToString() != null &&
                        ned.Trim() == a.Value.ToString().Trim())
                    {
                        textEditor.ValidationInfo = new ValidationInfo("Данное название уже существует!");
                        // Returning on the first match keeps the error from being overwritten by
                        // the clearing step below.
                        return;
                    }
                }

                // Clears any earlier error once the value no longer matches an existing name.
                textEditor.ValidationInfo = null;
            };
        }
    }
}
