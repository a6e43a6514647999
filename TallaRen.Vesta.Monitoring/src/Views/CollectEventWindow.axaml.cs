using System.Diagnostics.CodeAnalysis;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Zenlavo.AvaloniaUI.Controls.Common;

namespace TallaRen.Vesta.Monitoring.Views;

sealed partial class CollectEventWindow : MxWindow
{
#if HAND_WRITTEN_INITIALIZE // the XAML name generator writes this field and InitializeComponent
    /// <summary>
    /// Named window itself; the XAML passes it as CollectCommand's parameter via
    /// ElementName=CollectEvent.
    /// </summary>
    internal MxWindow CollectEvent;

#endif
    public CollectEventWindow()
    {
        InitializeComponent();
    }

#if HAND_WRITTEN_INITIALIZE // the XAML name generator writes this field and InitializeComponent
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
#endif
}
