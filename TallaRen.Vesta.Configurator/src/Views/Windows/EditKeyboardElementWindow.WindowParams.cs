/*
 * Builds the keyboard-element editing window by loading its XAML, binding a view model made from
 * the parameters, and starting it at its 800 by 500 minimum.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using TallaRen.Vesta.Configurator.ViewModels.Windows;
using Zenlavo.AvaloniaUI.Controls.Common;

namespace TallaRen.Vesta.Configurator.Views.Windows;
internal sealed partial class EditKeyboardElementWindow : MxWindow
{
    public EditKeyboardElementWindow(WindowParams params_)
    {
        AvaloniaXamlLoader.Load(this);

        ViewModel = new EditKeyboardElementViewModel(params_, this);

        MinHeight = 500;
        Height = 500;
        MinWidth = 800;
        Width = 800;
    }

    EditKeyboardElementViewModel ViewModel
    {
        // The getter casts DataContext, so it throws if DataContext is set to a non-null object of
        // another type.
        get => (EditKeyboardElementViewModel)DataContext!;
        set => DataContext = value;
    }
}
