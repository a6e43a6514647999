using System.Diagnostics.CodeAnalysis;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Metadata;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;

public class BandHeadersControl : TemplatedControl
{
    private const string BandHeadersPanelElementName = "PART_BandHeadersPanel";

    protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        // Found before base raises TemplateApplied, whose handlers read it. This is null when the
        // template has no element with that name, so callers must check.
        BandHeadersPanel = e.NameScope.Find<BandHeadersPanel>(BandHeadersPanelElementName);
        base.OnApplyTemplate(e);
    }

    public BandHeadersPanel? BandHeadersPanel { get; private set; }
}
