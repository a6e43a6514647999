using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Zenlavo.AvaloniaUI.Controls.TreeList;

namespace TallaRen.Vesta.Configurator.Views.UserControls;

public sealed class TacticsUserControl : UserControl
{
    /// <summary>
    /// Set from the XAML name scope; null if the scope or the named control is not found.
    /// </summary>
    internal TreeListControl DeviceTreeList;
    internal TreeListControl TacticContainersTreeList;

    public TacticsUserControl()
    {
        this.InitializeComponent();
    }

    /// <summary>
    /// Pass false to skip loading XAML and only re-resolve the named tree lists.
    /// </summary>
    public void InitializeComponent(bool loadXaml = true)
    {
        if (loadXaml)
        {
            AvaloniaXamlLoader.Load(this);
        }

        var nameScope = this.FindNameScope();
        DeviceTreeList = nameScope?.Find<Zenlavo.AvaloniaUI.Controls.TreeList.TreeListControl>("DeviceTreeList");
        TacticContainersTreeList = nameScope?.Find<Zenlavo.AvaloniaUI.Controls.TreeList.TreeListControl>("TacticContainersTreeList");
    }
}
