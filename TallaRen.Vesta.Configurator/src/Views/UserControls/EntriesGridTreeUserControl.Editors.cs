/*
 * Builds the cell editors for a grid row: a combo box for choosing an alarm value, which cannot be
 * typed into, and a centered check box for a reset flag. Each builder registers its editor as
 * "PART_Editor" in the given name scope and binds its value two-way to a property under "Row".
 * Each editor's visibility follows the row's device type.
 */
using TallaRen.Vesta.Common.UI.Converters;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Zenlavo.AvaloniaUI.Controls.Editors;

namespace TallaRen.Vesta.Configurator.Views.UserControls;

internal sealed partial class EntriesGridTreeUserControl : UserControl
{
    private static Control BuildAlarmEditor(INameScope nameScope)
    {
        var editor = new ComboBoxEditor
        {
            Name = "PART_Editor",
            IsTextEditable = false
        };
        nameScope.Register("PART_Editor", editor);
        // Keeps the tooltip showing when Row.EditDeviceAlarm disables the editor.
        ToolTip.SetShowOnDisabled(editor, true);
        // PropertyChanged pushes each selection to Row.EAlarm at once, not on focus loss.
        editor.Bind(BaseEditor.EditorValueProperty, new Binding("Row.EAlarm")
        {
            Mode = BindingMode.TwoWay,
            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
        });
        editor.DisplayTextConverter = new EnumNameConverter();
        editor.Bind(IsEnabledProperty, new Binding("Row.EditDeviceAlarm"));
        editor.Bind(IsVisibleProperty, new Binding("Row.DeviceType.VisibleEditAlarm"));
        editor.Bind(ComboBoxEditor.ItemsSourceProperty, new Binding("Row.Alarms"));
        // The template ignores its arguments and builds a new TextBlock for each item.
        editor.ItemTemplate = new FuncDataTemplate<object>((_, _) => BuildAlarmItem());
        return editor;
    }

    private static Control BuildAlarmItem()
    {
        var textBlock = new TextBlock();
        // With no path, this binds to the item itself and shows its enum name.
        textBlock.Bind(TextBlock.TextProperty, new Binding
        {
            Converter = new EnumNameConverter()
        });
        return textBlock;
    }

    private static Control BuildResetShlEditor(INameScope nameScope)
    {
        var editor = new CheckEditor
        {
            Name = "PART_Editor"
        };
        nameScope.Register("PART_Editor", editor);
        editor.Bind(BaseEditor.EditorValueProperty, new Binding("Row.EnableResetShl")
        {
            Mode = BindingMode.TwoWay,
            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
        });
        // Unlike the alarm editor, this editor binds no IsEnabled, so only visibility depends on
        // the row.
        editor.Bind(IsVisibleProperty, new Binding("Row.DeviceType.VisibleResetShl"));
        editor.HorizontalAlignment = HorizontalAlignment.Center;
        return editor;
    }
}
