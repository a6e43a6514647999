/*
 * Window code-behind whose constructor only loads its paired AXAML markup.
 */
using Avalonia.Controls;
using Zenlavo.AvaloniaUI.Controls.Common;

namespace TallaRen.Vesta.Monitoring.Views;

public sealed partial class SystemsStatesWindow : MxWindow
{
    public SystemsStatesWindow()
    {
        InitializeComponent();
    }
}
