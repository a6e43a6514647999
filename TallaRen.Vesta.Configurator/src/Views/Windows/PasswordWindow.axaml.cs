/*
 * Code-behind for a password window whose constructor builds the window from its Avalonia markup.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using TallaRen.Vesta.Configurator.ViewModels.Windows;
using Avalonia.Input;
using Zenlavo.AvaloniaUI.Controls.Common;

namespace TallaRen.Vesta.Configurator.Views.Windows;

internal sealed partial class PasswordWindow : MxWindow
{
    public PasswordWindow()
    {
        // Creates the controls declared in markup, so any code touching them must run after this
        // call.
        InitializeComponent();
    }
}
