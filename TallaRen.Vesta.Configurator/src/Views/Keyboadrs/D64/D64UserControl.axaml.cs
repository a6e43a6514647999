using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Markup.Xaml;

namespace TallaRen.Vesta.Configurator.Views.Keyboadrs.D64;

/// <summary>
/// UserControl <see cref="D64UserControl"/> class.
/// </summary>
internal sealed partial class D64UserControl : UserControl
{
    /// <summary>
    /// Initializes a new instance of the <see cref="D64UserControl"/> class.
    /// </summary>
    public D64UserControl()
    {
        // The layout binds through DataContext with compiled bindings off, so the view model must
        // expose ClickLedCommand, MenuLedItems and Led1 to Led64 by name.
        this.InitializeComponent();
    }
}
