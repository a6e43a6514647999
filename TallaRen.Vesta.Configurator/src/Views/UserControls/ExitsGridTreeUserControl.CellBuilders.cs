/*
 * Builds the controls for the exit-settings cells of a grid tree, each factory taking an
 * IServiceProvider and returning a control whose bindings resolve against a data context exposing
 * Row. Two check cells bind a CheckEditor two-way to a boolean on the row, while the zone-alarm
 * cell wraps a read-only CheckEditor in a button that sends a command with a settings parameter.
 * The mode cells are combo editors named PART_Editor that list Row.DeviceType.ExitModes and show
 * enum names through EnumNameConverter, both for the selected value and in each item template.
 * Visibility and enablement come from flags on the row and on its device type.
 */
#pragma warning disable 8618

using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Layout;

using TallaRen.Vesta.Common.UI.Converters;
using Zenlavo.AvaloniaUI.Controls.Editors;

namespace TallaRen.Vesta.Configurator.Views.UserControls;

internal sealed partial class ExitsGridTreeUserControl : UserControl
{
    private partial class CellBuilders
    {
        /// <summary>
        /// The check in this cell is display-only: a click goes to the button's command, so whether
        /// the value toggles depends on what that command does with the parameter.
        /// </summary>
        public static object BuildNoFailureIfZoneAlarmButton(IServiceProvider provider)
        {
            var button = new Button();
            button.Classes.Add("checkBoxButton");
            // The command lives on the page's data context, not on the row (see EditExitSettingCommandBinding).
            button.Bind(Button.CommandProperty, EditExitSettingCommandBinding());
            button.Bind(Button.CommandParameterProperty, SettingsParameterBinding());
            // BoolConverters.And shows the button only when both flags are true; for example,
            // VisibleExitDisableSettings true with VisibleNoFailureIfZoneAlarm false hides it.
            button.Bind(Visual.IsVisibleProperty, new MultiBinding
            {
                Converter = BoolConverters.And,
                Bindings =
                {
                    new Binding { Path = "Row.VisibleExitDisableSettings" },
                    new Binding { Path = "Row.DeviceType.VisibleNoFailureIfZoneAlarm" }
                }
            });

            var checkEditor = new CheckEditor();
            button.Content = checkEditor;
            // With hit testing off, pointer presses reach the button instead of toggling the
            // editor itself, which would leave it out of step with its one-way bound value.
            checkEditor.IsHitTestVisible = false;
            // OneWay means the check only reflects Row.NoFailureIfZoneAlarm and never writes back
            // to it.
            checkEditor.Bind(CheckEditor.IsCheckedProperty,
                new Binding("Row.NoFailureIfZoneAlarm")
                {
                    Mode = BindingMode.OneWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
            return button;
        }

        public static object BuildNoBadToZoneEditor(IServiceProvider provider)
        {
            var checkEditor = new CheckEditor();
            // TwoWay with PropertyChanged writes each toggle straight to Row.NoBadToZone.
            checkEditor.Bind(CheckEditor.IsCheckedProperty,
                new Binding("Row.NoBadToZone")
                {
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
            checkEditor.HorizontalAlignment = HorizontalAlignment.Center;
            // This cell shares its visibility flag with the zone-alarm button and the AutoOffIfBad
            // editor.
            checkEditor.Bind(Visual.IsVisibleProperty,
                new Binding("Row.VisibleExitDisableSettings"));
            return checkEditor;
        }

        /// <summary>
        /// Differs from BuildNoBadToZoneEditor only in the bound property, Row.AutoOffIfBad.
        /// </summary>
        public static object BuildAutoOffIfBadEditor(IServiceProvider provider)
        {
            var checkEditor = new CheckEditor();
            checkEditor.Bind(CheckEditor.IsCheckedProperty,
                new Binding("Row.AutoOffIfBad")
                {
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
            checkEditor.HorizontalAlignment = HorizontalAlignment.Center;
            checkEditor.Bind(Visual.IsVisibleProperty,
                new Binding("Row.VisibleExitDisableSettings"));
            return checkEditor;
        }

        public static object BuildPassiveModeEditor(IServiceProvider provider)
        {
            // The PART_Editor name is also registered in the name scope the provider supplies.
            // With a null provider, or no INameScope service, the conditional calls skip
            // registration and only the Name property is set.
            var comboBoxEditor = new ComboBoxEditor { Name = "PART_Editor" };
            (provider?.GetService(typeof(INameScope)) as INameScope)?.Register("PART_Editor", comboBoxEditor);
            comboBoxEditor.Bind(BaseEditor.EditorValueProperty,
                new Binding("Row.PassiveMode")
                {
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
            // Items come from the row's device type, so rows of different device types can offer
            // different mode lists.
            comboBoxEditor.Bind(ComboBoxEditor.ItemsSourceProperty,
                new Binding("Row.DeviceType.ExitModes"));
            comboBoxEditor.HorizontalAlignment = HorizontalAlignment.Center;
            // DisplayTextConverter formats the selected value while ItemTemplate renders the list
            // entries, and both use EnumNameConverter so the text matches.
            comboBoxEditor.SetValue(BaseEditor.DisplayTextConverterProperty, new EnumNameConverter());
            comboBoxEditor.Bind(Visual.IsVisibleProperty,
                new Binding("Row.IsExitDevice"));
            // Shown for every exit device, but editable only when the device type's
            // EditPassiveMode flag is true.
            comboBoxEditor.Bind(InputElement.IsEnabledProperty,
                new Binding("Row.DeviceType.EditPassiveMode"));
            // Each list item gets a new TextBlock from BuildPassiveModeItem.
            comboBoxEditor.ItemTemplate = new FuncDataTemplate<object>((_, _) => (Control)BuildPassiveModeItem(provider));
            return comboBoxEditor;
        }

        public static object BuildPassiveModeItem(IServiceProvider provider)
        {
            // The binding has no path, so it converts the list item itself, which is the text
            // block's data context under the item template.
            var textBlock = new TextBlock();
            textBlock.Bind(TextBlock.TextProperty,
                new Binding
                {
                    Converter = new EnumNameConverter()
                });
            return textBlock;
        }

        /// <summary>
        /// Same as BuildPassiveModeEditor, but for ActiveMode, enabled by EditActiveMode.
        /// </summary>
        public static object BuildActiveModeEditor(IServiceProvider provider)
        {
            var comboBoxEditor = new ComboBoxEditor { Name = "PART_Editor" };
            (provider?.GetService(typeof(INameScope)) as INameScope)?.Register("PART_Editor", comboBoxEditor);
            comboBoxEditor.Bind(BaseEditor.EditorValueProperty,
                new Binding("Row.ActiveMode")
                {
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
            comboBoxEditor.Bind(ComboBoxEditor.ItemsSourceProperty,
                new Binding("Row.DeviceType.ExitModes"));
            comboBoxEditor.HorizontalAlignment = HorizontalAlignment.Center;
            comboBoxEditor.SetValue(BaseEditor.DisplayTextConverterProperty, new EnumNameConverter());
            comboBoxEditor.Bind(Visual.IsVisibleProperty,
                new Binding("Row.IsExitDevice"));
            comboBoxEditor.Bind(InputElement.IsEnabledProperty,
                new Binding("Row.DeviceType.EditActiveMode"));
            // The provider is captured and passed on, although BuildActiveModeItem does not read
            // it.
            comboBoxEditor.ItemTemplate = new FuncDataTemplate<object>((_, _) => (Control)BuildActiveModeItem(provider));
            return comboBoxEditor;
        }

        /// <summary>
        /// Builds the same text block as BuildPassiveModeItem.
        /// </summary>
        public static object BuildActiveModeItem(IServiceProvider provider)
        {
            var textBlock = new TextBlock();
            textBlock.Bind(TextBlock.TextProperty,
                new Binding
                {
                    Converter = new EnumNameConverter()
                });
            return textBlock;
        }
    }
}
