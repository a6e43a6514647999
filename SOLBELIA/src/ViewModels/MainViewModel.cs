using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Avalonia.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ObdeTra;
using PelriLix;
using SolriTra;
using SyvaRa;
using SOLBELIA.Tabs;

namespace SOLBELIA.ViewModels
{
    /// <summary>
    /// The main window: the device managers, the methods (one tab each, opened from the menu),
    /// the settings tab and the status bar. One tab is shown at a time (SelectedTab); its method
    /// reads the card continuously while shown. Tab layouts are saved in Configs/Layouts on close.
    /// </summary>
    public partial class MainViewModel : ObservableObject
    {
        public ManagerAdcDac ManagerAdcDac { get; }
        public ManagerAudio ManagerAudio { get; }
        public ManagerPeripheralDevice ManagerPeripheralDevice { get; }
        public ManagerGenerators ManagerGenerators { get; }
        public ManagerSwitches ManagerSwitches { get; }
        public MainConfig MainConfig { get; }

        public SpectrumAnalyser SpectrumAnalyser { get; }
        public NoiseMeter NoiseMeter { get; }
        public FsbPduFind FsbPduFind { get; }
        public FsbAepFind FsbAepFind { get; }
        public FsbAepResearch FsbAepResearch { get; }
        public FstekAepResearch FstekAepResearch { get; }
        public FstekLfPeminResearch FstekLfPeminResearch { get; }
        public FstekAvakResearch FstekAvakResearch { get; }

        [ObservableProperty] private string _programmName = "ПАРНАС-НЧ";
        [ObservableProperty] private string _version = "";
        [ObservableProperty] private int _year = DateTime.Now.Year;

        public string HeaderSpectrumAnalyser => "Спектроанализатор";
        public string HeaderNoiseMeter => "Шумомер";
        public string HeaderFsb => "ФСБ";
        public string HeaderFsbPduFind => "ПДУ поиск";
        public string HeaderFsbAepFind => "АЭП поиск";
        public string HeaderFsbAepResearch => "АЭП исследование";
        public string HeaderFstek => "ФСТЭК";
        public string HeaderFstekAepResearch => "АЭП исследование";
        public string HeaderFstekLfPeminResearch => "НЧ ПЭМИН";
        public string HeaderFstekAvakResearch => "АВАК";

        /// <summary>
        /// A key without any method: the device is a plain measuring system (spectrum analyser and
        /// noise meter); the ФСБ and ФСТЭК menus are hidden.
        /// </summary>
        [ObservableProperty] private bool _isMeasureSystem;
        [ObservableProperty] private bool _allowFsbPduFind;
        [ObservableProperty] private bool _allowFsbAepFind;
        [ObservableProperty] private bool _allowFsbAepResearch;
        [ObservableProperty] private bool _allowFstekAepResearch;
        [ObservableProperty] private bool _allowFstekLfPeminResearch;
        [ObservableProperty] private bool _allowFstekAvakResearch;
        /// <summary>
        /// Powering the instrument off is offered only on the instrument itself: Linux with a real
        /// (not simulated) converter.
        /// </summary>
        [ObservableProperty] private bool _allowShutDown;

        /// <summary>
        /// The view shown in the main window.
        /// </summary>
        [ObservableProperty] private Control? _selectedTab;

        /// <summary>
        /// The method of the shown tab (null for the settings tab).
        /// </summary>
        public BaseMethodLf? SelectedMethod { get; private set; }

        private readonly Dictionary<BaseMethodLf, Control> views = new();
        private readonly MainSettingsView settingsView;

        public static string LayoutsDirectory => Path.Combine(MainConfig.ConfigsDirectory, "Layouts");

        public MainViewModel()
        {
            Version = "Версия " + (Assembly.GetExecutingAssembly().GetName().Version?.ToString(3) ?? "");

            MainConfig = new MainConfig();
            ManagerAdcDac = new ManagerAdcDac();
            ManagerAdcDac.SetConfig(MainConfig);
            ManagerAudio = new ManagerAudio();
            ManagerAudio.SetConfig(MainConfig);
            ManagerPeripheralDevice = new ManagerPeripheralDevice();
            ManagerGenerators = new ManagerGenerators(ManagerPeripheralDevice);
            ManagerGenerators.SetConfig(MainConfig);
            ManagerSwitches = new ManagerSwitches(ManagerPeripheralDevice);

            SpectrumAnalyser = Method(new SpectrumAnalyser { ManagerGenerators = ManagerGenerators });
            NoiseMeter = Method(new NoiseMeter());
            FsbPduFind = Method(new FsbPduFind { ManagerGenerators = ManagerGenerators });
            FsbAepFind = Method(new FsbAepFind());
            FsbAepResearch = Method(new FsbAepResearch());
            FstekAepResearch = Method(new FstekAepResearch());
            FstekLfPeminResearch = Method(new FstekLfPeminResearch());
            FstekAvakResearch = Method(new FstekAvakResearch());

            // The custom frequency lists and the АВАК band edges are kept in the config.
            var frequenciesSection = MainConfig.AddSection("frequencies");
            FsbAepFind.LoadFrequencies = () => LoadFrequencies(frequenciesSection, "fsb_aep_find");
            FsbAepFind.SaveFrequencies = list => SaveFrequencies(frequenciesSection, "fsb_aep_find", list);
            FsbAepResearch.LoadFrequencies = () => LoadFrequencies(frequenciesSection, "fsb_aep_research");
            FsbAepResearch.SaveFrequencies = list => SaveFrequencies(frequenciesSection, "fsb_aep_research", list);
            FstekAvakResearch.LoadSettingFrequencies = LoadAvakFrequencies;
            FstekAvakResearch.SaveSettingFrequencies = SaveAvakFrequencies;

            var settingsInterfaceView = new SettingsInterfaceView();
            settingsInterfaceView.SetConfig(MainConfig);
            settingsView = new MainSettingsView();
            settingsView.AllSettings = new() { new SettingsViewModel { Header = "Интерфейс", View = settingsInterfaceView },
                new SettingsViewModel { Header = "Подключение", View = new SettingsConncetingView { DataContext = ManagerPeripheralDevice } } };
            settingsView.SelectedSetting = settingsView.AllSettings[0];

            // The simulated card hears only generators that announce their signal.
            ManagerAudio.PropertyChanged += (s, a) =>
            {
                if (a.PropertyName == nameof(ManagerAudio.All))
                    AnnounceGenerators(ManagerAudio.All);
            };
            AnnounceGenerators(ManagerAudio.All);
        }

        T Method<T>(T method) where T : BaseMethodLf
        {
            method.ManagerAdcDac = ManagerAdcDac;
            method.ManagerAudio = ManagerAudio;
            method.ManagerSwitches = ManagerSwitches;
            return method;
        }

        void AnnounceGenerators(System.Collections.ObjectModel.ObservableCollection<AudioDevice> devices)
        {
            devices.CollectionChanged += (s, a) => { foreach (var d in a.NewItems?.OfType<AudioDevice>() ?? []) Announce(d); };
            foreach (var device in devices)
                Announce(device);
        }

        /// <summary>
        /// Tells SimulatorAdc what the audio generator plays: a sine (or Gaussian noise) of Level %
        /// of full scale (1 V), and nothing while it is off.
        /// </summary>
        static void Announce(AudioDevice device)
        {
            void Update() => SimulatorAdc.SetSignal(device, device.Enable
                ? new SimulatorAdc.Signal(device.Frequency, device.Level / 100.0, IsNoise: device.SelectedTypeSignal.Type == TypeSignalGeneratorLf.Types.Noise)
                : null);
            device.PropertyChanged += (s, a) =>
            {
                if (a.PropertyName is nameof(AudioDevice.Enable) or nameof(AudioDevice.Frequency) or nameof(AudioDevice.Level) or nameof(AudioDevice.SelectedTypeSignal))
                    Update();
            };
            Update();
        }

        static List<double> LoadFrequencies(SectionMainConfig section, string key)
        {
            return (section.GetValue(key) ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries)
                .Select(s => double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? (double?)v : null)
                .Where(v => v != null).Select(v => v!.Value).ToList();
        }

        static void SaveFrequencies(SectionMainConfig section, string key, List<double> list)
        {
            section.SetValue(key, string.Join(";", list.Select(v => v.ToString(CultureInfo.InvariantCulture))));
        }

        static string AvakFrequenciesPath => Path.Combine(MainConfig.ConfigsDirectory, "avak_frequencies.xml");

        static DataTable LoadAvakFrequencies()
        {
            var table = new DataTable("Frequencies");
            if (File.Exists(AvakFrequenciesPath))
            {
                try { table.ReadXml(AvakFrequenciesPath); } catch { }
            }
            return table;
        }

        static void SaveAvakFrequencies(DataTable table)
        {
            try
            {
                Directory.CreateDirectory(MainConfig.ConfigsDirectory);
                table.TableName = "Frequencies";
                table.WriteXml(AvakFrequenciesPath, XmlWriteMode.WriteSchema);
            }
            catch { }
        }

        /// <summary>
        /// Enables the menu items of the methods the licence allows.
        /// </summary>
        public void SetMethodsInLicense(TypeMethodLF[] methods)
        {
            AllowFsbPduFind = methods.Contains(TypeMethodLF.PDU_Find);
            AllowFsbAepFind = methods.Contains(TypeMethodLF.AEP_Find);
            AllowFsbAepResearch = methods.Contains(TypeMethodLF.AEP_Research);
            AllowFstekAepResearch = methods.Contains(TypeMethodLF.AEP_Research);
            AllowFstekLfPeminResearch = methods.Contains(TypeMethodLF.LF_Pemin);
            AllowFstekAvakResearch = methods.Contains(TypeMethodLF.AVAK);
            IsMeasureSystem = methods.Length == 0;
            AllowShutDown = OperatingSystem.IsLinux() && ManagerAdcDac.All.Any(d => d is not SimulatorAdc);
        }

        /// <summary>
        /// The view of a method, made on first use with its saved layout.
        /// </summary>
        Control GetView(BaseMethodLf method)
        {
            if (views.TryGetValue(method, out var view))
                return view;
            view = method switch
            {
                SOLBELIA.SpectrumAnalyser => new TabSpectrumAnalyzerLfView(),
                SOLBELIA.NoiseMeter => new TabNoiseMeterView(),
                SOLBELIA.FsbPduFind => new TabFsbPduFindView(),
                SOLBELIA.FsbAepFind => new TabFsbAepFindView(),
                SOLBELIA.FsbAepResearch => new TabFsbAepResearchView(),
                SOLBELIA.FstekAepResearch => new TabFstekAepResearchView(),
                SOLBELIA.FstekLfPeminResearch => new TabFstekLfPeminResearchView(),
                _ => new TabFstekAvakResearchView(),
            };
            view.DataContext = method;
            if (view is IDockManagerSave dock)
            {
                try { dock.Load(LayoutPath(dock)); } catch { }
            }
            views[method] = view;
            return view;
        }

        static string LayoutPath(IDockManagerSave dock) => Path.Combine(LayoutsDirectory, dock.GetFileName() + ".xml");

        /// <summary>
        /// Shows the tab of method: the running method stops reading the card, the new one starts.
        /// </summary>
        public async Task OpenMethodAsync(BaseMethodLf? method)
        {
            if (SelectedMethod == method && SelectedTab != null)
                return;
            if (SelectedMethod != null)
                await SelectedMethod.StopLoopAsync();
            SelectedMethod = method;
            SelectedTab = method == null ? settingsView : GetView(method);
            if (method != null)
                _ = method.StartLoopAsync();
        }

        public void TabSpectrumAnalyserOpen() => _ = OpenMethodAsync(SpectrumAnalyser);

        [RelayCommand]
        private Task TabSpectrumAnalyserOpenAsync() => OpenMethodAsync(SpectrumAnalyser);
        [RelayCommand]
        private Task TabNoiseMeterOpen() => OpenMethodAsync(NoiseMeter);
        [RelayCommand]
        private Task TabFsbPduFindOpen() => OpenMethodAsync(FsbPduFind);
        [RelayCommand]
        private Task TabFsbAepFindOpen() => OpenMethodAsync(FsbAepFind);
        [RelayCommand]
        private Task TabFsbAepResearchOpen() => OpenMethodAsync(FsbAepResearch);
        [RelayCommand]
        private Task TabFstekAepResearchOpen() => OpenMethodAsync(FstekAepResearch);
        [RelayCommand]
        private Task TabFstekLfPeminResearchOpen() => OpenMethodAsync(FstekLfPeminResearch);
        [RelayCommand]
        private Task TabFstekAvakResearchOpen() => OpenMethodAsync(FstekAvakResearch);
        [RelayCommand]
        private Task TabSettingsSelected() => OpenMethodAsync(null);

        /// <summary>
        /// Writes the layout of every tab opened so far.
        /// </summary>
        public void SaveTabsLayoutDockManager()
        {
            foreach (var dock in views.Values.OfType<IDockManagerSave>())
            {
                try { dock.Save(LayoutPath(dock)); } catch { }
            }
        }

        /// <summary>
        /// Сброс макета: the saved layouts are deleted and the tabs are built anew.
        /// </summary>
        [RelayCommand]
        private void ResetVisual()
        {
            foreach (var dock in views.Values.OfType<IDockManagerSave>())
                if (File.Exists(LayoutPath(dock)))
                    File.Delete(LayoutPath(dock));
            views.Clear();
            if (SelectedMethod != null)
                SelectedTab = GetView(SelectedMethod);
        }

        /// <summary>
        /// Сброс данных: after confirmation the shown method is stopped, reset (converter,
        /// generator and its results) and started again.
        /// </summary>
        [RelayCommand]
        private async Task ResetData()
        {
            if (SelectedMethod == null)
                return;
            if (!await BaseMessages.ShowQuestionAsync("Сбросить данные и настройки?", "Сброс данных"))
                return;
            var method = SelectedMethod;
            await method.StopLoopAsync();
            method.Reset();
            _ = method.StartLoopAsync();
        }

        /// <summary>
        /// Выключить прибор: after confirmation the generators are switched off, the switches
        /// unlocked, the layouts saved and the instrument powered off.
        /// </summary>
        [RelayCommand]
        private async Task ShutDown()
        {
            if (!AllowShutDown)
                return;
            if (!await BaseMessages.ShowMessageShutdownAsync())
                return;
            ManagerGenerators.DisableAll();
            ManagerSwitches.UnlockAll();
            SaveTabsLayoutDockManager();
            ManagerAdcDac.Release();
            Process.Start("systemctl", "poweroff");
        }
    }
}
