/*
 * Code-behind for a window whose layout comes from its XAML markup.
 */
using Zenlavo.AvaloniaUI.Controls.Common;

namespace TallaRen.Vesta.Configurator.Views.Windows;

internal sealed partial class ScriptEditorWindow : MxWindow
{
    public ScriptEditorWindow()
    {
        // Builds the controls declared in the markup.
        InitializeComponent();
    }
}
