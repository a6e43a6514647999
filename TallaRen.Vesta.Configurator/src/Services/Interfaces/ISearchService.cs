/*
 * Searches for devices on a COM port and reads configuration from the panels found. Found panels
 * live in the Panels collection, and UpdateSearchPanels carries its change notifications.
 * OnReadConfiguration reads either without a panel list or from an explicit list of selected
 * ReadPanel objects.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Vesta.DB;
using Avalonia.Controls;

namespace TallaRen.Vesta.Configurator.Services.Interfaces
{
    public interface ISearchService
    {
        public string ComPort { get; set; }

        public ObservableCollection<ReadPanel> Panels { get; set; }

        public event PropertyChangedEventHandler UpdateSearchPanels;

        public void CloseMutex();

        public Task OnReadConfiguration(IRepositoryManager manager, Window window);

        public Task OnReadConfiguration(IRepositoryManager manager, List<ReadPanel> selectedPanels, Window window);

        public Task OnSearchDevice(bool onlyPanel);

        public void Cancel();
        Task<string> GetAccessKey(string serial);
    }
}
