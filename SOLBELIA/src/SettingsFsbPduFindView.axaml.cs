/*
 * Avalonia user control whose constructor loads its XAML-defined layout.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace SOLBELIA;

public partial class SettingsFsbPduFindView : UserControl
{
    public SettingsFsbPduFindView()
    {
        InitializeComponent();
    }
}
