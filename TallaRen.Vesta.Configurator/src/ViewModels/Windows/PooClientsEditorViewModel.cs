/*
 * Edits the list of client entries (IP address, UDP port, message and answer timeouts) of one
 * PooDevice, up to four entries. The constructor copies the device's clients into PooClientElement
 * objects and subscribes to each element's PropertyChanged and to the collection's
 * CollectionChanged. From then on every change runs ValidateCollection, which marks entries that
 * share an IP and port and sets NeedSave. The Save and AddPooElement commands are enabled from
 * these flags, and Save replaces the device's clients through the repository manager.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.UI.Services;
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;

using Avalonia.Controls;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using Zenlavo.AvaloniaUI.Controls;

namespace TallaRen.Vesta.Configurator.ViewModels.Windows;

internal sealed partial class PooClientsEditorViewModel : ViewModelBase
{
    private const           int     MaxClientsCount = 4;
    /// <summary>
    /// Re-entrancy guard for ValidateCollection; it is true only while a validation pass is
    /// running.
    /// </summary>
    private                 bool    isUpdated;
    private readonly        IRepositoryManager    manager;
    private readonly        PooDevice             pooDevice;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(SaveCommand))]
    private bool needSave;

    [ObservableProperty]
    private bool isCopyElement;

    public ObservableCollection<PooClientElement> PooClientElements { get; } = new();
    private SplashScreenService                    SplashScreenService { get; } = new();

    public PooClientsEditorViewModel(PooDevice poo, IRepositoryManager manager)
    {
        pooDevice = poo;
        this.manager = manager;
        pooDevice.PooClients.ForEach(item =>
        {
            PooClientElement pooClient = new()
            {
                IpAddress      = item.IpClient,
                PortUDP        = item.PortClient,
                TimeoutMessage = item.TimeoutMessage,
                TimeoutAnswer  = item.TimeoutAnswer
            };
            pooClient.PropertyChanged += ElementOnPropertyChanged;
            PooClientElements.Add(pooClient);
        });
        PooClientElements.CollectionChanged += OnPooClientsCollectionChanged;
        // The collection handler is attached only after the initial elements are added, so loading
        // runs no validation, and resetting NeedSave leaves a newly opened editor with nothing to
        // save.
        NeedSave                            =  false;
    }

    private void SetNeedSave()
    {
        NeedSave = true;
        SaveCommand.NotifyCanExecuteChanged();
        AddPooElementCommand.NotifyCanExecuteChanged();
    }

    private void OnPooClientsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        ValidateCollection();
    }

    private void ElementOnPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        ValidateCollection();
    }

    private void ValidateCollection()
    {
        // A call that arrives while a pass is still running, for example from an element's
        // PropertyChanged raised during the flag updates below, returns at once instead of
        // recursing.
        if (isUpdated)
            return;
        isUpdated = true;
        // Flags from the previous pass are cleared first, so an element that is no longer a
        // duplicate loses its mark.
        PooClientElements.Where(item => item.IsErrorCopy).ForEach(item =>
        {
            item.IsErrorCopy = false;
        });
        var groups = PooClientElements.GroupBy(item =>
            new {item.IpAddress, item.PortUDP}).Where(items => items.Count() > 1).SelectMany(items => items).ToList();
        if (groups.Any())
        {
            IsCopyElement = true;
            foreach (var f in groups)
            {
                f.IsErrorCopy = true;
            }
        }
        else
        {
            IsCopyElement = false;
        }
        SetNeedSave();
        isUpdated = false;
    }

    private bool CanSave()
    {
        // An empty list can never be saved, even after Clear has set NeedSave.
        return PooClientElements.Any() && !PooClientElements.Any(item => item.IsNotValidClient) && NeedSave;
    }

    private bool CanAddAddPooClient()
    {

        return PooClientElements.Count < MaxClientsCount && !PooClientElements.Any(item => item.IsNotValidClient);
    }

    [RelayCommand(CanExecute = nameof(CanAddAddPooClient))]
    private void AddPooElement()
    {
        var element = new PooClientElement();
        element.PropertyChanged += ElementOnPropertyChanged;
        PooClientElements.Add(element);
        AddPooElementCommand.NotifyCanExecuteChanged();
    }

    [RelayCommand]
    private void RemovePooElement(PooClientElement element)
    {
        // Unsubscribing before removal stops a removed element from triggering validation of the
        // list.
        element.PropertyChanged -= ElementOnPropertyChanged;
        PooClientElements.Remove(element);
        AddPooElementCommand.NotifyCanExecuteChanged();
    }

    [RelayCommand]
    private void Clear()
    {
        // Handlers are detached one by one because Clear raises only a reset notification, which
        // carries no list of removed items.
        foreach (var item in PooClientElements)
        {
            item.PropertyChanged -= ElementOnPropertyChanged;
        }

        PooClientElements.Clear();
    }

    [RelayCommand]
    private async Task Close(Window? window)
    {
        if (CanSave())
        {
            // Cancel keeps the window open, Yes saves before closing, and the other listed results
            // close without saving; an unlisted value throws.
            var result = Ask.InfoYesNoCancel(ResManager.CloseWithoutSaving, ResManager.SaveLastChanges);
            switch (result)
            {
                case MessageBoxResult.None:
                case MessageBoxResult.OK:
                case MessageBoxResult.No:
                case MessageBoxResult.Abort:
                case MessageBoxResult.Retry:
                case MessageBoxResult.Ignore:
                    break;
                case MessageBoxResult.Cancel:
                    return;
                case MessageBoxResult.Yes:
                    await Save();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        window!.Close(true);
    }

    [RelayCommand(CanExecute = nameof(CanSave))]
    private async Task Save()
    {
        SplashScreenService.ShowSplashScreen();
        await Task.Run(() =>
        {
            // The loop runs over a ToList snapshot, so removing each stored client from the
            // repository does not disturb the iteration; afterwards the device's list is emptied
            // and rebuilt from the elements.
            pooDevice.PooClients.ToList().ForEach(item =>
            {
                manager.RemovePooClient(item);
            });
            pooDevice.PooClients.Clear();
            PooClientElements.ForEach(item =>
            {
                var client = new PooClient
                {
                    IpClient       = item.IpAddress,
                    PortClient     = item.PortUDP,
                    TimeoutMessage = item.TimeoutMessage,
                    TimeoutAnswer  = item.TimeoutAnswer,
                    Poo            = pooDevice
                };
                pooDevice.PooClients.Add(client);
                manager.AddPooClient(client);
            });
        });
        // After the rebuild the device is revalidated, and clearing NeedSave disables Save until
        // the next edit.
        pooDevice.Validate();
        NeedSave = false;
        SplashScreenService.HideSplashScreen();
    }
}
