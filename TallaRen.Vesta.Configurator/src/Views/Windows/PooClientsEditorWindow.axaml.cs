/*
 * Window code-behind whose constructor loads the Avalonia markup layout paired with this partial
 * class.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Zenlavo.AvaloniaUI.Controls.Common;

namespace TallaRen.Vesta.Configurator.Views.Windows;

internal sealed partial class PooClientsEditorWindow : MxWindow
{

    public PooClientsEditorWindow()
    {
        // Passing true has the generated initializer load that markup before the window is used.
        InitializeComponent(true);
    }
}
