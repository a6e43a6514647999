/*
 * Runs the main configurator window: it holds one view model per navigation page, pairs each with
 * a user control, and swaps the shown control whenever CurrentViewModel changes. Generated relay
 * commands behind the window handle database files, configuration import and export through
 * IConfigurationService, zone reports, dialogs and the start of helper executables. At startup the
 * window geometry is restored and a configured password is checked. On close, pending tracked
 * changes can be saved, and the theme and window geometry are written into appsettings.json.
 * BuildDictionary has to run before any page other than a header is selected, because the change
 * handler looks every page up in userModels.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Platform.Storage;
using Avalonia.Styling;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.UI.Services;
using TallaRen.Vesta.Common.UI.Settings;
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Configurator.Models.Enum;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Configurator.ViewModels.Base;
using TallaRen.Vesta.Configurator.ViewModels.UserControls;
using TallaRen.Vesta.Configurator.Views.UserControls;
using TallaRen.Vesta.Configurator.Views.Windows;
using TallaRen.Vesta.Monitoring.Models;
using TallaRen.Vesta.Monitoring.ViewModels;
using TallaRen.Vesta.Monitoring.Views;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Context;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Zenlavo.AvaloniaUI.Controls;
using Zenlavo.AvaloniaUI.Controls.Ribbon;
using Zenlavo.AvaloniaUI.Icons;
using Microsoft.EntityFrameworkCore;
using NLog;
using Newtonsoft.Json;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

namespace TallaRen.Vesta.Configurator.ViewModels.Windows;

public sealed partial class MainWindowViewModel : ViewModelBase
{
    /// <summary>
    /// Page view models injected by the container; each one is both a navigation entry and the
    /// DataContext of its control in userModels.
    /// </summary>
    private readonly AccessKeysGridViewModel       accessKeysGridViewModel;
    private readonly IConfigurationService         configurationService;
    private readonly Database                      database;
    /// <summary>
    /// Layout and geometry settings shared with the pages through SaveLayout and
    /// RestoreSettingsControl; they are also copied into appsettings.json on close.
    /// </summary>
    private readonly WindowSettings                windowSettings;
    private readonly IVestaDb                      db;
    private readonly FormationDescriptionUserControlViewModel      descriptionViewModel;
    private readonly EntriesGridTreeUserControlViewModel          entriesViewModel;
    private readonly ExitsGridTreeUserControlViewModel            exitsViewModel;
    private readonly ExportConfigurationViewModel                 exportConfiguration;
    private readonly FormationFloorUserControlViewModel           floorViewModel;
    private readonly GeneralUserControlViewModel                  generalViewModel;
    private readonly GroupTreeUserControlViewModel                groupViewModel;
    private readonly ImportConfigurationViewModel                 importConfiguration;
    private readonly KeyboardGridUserControlViewModel             keyboardViewModel;
    private readonly RayGridTreeUserControlViewModel              rayViewModel;
    private readonly ReadConfigurationDeviceViewModel             readConfiguration;
    private readonly IDatabaseChangeService        databaseChangeService;
    private readonly ICreateReportService          createReportService;
    private readonly INotificationService          notificationService;
    private readonly IRepositoryManager            repositoryManager;
    private readonly ScriptGridViewModel           scriptGridViewModel;
    private readonly ISearchService                searchService;
    private readonly TacticsUserControlViewModel                  tacticsViewModel;
    private readonly FormationTextForLoadingUserControlViewModel  textForLoadingViewModel;
    private readonly WriteConfigurationDeviceViewModel            writeConfiguration;
    private readonly WriteICRS485ConfigurationViewModel           writeICRS485Configuration;
    
    /// <summary>
    /// Control shown in the content area; it is always taken from userModels by the
    /// CurrentViewModel change handler.
    /// </summary>
    [ObservableProperty] private UserControl?              currentUserControl;
    /// <summary>
    /// Selected navigation entry; each assignment to a page that is not a header runs
    /// OnCurrentViewModelChanged, which swaps the control and refreshes the page.
    /// </summary>
    [ObservableProperty] private ElementNavBarViewModel   currentViewModel = null!;
    /// <summary>
    /// True only while the device page is current, as set by the change handler.
    /// </summary>
    [ObservableProperty] private bool                      isVisibleSearchDevice;
    /// <summary>
    /// Starts as Default but is overwritten in the constructor; every later change is pushed to the
    /// application by OnSelectedThemeVariantChanged.
    /// </summary>
    [ObservableProperty] private ThemeVariant              selectedThemeVariant = ThemeVariant.Default;
    [ObservableProperty] private ObservableCollection<ElementNavBarViewModel> headers = [];
    /// <summary>
    /// The two offered themes, each with its display name, variant, tooltip resource and Basic
    /// entry.
    /// </summary>
    [ObservableProperty] private List<ThemeVariantInfo> themeVariants   =
    [
        new("Light",
            ThemeVariant.Light,
            ResManager.LightThemeToolTip,
            Basic.Day),
        new("Dark",
            ThemeVariant.Dark,
            ResManager.DarkThemeToolTip,
            Basic.Night)
    ];
    /// <summary>
    /// Maps each page view model to the one control instance that displays it, so switching pages
    /// reuses controls instead of creating them again; RestoreControl can replace an entry.
    /// </summary>
    private          Dictionary<ElementNavBarViewModel, UserControl> userModels;

    /// <summary>
    /// Paths relative to AppContext.BaseDirectory; the matching Can* check disables each launch
    /// command when its file does not exist there.
    /// </summary>
    private const string Iridan       = @"Конфигуратор Экран Инфо RGB\InfoRGB.exe";
    private const string Poller       = "Poller.exe";
    private const string PollerModbus = "PollerModbus.exe";
    private const string Programmer   = "SF_programmer.exe";

    /// <summary>
    /// Parameters are resolved by dependency injection; the option wrappers are unwrapped once, so
    /// later changes to those options are not seen here.
    /// </summary>
    public MainWindowViewModel(
        IVestaDb db,
        IConfigurationService configurationService,
        IDialogService dialogService,
        IOptions<Database> options,
        FormationDescriptionUserControlViewModel descriptionViewModel,
        EntriesGridTreeUserControlViewModel entriesViewModel,
        ExitsGridTreeUserControlViewModel exitsViewModel,
        FormationFloorUserControlViewModel floorViewModel,
        GroupTreeUserControlViewModel groupViewModel,
        KeyboardGridUserControlViewModel keyboardViewModel,
        RayGridTreeUserControlViewModel rayViewModel,
        TacticsUserControlViewModel tacticsViewModel,
        FormationTextForLoadingUserControlViewModel textForLoadingViewModel,
        WriteConfigurationDeviceViewModel writeConfiguration,
        WriteICRS485ConfigurationViewModel writeIcrs485Configuration,
        ReadConfigurationDeviceViewModel readConfiguration,
        GeneralUserControlViewModel generalViewModel,
        ExportConfigurationViewModel exportConfiguration,
        ImportConfigurationViewModel importConfiguration,
        GlobalTacticsUserControlViewModel globalTacticsViewModel,
        AccessKeysGridViewModel accessKeysGridViewModel,
        DeviceGridTreeUserControlViewModel deviceViewModel,
        IDatabaseChangeService databaseChangeService,
        IRepositoryManager repositoryManager,
        ISearchService searchService,
        ScriptGridViewModel scriptGridViewModel,
        IOptions<WindowSettings> windowSettings,
        ICreateReportService createReportService,
        INotificationService notificationService)
    {
        this.db                          = db;
        this.configurationService        = configurationService;
        DialogService                    = dialogService;
        database                         = options.Value;
        this.descriptionViewModel        = descriptionViewModel;
        this.entriesViewModel            = entriesViewModel;
        this.exitsViewModel              = exitsViewModel;
        this.floorViewModel              = floorViewModel;
        this.groupViewModel              = groupViewModel;
        this.keyboardViewModel           = keyboardViewModel;
        this.rayViewModel                = rayViewModel;
        this.tacticsViewModel            = tacticsViewModel;
        this.textForLoadingViewModel     = textForLoadingViewModel;
        this.writeConfiguration          = writeConfiguration;
        this.writeICRS485Configuration   = writeIcrs485Configuration;
        this.readConfiguration           = readConfiguration;
        this.generalViewModel            = generalViewModel;
        this.exportConfiguration         = exportConfiguration;
        this.importConfiguration         = importConfiguration;
        this.GlobalTacticsViewModel      = globalTacticsViewModel;
        this.accessKeysGridViewModel     = accessKeysGridViewModel;
        this.DeviceViewModel             = deviceViewModel;
        this.databaseChangeService       = databaseChangeService;
        this.createReportService         = createReportService;
        this.notificationService         = notificationService;
        this.repositoryManager           = repositoryManager;
        this.searchService               = searchService;
        this.scriptGridViewModel         = scriptGridViewModel;
        this.windowSettings              = windowSettings.Value;

        // Assigning here runs OnSelectedThemeVariantChanged, so a null application theme is turned
        // into an explicit Light request on the application.
        SelectedThemeVariant = Application.Current.RequestedThemeVariant ?? ThemeVariant.Light;

        // A TouchMemory event from the keyboard page moves navigation to the access keys page,
        // which makes that page current.
        this.keyboardViewModel.KeyboardViewModel.TouchMemory += () => CurrentViewModel = accessKeysGridViewModel;

        // BuildDictionary first sets CurrentViewModel to a header, which the change handler
        // ignores; the general page assigned next then becomes the first real page, and the header
        // gets ClearGridsSelection and SaveLayout as the old value.
        BuildDictionary();
        CurrentViewModel = generalViewModel;
    }
    
    public         DeviceGridTreeUserControlViewModel      DeviceViewModel       { get; }
    public         GlobalTacticsUserControlViewModel       GlobalTacticsViewModel    { get; }
    /// <summary>
    /// Public so views can reach it; the commands here use it for file pickers and modal windows.
    /// </summary>
    public IDialogService DialogService { get; }
    public         RibbonService                           RibbonService           { get; } = new ();

    /// <summary>
    /// Combines the resource caption, the executing assembly version and the database name that
    /// Option.GetDbName derives from the Database options.
    /// </summary>
    public string Title
        => $"{ResManager.Configurator} - {System.Reflection.Assembly.GetExecutingAssembly().GetName().Version} {Option.GetDbName(database)}";
        
    public bool CanSerialize => true;

    private void BuildDictionary()
    {
        // Holds 14 entries, the same set as the children of the two headers built below, so every
        // page reachable from navigation has a control for the change handler's lookup.
        userModels = new Dictionary<ElementNavBarViewModel, UserControl>
        {
            [DeviceViewModel]           = new DeviceGridTreeUserControl { DataContext      = DeviceViewModel },
            [descriptionViewModel]      = new FormationDescriptionUserControl
            {
                DataContext = descriptionViewModel
            },
            [floorViewModel]            = new FormationFloorUserControl { DataContext      = floorViewModel },
            [textForLoadingViewModel]   = new FormationTextForLoadingUserControl { DataContext = textForLoadingViewModel },
            [entriesViewModel]          = new EntriesGridTreeUserControl { DataContext     = entriesViewModel },
            [exitsViewModel]            = new ExitsGridTreeUserControl { DataContext       = exitsViewModel },
            [rayViewModel]              = new RayGridTreeUserControl { DataContext         = rayViewModel },
            [groupViewModel]            = new GroupTreeUserControl { DataContext           = groupViewModel },
            [tacticsViewModel]          = new TacticsUserControl { DataContext             = tacticsViewModel },
            [keyboardViewModel]         = new KeyboardGridUserControl { DataContext        = keyboardViewModel },
            [generalViewModel]          = new GeneralUserControl { DataContext             = generalViewModel },
            [GlobalTacticsViewModel]        = new GlobalTacticsUserControl { DataContext            = GlobalTacticsViewModel },
            [accessKeysGridViewModel]   = new AccessKeysGridUserControl() { DataContext    = accessKeysGridViewModel },
            [scriptGridViewModel]       = new ScriptGridUserControl() { DataContext        = scriptGridViewModel }
        };

        // The navigation group; its child order is the order of the entries under this header.
        Headers.Add(new HeaderViewModel(repositoryManager)
        {
            Name     = ResManager.Navigate,
            Children = new ObservableCollection<ElementNavBarViewModel>
            {
                generalViewModel,
                DeviceViewModel,
                entriesViewModel,
                rayViewModel,
                exitsViewModel,
                groupViewModel,
                tacticsViewModel,
                GlobalTacticsViewModel,
                scriptGridViewModel,
                keyboardViewModel,
                accessKeysGridViewModel
            }
        });

        Headers.Add(new HeaderViewModel(repositoryManager)
                    {
                        Name     = ResManager.Settings,
                        Children = [floorViewModel, textForLoadingViewModel, descriptionViewModel] 
                    });

        // The header selection returns early in the change handler, because headers have no
        // control in userModels.
        CurrentViewModel = Headers.First();
    }

    [RelayCommand]
    private void SwitchToSystems() => CurrentViewModel = DeviceViewModel;

    [RelayCommand]
    private void SimplifyRibbon(RibbonControl ribbonControl)
        => ribbonControl.CommandLayout = ribbonControl.CommandLayout == RibbonCommandLayout.Classic
            ? RibbonCommandLayout.Simplified
            : RibbonCommandLayout.Classic;

    [RelayCommand]
    private void EnableDevMod()
    {
        // Sets the static flag first, so the condition scripts rebuilt below see dev mode already
        // on.
        Entity.IsDevMode = true;

        // Goes through the condition elements of every script in the repository manager and
        // rebuilds each one's condition scripts.
        foreach (var conditionScriptElement in repositoryManager.Scripts
                     .SelectMany(script => script.GetConditionScriptElements()))
        {
            conditionScriptElement.UpdateConditionScripts();
        }
    }

    [RelayCommand]
    private async Task NewDb(Window? window)
    {
        var options = new FilePickerSaveOptions
                      {
                          Title           = "Save a database",
                          FileTypeChoices = [new FilePickerFileType("SVC files(*.svc)") { Patterns = ["*.svc"] }]
                      };

        // A null result means the dialog was cancelled, and nothing changes.
        var file = await DialogService.SaveDialog(options, window);

        if (file is null) return;

        // Removes an existing file at the chosen path, so the project restarts on that path
        // without reusing the old file's contents.
        if (File.Exists(file.Path.LocalPath)) File.Delete(file.Path.LocalPath);

        // Pending changes go to the current database before the switch.
        await db.SaveChangesAsync();

        databaseChangeService.RestartProj(file.Path.LocalPath);
    }

    [RelayCommand]
    private async Task OpenDb(Window? window)
    {
        var result = await DialogService.OpenDialog(new FilePickerOpenOptions()
                                                    {
                                                        AllowMultiple = false,
                                                        FileTypeFilter =
                                                        [
                                                            new
                                                                    FilePickerFileType("Файл конфигурации Melradex Vesta(*.svc)")
                                                            {
                                                                Patterns = ["*.svc"]
                                                            }
                                                        ]
                                                    }, window);

        // The picker allows one file only, so First below is that single selection.
        if (!result.Any()) return;
        
        // Yes saves the tracked changes; any other answer hands every change tracker entry to
        // ReturnChanges before the project restarts on the selected file.
        if (Ask.RealyAskAreYouSure(ResManager.AskSaveChanges))
            await db.SaveChangesAsync();
        else
            databaseChangeService.ReturnChanges(db.ChangeTracker.Entries().ToList());

        databaseChangeService.RestartProj(result.First().Path.LocalPath);
    }

    [RelayCommand]
    private void SaveChanges() => db.SaveChanges();

    [RelayCommand]
    private void WindowClosing(WindowClosingEventArgs e)
    {
        // The prompt only appears when the change tracker has pending changes; with none, closing
        // goes on to save the layout and settings.
        if (db.ChangeTracker.HasChanges())
            switch (Ask.InfoYesNoCancel(ResManager.Save, ResManager.AskSaveChanges))
            {
                // These answers close without saving database changes, but the layout, theme and
                // geometry are still written below.
                case MessageBoxResult.None:
                case MessageBoxResult.OK:
                case MessageBoxResult.No:
                    break;
                case MessageBoxResult.Yes:
                    db.SaveChanges();

                    break;
                case MessageBoxResult.Cancel:
                    // Cancelling keeps the window open and returns early, so neither the layout
                    // nor appsettings.json is written.
                    e.Cancel = true;

                    return;
                default:
                    // Reached only for a MessageBoxResult value the cases above do not cover.
                    throw new ArgumentOutOfRangeException();
            }

        // Saves the layout of the current page only; other pages save theirs when navigation
        // leaves them.
        CurrentViewModel.SaveLayout(windowSettings);

        var optionsPath = Path.Combine(AppContext.BaseDirectory, "appsettings.json");
        var optionsFile = new Option();

        // Reads the existing file first so that Option values other than Theme and Settings
        // survive the rewrite; a missing file or a null deserialization result starts from a fresh
        // Option.
        if (File.Exists(optionsPath))
            optionsFile = JsonConvert.DeserializeObject<Option>(File.ReadAllText(optionsPath)) ?? new Option();

        // Only Dark and Light are stored, so a Default variant is saved as Light.
        optionsFile.Theme = SelectedThemeVariant == ThemeVariant.Dark ? nameof(ThemeVariant.Dark) : nameof(ThemeVariant.Light);

        // Geometry is captured only under the classic desktop lifetime, where MainWindow exists;
        // otherwise Settings keeps whatever the file held.
        if (Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            windowSettings.State  = desktop.MainWindow.WindowState;
            windowSettings.Height = desktop.MainWindow.Height;
            windowSettings.Width  = desktop.MainWindow.Width;
            windowSettings.X      = desktop.MainWindow.Position.X;
            windowSettings.Y      = desktop.MainWindow.Position.Y;
            optionsFile.Settings  = windowSettings;
        }

        var jsonString = JsonConvert.SerializeObject(optionsFile, Formatting.Indented);
        // Overwrites appsettings.json in the application base directory with indented JSON.
        File.WriteAllText(optionsPath, jsonString);
    }

    [RelayCommand]
    private async Task WindowInitialized(Window? window)
    {
        // Gives the notification service its host window before any page can raise notifications.
        notificationService.SetHostWindow(window);

        // Zero height or width counts as no saved geometry, so the window keeps its default size
        // and position.
        if (windowSettings.Height != 0 && windowSettings.Width != 0)
        {
            window!.Height     = windowSettings.Height;
            window.Width       = windowSettings.Width;
            window.Position    = new PixelPoint(windowSettings.X, windowSettings.Y);
            window.WindowState = windowSettings.State;
        }

        // An empty or null PasswordConfig skips the check; otherwise the window closes when the
        // password dialog does not return true.
        if (!string.IsNullOrEmpty(generalViewModel.GeneralSetting.PasswordConfig))
        {
            var vmPassword = new PasswordWindowViewModel(generalViewModel.GeneralSetting.PasswordConfig, false);

            if (!await DialogService.ShowDialog(new PasswordWindow() { DataContext = vmPassword }))
            {
                await Ask.FailedAsync(ResManager.NotRememberPassword);
                window!.Close();
            }
        }
    }
    
    [RelayCommand]
    private async Task ImportConfig()
    {
        // Saves pending edits before import, so the import starts from the stored state.
        await db.SaveChangesAsync();
        // The undo/redo block flag stays set for the whole import and is cleared afterwards.
        UndoRedoManager.IsBlockProcess = true;
        await configurationService.ImportConfiguration(readConfiguration);
        // Cancel and CloseMutex run after the import finishes, so the shared read view model is
        // stopped before anything else uses it.
        readConfiguration.Cancel();
        readConfiguration.CloseMutex();
        UndoRedoManager.IsBlockProcess = false;
        // Reloads the current page, because the import changes the data it shows.
        CurrentViewModel.RefreshCollection();
    }

    [RelayCommand]
    private void ExportConfig()
    {
        // Same pattern as ImportConfig: save, block undo/redo, run the export through the
        // configuration service with the device write view model, then release the block.
        db.SaveChanges();
        UndoRedoManager.IsBlockProcess = true;
        configurationService.ExportConfiguration(writeConfiguration);
        UndoRedoManager.IsBlockProcess = false;
    }

    [RelayCommand]
    private void ExportToXML()
    {
        db.SaveChanges();
        UndoRedoManager.IsBlockProcess = true;
        // Same steps as ExportConfig, but with the XML export view model.
        configurationService.ExportConfiguration(exportConfiguration);
        UndoRedoManager.IsBlockProcess = false;
    }

    [RelayCommand]
    private void ImportFromXML()
    {
        db.SaveChanges();
        UndoRedoManager.IsBlockProcess = true;
        // The XML import runs with the block flag set, then the current page is refreshed to show
        // the imported data.
        configurationService.ImportConfiguration(importConfiguration);
        UndoRedoManager.IsBlockProcess = false;
        CurrentViewModel.RefreshCollection();
    }

    [RelayCommand]
    private void RestoreControl()
    {
        // The page may build a new control from the saved settings; null means nothing to restore,
        // and the current control stays.
        var currentUserControl = CurrentViewModel.RestoreSettingsControl(windowSettings);

        if (currentUserControl is null) return;

        // Replacing the dictionary entry keeps the restored control when the user navigates away
        // and back.
        userModels[CurrentViewModel] = currentUserControl;
        CurrentUserControl           = userModels[CurrentViewModel];
    }

    /// <summary>
    /// Checked when the command's CanExecute is queried, so the command is disabled while the
    /// executable is missing.
    /// </summary>
    private static bool CanRunIridan() => File.Exists(Path.Combine(AppContext.BaseDirectory, Iridan));
    
    [RelayCommand(CanExecute = nameof(CanRunIridan))]
    private static void RunIridan() => Process.Start(Path.Combine(AppContext.BaseDirectory, Iridan));
    
    private static bool CanRunPoller() => File.Exists(Path.Combine(AppContext.BaseDirectory, Poller));

    [RelayCommand(CanExecute = nameof(CanRunPoller))]
    private static void OnRunPoller() => Process.Start(Path.Combine(AppContext.BaseDirectory, Poller));
    
    private static bool CanRunPollerModbus() => File.Exists(Path.Combine(AppContext.BaseDirectory, PollerModbus));

    [RelayCommand(CanExecute = nameof(CanRunPollerModbus))]
    private static void OnRunPollerModbus() => Process.Start(Path.Combine(AppContext.BaseDirectory, PollerModbus));
    
    private static bool CanRunProgrammer() => File.Exists(Path.Combine(AppContext.BaseDirectory, Programmer));

    [RelayCommand(CanExecute = nameof(CanRunProgrammer))]
    private static void OnRunProgrammer() => Process.Start(Path.Combine(AppContext.BaseDirectory, Programmer));

    [RelayCommand]
    private void RunICRS485ModesChange() => configurationService.WriteICRS485Config(writeICRS485Configuration);

    /// <summary>
    /// A null window is ignored.
    /// </summary>
    [RelayCommand]
    private static void Exit(Window? thisWindow) => thisWindow?.Close();

    [RelayCommand]
    private async Task About()
    {
        // Name and version come from the executing assembly; the company fields come from resource
        // strings.
        var aboutViewModel = new AboutViewModel(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name!,
                                                System.Reflection.Assembly.GetExecutingAssembly().GetName().Version!.ToString(),
                                                ResManager.Company, ResManager.CompanyEmail, ResManager.CompanyWeb,
                                                ResManager.CompanyPhone);

        await DialogService.ShowDialog(new AboutWindow { DataContext = aboutViewModel });
    }

    [RelayCommand]
    private async Task CheckConfiguration()
    {
        // The view model fills Elements from the repository when created; an empty list means no
        // errors, and only a message is shown.
        var viewModel = new CheckConfigurationViewModel(repositoryManager);

        if (viewModel.Elements.Any())
            await DialogService.ShowDialog(new CheckConfigurationWindow { DataContext = viewModel });
        else
            await Ask.InfoAsync(ResManager.NoErrorConfig);
    }

    [RelayCommand]
    private async Task SearchDevice(Window? window)
    {
        // Answering No to the warning stops before any search starts.
        if ((await MxMessageBox
                .ShowAsync(window, ResManager.SearchDeviceWarningMessageText, ResManager.AttentionMessageBoxCaption,
                           MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation)) ==
            MessageBoxResult.No) return;

        var vm = new SearchDeviceViewModel(repositoryManager, searchService);
        await DialogService.ShowDialog(new SearchDeviceWindow { DataContext = vm });
        // After the search dialog closes, the search is cancelled and its mutex released, whatever
        // the dialog returned.
        vm.Cancel();
        vm.CloseMutex();
    }

    [RelayCommand]
    private Task FireZoneReportsPdf(TopLevel? window) 
        => createReportService.MakeReportZones(window, EReportType.FireZonesReport, EReportOutputType.Pdf);
        
    [RelayCommand]
    private Task FireZoneReportsXls(TopLevel? window) 
        => createReportService.MakeReportZones(window, EReportType.FireZonesReport, EReportOutputType.Xlsx);
    
    [RelayCommand]
    private Task ProtectedZoneReportsPdf(TopLevel? window) 
        => createReportService.MakeReportZones(window, EReportType.ProtectedZonesReport, EReportOutputType.Pdf);
        
    [RelayCommand]
    private Task ProtectedZoneReportsXls(TopLevel? window) 
        => createReportService.MakeReportZones(window, EReportType.ProtectedZonesReport, EReportOutputType.Xlsx);
        
    /// <summary>
    /// The generated setter calls this only when the value really changes, so selecting the current
    /// page again does not refresh it.
    /// </summary>
    partial void OnCurrentViewModelChanged(ElementNavBarViewModel? oldValue, ElementNavBarViewModel newValue)
    {
        // Headers are group nodes with no control, so selecting one leaves the shown control and
        // the old page as they are.
        if (newValue is HeaderViewModel or null) return;
        // The old page has its grid selection cleared and its layout saved before the new page is
        // refreshed.
        if (oldValue is not null) oldValue.ClearGridsSelection();
        if (oldValue is not null) oldValue.SaveLayout(windowSettings);
        newValue.RefreshCollection();
        // The dictionary indexer throws KeyNotFoundException for a page that BuildDictionary did
        // not register.
        CurrentUserControl     = userModels[newValue];
        IsVisibleSearchDevice  = CurrentViewModel == DeviceViewModel;
        // The ribbon layout is updated because the search device command visibility may have
        // changed.
        RibbonService.ForceUpdateRibbonLayout();
    }

    /// <summary>
    /// Applies the chosen theme to the whole application at once; WindowClosing persists it.
    /// </summary>
    partial void OnSelectedThemeVariantChanged(ThemeVariant value) 
        => Application.Current.RequestedThemeVariant = value;
}
