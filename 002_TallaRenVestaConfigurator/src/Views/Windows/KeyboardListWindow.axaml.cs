using System.Diagnostics.CodeAnalysis;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Zenlavo.AvaloniaUI.Controls.Common;

namespace TallaRen.Vesta.Configurator.Views.Windows;

/// <summary>
/// Dialog for one detected keyboard; its buttons pass this window itself to the add and cancel
/// commands.
/// </summary>
internal sealed class KeyboardListWindow : MxWindow
{
    /// <summary>
    /// Resolved from the root x:Name, so it refers to this window; null if XAML was not loaded.
    /// </summary>
    internal MxWindow? FoundDevices;

    public KeyboardListWindow()
    {
        this.InitializeComponent();
    }

    [ExcludeFromCodeCoverage]
    public void InitializeComponent(bool loadXaml = true)
    {
        if (loadXaml)
        {
            AvaloniaXamlLoader.Load(this);
        }

        Avalonia.Controls.INameScope? nameScope = this.FindNameScope();
        this.FoundDevices = nameScope?.Find<Zenlavo.AvaloniaUI.Controls.Common.MxWindow>("FoundDevices");
    }
}
