using System.Diagnostics.CodeAnalysis;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Common.UI;
using Zenlavo.AvaloniaUI.Controls.Common;

namespace TallaRen.Vesta.Monitoring.Views;

sealed class CollectEventWindow : MxWindow
{
    /// <summary>
    /// Named window itself; the XAML passes it as CollectCommand's parameter via
    /// ElementName=CollectEvent.
    /// </summary>
    internal MxWindow CollectEvent;

    public CollectEventWindow()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Promises CollectEvent is set after this call; loadXaml false skips loading XAML.
    /// </summary>
    [MemberNotNull(nameof(CollectEvent))]
    [ExcludeFromCodeCoverage]
    public void InitializeComponent(bool loadXaml = true)
    {
        if (loadXaml)
        { AvaloniaXamlLoader.Load(this); }

        CollectEvent = this.FindControl<MxWindow>("CollectEvent");
    }
}
