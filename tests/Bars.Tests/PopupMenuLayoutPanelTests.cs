using System.Collections;
using System.Reflection;
using Avalonia.Headless.XUnit;
using Xunit;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;

namespace Bars.Tests;

public class PopupMenuLayoutPanelTests {
    // Each popup menu builds a new layout panel; building one more adds no listener to the static
    // Offset change stream, which is shared by all panels.
    [AvaloniaFact]
    public void NewPanel_AddsNoOffsetListener() {
        var changed = PopupMenuItemsLayoutPanel.OffsetProperty.Changed;
        FieldInfo? field = null;
        for (var type = changed.GetType(); field == null && type != null; type = type.BaseType)
            field = type.GetField("_observers", BindingFlags.Instance | BindingFlags.NonPublic);
        int Listeners() => (field!.GetValue(changed) as ICollection)?.Count ?? 0;
        new PopupMenuItemsLayoutPanel();
        var before = Listeners();
        new PopupMenuItemsLayoutPanel();
        new PopupMenuItemsLayoutPanel();
        Assert.Equal(before, Listeners());
    }
}
