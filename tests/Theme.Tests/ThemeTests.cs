/*
 * Checks that the Zenlavo controls get working templates. Each test builds a control, shows it in
 * a headless window and asserts that named template parts exist and were laid out with a size.
 * Show must come before any Part lookup, since parts and their bounds exist only after the
 * dispatcher has run and layout has been updated. Part accepts a named descendant owned by the
 * control at up to two template levels. Some tests also drive the control: the filter panel's
 * check box, the combo box editor's reopening by mouse, a toolbar drop-down, the Light theme's
 * glyph style and the window's caption buttons.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Xunit;
using Zenlavo.AvaloniaUI.Charts;
using Zenlavo.AvaloniaUI.Charts.Native;
using Zenlavo.AvaloniaUI.Controls;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.DataGrid;
using Zenlavo.AvaloniaUI.Controls.Docking;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.PropertyGrid;
using Zenlavo.AvaloniaUI.Controls.Ribbon;
using Zenlavo.AvaloniaUI.Controls.TreeList;

namespace Theme.Tests;

public class ThemeTests
{
    public class Item
    {
        public string Name { get; set; } = "";
        public int Value { get; set; }
    }

    /// <summary>
    /// Shared by the data-control tests as their two rows; no test changes the items.
    /// </summary>
    static readonly List<Item> Items = new() { new Item { Name = "one", Value = 1 }, new Item { Name = "two", Value = 2 } };

    static Window Show(Control content)
    {
        var window = new Window { Width = 900, Height = 700, Content = content };
        window.Show();
        // Queued jobs apply the templates first; UpdateLayout then measures and arranges, so
        // Bounds are set for Part's size check.
        Dispatcher.UIThread.RunJobs();
        window.UpdateLayout();
        return window;
    }

    /// <summary>The named element of the control's template (or of a template part's own template, as the data
    /// controls' headers in PART_ScrollViewer), checked present and laid out with a size.</summary>
    static T Part<T>(TemplatedControl control, string name) where T : Control
    {
        // A match counts if the control templated it directly, if the control is its nearest
        // templated ancestor, or if it sits in the template of one of the control's own template
        // parts.
        var part = control.GetVisualDescendants().OfType<T>().FirstOrDefault(x => x.Name == name
                   && (x.TemplatedParent == control || x.FindAncestorOfType<TemplatedControl>() == control
                       || (x.TemplatedParent as Control)?.TemplatedParent == control));
        Assert.True(part != null, $"{control.GetType().Name} has no {name}");
        // A part with zero width or height fails, so a collapsed or unarranged template is caught.
        Assert.True(part!.Bounds.Width > 0 && part.Bounds.Height > 0, $"{control.GetType().Name}.{name} has no size");
        return part;
    }

    [AvaloniaFact]
    public void DataControls_Draw_Rows_Headers_And_Property_Rows()
    {
        var tree = new TreeListControl { Height = 150, ItemsSource = Items };
        tree.Columns.Add(new TreeListColumn { FieldName = nameof(Item.Name) });
        var grid = new DataGridControl { Height = 150, ItemsSource = Items };
        grid.Columns.Add(new GridColumn { FieldName = nameof(Item.Value) });
        var properties = new PropertyGridControl { Height = 150, SelectedObject = Items[0] };
        Show(new StackPanel { Children = { tree, grid, properties } });

        // The tree and the grid must both have the same three template parts.
        foreach (TemplatedControl data in new TemplatedControl[] { tree, grid }) {
            Part<ScrollViewer>(data, "PART_ScrollViewer");
            Part<MxVirtualizingControl>(data, "PART_VirtualizingControl");
            Part<Control>(data, "PART_HeadersControl");
        }
        // Both items must be realised as rows with a height in each control.
        Assert.Equal(2, tree.GetVisualDescendants().OfType<Zenlavo.AvaloniaUI.Controls.TreeList.Visuals.TreeListRowControl>().Count(x => x.Bounds.Height > 0));
        Assert.Equal(2, grid.GetVisualDescendants().OfType<Zenlavo.AvaloniaUI.Controls.DataGrid.Visuals.DataGridRowControl>().Count(x => x.Bounds.Height > 0));
        Part<MxVirtualizingControl>(properties, "PART_VirtualizingControl");
        // The property grid lists the properties of Items[0]; at least one row must be laid out.
        Assert.Contains(properties.GetVisualDescendants().OfType<Zenlavo.AvaloniaUI.Controls.PropertyGrid.Visuals.PropertyGridRowControl>(), x => x.Bounds.Height > 0);
    }

    /// <summary>The filter panel's check box switches the column filter off and on again.</summary>
    [AvaloniaFact]
    public void FilterPanel_CheckBox_Switches_The_Filter()
    {
        // The filter keeps only the item named two, so one node shows at first.
        var tree = new TreeListControl { Height = 150, ItemsSource = Items, FilterString = "[Name] = 'two'" };
        tree.Columns.Add(new TreeListColumn { FieldName = nameof(Item.Name) });
        Show(tree);
        var check = Part<Zenlavo.AvaloniaUI.Controls.DataControl.Visuals.FilterPanel>(tree, "PART_FilterPanel")
            .GetVisualDescendants().OfType<CheckBox>().Single();
        Assert.Equal(1, tree.VisibleNodeCount);

        // Unchecking the box must show both items, and checking it again must bring back the
        // single filtered node.
        check.IsChecked = false;
        Assert.Equal(2, tree.VisibleNodeCount);
        check.IsChecked = true;
        Assert.Equal(1, tree.VisibleNodeCount);
    }

    [AvaloniaFact]
    public void Editors_Hold_Their_Real_Editors()
    {
        var text = new TextEditor { EditorValue = "abc" };
        var button = new ButtonEditor { EditorValue = "x" };
        var combo = new ComboBoxEditor { ItemsSource = new[] { "a", "b" } };
        var spin = new SpinEditor { Value = 5 };
        var check = new CheckEditor { IsChecked = true };
        Show(new StackPanel { Width = 300, Children = { text, button, combo, spin, check } });

        // Each editor's value must reach its inner control: the text box shows abc and the check
        // box is checked.
        Assert.Equal("abc", Part<TextBox>(text, "PART_RealEditor").Text);
        Part<TextBox>(button, "PART_RealEditor");
        Part<ToggleButton>(combo, "PART_PopupOpenButton");
        Part<TextBox>(spin, "PART_RealEditor");
        Assert.True(Part<CheckBox>(check, "PART_RealEditor").IsChecked);
    }

    /// <summary>After an item is picked, one click on the arrow, or on the box beside the short text, opens the list again.</summary>
    [AvaloniaFact]
    public void ComboBoxEditor_Opens_Its_List_On_One_Click_After_A_Choice()
    {
        var combo = new ComboBoxEditor { Width = 200, ItemsSource = new[] { "one", "two" } };
        Show(new StackPanel { Children = { combo } });
        var popup = combo.GetVisualDescendants().OfType<Popup>().Single(x => x.Name == "PART_EditorPopup");
        var arrow = Part<ToggleButton>(combo, "PART_PopupOpenButton");
        // Mouse input goes to the top level at the target's point translated to root coordinates,
        // and queued jobs run so that the popup state is current when asserted.
        void Click(Visual target, Point point) {
            var root = (TopLevel)target.GetVisualRoot()!;
            point = target.TranslatePoint(point, root)!.Value;
            root.MouseDown(point, Avalonia.Input.MouseButton.Left);
            root.MouseUp(point, Avalonia.Input.MouseButton.Left);
            Dispatcher.UIThread.RunJobs();
        }
        // Picking clicks near the item's corner, then requires the popup closed and the editor's
        // value set to that text.
        void Pick(string text) {
            Click(popup.Child!.GetVisualDescendants().OfType<ListBoxItem>().Single(x => x.Content as string == text), new Point(5, 5));
            Assert.False(popup.IsOpen);
            Assert.Equal(text, combo.EditorValue);
        }

        // The list must open from the arrow, then from a click on the box, then from the arrow
        // again, each time right after a choice.
        Click(arrow, new Point(5, 5));
        Assert.True(popup.IsOpen);
        Pick("two");
        // x = 150 lies right of the short chosen text in the 200-wide editor, yet still on the
        // box.
        Click(combo, new Point(150, combo.Bounds.Height / 2));
        Assert.True(popup.IsOpen);
        Pick("one");
        Click(arrow, new Point(5, 5));
        Assert.True(popup.IsOpen);
    }

    [AvaloniaFact]
    public void Toolbar_Shows_Its_Items_And_Opens_Its_Menu()
    {
        var menu = new PopupMenu();
        menu.Items.Add(new ToolbarButtonItem { Header = "Open" });
        var item = new ToolbarButtonItem { Header = "File", DropDownControl = menu };
        var toolbar = new Toolbar();
        toolbar.Items.Add(item);
        var container = new ToolbarContainerControl();
        container.Items.Add(toolbar);
        // The toolbar is shown inside a ToolbarManager, as the ribbon is later.
        Show(new ToolbarManager { Child = new DockPanel { Children = { container } } });

        Part<ContentPresenter>(toolbar, "PART_ItemsPresenter");
        Assert.True(item.Bounds.Width > 0 && item.Bounds.Height > 0);
        // The menu's items presenter is checked only after the drop-down is opened and the
        // dispatcher has run.
        item.OpenDropDown();
        Dispatcher.UIThread.RunJobs();
        Part<ContentPresenter>(menu, "PART_ItemsPresenter");
    }

    /// <summary>On the Light theme a toolbar glyph takes the White palette, the dark strokes meant for a white ground.</summary>
    [AvaloniaFact]
    public void Toolbar_Glyph_On_The_Light_Theme_Is_Drawn_Dark()
    {
        var item = new ToolbarButtonItem { Header = "Add", Glyph = Zenlavo.AvaloniaUI.Icons.Basic.Add };
        var toolbar = new Toolbar();
        toolbar.Items.Add(item);
        var container = new ToolbarContainerControl();
        container.Items.Add(toolbar);
        var window = Show(new ToolbarManager { Child = new DockPanel { Children = { container } } });
        // The theme variant is changed after showing, and queued jobs run so the glyph is restyled
        // before its CSS is read.
        window.RequestedThemeVariant = Avalonia.Styling.ThemeVariant.Light;
        Dispatcher.UIThread.RunJobs();

        // The first descendant with SVG CSS set is taken as the glyph; its CSS must carry the fill
        // expected on the Light theme.
        var css = item.GetVisualDescendants().OfType<Control>().Select(Avalonia.Svg.Skia.Svg.GetCss).First(value => value != null);
        Assert.Contains("fill: #1F1F1F", css);
    }

    [AvaloniaFact]
    public void Ribbon_Shows_Its_Page_And_Group()
    {
        var group = new RibbonPageGroup { Header = "Group" };
        group.Items.Add(new ToolbarButtonItem { Header = "Run" });
        var page = new RibbonPage { Header = "Main" };
        page.Groups.Add(group);
        var ribbon = new RibbonControl();
        ribbon.Pages.Add(page);
        Show(new ToolbarManager { Child = ribbon });

        Part<ContentPresenter>(ribbon, "PART_PagesPresenter");
        Part<Control>(ribbon, "PART_Panel");
        // The page itself must be laid out with a width, not only the pages presenter.
        Assert.True(page.Bounds.Width > 0);
        Part<ContentPresenter>(group, "PART_ItemsPresenter");
        Part<ContentPresenter>(group, "PART_HeaderPresenter");
    }

    [AvaloniaFact]
    public void DockManager_Lays_Out_Two_Panes()
    {
        var left = new DockPane { Header = "Left", Content = new TextBlock { Text = "L" } };
        var right = new DockPane { Header = "Right", Content = new TextBlock { Text = "R" } };
        var root = new DockGroup { Orientation = Avalonia.Layout.Orientation.Horizontal };
        root.Items.Add(left);
        root.Items.Add(right);
        var manager = new DockManager { Root = root };
        Show(manager);

        Assert.True(left.Bounds.Width > 0 && right.Bounds.Width > 0);
        Assert.True(left.Bounds.Height > 0);
        Part<Control>(left, "PART_Header");
        // The panes' top-left corners in the manager must differ, so the two are not placed at the
        // same spot.
        Assert.NotEqual(left.TranslatePoint(default, manager), right.TranslatePoint(default, manager));
    }

    [AvaloniaFact]
    public void TabControl_Shows_Headers_And_Selected_Content()
    {
        var tabs = new MxTabControl { Height = 200 };
        tabs.Items.Add(new MxTabItem { Header = "A", Content = new TextBlock { Text = "a" } });
        tabs.Items.Add(new MxTabItem { Header = "B", Content = new TextBlock { Text = "b" } });
        // Selecting index 0 before showing gives the content host something to present.
        tabs.SelectedIndex = 0;
        Show(tabs);

        Part<Panel>(tabs, "PART_StretchPanel");
        Part<ContentPresenter>(tabs, "PART_SelectedContentHost");
        // The control box only has to exist; it gets no size check.
        Assert.NotNull(tabs.GetVisualDescendants().OfType<Zenlavo.AvaloniaUI.Controls.Internal.TabControlControlBox>().FirstOrDefault(x => x.Name == "PART_ControlBox"));
    }

    [AvaloniaFact]
    public void MxWindow_Caption_Buttons_Maximize_And_Close()
    {
        var window = new MxWindow { Width = 400, Height = 300, Title = "T" };
        var closed = false;
        window.Closed += (_, _) => closed = true;
        window.Show();
        Dispatcher.UIThread.RunJobs();

        Part<Border>(window, "PART_CaptionArea");
        var maximize = Part<Button>(window, "PART_MaximizeButton");
        // The click is raised as a routed event rather than by mouse, so no pointer position is
        // needed.
        maximize.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        Assert.Equal(WindowState.Maximized, window.WindowState);
        Part<Button>(window, "PART_CloseButton").RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        // Queued jobs run before Closed is checked, so the close can finish first.
        Dispatcher.UIThread.RunJobs();
        Assert.True(closed);
    }

    [AvaloniaFact]
    public void CartesianChart_Draws_Its_View_Data_In_A_Drawing_Area()
    {
        var chart = new CartesianChart { Height = 200 };
        chart.AxesX.Add(new AxisX());
        chart.AxesY.Add(new AxisY());
        // Three sorted points from (0, 0) to (10, 100) give the line series data to draw.
        chart.Series.Add(new CartesianSeries { DataAdapter = new SortedNumericDataAdapter([0, 5, 10], [0, 50, 100]), View = new CartesianLineSeriesView() });
        Show(chart);

        var area = chart.GetVisualDescendants().OfType<CartesianDrawingAreaContainer>().Single();
        // The drawing area must take the chart's ViewData object itself as its DataContext.
        Assert.Same(chart.GetValue(ChartControl.ViewDataProperty), area.DataContext);
        Assert.True(area.Bounds.Width > 0 && area.Bounds.Height > 0);
    }
}
