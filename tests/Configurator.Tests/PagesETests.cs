using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Options;
using TallaRen.Vesta.Common.UI.Settings;
using TallaRen.Vesta.Configurator.ViewModels.UserControls;
using TallaRen.Vesta.Configurator.Views.UserControls;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Context;
using TallaRen.Vesta.Vesta.DB.Entities.ScriptElements;
using Xunit;
using Zenlavo.AvaloniaUI.Controls.Bars;

namespace Configurator.Tests;

/// <summary>Issue 12: the script page's element controls; device-type name slips.</summary>
public sealed class PagesETests : IDisposable
{
    private readonly string dir = Directory.CreateTempSubdirectory("configurator-pages-e").FullName;

    public void Dispose()
    {
        SqliteConnection.ClearAllPools();
        Directory.Delete(dir, true);
    }

    /// <summary>
    /// Under the scripts list the selected script's root operator shows its buttons: add condition, add operator,
    /// change operator, each new element drawn as it comes; a condition row removes itself; the add-action button adds an action row.
    /// </summary>
    [AvaloniaFact]
    public void Scripts_ElementButtons_AddConditionOperatorAction_ChangeOperator_RemoveCondition()
    {
        using var db = new VestaDb(new DbContextOptionsBuilder<VestaDb>().UseSqlite("Data Source=" + Path.Combine(dir, "project.svc")).Options);
        db.Database.Migrate();
        var vm = new ScriptGridViewModel(new RepositoryManager(db), null!, Options.Create(new WindowSettings()), null!);
        var page = new ScriptGridUserControl { DataContext = vm };
        var window = new Window { Width = 1200, Height = 900, Content = new ToolbarManager { Child = page } };
        window.Show();
        vm.AddElementCommand.Execute(null);
        Dispatcher.UIThread.RunJobs();
        window.UpdateLayout();
        var root = vm.SelectedScript.OperatorScriptElement!;

        Click(window, Button(page, vm.AddConditionScriptElementCommand));
        Assert.IsType<ConditionScriptElement>(Assert.Single(root.ScriptElements));
        Assert.Single(page.GetVisualDescendants().OfType<ToolbarButtonItem>(), item => item.Command == vm.RemoveConditionScriptElementCommand);

        Click(window, Button(page, vm.AddLogicOperatorScriptElementCommand));
        Assert.Equal(2, root.ScriptElements.Count);
        Assert.Equal(2, page.GetVisualDescendants().OfType<Button>().Count(item => item.Command == vm.ChangeLogicOperatorScriptElementCommand));

        var before = root.OperatorScript;
        Click(window, Button(page, vm.ChangeLogicOperatorScriptElementCommand));
        Assert.NotEqual(before, root.OperatorScript);

        Click(window, page.FindControl<Button>("AddActionButton")!);
        Assert.Single(vm.SelectedScript.Actions);
        Assert.Single(page.GetVisualDescendants().OfType<ToolbarButtonItem>(), item => item.Command?.ToString() != null && item.Hint == TallaRen.Vesta.Common.ResManager.RemoveActionScriptElement);

        vm.RemoveConditionScriptElementCommand.Execute(root.ScriptElements.OfType<ConditionScriptElement>().Single());
        Dispatcher.UIThread.RunJobs();
        Assert.IsType<LogicOperatorScriptElement>(Assert.Single(root.ScriptElements));
        Assert.DoesNotContain(page.GetVisualDescendants().OfType<ToolbarButtonItem>(), item => item.Command == vm.RemoveConditionScriptElementCommand);
        window.Close();
    }

    /// <summary>The AM_PC module (whose name the enum alias Ampc shares) counts as AM_PC, so it is a fake device.</summary>
    [Fact]
    public void DeviceType_AMPC_Module_IsAMPC()
    {
        Assert.True(TallaRen.Vesta.Vesta.DB.EntitiesHelper.DeviceTypeHelper.IsAMPC(TallaRen.Vesta.Common.Enums.EDeviceType.AM_PC));
        Assert.True(TallaRen.Vesta.Vesta.DB.EntitiesHelper.DeviceTypeHelper.IsFakeDevice(TallaRen.Vesta.Common.Enums.EDeviceType.AM_PC));
    }

    /// <summary>The first of the buttons bound to <paramref name="command"/> (the root operator's comes first).</summary>
    private static Button Button(Control page, System.Windows.Input.ICommand command) =>
        page.GetVisualDescendants().OfType<Button>().First(item => item.Command == command && item.IsEffectivelyVisible);

    private static void Click(Window window, Control control)
    {
        var center = control.TranslatePoint(new Point(control.Bounds.Width / 2, control.Bounds.Height / 2), window)!.Value;
        window.MouseDown(center, MouseButton.Left);
        window.MouseUp(center, MouseButton.Left);
        Dispatcher.UIThread.RunJobs();
        window.UpdateLayout();
    }

    /// <summary>
    /// A new condition (element Device, the enum's first member) draws the element picker's link, not the red
    /// "Unknown element" text, and still counts as an empty device condition (Device keeps its own name).
    /// </summary>
    [AvaloniaFact]
    public void Scripts_NewCondition_DrawsElementPickerLink()
    {
        using var db = new VestaDb(new DbContextOptionsBuilder<VestaDb>().UseSqlite("Data Source=" + Path.Combine(dir, "project.svc")).Options);
        db.Database.Migrate();
        var vm = new ScriptGridViewModel(new RepositoryManager(db), null!, Options.Create(new WindowSettings()), null!);
        var page = new ScriptGridUserControl { DataContext = vm };
        var window = new Window { Width = 1200, Height = 900, Content = new ToolbarManager { Child = page } };
        window.Show();
        vm.AddElementCommand.Execute(null);
        vm.AddConditionScriptElementCommand.Execute(vm.SelectedScript.OperatorScriptElement);
        Dispatcher.UIThread.RunJobs();
        window.UpdateLayout();

        var condition = vm.SelectedScript.OperatorScriptElement!.ScriptElements.OfType<ConditionScriptElement>().Single();
        Assert.True(condition.IsEmpty());
        Assert.Contains(page.GetVisualDescendants().OfType<HyperlinkButton>(), item => item.Command == vm.EditScriptElementCommand && item.CommandParameter == condition);
        Assert.DoesNotContain(page.GetVisualDescendants().OfType<TextBlock>(), item => item.Foreground == Brushes.Red);
        window.Close();
    }
}
