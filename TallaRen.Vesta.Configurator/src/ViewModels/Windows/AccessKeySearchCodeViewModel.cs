/*
 * Drives a window that finds panels on a chosen serial port and reads an access key from the
 * selected one. The class is abstract: derived windows supply OnBasePropertyChanged, which the
 * Code and Name change hooks call. Search, the panel list, the port and key reading are all
 * delegated to an injected ISearchService. The ComPort property and the service's port are kept
 * equal in both directions, at construction and on each change. The selected panel and the chosen
 * port enable the two commands through toolkit-generated change notifications.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Controls;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.UI.Services;
using TallaRen.Vesta.Common.UI.Services.Interfaces;
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using NLog;

namespace TallaRen.Vesta.Configurator.ViewModels.Windows
{
    public abstract partial class AccessKeySearchCodeViewModel : ViewModelBase
    {
        private readonly ISearchService searchService;

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(GetAccessKeyCommand))]
        private ReadPanel selectedPanel;

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SearchDeviceCommand))]
        private bool searchVisibility;

        /// <summary>
        /// The port list is read once when the view model is created, so ports added later do not
        /// appear.
        /// </summary>
        public ObservableCollection<string> ComPorts { get; set; } = new(System.IO.Ports.SerialPort.GetPortNames().ToList());

        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SearchDeviceCommand))]
        private string comPort = string.Empty;

        [ObservableProperty] 
        private string code = string.Empty;

        [ObservableProperty] 
        private string name = string.Empty;

        /// <summary>
        /// Each instance creates its own splash screen service rather than taking one from the
        /// container.
        /// </summary>
        public ISplashScreenService SplashScreenService { get; } = new SplashScreenService();

        protected AccessKeySearchCodeViewModel(ISearchService searchService)
        {
            this.searchService = searchService;
            // Setting the property, not the field, starts from the service's last port. When the
            // value differs, this runs OnComPortChanged, which writes it back to the service.
            ComPort = searchService.ComPort;
        }
        
        /// <summary>
        /// Все считанные панели.
        /// </summary>
        public ObservableCollection<ReadPanel> Panels => searchService.Panels;

        /// <summary>
        /// открывается окно со сканированием и выбором панели
        /// все видимые панели кладутся в список панелей
        /// </summary>
        [RelayCommand(CanExecute = nameof(CanSearchDevice))]
        private async Task SearchDevice()
        {
            // The flag is raised before the awaited search and lowered after it; if the search
            // throws, it stays true.
            SearchVisibility = true;
            await searchService.OnSearchDevice(false);
            SearchVisibility = false;
        }

        public bool CanSearchDevice() => !string.IsNullOrEmpty(ComPort);
        
        /// <summary>
        /// кнопка генерации лицензии на панели
        /// </summary>
        [RelayCommand(CanExecute = nameof(CanGetAccessKey))]
        private async Task GetAccessKey(Window window)
        {
            SplashScreenService.ShowSplashScreen();
            // SelectedPanel is non-null here because CanGetAccessKey guards the command. This
            // local hides the generated code field, so the result reaches the view only through
            // the Code property below.
            var code = await searchService.GetAccessKey(SelectedPanel.SerialNumber);
            
            // No key (the panel did not answer) or a key made only of '0' characters counts as a
            // failed read.
            if (string.IsNullOrEmpty(code) || code.All(s => s == '0'))
            {
                switch (Ask.InfoYesNo(ResManager.Error, ResManager.AccessKeyReadingError))
                {
                    case Zenlavo.AvaloniaUI.Controls.MessageBoxResult.Yes:
                        // Yes hides the splash screen and returns, skipping the hide call below.
                        SplashScreenService.HideSplashScreen();
                        return;
                    
                    case Zenlavo.AvaloniaUI.Controls.MessageBoxResult.No:
                        // No closes the window with a false result and then falls through to the
                        // splash-screen hide at the end of the method.
                        window.Close(false);
                        break;

                    case Zenlavo.AvaloniaUI.Controls.MessageBoxResult.None:
                    case Zenlavo.AvaloniaUI.Controls.MessageBoxResult.Cancel:
                    case Zenlavo.AvaloniaUI.Controls.MessageBoxResult.Abort:
                    case Zenlavo.AvaloniaUI.Controls.MessageBoxResult.Ignore:
                    default:
                        // Any other dialog result throws, leaving the splash screen shown.
                        throw new ArgumentOutOfRangeException();
                }
            }
            else
            {
                Code = code;
            }
            
            SplashScreenService.HideSplashScreen();
        }
        
        public void Cancel()
        {
            searchService.Cancel();
        }

        public bool CanGetAccessKey() => SelectedPanel != null;

        /// <summary>
        /// Close mutex.
        /// </summary>
        public void CloseMutex()
        {
            searchService.CloseMutex();
        }

        partial void OnComPortChanged(string value)
        {
            searchService.ComPort = value;
        }

        partial void OnCodeChanged(string value)
        {
            OnBasePropertyChanged(nameof(Code));
        }

        partial void OnNameChanged(string value)
        {
            OnBasePropertyChanged(nameof(Name));
        }

        protected abstract void OnBasePropertyChanged(string propertyName);
    }
}
