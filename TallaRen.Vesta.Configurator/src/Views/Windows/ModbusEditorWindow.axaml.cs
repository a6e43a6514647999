/*
 * Builds a window derived from MxWindow whose layout and controls come from its paired AXAML
 * markup, which the constructor loads.
 */
using Avalonia.Controls;
using Avalonia.Data.Converters;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Media;
using Avalonia.Xaml.Interactions.Core;
using Avalonia.Xaml.Interactivity;
using AnimatedImage.Avalonia;
using System.Data.Common;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Configurator.Controls;
using TallaRen.Vesta.Configurator.Controls.Editors;
using TallaRen.Vesta.Configurator.ViewModels;
using TallaRen.Vesta.Common;
using Avalonia.Controls.Shapes;

namespace TallaRen.Vesta.Configurator.Views.Windows;

internal sealed partial class ModbusEditorWindow : MxWindow
{
    public ModbusEditorWindow()
    {
        // This call creates the window's visual tree from the AXAML, so it must run before any
        // code reads or changes a control declared in that markup.
        InitializeComponent();
    }
}
