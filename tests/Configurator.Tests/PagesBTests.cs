/*
 * Drives the configurator's main window in a headless Avalonia session against a real SQLite
 * project file in a per-test temp directory. Each test calls Open first, which builds a host from
 * App.ConfigureServices with the test's PageDialogs and Restarts registered over the app's dialog
 * and database-change services, seeds the project, and shows the window. Page then switches the
 * window to one page view model, and Run executes its commands. Saved reads back what the ribbon's
 * Save wrote. Shared state is the static current instance, which a class-wide Loaded handler uses
 * to answer message boxes "Yes", and a PATH entry that points the desktop opener at a recording
 * script.
 */
using System.Reflection;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Platform.Storage;
using Avalonia.Styling;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Helpers;
using TallaRen.Vesta.Common.UI.Settings;
using TallaRen.Vesta.Configurator;
using TallaRen.Vesta.Configurator.Data;
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Configurator.Services;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Configurator.ViewModels;
using TallaRen.Vesta.Configurator.ViewModels.Base;
using TallaRen.Vesta.Configurator.ViewModels.UserControls;
using TallaRen.Vesta.Configurator.ViewModels.Windows;
using TallaRen.Vesta.Configurator.Views.Keyboadrs.DC3232;
using TallaRen.Vesta.Configurator.Views.Windows;
using TallaRen.Vesta.Monitoring.ViewModels;
using TallaRen.Vesta.Monitoring.Views;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Context;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.Entities.ScriptElements;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;
using Xunit;
using Zenlavo.AvaloniaUI.Controls;
using Zenlavo.AvaloniaUI.Controls.Ribbon;
using Group = TallaRen.Vesta.Vesta.DB.Entities.Group;
using Panel = TallaRen.Vesta.Vesta.DB.Entities.Devices.Panel;

namespace Configurator.Tests;

/// <summary>
/// Page jobs (tactics, global tactics, scripts, keyboards, access keys, floors, text for loading,
/// descriptions) and the ribbon's file/view jobs, through the main window's view model and its pages as App joins
/// them (App.ConfigureServices on a .svc made here), with the main window shown. Dialogs open over it and are
/// answered through their own view models; message boxes are answered "Yes".
/// </summary>
public sealed class PagesBTests : IDisposable
{
    /// <summary>
    /// The live test instance. The static Loaded handler reaches the message list through it, so
    /// the constructor sets it and Dispose clears it. While it is null, message windows are left
    /// unanswered.
    /// </summary>
    private static PagesBTests? current;

    /// <summary>
    /// A fresh directory for each instance. It holds project.svc, the opener script, the file that
    /// script writes and exported keyboard XML, and Dispose deletes it recursively.
    /// </summary>
    private readonly string dir = Directory.CreateTempSubdirectory("configurator-pages").FullName;
    private readonly PageDialogs dialogs = new();
    private readonly Restarts restarts = new();
    /// <summary>
    /// Texts of the message boxes shown during the test, in the order they opened. The Open ribbon
    /// test checks that at least one was not empty.
    /// </summary>
    private readonly List<string> messages = [];
    /// <summary>
    /// Stays null until Open runs, so Dispose uses null checks on host and window for tests that
    /// fail earlier.
    /// </summary>
    private IHost host = null!;
    private MainWindow window = null!;

    /// <summary>
    /// Runs once per process, before the first instance exists, so the handler is registered once
    /// for every Window's Loaded event rather than once per test.
    /// </summary>
    static PagesBTests() =>
        Control.LoadedEvent.AddClassHandler<Window>((window, _) =>
        {
            // Matched by runtime type name because the message window type is not referenced here.
            // Every other window passes through untouched.
            if (current is null || window.GetType().Name != "MessageWindow")
            {
                return;
            }

            // Both the message box and its command are non-public properties reached by
            // reflection. If either is missing, GetProperty returns null and the null-forgiving
            // call throws inside the handler instead of silently skipping.
            var box = (MxMessageBox)window.GetType().GetProperty("MessageBox", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(window)!;
            current.messages.Add(box.Text);
            var command = (System.Windows.Input.ICommand)typeof(MxMessageBox).GetProperty("Command", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(box)!;
            // Posted rather than run inline, so the Yes answer executes after the Loaded event
            // completes. Run's RunJobs call is what drains it.
            Dispatcher.UIThread.Post(() => command.Execute(MessageBoxResult.Yes));
        });

    /// <summary>
    /// Field initializers run before the constructor body, so this captures PATH before the script
    /// directory is prepended, and Dispose restores exactly this value.
    /// </summary>
    private readonly string? path = Environment.GetEnvironmentVariable("PATH");

    public PagesBTests()
    {
        current = this;
        // Print opens the label sheet with the desktop's opener; here that is a script noting what it was given.
        var opener = Path.Combine(dir, "xdg-open");
        // The script writes its first argument, plus echo's newline, over the "opened" file. The
        // print test polls for that file and trims the newline.
        File.WriteAllText(opener, $"#!/bin/sh\necho \"$1\" > '{Path.Combine(dir, "opened")}'\n");
        // File.SetUnixFileMode is unsupported on Windows, so this constructor, and with it every
        // test here, needs a Unix host. The execute bit is required for a PATH lookup to run the
        // script.
        File.SetUnixFileMode(opener, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        // Prepending the directory puts the script ahead of any real xdg-open found later in PATH.
        Environment.SetEnvironmentVariable("PATH", dir + Path.PathSeparator + path);
    }

    public void Dispose()
    {
        current = null;
        Environment.SetEnvironmentVariable("PATH", path);
        if (window is not null)
        {
            // The save runs through the view model read from window.DataContext, so it must come
            // before the window closes and the host is disposed.
            Vm.SaveChangesCommand.Execute(null);
            window.Close();
        }

        host?.Dispose();
        // Releases pooled connections to project.svc, including those opened by Saved, before the
        // directory holding the file is deleted.
        SqliteConnection.ClearAllPools();
        Directory.Delete(dir, true);
    }

    /// <summary>
    /// Valid only after Open, since host is null until then.
    /// </summary>
    private IServiceProvider Services => host.Services;
    private IRepositoryManager Manager => Services.GetRequiredService<IRepositoryManager>();
    private MainWindowViewModel Vm => (MainWindowViewModel)window.DataContext!;

    /// <summary>A project file opened as App opens it, seeded, and its main window shown.</summary>
    private async Task<Panel> Open(bool seed = true)
    {
        // Configuration sources added by ConfigureAppConfiguration come after the defaults, so
        // this in-memory connection string wins. The test's singletons are registered after
        // App.ConfigureServices, and single-service resolution takes the last registration, so
        // they override the app's.
        host = Host.CreateDefaultBuilder()
            .UseContentRoot(AppContext.BaseDirectory)
            .ConfigureAppConfiguration(builder => builder.AddInMemoryCollection(new Dictionary<string, string?>
            {
                ["Database:ConnectionStrings"] = "Data Source=" + Path.Combine(dir, "project.svc")
            }))
            .ConfigureServices(App.ConfigureServices)
            .ConfigureServices(services => services
                .AddSingleton<IDialogService>(dialogs)
                .AddSingleton<IDatabaseChangeService>(restarts))
            .Build();
        // App's own host too: the zones page takes its drag-and-drop service from it, which reads its database.
        foreach (var services in new[] { host.Services, App.Host.Services })
        {
            // DbInitializer is resolved inside a scope that is disposed as soon as its
            // initialization finishes. Both hosts' databases are initialized before anything reads
            // them.
            using var scope = services.CreateScope();
            await scope.ServiceProvider.GetRequiredService<DbInitializer>().InitializeAsync();
        }

        // With seed false the returned panel is null, which is why those tests ignore the result.
        var panel = seed ? Seed(Manager) : null!;
        // The window must be shown for layout, Loaded events and the page views to exist, and the
        // visual-tree checks depend on that.
        window = new MainWindow { DataContext = Services.GetRequiredService<MainWindowViewModel>() };
        window.Show();
        dialogs.Owner = window;
        PageDialogs.Activate(window);
        return panel;
    }

    /// <summary>The page of type <typeparamref name="T"/>, opened in the main window.</summary>
    private T Page<T>() where T : ElementNavBarViewModel
    {
        // Pages are the children of the HeaderViewModel headers. Single throws if the page type is
        // missing or listed twice. UpdateLayout builds the page's view before a test reads
        // Vm.CurrentUserControl.
        var page = Vm.Headers.OfType<HeaderViewModel>().SelectMany(header => header.Children).OfType<T>().Single();
        Vm.CurrentViewModel = page;
        window.UpdateLayout();
        return page;
    }

    /// <summary>
    /// Takes the first device type whose info has the given mode, following the dictionary's
    /// enumeration order, and throws if no type has it.
    /// </summary>
    private static EDeviceType TypeOf(EDeviceMode mode) => DeviceInfoHelper.DeviceInfos.First(item => item.Value.Mode == mode).Key;

    /// <summary>A panel with a detector and a siren, a fire zone holding the detector, a guarded zone, and a DC3232 keyboard.</summary>
    private static Panel Seed(IRepositoryManager manager)
    {
        // Seed registers devices first, then the logical tree, then zones, then the keyboard, and
        // saves once at the end. Its zones build on the panel's logical element and the entry
        // device created here.
        var panel = (Panel)DeviceTypeHelper.CreateDevice(TypeOf(EDeviceMode.Panel));
        panel.Name = "Panel";
        panel.Address = 1;
        panel.Setting = manager.GeneralSetting;
        var entry = DeviceTypeHelper.CreateDevice(TypeOf(EDeviceMode.Entry));
        var exit = DeviceTypeHelper.CreateDevice(TypeOf(EDeviceMode.Exit));
        // Each child is linked both ways, through Parent and ParentPanel and through both child
        // lists. The entry sits at address 1 and the exit at address 2.
        foreach (var (device, address, name) in new[] { (entry, 1, "Smoke detector"), (exit, 2, "Siren") })
        {
            device.Address = address;
            device.Name = name;
            device.Parent = panel;
            device.ParentPanel = panel;
            panel.Children.Add(device);
            panel.ChildrenDevices.Add(device);
        }

        // The devices are added before ChangeAddressString and before logical elements refer to
        // them.
        manager.AddNewDevices([panel]);
        panel.ChangeAddressString();
        var panelElement = new LogicalElement { Device = panel, Name = panel.Name };
        foreach (var device in new[] { entry, exit })
        {
            panelElement.Children.Add(new LogicalElement { Parent = panelElement, Device = device, Name = device.Name });
        }

        manager.AddLogicalElements([panelElement]);
        var ray = new Ray { Name = "Fire zone 1", Address = 1, AddressString = "1.1", ERayType = ERayType.Fire, ParentPanel = panel };
        var rayElement = new LogicalElement { Ray = ray, Name = ray.Name, Parent = panelElement };
        // The detector gets a second logical element under the fire zone, so two elements are
        // named "Smoke detector". Element would throw on that name, which is why the tests look up
        // only "Fire zone 1" and "Guarded zone".
        rayElement.Children.Add(new LogicalElement { Parent = rayElement, Device = entry, Name = entry.Name });
        panel.Rays.Add(ray);
        manager.AddRays([ray], [rayElement]);
        var group = new Group { Name = "Guarded zone", Address = 1, AddressString = "1.1", Type = EZoneExitType.Alarm, ParentPanel = panel };
        panel.Groups.Add(group);
        manager.AddGroups([group], [new LogicalElement { Group = group, Name = group.Name, Parent = panelElement }]);

        // The keyboard uses address 2, the same as the siren, but it has no parent panel. It
        // stands alone with its own top-level logical element.
        var keyboard = DeviceTypeHelper.CreateDevice(EDeviceType.DC3232);
        keyboard.Name = "Keyboard";
        keyboard.Address = 2;
        keyboard.Setting = manager.GeneralSetting;
        KeyboardHelper.AddKeyboard(keyboard);
        keyboard.ChangeAddressString();
        manager.AddDevice(keyboard);
        manager.AddLogicalElements([new LogicalElement { Device = keyboard, Name = keyboard.Name }]);
        manager.Save();
        return panel;
    }

    /// <summary>
    /// Single throws when a name matches zero elements or several, as "Smoke detector" does.
    /// </summary>
    private LogicalElement Element(string name) => Manager.AllLogicalElements.Single(item => item.Name == name);

    /// <summary>What the .svc holds after the ribbon's Save.</summary>
    private T Saved<T>(Func<VestaDb, T> read)
    {
        // The save must come first: the separate VestaDb below reads the file from disk, not the
        // app's tracked entities.
        Vm.SaveChangesCommand.Execute(null);
        // The context is disposed on return, so read must produce a finished value such as a
        // count, a single row or a tuple, not a deferred query.
        using var db = new VestaDb(new DbContextOptionsBuilder<VestaDb>().UseSqlite("Data Source=" + Path.Combine(dir, "project.svc")).Options);
        return read(db);
    }

    private async Task Run(System.Windows.Input.ICommand command, object? parameter = null)
    {
        PageDialogs.Activate(window);
        // Asserting CanExecute makes a disabled command fail the test instead of quietly doing
        // nothing.
        Assert.True(command.CanExecute(parameter));
        if (command is CommunityToolkit.Mvvm.Input.IAsyncRelayCommand asyncCommand)
        {
            await asyncCommand.ExecuteAsync(parameter);
        }
        else
        {
            command.Execute(parameter);
        }

        // Drains work posted to the UI thread by the command, including the Yes answers the static
        // message-box handler posts.
        Dispatcher.UIThread.RunJobs();
    }

    // ---------------------------------------------------------------- Tactics

    private async Task<Tactic> AddLocalTactic(TacticsUserControlViewModel page, Panel panel)
    {
        // The add command creates the tactic under the selected panel. Single then asserts the
        // panel holds exactly the one tactic the dialog answer created.
        page.SelectedEntity = panel;
        dialogs.Answer = w =>
        {
            var vm = Assert.IsType<AddTacticViewModel>(w.DataContext);
            vm.Name = "Local tactic";
            vm.Type = ETacticType.FireFighter;
            vm.AddTacticCommand.Execute(w);
        };
        await Run(page.AddElementCommand);
        return Assert.Single(panel.Tactics);
    }

    [AvaloniaFact]
    public async Task Tactics_Add_Edit_Remove()
    {
        var panel = await Open();
        var page = Page<TacticsUserControlViewModel>();

        var tactic = await AddLocalTactic(page, panel);
        Assert.Equal(nameof(AddTacticWindow), dialogs.Opened.Last());
        Assert.Equal("Local tactic", Saved(db => db.Tactics.Single().Name));
        Assert.True(Shown(tactic));

        page.SelectedEntity = tactic;
        dialogs.Answer = w =>
        {
            var vm = Assert.IsType<EditTacticSettingsViewModel>(w.DataContext);
            vm.Name = "Renamed tactic";
            vm.ApplyCommand.Execute(w);
        };
        await Run(page.EditElementCommand);
        Assert.Equal("Renamed tactic", Saved(db => db.Tactics.Single().Name));

        // Removal works on the SelectedEntities collection, not on SelectedEntity alone, so the
        // tactic is added there first.
        page.SelectedEntities.Add(tactic);
        await Run(page.RemoveElementCommand);
        Assert.Empty(panel.Tactics);
        Assert.Equal(0, Saved(db => db.Tactics.Count()));
        Assert.False(Shown(tactic));
    }

    /// <summary>Whether the current page's tree draws a row for <paramref name="item"/>.</summary>
    private bool Shown(object item)
    {
        // Layout and pending jobs run first so the tree has rows for the current data. A row
        // counts only if its node content is the same object and the row is effectively visible.
        window.UpdateLayout();
        Dispatcher.UIThread.RunJobs();
        return Vm.CurrentUserControl!.GetVisualDescendants().OfType<Zenlavo.AvaloniaUI.Controls.TreeList.Visuals.TreeListRowControl>()
            .Any(row => ReferenceEquals(row.Node?.Content, item) && row.IsEffectivelyVisible);
    }

    [AvaloniaFact]
    public async Task Tactics_CopyAndPasteElements_IntoContainers_ThenRemoveOne()
    {
        var panel = await Open();
        var page = Page<TacticsUserControlViewModel>();
        var tactic = await AddLocalTactic(page, panel);
        page.SelectedEntity = tactic;

        // A zone goes into the start container, a fire zone into the activated one (firefighter tactic).
        foreach (var (name, container) in new[] { ("Guarded zone", page.TacticContainers.Input), ("Fire zone 1", page.TacticContainers.Output) })
        {
            page.SelectedLogicalElements.Clear();
            page.SelectedLogicalElements.Add(Element(name));
            await Run(page.CopyDragElementCommand);
            // Paste targets the selected tactic and SelectedTacticPart, so both are set after each
            // copy and before the paste.
            page.SelectedEntity = tactic;
            page.SelectedTacticPart = container;
            await Run(page.PasteDragElementCommand);
            Assert.Contains(container.Collections, item => ((TacticElement)item).LogicalElement!.Name == name);
        }

        // Both pasted elements reach the file as tactic elements.
        Assert.Equal(2, Saved(db => db.TacticElements.Count()));

        page.SelectedEntity = panel;
        page.SelectedEntity = tactic;
        var zone = page.TacticContainers.Input.Collections.Single();
        page.SelectedTacticPart = (TacticElement)zone;
        page.SelectedElementsTactic.Add(page.SelectedTacticPart);
        // The checks after removal show that the zone leaves both the page's container and the
        // tactic's own list, leaving only the fire zone element.
        await Run(page.RemoveElementTacticCommand);
        Assert.Empty(page.TacticContainers.Input.Collections);
        Assert.Single(tactic.TacticElements);
    }

    [AvaloniaFact]
    public async Task GlobalTactics_Add_DropZone_Remove()
    {
        await Open();
        var page = Page<GlobalTacticsUserControlViewModel>();
        dialogs.Answer = w =>
        {
            Assert.IsType<AddGlobalTacticWindow>(w);
            // The global tactic dialog is its own window type but shares AddTacticViewModel.
            // GlobalTactic selects the global kind.
            var vm = (AddTacticViewModel)w.DataContext!;
            vm.Name = "Global tactic";
            vm.GlobalTactic = EGlobalTactic.Global;
            vm.AddTacticCommand.Execute(w);
        };
        await Run(page.AddElementCommand);
        var tactic = Assert.Single(page.Tactics);
        // The new tactic becomes the selected one, which the later paste into
        // TacticContainers.Input relies on.
        Assert.Same(tactic, page.SelectedTactic);

        Assert.True(page.IsNeedLogicalElement(Element("Fire zone 1"))); // the zone stands in the page's tree to drag from
        page.SelectedLogicalElements.Add(Element("Fire zone 1"));
        await Run(page.CopyDragElementCommand);
        page.SelectedTacticPart = page.TacticContainers.Input;
        await Run(page.PasteDragElementCommand);
        Assert.Single(page.TacticContainers.Input.Collections);
        Assert.Equal(1, Saved(db => db.TacticElements.Count()));

        // Global tactics are removed through SelectedTactics.
        page.SelectedTactics.Add(tactic);
        await Run(page.RemoveElementCommand);
        Assert.Empty(page.Tactics);
        Assert.Equal(0, Saved(db => db.Tactics.Count()));
    }

    // ---------------------------------------------------------------- Scripts

    [AvaloniaFact]
    public async Task Scripts_Add_Elements_ChangeOperator_RemoveElement()
    {
        await Open();
        var page = Page<ScriptGridViewModel>();
        // No dialog answer is set, so this add completes without opening one and leaves exactly
        // one script.
        await Run(page.AddElementCommand);
        var script = Assert.Single(page.Scripts);
        var root = script.OperatorScriptElement!;

        await Run(page.AddConditionScriptElementCommand, root);
        await Run(page.AddLogicOperatorScriptElementCommand, root);
        // Given no parameter, the action goes to script.Actions rather than to root. Root
        // therefore ends with two children: the condition and the logic operator.
        await Run(page.AddActionScriptElementCommand);
        Assert.Equal(2, root.ScriptElements.Count);
        Assert.Single(script.Actions);

        var before = root.OperatorScript;
        await Run(page.ChangeLogicOperatorScriptElementCommand, root);
        Assert.NotEqual(before, root.OperatorScript);
        await Run(page.ChangeLogicOperatorScriptElementCommand, root); // И → ИЛИ → И again
        Assert.Equal(before, root.OperatorScript);

        // Removing the condition leaves root with the logic operator alone.
        await Run(page.RemoveConditionScriptElementCommand, root.ScriptElements.OfType<ConditionScriptElement>().Single());
        Assert.Single(root.ScriptElements);
        // The file count covers every script element in the file, not only root's direct children,
        // hence 3 against root's single child.
        Assert.Equal((3, 1), Saved(db => (db.ScriptElements.Count(), db.Scripts.Count())));
    }

    [AvaloniaFact]
    public async Task Scripts_EditInEditor_EditElementItems_CopyPaste_Remove()
    {
        await Open();
        var page = Page<ScriptGridViewModel>();
        await Run(page.AddElementCommand);
        var script = page.SelectedScript;

        dialogs.Answer = w =>
        {
            var vm = Assert.IsType<ScriptEditorViewModel>(w.DataContext);
            vm.Name = "Evacuation";
            vm.ApplyCommand.Execute(w);
        };
        await Run(page.EditElementCommand);
        Assert.Equal("Evacuation", script.Name);

        await Run(page.AddConditionScriptElementCommand, script.OperatorScriptElement);
        var condition = script.OperatorScriptElement!.ScriptElements.OfType<ConditionScriptElement>().Single();
        // The condition is set to the zone kind before its items are edited. The dialog then
        // checks the seeded fire zone's logical element as its item.
        condition.ConditionElement = EConditionElement.Zone;
        dialogs.Answer = w =>
        {
            var vm = Assert.IsType<EditScriptElementItemsViewModel>(w.DataContext);
            vm.GridUpdateService.SelectAndCheckNodes([Element("Fire zone 1")], true);
            vm.ApplyCommand.Execute(w);
        };
        await Run(page.EditScriptElementCommand, condition);
        Assert.Equal("Fire zone 1", Assert.Single(condition.Elements).Name);

        await Run(page.CopyElementCommand);
        // Copy then paste duplicates the script. The checks show that the selected script after
        // paste carries the same fire zone condition.
        await Run(page.PasteElementCommand);
        Assert.Equal(2, page.Scripts.Count);
        Assert.Equal("Fire zone 1", page.SelectedScript.GetConditionScriptElements().Single().Elements.Single().Name);

        page.SelectedScripts.Clear();
        // The selection is narrowed to the selected script alone, so one script remains in the
        // file.
        page.SelectedScripts.Add(page.SelectedScript);
        await Run(page.RemoveElementCommand);
        Assert.Equal(1, Saved(db => db.Scripts.Count()));
    }

    // ---------------------------------------------------------------- Keyboards

    [AvaloniaFact]
    public async Task Keyboards_EditKeyboardElement_Print_CopyPasteSettings()
    {
        await Open();
        var page = Page<KeyboardGridUserControlViewModel>();
        var keyboard = Assert.Single(page.Keyboards);
        // Clearing the selection first makes the next assignment a real change even if this
        // keyboard was already selected, so the page builds its keyboard view.
        page.SelectedKeyboard = null;
        page.SelectedKeyboard = keyboard;
        Assert.IsType<DC3232UserControl>(page.CurrentKeyBoardUserControl);
        window.UpdateLayout();

        // Edit keyboard: the font chosen goes to the LEDs and the numbered keys, not to the reset/test buttons.
        dialogs.Answer = w =>
        {
            var vm = Assert.IsType<EditKeyboardViewModel>(w.DataContext);
            vm.FontSize = 10;
            vm.Orientation = EOrientation.Center;
            vm.ApplyCommand.Execute(w);
        };
        await Run(page.EditKeyboardCommand);
        // Font 10 reaches every LED and numbered key 32, while the test key keeps 12, as the
        // dialog leaves the reset/test buttons alone.
        Assert.All(keyboard.Leds, item => Assert.Equal(10, item.FontSize));
        Assert.Equal(10, keyboard.Keys.First(item => item.Address == 32).FontSize);
        Assert.Equal(12, keyboard.Keys.Single(item => item.Type == EKeyType.KeyTest).FontSize);

        dialogs.Answer = w =>
        {
            var vm = Assert.IsType<EditKeyboardElementViewModel>(w.DataContext);
            vm.ApplyCommand.Execute(w);
        };
        await Run(page.EditKeyboardElementCommand);
        Assert.Equal(nameof(EditKeyboardElementWindow), dialogs.Opened.Last());

        // The label sheet is drawn to a PNG and handed to the opener (headless drawing saves no pixels).
        await Run(page.PrintCommand, true);
        var opened = Path.Combine(dir, "opened");
        // The opener runs as a separate process, so the test polls up to 50 times at 100 ms, about
        // five seconds, for its record.
        for (var i = 0; i < 50 && !File.Exists(opened); i++) await Task.Delay(100);
        // The sheet path is the temp directory plus "DC3232_" and the keyboard's GUID in N format
        // (32 hex digits, no dashes). Trim removes the newline echo added.
        Assert.Equal(Path.Combine(Path.GetTempPath(), $"DC3232_{keyboard.ElementGuid:N}.png"), File.ReadAllText(opened).Trim());

        await Run(page.CopySettingsElementCommand);
        // After the copy the font is changed by hand, and pasting the copied settings back onto
        // the same keyboard leaves it at 12.
        Assert.True(page.WillCopySettings);
        keyboard.FontSize = 12;
        await Run(page.PasteSettingsElementCommand);
        Assert.Equal(12, keyboard.FontSize);
    }

    [AvaloniaFact]
    public async Task Keyboards_CopyPasteKeyAndLedSettings()
    {
        await Open();
        var page = Page<KeyboardGridUserControlViewModel>();
        var keyboard = page.Keyboards.Single();
        page.SelectedKeyboard = keyboard;
        var keys = page.KeyboardViewModel;
        var (led1, led2) = (keyboard.Leds.First(item => item.Address == 1), keyboard.Leds.First(item => item.Address == 2));
        led1.Description = "Hall";

        // A LED is selected by clicking it before copying or pasting. The checks show that paste
        // copies the description but not the address, so led2 keeps address 2.
        await Run(keys.ClickLedCommand, led1);
        await Run(keys.CopyLedSettingsCommand);
        await Run(keys.ClickLedCommand, led2);
        await Run(keys.PasteLedSettingsCommand);
        Assert.Equal("Hall", led2.Description);
        Assert.Equal(2, led2.Address);

        var (key1, key2) = (keyboard.Keys.First(item => item.Address == 1), keyboard.Keys.First(item => item.Address == 2));
        // The last enum value is used so the action differs from the key's starting value.
        key1.Action = Enum.GetValues<EKeyAction>().Last();
        await Run(keys.ClickKeyCommand, key1);
        // Cut moves the setting: key2 receives the action and key1's action is cleared to null.
        await Run(keys.CutKeySettingsCommand);
        await Run(keys.ClickKeyCommand, key2);
        await Run(keys.PasteKeySettingsCommand);
        Assert.Equal(Enum.GetValues<EKeyAction>().Last(), key2.Action);
        Assert.Null(key1.Action);
    }

    /// <summary>
    /// A new keyboard of each model shows in its own view, and its XML (export, then import as the import builder
    /// reads it) finds every LED, key and section key it names.
    /// </summary>
    [AvaloniaFact]
    public async Task Keyboards_NewKeyboardOfEachModel_ShowsAndGoesThroughXml()
    {
        await Open();
        var page = Page<KeyboardGridUserControlViewModel>();
        // Addresses start at 10, clear of the seeded panel at 1 and keyboard at 2, and rise by one
        // per model.
        var address = 10;
        foreach (var type in new[] { EDeviceType.DC3232, EDeviceType.D64, EDeviceType.DCWF, EDeviceType.DCF })
        {
            var device = DeviceTypeHelper.CreateDevice(type);
            device.Name = type.ToString();
            device.Address = address++;
            // The serial number names the exported file as SaveDoc{serial}.xml, which Single below
            // expects to find exactly once.
            device.SerialNumber = DeviceInfoHelper.DeviceInfos[type].MinSerialNumber.ToString();
            device.Setting = Manager.GeneralSetting;
            var keyboard = KeyboardHelper.AddKeyboard(device);
            device.ChangeAddressString();
            Manager.AddDevice(device);
            Manager.AddLogicalElements([new LogicalElement { Device = device, Name = device.Name }]);
            // The highest-address LED and plain key get non-default values. A model without any
            // gets null, and the round-trip then compares null with null.
            var led = keyboard.Leds.MaxBy(item => item.Address);
            var key = keyboard.Keys.Where(item => item.Type == EKeyType.Key).MaxBy(item => item.Address);
            if (led is not null) led.Mode = ELedMode.FireAny;
            if (key is not null) key.Action = EKeyAction.StopSound;

            page.SelectedKeyboard = keyboard;
            // Each model's view type is its enum name followed by "UserControl".
            Assert.Equal(type + "UserControl", page.CurrentKeyBoardUserControl!.GetType().Name);

            new BuildXMLService(Manager).CreateKeyboardConfig(device, dir);
            // The XML is read back with App.DefaultEncoding and parsed by the import side before
            // the builder compares it with the project.
            var config = TallaRen.Vesta.Common.BuilderXML.ImportXML.GetKeyboardConfig(
                System.Xml.Linq.XElement.Parse(File.ReadAllText(Directory.GetFiles(dir, $"SaveDoc{device.SerialNumber}.xml").Single(), App.DefaultEncoding))).config!;
            var read = new TallaRen.Vesta.Configurator.BuilderXML.BuilderConfiguration.KeyboardBuilderConfiguration(Manager).GetCompareKeyboard(config, true).Keyboard!;
            Assert.Equal(keyboard.Elements.Count, read.Elements.Count);
            // Each section contributes 4 section keys when the keyboard has a reset key, and 5
            // otherwise. For example, 3 sections give 12 or 15. The count relies on the section
            // key types lying between ResetSection and AutoOnSection in enum order.
            Assert.Equal(keyboard.Sections.Count * (keyboard.Keys.Any(item => item.Type == EKeyType.KeyReset) ? 4 : 5),
                config.Keys.Count(item => item.Type is >= EKeyType.ResetSection and <= EKeyType.AutoOnSection));
            Assert.Equal(led?.Mode, read.Leds.MaxBy(item => item.Address)?.Mode);
            Assert.Equal(key?.Action, read.Keys.Where(item => item.Type == EKeyType.Key).MaxBy(item => item.Address)?.Action);
        }
    }

    // ---------------------------------------------------------------- Access keys

    [AvaloniaFact]
    public async Task AccessKeys_Add_Edit_Remove()
    {
        await Open();
        var page = Page<AccessKeysGridViewModel>();
        dialogs.Answer = w =>
        {
            var vm = Assert.IsType<AddAccessKeyViewModel>(w.DataContext);
            vm.Code = "00AB12CD";
            vm.Action = EAccessKeyAction.SetContourEntry;
            vm.AddAccessKeyCommand.Execute(w);
        };
        await Run(page.AddElementCommand);
        var key = Assert.Single(page.AccessKeys);
        // The code entered in the dialog is stored unchanged in the file.
        Assert.Equal("00AB12CD", Saved(db => db.AccessKeys.Single().Code));

        page.SelectedAccessKey = key;
        dialogs.Answer = w =>
        {
            var vm = Assert.IsType<EditAccessKeySettingsViewModel>(w.DataContext);
            vm.Name = "Guard key";
            vm.ApplyCommand.Execute(w);
        };
        await Run(page.EditElementCommand);
        Assert.Equal("Guard key", Saved(db => db.AccessKeys.Single().Name));

        // Removal works on SelectedAccessKeys, not on SelectedAccessKey.
        page.SelectedAccessKeys.Add(key);
        await Run(page.RemoveElementCommand);
        Assert.Equal(0, Saved(db => db.AccessKeys.Count()));
    }

    // ---------------------------------------------------------------- Floors, text for loading, descriptions

    [AvaloniaFact]
    public async Task Floors_EditedInThePage_AreSaved()
    {
        await Open(seed: false);
        var page = Page<FormationFloorUserControlViewModel>();
        // The editors are found in visual order. The assertion shows that index 0 binds MinFloor
        // and index 1 binds MaxFloor, so setting EditorValue exercises the page's bindings to the
        // general setting.
        var editors = Vm.CurrentUserControl!.GetVisualDescendants().OfType<Zenlavo.AvaloniaUI.Controls.Editors.SpinEditor>().ToList();
        editors[1].EditorValue = 12m;
        editors[0].EditorValue = -2m;
        Assert.Equal((-2, 12), Saved(db => (db.GeneralSettings.Single().MinFloor, db.GeneralSettings.Single().MaxFloor)));
        Assert.Equal(12, page.GeneralSetting.MaxFloor);
    }

    [AvaloniaFact]
    public async Task TextForLoading_PickedParts_AreSaved()
    {
        await Open(seed: false);
        Page<FormationTextForLoadingUserControlViewModel>();
        var detector = Vm.CurrentUserControl!.GetVisualDescendants().OfType<Zenlavo.AvaloniaUI.Controls.Editors.ComboBoxEditor>().First();
        // The first combo editor is the detector's multi-select. Its value is a list of enum
        // values saved in order to TextSettingDetector.
        detector.EditorValue = new List<object> { ETextForLoading.Address, ETextForLoading.Type };
        Assert.Equal([ETextForLoading.Address, ETextForLoading.Type], Saved(db => db.GeneralSettings.Single().TextSettingDetector));
    }

    [AvaloniaFact]
    public async Task Descriptions_AddGroup_AddDescription_Remove()
    {
        await Open(seed: false);
        var page = Page<FormationDescriptionUserControlViewModel>();
        // The count includes descriptions already in a fresh database, so later checks are
        // relative to it.
        var count = page.Descriptions.Count;

        dialogs.Answer = w =>
        {
            var vm = Assert.IsType<AddGroupDescriptionViewModel>(w.DataContext);
            vm.Notation = "Outdoor";
            vm.AddDescriptionCommand.Execute(w);
        };
        await Run(page.AddGroupElementCommand);
        var group = page.Descriptions.Single(item => item.Notation == "Outdoor");

        page.SelectedDescription = group;
        dialogs.Answer = w =>
        {
            var vm = Assert.IsType<AddDescriptionWindowViewModel>(w.DataContext);
            vm.Abbreviation = "gt";
            vm.Notation = "Gate";
            vm.AddDescriptionCommand.Execute(w);
        };
        await Run(page.AddElementCommand);
        var gate = page.Descriptions.Single(item => item.Notation == "Gate");
        // The abbreviation typed as "gt" is stored upper-cased, and the new description becomes a
        // child of the selected group.
        Assert.Equal(("GT", group), (gate.Abbreviation, gate.Parent));
        // The group and the description each add a row, hence count plus two.
        Assert.Equal(count + 2, Saved(db => db.Descriptions.Count()));

        page.SelectedDescription = gate;
        // Both the single and the multiple selection are set to the description before removal,
        // leaving only the group added by this test.
        page.SelectedDescriptions = [gate];
        await Run(page.RemoveElementCommand);
        Assert.Equal(count + 1, Saved(db => db.Descriptions.Count()));
    }

    // ---------------------------------------------------------------- Ribbon

    [AvaloniaFact]
    public async Task Ribbon_New_SavesAndRestartsOnTheChosenFile()
    {
        await Open();
        var target = Path.Combine(dir, "new.svc");
        // A pre-existing file at the chosen path. After New it no longer exists, and the restart
        // is asked for on that path.
        File.WriteAllText(target, "old");
        dialogs.SavePath = target;
        Manager.GeneralSetting.ConstructionName = "Before new";

        await Run(Vm.NewDbCommand, window);

        Assert.False(File.Exists(target));
        Assert.Equal(target, restarts.Path);
        // The unsaved change made before New is in the file, so New saved the current project
        // before the restart.
        Assert.Equal("Before new", Saved(db => db.GeneralSettings.Single().ConstructionName));
    }

    [AvaloniaFact]
    public async Task Ribbon_Open_AsksToSave_AndRestartsOnThePickedFile()
    {
        await Open();
        // The picked file does not exist. The restart is only recorded, so nothing opens it.
        dialogs.OpenPath = Path.Combine(dir, "other.svc");
        Manager.GeneralSetting.ConstructionName = "Before open";

        await Run(Vm.OpenDbCommand, window);

        Assert.Equal(dialogs.OpenPath, restarts.Path);
        // Open asks through a message box, which the static handler answers Yes. That answer is
        // why the change below is saved.
        Assert.Contains(messages, text => !string.IsNullOrEmpty(text));
        Assert.Equal("Before open", Saved(db => db.GeneralSettings.Single().ConstructionName));
    }

    [AvaloniaFact]
    public async Task Ribbon_Theme_SimplifyRibbon_DevMode()
    {
        await Open();
        Vm.SelectedThemeVariant = ThemeVariant.Dark;
        // The theme is switched back to Light right after, since the Application instance outlives
        // this test.
        Assert.Equal(ThemeVariant.Dark, Avalonia.Application.Current!.ActualThemeVariant);
        Vm.SelectedThemeVariant = ThemeVariant.Light;

        var ribbon = window.FindControl<RibbonControl>("Ribbon")!;
        var layout = ribbon.CommandLayout;
        // The command toggles the ribbon's layout: one call changes it and a second restores the
        // original.
        await Run(Vm.SimplifyRibbonCommand, ribbon);
        Assert.NotEqual(layout, ribbon.CommandLayout);
        await Run(Vm.SimplifyRibbonCommand, ribbon);
        Assert.Equal(layout, ribbon.CommandLayout);

        try
        {
            await Run(Vm.EnableDevModCommand);
            Assert.True(Entity.IsDevMode);
        }
        finally
        {
            // IsDevMode is static, so it is reset even when the assertion fails, keeping it from
            // carrying into later tests in the process.
            Entity.IsDevMode = false;
        }
    }

    [AvaloniaFact]
    public async Task Ribbon_About_ShowsTheProgram_AndExitClosesTheWindow()
    {
        await Open();
        AboutViewModel? about = null;
        dialogs.Answer = w =>
        {
            about = Assert.IsType<AboutViewModel>(w.DataContext);
            // The answer closes the about dialog itself with true as its result, after capturing
            // its view model.
            w.Close(true);
        };
        await Run(Vm.AboutCommand);
        Assert.Equal("Configurator", about!.ApplicationName);
        Assert.IsType<AboutWindow>(dialogs.LastWindow);

        var closed = false;
        window.Closed += (_, _) => closed = true;
        // Exit closes the window given as its parameter, which the Closed handler records.
        await Run(Vm.ExitCommand, window);
        Assert.True(closed);
    }

    /// <summary>Where New/Open would restart the program (the restart itself starts a new process).</summary>
    private sealed class Restarts : IDatabaseChangeService
    {
        /// <summary>
        /// The path New or Open asked to restart on, or null if neither did.
        /// </summary>
        public string? Path { get; private set; }

        public void RestartProj(string path) => Path = path;

        /// <summary>
        /// These members throw, so any test path that reaches them fails instead of copying or
        /// rolling back the database.
        /// </summary>
        public void SaveInNewDb(string newPath, IVestaDb db, Database oldDatabase) => throw new NotSupportedException();

        public void ReturnChanges(List<Microsoft.EntityFrameworkCore.ChangeTracking.EntityEntry> entries) => throw new NotSupportedException();
    }
}
