using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Configurator;
using TallaRen.Vesta.Configurator.Controls.Editors;
using TallaRen.Vesta.Configurator.Data;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Configurator.ViewModels.Base;
using TallaRen.Vesta.Configurator.ViewModels.UserControls;
using TallaRen.Vesta.Configurator.ViewModels.Windows;
using TallaRen.Vesta.Configurator.Views.Windows;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Context;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using Xunit;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.Editors.Visuals;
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
    /// <summary>The Devices page's system composition command is on the ribbon: its item shows there and opens the device type report.</summary>
    [AvaloniaFact]
    public async Task SystemDevices_FromTheRibbon_OpensTheDeviceTypeReport()
    {
        await Open();
        Rows<DeviceGridTreeUserControlViewModel>(out _);
        var ribbon = window.FindControl<RibbonControl>("Ribbon")!;
        ribbon.SelectedPage = ribbon.Pages.Single(ribbonPage => Equals(ribbonPage.Header, ResManager.View));
        window.UpdateLayout();
        var item = ribbon.SelectedPage.Groups.SelectMany(group => group.Items).OfType<ToolbarButtonItem>().Single(button => Equals(button.Header, ResManager.SystemDevices));
        Assert.True(item.IsVisible);

        item.Command!.Execute(item.CommandParameter);
        Dispatcher.UIThread.RunJobs();

        Assert.Equal(nameof(DeviceTypeReportWindow), dialogs.Opened.Last());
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

    /// <summary>The editor a row's cell of <paramref name="field"/> draws on the current page.</summary>
    private T Editor<T>(Device device, string field) where T : Control
    {
        Dispatcher.UIThread.RunJobs();
        window.UpdateLayout();
        var row = Vm.CurrentUserControl!.GetVisualDescendants().OfType<DataRowControlBase>().Single(item => item.IsVisible && item.Row == device);
        return row.GetVisualDescendants().OfType<CellControl>().Single(cell => cell.CellData.Column.FieldName == field)
            .GetVisualDescendants().OfType<T>().First();
    }

    /// <summary>Opens the tree's in-place editor on the <paramref name="field"/> cell of <paramref name="device"/>'s row, as a click on it does.</summary>
    private T ShowEditor<T>(Device device, string field) where T : Control
    {
        var list = Vm.CurrentUserControl!.GetVisualDescendants().OfType<TreeListControl>().First(item => item.Name == "DeviceTreeList");
        list.FocusedItem = device;
        list.FocusedColumn = list.Columns.Single(column => column.FieldName == field);
        Assert.True(list.ShowEditor());
        return Editor<T>(device, field);
    }

    /// <summary>
    /// Entries rows: the entry settings show on entries only (not on the panel's row), and the alarm drop-down offers the
    /// entry model's alarm responses, editable as the model allows (AM_NC keeps its alarm); the connection and signal drop-downs list their types.
    /// </summary>
    [AvaloniaFact]
    public async Task Entries_Rows_EntrySettingsOnEntriesOnly_AlarmAsTheModelAllows()
    {
        await Open();
        Rows<EntriesGridTreeUserControlViewModel>(out var page);
        page.ExpandAllNodesCommand.Execute(null);
        var panel = Manager.AllDevices.Single(item => item.Name == "Panel");
        var detector = Manager.AllDevices.Single(item => item.Name == "Detector 1");

        Assert.False(Editor<SpinEditor>(panel, "AlarmDelay").IsVisible);
        Assert.True(Editor<SpinEditor>(detector, "AlarmDelay").IsVisible);
        var alarm = Editor<ComboBoxEditor>(detector, "EAlarm");
        Assert.Equal(detector.DeviceType.AlarmResponseModes, alarm.ItemsSource.Cast<EAlarm>());
        Assert.False(alarm.IsEnabled);
        Assert.Equal(Enum.GetValues<ETypeEntry>(), Editor<ComboBoxEditor>(detector, "TypeEntry").ItemsSource.Cast<ETypeEntry>());
        Assert.Equal(Enum.GetValues<EEntryTypeSignal>(), Editor<ComboBoxEditor>(detector, "TypeSignal").ItemsSource.Cast<EEntryTypeSignal>());
    }

    /// <summary>
    /// Picking an entry's «Тип входа» in its drop-down goes through the tree's cell editing into the entry, the cell keeps
    /// it, and the saved project holds it.
    /// </summary>
    [AvaloniaFact]
    public async Task Entries_TypeEntryDropDown_PickingAType_IsKeptAndSaved()
    {
        await Open();
        Rows<EntriesGridTreeUserControlViewModel>(out var page);
        page.ExpandAllNodesCommand.Execute(null);
        var detector = Manager.AllDevices.Single(item => item.Name == "Detector 1");
        var editor = ShowEditor<ComboBoxEditor>(detector, "TypeEntry");

        editor.IsPopupOpen = true;
        Dispatcher.UIThread.RunJobs();
        ((ComboBoxPopupControl)editor.PopupContent!).GetVisualDescendants().OfType<ListBox>().Single(item => item.Name == "PART_ItemsSelector").SelectedItem = ETypeEntry.Technological;
        editor.ClosePopupCommand.Execute(PopupCloseMode.Apply);
        Dispatcher.UIThread.RunJobs();

        Assert.Equal(ETypeEntry.Technological, detector.TypeEntry);
        Assert.Equal(ETypeEntry.Technological, editor.EditorValue);
        Vm.SaveChangesCommand.Execute(null);
        using var saved = new VestaDb(new DbContextOptionsBuilder<VestaDb>().UseSqlite("Data Source=" + Path.Combine(dir, "project.svc")).Options);
        Assert.Equal(ETypeEntry.Technological, saved.Devices.Single(item => item.Name == "Detector 1").TypeEntry);
    }

    /// <summary>An entry whose signal leaves speed-limit state keeps its zone's restore-on-door while another entry there still has that state.</summary>
    [Fact]
    public void Entries_SignalOffSpeedLimit_KeepsRestoreOnDoorWhileAnotherEntryHasIt()
    {
        var zone = new LogicalElement { Group = new Group { RestoreAutoOnDoor = true } };
        var entries = new LogicalElement { Parent = zone, GroupDevice = EGroupDevice.Entry };
        EntryDevice[] devices = [new() { TypeEntry = ETypeEntry.Point, TypeSignal = EEntryTypeSignal.SpeedLimitState }, new() { TypeEntry = ETypeEntry.Point, TypeSignal = EEntryTypeSignal.SpeedLimitState }];
        foreach (var device in devices)
        {
            device.LogicalElements.Add(new LogicalElement { Parent = entries, Device = device });
            entries.Children.Add(device.LogicalElements[0]);
        }

        devices[0].TypeSignal = EEntryTypeSignal.Fire;
        TallaRen.Vesta.Configurator.Services.EditCellValueChanging.OnUpdateEntrySignal(EEntryTypeSignal.SpeedLimitState, EEntryTypeSignal.Fire, devices[0], null!);
        Assert.True(zone.Group.RestoreAutoOnDoor);
    }

    /// <summary>
    /// Exits rows: the failure settings show on exits that answer zones (not on the panel's row, nor on a control output),
    /// the start stage is editable on a staged-alarm exit only, and an exit left out of the panel's configuration (no
    /// serial number) has a grey name cell.
    /// </summary>
    [AvaloniaFact]
    public async Task Exits_Rows_FailureSettingsAndStartStage_FollowTheSignal()
    {
        await Open();
        Rows<ExitsGridTreeUserControlViewModel>(out var page);
        page.ExpandAllNodesCommand.Execute(null);
        var panel = Manager.AllDevices.Single(item => item.Name == "Panel");
        var exit = (ExitDevice)Manager.AllDevices.Single(item => item.Name == "Exit 1");

        Assert.False(Editor<CheckEditor>(panel, "NoBadToZone").IsVisible);
        Assert.True(Editor<CheckEditor>(exit, "NoBadToZone").IsVisible);
        Assert.False(Editor<SpinEditor>(exit, "StartStage").IsEnabled);

        exit.Signal = EExitTypeSignal.StagedAlarm;
        Assert.True(Editor<SpinEditor>(exit, "StartStage").IsEnabled);

        exit.Signal = EExitTypeSignal.Control;
        Assert.False(Editor<CheckEditor>(exit, "NoBadToZone").IsVisible);

        exit.State = false;
        Assert.Equal(Avalonia.Media.Brushes.LightGray, Editor<ValidateTextEditor>(exit, "Name").Background);
    }

    /// <summary>
    /// The Алгоритм drop-down opens on the tree of signals; picking one sets the exit's signal through the tree's cell
    /// editing, so a signal «в группе» puts the exit into its service zone (the editor bound to the row never told the page).
    /// </summary>
    [AvaloniaFact]
    public async Task Exits_AlgorithmDropDown_PickingASignal_SetsTheExitsSignal()
    {
        await Open();
        Rows<ExitsGridTreeUserControlViewModel>(out var page);
        page.ExpandAllNodesCommand.Execute(null);
        var exit = (ExitDevice)Manager.AllDevices.Single(item => item.Name == "Exit 1");
        var editor = ShowEditor<GridComboBoxEditor>(exit, "Signal");

        PickFireSignalInGroup(exit, editor);
    }

    /// <summary>
    /// The Zones page's device tree shows an exit's Алгоритм and edits it as the Exits page does: a signal «в группе» picked in
    /// the cell goes through the tree's cell editing to the page, which puts the exit into its service zone.
    /// </summary>
    [AvaloniaFact]
    public async Task Zones_AlgorithmDropDown_PickingASignal_PutsTheExitInItsServiceZone()
    {
        await Open();
        Rows<GroupTreeUserControlViewModel>(out var page);
        page.ExpandAllNodesCommand.Execute(null);
        var exit = (ExitDevice)Manager.AllDevices.Single(item => item.Name == "Exit 1");
        var editor = ShowEditor<GridComboBoxEditor>(exit, "Signal");
        Assert.Equal(ResManager.OnStartDelaySignal, editor.DisplayText);

        PickFireSignalInGroup(exit, editor);
    }

    /// <summary>
    /// Opens the Алгоритм drop-down on its tree of signals, picks «о пожаре в группе» there and applies it; the exit then has
    /// that signal and stands in the fire service zone.
    /// </summary>
    void PickFireSignalInGroup(ExitDevice exit, GridComboBoxEditor editor)
    {
        editor.IsPopupOpen = true;
        Dispatcher.UIThread.RunJobs();
        var tree = ((GridComboBoxPopupControl)editor.PopupContent!).GetVisualDescendants().OfType<TreeListControl>().Single(item => item.Name == "PART_ItemsSelector");
        tree.UpdateLayout();
        Assert.Contains(tree.GetVisualDescendants().OfType<DataRowControlBase>(), row => row.IsVisible);
        tree.FocusedItem = ExitDevice.AlgorithmModeTypes.Single(item => Equals(item.ElementMode, EExitTypeSignal.OnFireGeneral));
        editor.ClosePopupCommand.Execute(PopupCloseMode.Apply);

        Assert.Equal(EExitTypeSignal.OnFireGeneral, exit.Signal);
        Assert.Contains(Manager.GeneralGroups.Single(item => item.Group.GeneralGroupType == EGeneralGroupType.Fire).Children.SelectMany(item => item.Children),
            item => item.Device == exit);
    }

    /// <summary>
    /// The Вид ribbon's light button on the Entries page lights the selected entry, its row in a zone and that zone (the
    /// entry's name cell shows it), and puts them out again; on the Exits page it lights the selected exit.
    /// </summary>
    [AvaloniaFact]
    public async Task Light_FromTheRibbon_OnEntriesAndExits_LightsWhatTheDeviceIsTiedTo()
    {
        LogicalElement zone = null!, placed = null!;
        await OpenProject(manager =>
        {
            PagesATests.Seed(manager);
            zone = manager.AllLogicalElements.Single(item => item.Name == "Fire zone 1");
            var entry = manager.AllDevices.Single(item => item.Name == "Detector 1");
            placed = new LogicalElement { Parent = zone, Device = entry, Name = entry.Name };
            zone.Children.Add(placed);
            manager.AddLogicalElements([placed]);
            manager.Save();
        });
        var ribbon = window.FindControl<RibbonControl>("Ribbon")!;
        ribbon.SelectedPage = ribbon.Pages.Single(ribbonPage => Equals(ribbonPage.Header, ResManager.View));
        window.UpdateLayout();
        var light = ribbon.SelectedPage.Groups.SelectMany(group => group.Items).OfType<ToolbarButtonItem>().Single(item => Equals(item.Header, ResManager.LightOn));
        var detector = Manager.AllDevices.Single(item => item.Name == "Detector 1");
        var exit = Manager.AllDevices.Single(item => item.Name == "Exit 1");

        Rows<EntriesGridTreeUserControlViewModel>(out var entries);
        entries.ExpandAllNodesCommand.Execute(null);
        entries.SelectedDevice = detector;
        await Run(light.Command!);
        Assert.True(detector.IsLight && placed.IsLight && zone.IsLight);
        Assert.False(Manager.AllDevices.Single(item => item.Name == "Detector 2").IsLight);
        Assert.Contains("isLight", Editor<ValidateTextEditor>(detector, "Name").Classes);

        await Run(light.Command!);
        Assert.False(detector.IsLight || placed.IsLight || zone.IsLight);

        Rows<ExitsGridTreeUserControlViewModel>(out var exits);
        exits.ExpandAllNodesCommand.Execute(null);
        exits.SelectedDevice = exit;
        await Run(light.Command!);
        Assert.True(exit.IsLight);
        Assert.Contains("isLight", Editor<ValidateTextEditor>(exit, "Name").Classes);
        await Run(light.Command!);
    }
}
