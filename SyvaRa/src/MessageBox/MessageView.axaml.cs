using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace SyvaRa.MessageBox;

/// <summary>
/// Представление для диалога сообщений
/// </summary>
public partial class MessageView : UserControl
{
    /// <summary>
    /// Конструктор класса
    /// </summary>
    public MessageView()
    {
        // Loads the markup, whose Image and Message bind by reflection to the DataContext.
        InitializeComponent();
    }
}
