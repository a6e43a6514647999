using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Xunit;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.Editors;

namespace Controls.Tests.Editors;

public class SegmentedEditorTests {
    public class Choice {
        public string Name { get; set; } = "";
        public int Id { get; set; }
    }

    public class Model {
        public object? Selected { get; set; } = 1;
    }

    // In a toolbar (the ribbon's theme switch in ModbusMonitoring and Monitoring), a click on a segment posts the segment's
    // ValueMember value to the item's two-way bound EditorValue at once.
    [AvaloniaFact]
    public void ClickOnSegment_ChangesTheBoundValue() {
        var model = new Model();
        var item = new ToolbarEditorItem {
            AllowImmediateEditorValuePosting = true,
            EditorProperties = new SegmentedEditorProperties {
                ItemsSource = new[] { new Choice { Name = "Light", Id = 1 }, new Choice { Name = "Dark", Id = 2 } },
                ValueMember = "Id", DisplayMember = "Name",
            },
        };
        item.Bind(ToolbarEditorItem.EditorValueProperty, new Binding(nameof(Model.Selected)) { Mode = BindingMode.TwoWay });
        var toolbar = new Toolbar { ToolbarName = "View" };
        toolbar.Items.Add(item);
        var window = new Window { DataContext = model, Content = new StackPanel { Children = { new ToolbarManager { Child = new ToolbarContainerControl { Items = { toolbar } } }, new TextBox() } } };
        window.Show();
        Dispatcher.UIThread.RunJobs();
        var dark = window.GetVisualDescendants().OfType<SegmentedEditor>().Single().GetVisualDescendants().OfType<ListBoxItem>().Last();
        var point = dark.TranslatePoint(new Point(dark.Bounds.Width / 2, dark.Bounds.Height / 2), window)!.Value;
        window.MouseDown(point, MouseButton.Left);
        window.MouseUp(point, MouseButton.Left);
        Dispatcher.UIThread.RunJobs();
        Assert.True(dark.IsSelected);
        Assert.Equal(2, model.Selected);
        // Its toolbar manager would otherwise go on taking the session's keys in later tests.
        window.Close();
    }
}
