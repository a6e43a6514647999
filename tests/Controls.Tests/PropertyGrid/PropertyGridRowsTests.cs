using System.Linq;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Xunit;
using Zenlavo.AvaloniaUI.Controls.PropertyGrid;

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
}
