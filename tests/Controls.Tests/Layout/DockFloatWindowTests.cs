using System.Linq;
using System.Reflection;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Xunit;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;
using Zenlavo.AvaloniaUI.Controls.Docking;
using Zenlavo.AvaloniaUI.Controls.Docking.Internal;

namespace Controls.Tests.Layout;

public class DockFloatWindowTests {
    // A float window emptied while its header is pressed closes once the press is released.
    [AvaloniaFact]
    public void DockManager_FloatWindowEmptiedDuringHeaderPress_ClosesOnRelease() {
        // Float windows need a desktop lifetime, which the headless session has no setter for.
        var lifetime = typeof(Application).GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
            .Single(field => field.FieldType == typeof(IApplicationLifetime));
        var headlessLifetime = lifetime.GetValue(Application.Current);
        lifetime.SetValue(Application.Current, new ClassicDesktopStyleApplicationLifetime());
        // The static pre-process manager hooks the input of the first test's application, and each
        // headless test has its own: one built now hooks this test's input and shares its handler list.
        var handlers = typeof(MxEventPreProcessManager).GetField("<PointerEventHandlerList>k__BackingField", BindingFlags.Instance | BindingFlags.NonPublic)!;
        handlers.SetValue(new MxEventPreProcessManager(), handlers.GetValue(MxEventPreProcessManager.Instance));
        try {
            DockPane a = new() { Name = "a" }, b = new() { Name = "b", Header = "b" };
            var dock = new DockManager { Root = new DockGroup { Items = { a, b } } };
            new Window { Content = dock, Width = 600, Height = 400 }.Show();
            dock.Float(b);
            Dispatcher.UIThread.RunJobs();
            var floatWindow = Assert.IsType<FloatWindow>(b.GetVisualRoot());
            var header = b.GetVisualDescendants().OfType<DockItemDragControl>().First(x => x.IsEffectivelyVisible);
            var point = header.TranslatePoint(new Point(2, 2), floatWindow)!.Value;
            floatWindow.MouseDown(point, MouseButton.Left);
            // Docked back while the header is still pressed, as a drop on a dock guide does.
            dock.Dock(b);
            floatWindow.MouseUp(point, MouseButton.Left);
            Dispatcher.UIThread.RunJobs();
            Assert.False(floatWindow.IsVisible);
        }
        finally {
            lifetime.SetValue(Application.Current, headlessLifetime);
        }
    }
}
