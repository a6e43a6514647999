namespace TallaRen.Vesta.Configurator.Views.UserControls {
    using Avalonia;
    using Avalonia.Controls;
    using Avalonia.Controls.Primitives;
    using Avalonia.Controls.Templates;
    using Avalonia.Data;
    using Avalonia.Input;
    using Zenlavo.AvaloniaUI.Controls.Bars;
    using Zenlavo.AvaloniaUI.Controls.Editors;
    using TallaRen.Vesta.Configurator.Controls.Editors;
    using TallaRen.Vesta.Common.UI.Converters;
    using ComboBoxEditor = Zenlavo.AvaloniaUI.Controls.Editors.ComboBoxEditor;
    using ReflectionBinding = Avalonia.Data.Binding; // Avalonia 11 names its reflection binding Binding

    internal sealed partial class GroupTreeUserControl : UserControl {

        // Toolbar button bound to a command descriptor.
        private static ToolbarButtonItem CreateToolbarButtonItem() {
            var item = new ToolbarButtonItem();
            item.Bind(ToolbarItem.HeaderProperty, new ReflectionBinding("HeaderName"));
            item.Bind(ToolbarItem.GlyphProperty, new ReflectionBinding("Glyph"));
            item.Bind(Visual.IsVisibleProperty, new ReflectionBinding("Visible"));
            item.Bind(ToolbarItem.CommandProperty, new ReflectionBinding("Command"));
            item.Bind(ToolbarItem.HotKeyProperty, new ReflectionBinding("KeyGesture"));
            return item;
        }

        // Name cell editor with validation.
        private static Control CreateNameEditor(INameScope scope) {
            var editor = new ValidateTextEditor();
            editor.Name = "PART_Editor";
            scope.Register("PART_Editor", editor);
            editor.Focusable = false;
            editor.ValidateFieldName = "Name";
            var isLightBinding = new ReflectionBinding("Row.IsLight") {
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            StyledElementExtensions.BindClass(editor, "isLight", isLightBinding, null);
            editor.Bind(TemplatedControl.BackgroundProperty, new ReflectionBinding("Row.SystemState"));
            return editor;
        }

        // Entry type cell editor, shown for entry devices only.
        private static Control CreateTypeEntryEditor(INameScope scope) {
            var editor = new ComboBoxEditor();
            editor.Name = "PART_Editor";
            scope.Register("PART_Editor", editor);
            editor.IsTextEditable = false;
            editor.Bind(InputElement.IsEnabledProperty, new ReflectionBinding("Row.DeviceType.EditTypeEntry"));
            editor.Bind(Visual.IsVisibleProperty, new ReflectionBinding("Row.IsEntryDevice"));
            editor.DisplayTextConverter = new EnumNameConverter();
            editor.Bind(ComboBoxEditor.ItemsSourceProperty, new ReflectionBinding("Row.TypeEntries"));
            editor.ItemTemplate = new FuncDataTemplate<object>((_, _) => CreateEnumNameTextBlock());
            return editor;
        }

        // Item text shown through the enum name converter.
        private static Control CreateEnumNameTextBlock() {
            var textBlock = new TextBlock();
            var textBinding = new ReflectionBinding {
                Converter = new EnumNameConverter()
            };
            textBlock.Bind(TextBlock.TextProperty, textBinding);
            return textBlock;
        }

        // Entry signal cell editor, shown for entry devices only.
        private static Control CreateEntrySignalEditor(INameScope scope) {
            var editor = new ComboBoxEditor();
            editor.Name = "PART_Editor";
            scope.Register("PART_Editor", editor);
            editor.IsTextEditable = false;
            editor.DisplayTextConverter = new EnumNameConverter();
            editor.Bind(InputElement.IsEnabledProperty, new ReflectionBinding("Row.DeviceType.EditEntrySignal"));
            editor.Bind(Visual.IsVisibleProperty, new ReflectionBinding("Row.IsEntryDevice"));
            editor.Bind(ComboBoxEditor.ItemsSourceProperty, new ReflectionBinding("Row.Signals"));
            editor.ItemTemplate = new FuncDataTemplate<object>((_, _) => CreateEnumNameTextBlock());
            return editor;
        }

        // Exit algorithm mode cell editor, shown for exit devices only.
        private static Control CreateExitModeEditor(INameScope scope) {
            var editor = new GridComboBoxEditor();
            editor.Name = "PART_Editor";
            scope.Register("PART_Editor", editor);
            editor.Bind(Visual.IsVisibleProperty, new ReflectionBinding("Row.IsExitDevice"));
            editor.IsTextEditable = false;
            editor.ValueMember = "ElementMode";
            editor.DisplayMember = "Name";
            editor.Bind(GridComboBoxEditor.ItemsSourceProperty, new ReflectionBinding("Row.ExitAlgorithmModeTypes"));
            editor.PopupWidth = 850d;
            var popup = new GridComboBoxPopupControl();
            editor.PopupContent = popup;
            popup.Classes.Add("keyboardElementMode");
            return editor;
        }
    }
}
