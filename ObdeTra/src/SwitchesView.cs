/*
 * Avalonia user control whose layout is defined in its XAML markup.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace ObdeTra
{
    public partial class SwitchesView : UserControl
    {

    public SwitchesView()
        {
            // Child controls from the markup exist only after this call.
            InitializeComponent();
        }
    }
}
