using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Configurator;
using TallaRen.Vesta.Configurator.Data;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Configurator.ViewModels.Base;
using TallaRen.Vesta.Configurator.ViewModels.UserControls;
using TallaRen.Vesta.Configurator.ViewModels.Windows;
using TallaRen.Vesta.Configurator.Views.Windows;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using Xunit;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;
using Zenlavo.AvaloniaUI.Controls.Ribbon;
using Zenlavo.AvaloniaUI.Controls.TreeList;

namespace Configurator.Tests;

/// <summary>
/// The Exits and Entries pages' rows and the page jobs search, optional columns and expand/collapse, on the project
/// PagesATests seeds (a panel with detectors and exits), with the main window shown as App shows it.
/// </summary>
public sealed class PagesXTests : ProjectWindowTests
{
    public PagesXTests() : base("configurator-pages-x")
    {
    }

    private Task Open() => OpenProject(manager => PagesATests.Seed(manager));

    /// <summary>Shows the page as a click in the page tree does and returns the names of the rows its tree draws.</summary>
    private List<string> Rows<T>(out T page) where T : ElementNavBarViewModel
    {
        page = Vm.Headers.OfType<HeaderViewModel>().SelectMany(header => header.Children).OfType<T>().Single();
        Vm.CurrentViewModel = page;
        return Rows();
    }

    private List<string> Rows()
    {
        Dispatcher.UIThread.RunJobs();
        window.UpdateLayout();
        var tree = Vm.CurrentUserControl!.GetVisualDescendants().OfType<TreeListControl>().First(item => item.Name == "DeviceTreeList");
        return tree.GetVisualDescendants().OfType<DataRowControlBase>().Where(row => row.IsVisible && row.Row is Device)
            .Select(row => ((Device)row.Row).Name).ToList();
    }

    [AvaloniaFact]
    public async Task ExitsAndEntries_Pages_ShowThePanelsExitsAndEntries_ExpandedAndCollapsed()
    {
        await Open();
        Assert.Equal(["Panel"], Rows<ExitsGridTreeUserControlViewModel>(out var page));

        page.ExpandAllNodesCommand.Execute(null);
        Assert.Equal(["Panel", "Exit 1", "Exit 2"], Rows());

        page.CollapseAllNodesCommand.Execute(null);
        Assert.Equal(["Panel"], Rows());

        Rows<EntriesGridTreeUserControlViewModel>(out var entriesPage);
        entriesPage.ExpandAllNodesCommand.Execute(null);
        Assert.Equal(["Panel", "Detector 1", "Detector 2"], Rows());
    }

    /// <summary>
    /// The page's search command (the ribbon's search button) opens the tree's search panel; text typed there leaves only the matching rows (with their
    /// ancestors): on the Exits page, and on the Rays page, whose filter once failed on the panel's own row.
    /// </summary>
    [AvaloniaFact]
    public async Task Search_OnTheExitsAndRaysPages_FiltersTheRows()
    {
        await Open();
        Rows<ExitsGridTreeUserControlViewModel>(out var page);
        page.ExpandAllNodesCommand.Execute(null);
        page.SearchCommand.Execute(null);
        Type("DeviceTreeList", "Exit 2");
        Assert.Equal(["Panel", "Exit 2"], Rows());

        Rows<RayGridTreeUserControlViewModel>(out var rays);
        rays.SelectedLogicalElement = Manager.AllLogicalElements.Single(item => item.Name == "Panel");
        rays.SearchCommand.Execute(null);
        var tree = Type("LogicTreeList", "Fire zone 1");
        Assert.Equal(["Fire zone 1"], new TreeListNodeIterator(tree.Nodes, false).OfType<TreeListNode>()
            .Where(node => node.IsVisible).Select(node => ((LogicalElement)node.Content).Name));
    }

    private TreeListControl Type(string treeName, string text)
    {
        window.UpdateLayout();
        var tree = Vm.CurrentUserControl!.GetVisualDescendants().OfType<TreeListControl>().First(item => item.Name == treeName);
        tree.GetVisualDescendants().OfType<SearchPanel>().Single().GetVisualDescendants().OfType<TextBox>().First().Focus();
        window.KeyTextInput(text);
        return tree;
    }

    /// <summary>The ribbon's optional-columns item shows the page's optional columns; the page's hide command takes them away again.</summary>
    [AvaloniaFact]
    public async Task OptionalColumns_FromTheRibbon_ShowAndHideOnTheExitsPage()
    {
        await Open();
        Rows<ExitsGridTreeUserControlViewModel>(out var page);
        var tree = Vm.CurrentUserControl!.GetVisualDescendants().OfType<TreeListControl>().First(item => item.Name == "DeviceTreeList");
        var floor = tree.Columns.Single(column => column.FieldName == "Floor");
        var ribbon = window.FindControl<RibbonControl>("Ribbon")!;
        ribbon.SelectedPage = ribbon.Pages.Single(ribbonPage => Equals(ribbonPage.Header, ResManager.View));
        window.UpdateLayout();
        var item = ribbon.SelectedPage.Groups.SelectMany(group => group.Items).OfType<ToolbarCheckItem>().Single(check => Equals(check.Header, ResManager.Show));
        Assert.False(floor.IsVisible);

        item.IsChecked = true;
        Assert.True(floor.IsVisible);

        page.HideOptionalColumnsCommand.Execute(null);
        Assert.False(floor.IsVisible);
        Assert.False(item.IsChecked);
    }
    /// <summary>
    /// An exit's Алгоритм cell shows its signal's name (the rows had no list of signals to name the value from, and the
    /// cell took no value, the panel's row having no Signal).
    /// </summary>
    [AvaloniaFact]
    public async Task Exits_AlgorithmCell_ShowsTheSignalsName()
    {
        await Open();
        Rows<ExitsGridTreeUserControlViewModel>(out var page);
        page.ExpandAllNodesCommand.Execute(null);
        Rows();
        var exit = (ExitDevice)Manager.AllDevices.Single(item => item.Name == "Exit 1");
        var editor = Vm.CurrentUserControl!.GetVisualDescendants().OfType<TallaRen.Vesta.Configurator.Controls.Editors.GridComboBoxEditor>()
            .Single(item => item.FindAncestorOfType<DataRowControlBase>()?.Row == exit);
        Assert.True(editor.IsEffectivelyVisible);
        Assert.Equal(ResManager.OnStartDelaySignal, editor.DisplayText);
    }
}
