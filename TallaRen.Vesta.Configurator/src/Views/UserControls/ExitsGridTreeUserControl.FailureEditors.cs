/*
 * Builds, in code, the grid cell editors for an exit's failure settings: a spin box for the off
 * delay and check boxes for the three no-failure flags. Each builder binds its control to
 * properties under Row on the cell's data context, two-way where the value is edited in place.
 * Visibility and enablement follow flags on the row or its device type. The button variants wrap a
 * display-only check, so a click runs EditExitSettingCommand with "AMKSettings" as its parameter
 * instead of toggling the value.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using TallaRen.Vesta.Configurator.ViewModels.UserControls;
using Zenlavo.AvaloniaUI.Controls.Editors;

namespace TallaRen.Vesta.Configurator.Views.UserControls;

internal sealed partial class ExitsGridTreeUserControl : UserControl
{
    /// <summary>
    /// Pushes each change to the source as the property changes, not on focus loss, so a tick or
    /// spin reaches the row at once.
    /// </summary>
    private static Binding RowBinding(string path, BindingMode mode) =>
        new(path)
        {
            Mode = mode,
            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
        };

    /// <summary>
    /// Reads the command from the nearest enclosing ExitsGridTreeUserControl's DataContext, because
    /// the cell's own context is the one that holds Row, not that command.
    /// </summary>
    private static Binding EditExitSettingCommandBinding() =>
        new("DataContext.EditExitSettingCommand") { RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(ExitsGridTreeUserControl) } };

    /// <summary>
    /// No element is named AMKSettings (and the command takes no parameter): the name itself is
    /// passed, as a binding made in code has no name scope to look a name up in Avalonia 11.
    /// </summary>
    private static Binding SettingsParameterBinding() =>
        new() { Source = "AMKSettings" };

    private static Control BuildFailureOffDelayEditor(INameScope nameScope)
    {
        var editor = new SpinEditor { Name = "PART_Editor" };
        // With a null name scope the conditional call skips registration, and the editor is then
        // known only by its Name.
        nameScope?.Register("PART_Editor", editor);
        editor.Bind(BaseEditor.EditorValueProperty, RowBinding("Row.FailureOffDelay", BindingMode.TwoWay));
        editor.Bind(Visual.IsVisibleProperty, new Binding("Row.IsExitDevice"));
        // Limits the delay to the range 0 through 255.
        editor.Minimum = 0m;
        editor.Maximum = 255m;
        return editor;
    }

    private static Control BuildNoFailureIfOffEditor()
    {
        var editor = new CheckEditor();
        editor.Bind(CheckEditor.IsCheckedProperty, RowBinding("Row.NoFailureIfOff", BindingMode.TwoWay));
        editor.HorizontalAlignment = HorizontalAlignment.Center;
        // No parameter is bound here, so the command runs without one when this check is used.
        editor.Bind(CheckEditor.CommandProperty, EditExitSettingCommandBinding());
        editor.Bind(Visual.IsVisibleProperty, new Binding("Row.DeviceType.VisibleNoFailureIfOff"));
        return editor;
    }

    private static Control BuildNoFailureIfOffButton()
    {
        var button = new Button();
        button.Classes.Add("checkBoxButton");
        button.Bind(Button.CommandProperty, EditExitSettingCommandBinding());
        button.Bind(Button.CommandParameterProperty, SettingsParameterBinding());
        button.Bind(Visual.IsVisibleProperty, new Binding("Row.DeviceType.VisibleNoFailureIfOff"));

        // The inner check is display-only: with hit testing off, clicks go to the button, whose
        // command receives "AMKSettings" as its parameter, and the box follows
        // NoFailureIfOff one way.
        var checkEditor = new CheckEditor();
        button.Content = checkEditor;
        checkEditor.IsHitTestVisible = false;
        checkEditor.Bind(CheckEditor.IsCheckedProperty, RowBinding("Row.NoFailureIfOff", BindingMode.OneWay));
        return button;
    }

    private static Control BuildNoFailureIfOnEditor()
    {
        var editor = new CheckEditor();
        editor.Bind(CheckEditor.IsCheckedProperty, RowBinding("Row.NoFailureIfOn", BindingMode.TwoWay));
        editor.Bind(Visual.IsVisibleProperty, new Binding("Row.DeviceType.VisibleNoFailureIfOn"));
        // Enablement comes from the device type, so the box can be visible yet locked.
        editor.Bind(InputElement.IsEnabledProperty, new Binding("Row.DeviceType.EditNoFailureIfOn"));
        editor.HorizontalAlignment = HorizontalAlignment.Center;
        editor.Bind(CheckEditor.CommandProperty, EditExitSettingCommandBinding());
        return editor;
    }

    private static Control BuildNoFailureIfOnButton()
    {
        var button = new Button();
        button.Classes.Add("checkBoxButton");
        button.Bind(Button.CommandProperty, EditExitSettingCommandBinding());
        button.Bind(Button.CommandParameterProperty, SettingsParameterBinding());
        // The same flag is bound on the inner check below, so the box also looks disabled, not
        // just the button around it.
        button.Bind(InputElement.IsEnabledProperty, new Binding("Row.DeviceType.EditNoFailureIfOn"));
        button.Bind(Visual.IsVisibleProperty, new Binding("Row.DeviceType.VisibleNoFailureIfOn"));

        var checkEditor = new CheckEditor();
        button.Content = checkEditor;
        checkEditor.IsHitTestVisible = false;
        // One-way, because the check cannot be clicked and the value changes only through the
        // command or the row.
        checkEditor.Bind(CheckEditor.IsCheckedProperty, RowBinding("Row.NoFailureIfOn", BindingMode.OneWay));
        checkEditor.Bind(InputElement.IsEnabledProperty, new Binding("Row.DeviceType.EditNoFailureIfOn"));
        return button;
    }

    private static Control BuildNoFailureIfZoneAlarmEditor()
    {
        var editor = new CheckEditor();
        editor.Bind(CheckEditor.IsCheckedProperty, RowBinding("Row.NoFailureIfZoneAlarm", BindingMode.TwoWay));
        editor.HorizontalAlignment = HorizontalAlignment.Center;
        editor.Bind(CheckEditor.CommandProperty, EditExitSettingCommandBinding());

        // Shows the box only when both flags are true; for example true and false gives false and
        // hides it.
        var visibility = new MultiBinding
        {
            Converter = BoolConverters.And,
            Bindings =
            {
                new Binding("Row.VisibleExitDisableSettings"),
                new Binding("Row.DeviceType.VisibleNoFailureIfZoneAlarm"),
            },
        };
        // Unlike the other check editors, this one is never disabled, only hidden.
        editor.Bind(Visual.IsVisibleProperty, visibility);
        return editor;
    }
}
