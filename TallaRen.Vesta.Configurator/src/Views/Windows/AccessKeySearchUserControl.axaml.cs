/*
 * Avalonia user control with no logic of its own; constructing it only builds the layout declared
 * in its markup.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Threading;
using Zenlavo.AvaloniaUI.Controls.Editors;

namespace TallaRen.Vesta.Configurator.Views.Windows;

internal sealed partial class AccessKeySearchUserControl : UserControl
{
    public AccessKeySearchUserControl()
    {
        // Builds the child controls from the paired markup; without this call the control stays
        // empty.
        this.InitializeComponent();
    }
}
