/*
 * Declares a window deriving from MxWindow whose constructor just builds its paired XAML layout.
 */
using Avalonia.Controls;
using CommunityToolkit.Mvvm.Messaging;
using TallaRen.Vesta.Common;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.DataControl;

namespace TallaRen.Vesta.Configurator.Views.Windows;

internal sealed partial class СompareTree : MxWindow
{
    public СompareTree()
    {
        // Creates the markup's controls; they are unavailable before this call.
        InitializeComponent();
    }
}
