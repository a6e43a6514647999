/*
 * Builds in code the cell editors and the drag popup content for the ray grid tree. Each editor is
 * named "PART_Editor" and placed in a name scope of its own. Its bindings start from the cell's
 * data context, through its Row property. Each editor's visibility follows the row's state.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data.Converters;
using Avalonia.Data;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Zenlavo.AvaloniaUI.Controls.Editors;

namespace TallaRen.Vesta.Configurator.Views.UserControls;

internal sealed partial class RayGridTreeUserControl : UserControl
{
    /// <summary>
    /// Gives each editor a fresh scope holding only itself. Many cells can then each hold a
    /// "PART_Editor" without the names clashing in one shared scope.
    /// </summary>
    private static void RegisterEditorName(StyledElement editor)
    {
        var nameScope = new NameScope();
        nameScope.Register("PART_Editor", editor);
        NameScope.SetNameScope(editor, nameScope);
    }

    private static Control BuildFreeAddressEditor(IServiceProvider serviceProvider)
    {
        // With IsTextEditable false, the user can only pick an item from the list, not type an
        // address.
        var editor = new ComboBoxEditor
        {
            Name = "PART_Editor",
            IsTextEditable = false
        };
        RegisterEditorName(editor);

        // Shown only while the row's IsEditAddress is true. The read-only address editor uses the
        // same rule.
        editor.Bind(Visual.IsVisibleProperty, new Binding("Row.IsEditAddress"));
        // Free addresses come from the page's DataContext, not the row, so the binding reaches the
        // page control ("RayGridView") instead of the cell context; a code-built binding has no name
        // scope to look an element name up in.
        editor.Bind(ComboBoxEditor.ItemsSourceProperty, new Binding("DataContext.FreeAddress")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(RayGridTreeUserControl) }
        });

        return editor;
    }

    private static Control BuildReadOnlyAddressEditor(IServiceProvider serviceProvider)
    {
        var editor = new TextEditor
        {
            Name = "PART_Editor",
            ReadOnly = true
        };
        RegisterEditorName(editor);

        editor.Bind(Visual.IsVisibleProperty, new Binding("Row.IsEditAddress"));

        return editor;
    }

    private static Control BuildDeviceEditor(IServiceProvider serviceProvider)
    {
        var editor = new TextEditor
        {
            Name = "PART_Editor"
        };
        RegisterEditorName(editor);

        // IsNotNull turns Row.Device into a bool. A row with a null Device hides the editor, and
        // any device shows it.
        editor.Bind(Visual.IsVisibleProperty, new Binding("Row.Device")
        {
            Converter = ObjectConverters.IsNotNull
        });

        return editor;
    }

    private static Control BuildDeviceLoadingTextEditor(IServiceProvider serviceProvider)
    {
        var editor = new TextEditor
        {
            Name = "PART_Editor"
        };
        RegisterEditorName(editor);

        // The value is read through Row.Device. When Device is null, nothing is shown, and the
        // next binding hides the editor anyway.
        editor.Bind(BaseEditor.EditorValueProperty, new Binding("Row.Device.TextForLoading"));
        editor.Bind(Visual.IsVisibleProperty, new Binding("Row.Device")
        {
            Converter = ObjectConverters.IsNotNull
        });

        return editor;
    }

    /// <summary>
    /// Сборщик: Используется для вывода всплывающей подсказки с текстом перетаскиваемого устройства и сообщением состояния.
    /// </summary>
    private static Control BuildDragPopupContent(IServiceProvider serviceProvider)
    {
        var panel = new StackPanel();
        // Every binding in the popup is resolved against the popup's own data context, which
        // supplies Color, DragName, Message and MessageVisible.
        panel.Bind(Panel.BackgroundProperty, new Binding("Color"));

        var nameTextBlock = new TextBlock
        {
            Padding = new Thickness(12, 5, 12, 5),
            FontWeight = FontWeight.Bold
        };
        nameTextBlock.Bind(TextBlock.TextProperty, new Binding("DragName"));
        panel.Children.Add(nameTextBlock);

        var messageTextBlock = new TextBlock
        {
            FontWeight = FontWeight.Bold,
            Foreground = new ImmutableSolidColorBrush(Colors.DarkOrange),
            TextWrapping = TextWrapping.Wrap
        };
        messageTextBlock.Bind(TextBlock.TextProperty, new Binding("Message"));
        // The message line appears only while MessageVisible is true. The device name stays
        // visible at all times.
        messageTextBlock.Bind(Visual.IsVisibleProperty, new Binding("MessageVisible"));
        panel.Children.Add(messageTextBlock);

        return panel;
    }
}
