/*
 * Builds the controls for an exits grid: a toolbar button and a set of cell editors. Each editor
 * factory creates one editor, registers it in the given name scope under a single shared name, and
 * sets bindings whose paths start at "Row" of the editor's data context. Most editors bind their
 * visibility to Row.IsExitDevice or a similar row flag, so which editors appear depends on the
 * row. Because every editor uses the same registered name, each call needs its own scope.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using TallaRen.Vesta.Configurator.Controls.Editors;
using TallaRen.Vesta.Configurator.Services.Converters;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.Editors;

namespace TallaRen.Vesta.Configurator.Views.UserControls
{
    internal sealed partial class ExitsGridTreeUserControl : UserControl
    {
        /// <summary>
        /// Name shared by every editor; the factories set it on the control and register the
        /// control under it, so a lookup by this name in a scope returns that scope's editor.
        /// </summary>
        private const string EditorPartName = "PART_Editor";

        /// <summary>
        /// Every visible property of the button comes from a binding to its data context, so any
        /// item exposing HeaderName, Glyph, Visible, Command and KeyGesture can drive it.
        /// </summary>
        private static ToolbarButtonItem BuildToolbarItem()
        {
            var item = new ToolbarButtonItem();
            item.Bind(ToolbarItem.HeaderProperty, new Binding("HeaderName"));
            item.Bind(ToolbarItem.GlyphProperty, new Binding("Glyph"));
            item.Bind(Visual.IsVisibleProperty, new Binding("Visible"));
            item.Bind(ToolbarItem.CommandProperty, new Binding("Command"));
            item.Bind(ToolbarItem.HotKeyProperty, new Binding("KeyGesture"));
            return item;
        }

        private static Control BuildNameEditor(INameScope scope)
        {
            // The editor is not focusable, and it validates against the field named "Name".
            var editor = new ValidateTextEditor
            {
                Name = EditorPartName,
                Focusable = false,
                ValidateFieldName = "Name",
            };
            scope.Register(EditorPartName, editor);

            // The "isLight" style class is switched on and off as Row.IsLight changes, with no
            // anchor element.
            editor.BindClass("isLight", new Binding("Row.IsLight")
            {
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
            }, null);
            editor.Bind(TemplatedControl.BackgroundProperty, new Binding("Row.SystemState")
            {
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
            });
            return editor;
        }

        private static Control BuildAbbreviationEditor(INameScope scope)
        {
            var editor = new TextEditor { Name = EditorPartName };
            scope.Register(EditorPartName, editor);

            // Unlike the numeric editors, this binding sets no Mode, so it uses the editor
            // property's default binding mode.
            editor.Bind(BaseEditor.EditorValueProperty, new Binding("Row.Description.Abbreviation"));
            return editor;
        }

        private static Control BuildElementModeEditor(INameScope scope)
        {
            var editor = new GridComboBoxEditor { Name = EditorPartName };
            scope.Register(EditorPartName, editor);

            // The combo box is shown only for exit devices. Its text cannot be typed, so only
            // listed items can be picked.
            editor.Bind(Visual.IsVisibleProperty, new Binding("Row.IsExitDevice"));
            editor.IsTextEditable = false;
            // The stored value is each item's ElementMode, and the list shows its Name.
            editor.ValueMember = "ElementMode";
            editor.DisplayMember = "Name";
            editor.Bind(GridComboBoxEditor.ItemsSourceProperty, new Binding("Row.ExitAlgorithmModeTypes"));
            editor.PopupWidth = 850d;

            var popup = new GridComboBoxPopupControl();
            editor.PopupContent = popup;
            // The class on the popup lets styles target this popup alone.
            popup.Classes.Add("keyboardElementMode");
            return editor;
        }

        private static Control BuildActiveTimeEditor(INameScope scope)
        {
            var editor = new SpinEditor { Name = EditorPartName };
            scope.Register(EditorPartName, editor);

            // A two-way binding with the PropertyChanged trigger writes each spin step straight
            // back to Row.ActiveTime.
            editor.Bind(BaseEditor.EditorValueProperty,
                new Binding("Row.ActiveTime")
                {
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                });
            editor.Bind(Visual.IsVisibleProperty,
                new Binding("Row.DeviceType.VisibleActiveTime"));
            // The display text passes through DelayTextConverter. The value itself stays a number
            // from 0 to 255 inclusive.
            editor.DisplayTextConverter = new DelayTextConverter();
            editor.Minimum = 0m;
            editor.Maximum = 255m;
            return editor;
        }

        private static Control BuildStartStageEditor(INameScope scope)
        {
            var editor = new SpinEditor { Name = EditorPartName };
            scope.Register(EditorPartName, editor);

            editor.Bind(BaseEditor.EditorValueProperty,
                new Binding("Row.StartStage")
                {
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                });
            editor.Bind(Visual.IsVisibleProperty,
                new Binding("Row.IsExitDevice"));
            // The editor is visible for exit devices but editable only while Row.IsEditStartStage
            // is true. Otherwise it shows the value read-only.
            editor.Bind(InputElement.IsEnabledProperty,
                new Binding("Row.IsEditStartStage"));
            // Start stage is limited to 0 through 15.
            editor.Minimum = 0m;
            editor.Maximum = 15m;
            return editor;
        }

        private static Control BuildNoAnswerDelayEditor(INameScope scope)
        {
            var editor = new SpinEditor { Name = EditorPartName };
            scope.Register(EditorPartName, editor);

            // Same two-way, immediate update pattern as the active time editor, with a range of 0
            // to 255.
            editor.Bind(BaseEditor.EditorValueProperty,
                new Binding("Row.NoAnswerDelay")
                {
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                });
            editor.Bind(Visual.IsVisibleProperty,
                new Binding("Row.IsExitDevice"));
            editor.Minimum = 0m;
            editor.Maximum = 255m;
            return editor;
        }

        private static Control BuildFailureDelayEditor(INameScope scope)
        {
            var editor = new SpinEditor { Name = EditorPartName };
            scope.Register(EditorPartName, editor);

            // No Mode or trigger is set here, so write-back follows the property's default binding
            // mode, unlike the neighbouring spin editors.
            editor.Bind(BaseEditor.EditorValueProperty,
                new Binding("Row.FailureDelay"));
            editor.Bind(Visual.IsVisibleProperty,
                new Binding("Row.IsExitDevice"));
            editor.Minimum = 0m;
            editor.Maximum = 255m;
            return editor;
        }
    }
}
