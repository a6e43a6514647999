using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data.Converters;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Zenlavo.AvaloniaUI.Controls.Editors;

namespace TallaRen.Vesta.Configurator.Views.UserControls;

internal sealed partial class RayGridTreeUserControl : UserControl
{
    /// <summary>
    /// Gives each editor its own name scope so that "PART_Editor" resolves to this control, and the
    /// same name can repeat across cells without clashing.
    /// </summary>
    private static void RegisterEditorName(StyledElement editor)
    {
        var nameScope = new NameScope();
        nameScope.Register("PART_Editor", editor);
        NameScope.SetNameScope(editor, nameScope);
    }

    private static Control BuildFreeAddressEditor(IServiceProvider serviceProvider)
    {
        var editor = new ComboBoxEditor
        {
            Name = "PART_Editor",
            IsTextEditable = false
        };
        RegisterEditorName(editor);

        // Shown only for rows whose IsEditAddress is true.
        editor.Bind(Visual.IsVisibleProperty, new ReflectionBindingExtension("Row.IsEditAddress").ProvideValue(serviceProvider));
        // Free addresses come from the grid's DataContext, not the row, so the binding reaches the
        // element named "RayGridView" instead of the cell context.
        editor.Bind(ComboBoxEditor.ItemsSourceProperty, new ReflectionBindingExtension("DataContext.FreeAddress")
        {
            ElementName = "RayGridView"
        }.ProvideValue(serviceProvider));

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

        editor.Bind(Visual.IsVisibleProperty, new ReflectionBindingExtension("Row.IsEditAddress").ProvideValue(serviceProvider));

        return editor;
    }

    private static Control BuildDeviceEditor(IServiceProvider serviceProvider)
    {
        var editor = new TextEditor
        {
            Name = "PART_Editor"
        };
        RegisterEditorName(editor);

        // Hidden when the row has no device, so rows without a device show an empty cell.
        editor.Bind(Visual.IsVisibleProperty, new ReflectionBindingExtension("Row.Device")
        {
            Converter = ObjectConverters.IsNotNull
        }.ProvideValue(serviceProvider));

        return editor;
    }

    private static Control BuildDeviceLoadingTextEditor(IServiceProvider serviceProvider)
    {
        var editor = new TextEditor
        {
            Name = "PART_Editor"
        };
        RegisterEditorName(editor);

        // Shows the device's loading text; the visibility binding below hides the editor when
        // Row.Device is null.
        editor.Bind(BaseEditor.EditorValueProperty, new ReflectionBindingExtension("Row.Device.TextForLoading").ProvideValue(serviceProvider));
        editor.Bind(Visual.IsVisibleProperty, new ReflectionBindingExtension("Row.Device")
        {
            Converter = ObjectConverters.IsNotNull
        }.ProvideValue(serviceProvider));

        return editor;
    }

    /// <summary>
    /// Сборщик: Используется для вывода всплывающей подсказки с текстом перетаскиваемого устройства и сообщением состояния.
    /// </summary>
    private static Control BuildDragPopupContent(IServiceProvider serviceProvider)
    {
        var panel = new StackPanel();
        // The popup background follows the bound Color.
        panel.Bind(Panel.BackgroundProperty, new ReflectionBindingExtension("Color").ProvideValue(serviceProvider));

        var nameTextBlock = new TextBlock
        {
            Padding = new Thickness(12, 5, 12, 5),
            FontWeight = FontWeight.Bold
        };
        nameTextBlock.Bind(TextBlock.TextProperty, new ReflectionBindingExtension("DragName").ProvideValue(serviceProvider));
        panel.Children.Add(nameTextBlock);

        var messageTextBlock = new TextBlock
        {
            FontWeight = FontWeight.Bold,
            Foreground = new ImmutableSolidColorBrush(Colors.DarkOrange),
            TextWrapping = TextWrapping.Wrap
        };
        messageTextBlock.Bind(TextBlock.TextProperty, new ReflectionBindingExtension("Message").ProvideValue(serviceProvider));
        // The warning line is hidden unless MessageVisible is set, so an empty message takes no
        // space under the name.
        messageTextBlock.Bind(Visual.IsVisibleProperty, new ReflectionBindingExtension("MessageVisible").ProvideValue(serviceProvider));
        panel.Children.Add(messageTextBlock);

        return panel;
    }
}
