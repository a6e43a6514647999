/*
 * Code-behind for a window derived from MxWindow that adds no behavior of its own beyond loading
 * its layout when constructed.
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Metadata;
using Zenlavo.AvaloniaUI.Controls.Common;
using TallaRen.Vesta.Common;

namespace TallaRen.Vesta.Monitoring.Views;

public sealed partial class AutoRequestOptionsWindow : MxWindow
{
    public AutoRequestOptionsWindow()
    {
        // Loads the window's controls from its Avalonia markup; without this call the window has
        // no content.
        InitializeComponent();
    }
}
