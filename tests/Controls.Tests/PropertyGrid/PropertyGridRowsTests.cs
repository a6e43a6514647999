using System.Linq;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Xunit;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.PropertyGrid;
using Zenlavo.AvaloniaUI.Controls.PropertyGrid.Visuals;

namespace Controls.Tests.PropertyGrid;

public class PropertyGridRowsTests {
    public class Sample {
        public string Name { get; set; } = "pump";
        public int Count { get; set; } = 3;
    }

    // The grid builds one row per public property of the selected object (under its category row)
    // and shows its value.
    [AvaloniaFact]
    public void SelectedObject_GivesOneRowPerPropertyWithItsValue() {
        var grid = new PropertyGridControl();
        new Window { Content = grid }.Show();
        grid.SelectedObject = new Sample();
        var rows = grid.Rows.OfType<PropertyGridCategoryRow>().SelectMany(c => c.Rows).OfType<PropertyGridRow>().ToList();
        Assert.Equal(new[] { "Count", "Name" }, rows.Select(r => r.FieldName).OrderBy(x => x));
        Assert.Equal(3, rows.Single(r => r.FieldName == "Count").RowValue);
    }

    // Editing a row's value in its in-place editor and posting it writes the new value into the
    // object's property.
    [AvaloniaFact]
    public void PostedEditorValue_IsWrittenToTheProperty() {
        var grid = new PropertyGridControl();
        var sample = new Sample();
        var window = new Window { Content = grid };
        window.Show();
        grid.SelectedObject = sample;
        Dispatcher.UIThread.RunJobs();
        grid.FocusedRow = grid.Rows.OfType<PropertyGridCategoryRow>().SelectMany(c => c.Rows).OfType<PropertyGridRow>().Single(r => r.FieldName == "Name");
        Assert.True(grid.ShowEditor());
        ((BaseEditor)grid.ActiveEditor!).EditorValue = "valve";
        Assert.True(grid.PostEditor());
        Assert.Equal("valve", sample.Name);
        window.Close();
    }

    public class Tagged {
        public object? Tag { get; set; }
    }

    // A row drawn by a cell template (no editor of its own) and not editable as text turns
    // read-only without failing.
    [AvaloniaFact]
    public void TemplatedRow_TakesReadOnly() {
        var grid = new PropertyGridControl { CellTemplate = new Avalonia.Controls.Templates.FuncDataTemplate<object>((_, _) => new TextBlock()) };
        var window = new Window { Content = grid };
        window.Show();
        grid.SelectedObject = new Tagged();
        Dispatcher.UIThread.RunJobs();
        grid.Rows.OfType<PropertyGridCategoryRow>().SelectMany(c => c.Rows).OfType<PropertyGridRow>().Single().ReadOnly = true;
        Assert.Contains(":readOnly", window.GetVisualDescendants().OfType<PropertyGridRowControl>().Single().Classes);
    }

    // A shown tab row given a new set of tabs shows the first new tab's rows in place of the old
    // tab's, and the rows after it stay.
    [AvaloniaFact]
    public void TabRow_NewItemsSource_ShowsTheFirstNewTabsRows() {
        var grid = new PropertyGridControl();
        var tabRow = new PropertyGridTabRow { ItemsSource = new[] { new PropertyGridTabRowItem { Header = "A", Rows = { new PropertyGridRow { Caption = "a" } } } } };
        grid.Rows.Add(tabRow);
        grid.Rows.Add(new PropertyGridRow { Caption = "Tail" });
        var window = new Window { Content = grid };
        window.Show();
        Dispatcher.UIThread.RunJobs();
        string Shown() => string.Join(",", window.GetVisualDescendants().OfType<PropertyGridRowControlBase>().Select(c => ((PropertyGridRowDataBase)c.DataContext!).Caption));
        tabRow.ItemsSource = new[] { new PropertyGridTabRowItem { Header = "B", Rows = { new PropertyGridRow { Caption = "b" } } } };
        Dispatcher.UIThread.RunJobs();
        Assert.Equal(",b,Tail", Shown());
    }
}
