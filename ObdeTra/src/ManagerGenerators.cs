/*
 * Keeps a list of generator view-models in step with the devices the peripheral manager connects
 * and disconnects, and tracks which one is selected. A device gets a view-model only if its exact
 * type is mapped in the constructor and the view-model type was opted in through
 * RegisterDeviceTypeMonitoring. A stored sync frequency is pushed to the selected generator on
 * sync requests, on selection changes and when the sync switch flips. One saved config flag makes
 * new generators turn on their reference output.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SyvaRa;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ObdeTra
{
    public partial class ManagerGenerators : ObservableObject
    {

        [ObservableProperty]
        private ObservableCollection<GeneratorBaseViewModel> all;

        [ObservableProperty]
        private GeneratorBaseViewModel selected;

        [ObservableProperty]
        private bool allowSynchronizationFrequency = true;

        [ObservableProperty]
        private bool isSynchronizationFrequency = true;

        [ObservableProperty]
        private bool isAutoEnableRefOutGeneratorConnected;

        // Событие возникает при смене выбранного генератора
        public event EventHandler<GeneratorSelectedEventArgs>? SelectedChanged;
        public event EventHandler<GeneratorEventArgs>? GeneratorConnected;
        public event EventHandler<GeneratorEventArgs>? GeneratorDisconnected;

        partial void OnSelectedChanged(GeneratorBaseViewModel oldValue, GeneratorBaseViewModel newValue)
        {
            // Skips the sync switches, so once a value above 0 has arrived, every new selection
            // takes it; the event fires afterwards.
            if (lastFrequencySynchronization > 0 &&
                 newValue != null)
            {
                newValue.Frequency = lastFrequencySynchronization;
            }
            SelectedChanged?.Invoke(this, new GeneratorSelectedEventArgs(oldValue, newValue));
        }

        /// <summary>
        /// Maps each peripheral device type to the view-model type built for it.
        /// </summary>
        private readonly Dictionary<Type, Type> _dictionaryDeviceTypes = new Dictionary<Type, Type>();
        /// <summary>
        /// Opt-in list; mapped types that are not added here are ignored on connect.
        /// </summary>
        private readonly List<Type> _deviceTypes = new List<Type>();
        private double lastFrequencySynchronization;
        public void SynchronizationFrequency(double frequency)
        {
            // Stored before the checks, so a later selection or sync switch change can still apply
            // it.
            lastFrequencySynchronization = frequency;

            if (Selected == null) 
                return;

            if (IsSynchronizationFrequency && AllowSynchronizationFrequency )
            {
                Selected.Frequency = frequency;
            }

        }

        public void RegisterDeviceTypeMonitoring<T>() where T : GeneratorBaseViewModel
        {
            _deviceTypes.Add(typeof(T));
        }

        // Каждый генератор обязан регистрировать, этот метод 
        private void Register<T,P>()
            where T:PeripheralDeviceBase
            where P:GeneratorBaseViewModel
        {
            // Dictionary.Add throws on a duplicate key, so each device type can be mapped only
            // once.
            _dictionaryDeviceTypes.Add(typeof(T), typeof(P));
        }

        public ManagerGenerators(ManagerPeripheralDevice comDeviceManager)
        {
            _dictionaryDeviceTypes = new Dictionary<Type, Type>();

            Register<PelvizaGS12, GPelvizaGS12>();
            Register<PelvizaGS12m, GPelvizaGS12m>();
            Register<SG384, GSG384>();
            Register<PelvizaEcho12, GPelvizaEcho12>();
            Register<PelvizaEcho12e, GPelvizaEcho12e>();
            Register<PelvizaGS12mModulations, GPelvizaGS12mModulations>();

            All = new ObservableCollection<GeneratorBaseViewModel>();

            comDeviceManager.DeviceDisconnected += (s, a) =>
            {
                for (int i = 0; i < All.Count;i++)
                {
                    var item = All[i];
                    if (item.ComDevice == a.Device)
                    {
                        All.Remove(item);

                        if (Selected == item)
                        {
                            Selected = null;
                        }
                        // Steps back after a removal so the item that moved into index i is not
                        // skipped; every view-model of the device is removed.
                        i--;
                    }
                }
            };

            comDeviceManager.DeviceConnected += (s, a) =>
            {
                // Matches the exact runtime type, so a subclass of a mapped device type gets no
                // view-model.
                if (_dictionaryDeviceTypes.TryGetValue(a.Device.GetType(), out Type? registryType))
                {
                    if (_deviceTypes.Contains(registryType) == false)
                    {
                        return;
                    }

                    // Picks the view-model constructor that accepts this device.
                    var device = (GeneratorBaseViewModel?)Activator.CreateInstance(registryType, a.Device);
              
                    if (device == null)
                        return;
                
                    if (IsAutoEnableRefOutGeneratorConnected == true)
                    {
                        // The change handler sends the reference-output command during connection,
                        // before the generator appears in All.
                        device.EnableRefOut = true;
                    }

                    All.Add(device);

                    if (Selected == null)
                    {
                        // The first generator to connect becomes selected, which also applies any
                        // stored sync frequency.
                        Selected = device;
                    }
                    GeneratorConnected?.Invoke(this, new GeneratorEventArgs(device));
                }
            };
        }

        #region Description Config
        SyvaRa.SectionMainConfig? config;
        const string nameSection = "generators";
        const string keyAutoEnableRefOut = "isAutoEnableRefOut";
        public void DisableAll() 
        { 
            foreach ( var generator in All )
            {
                // Sends the output command only for generators that are currently enabled, since
                // an unchanged value fires no handler.
                generator.Enable = false;
            }
        }
        public void SetConfig(MainConfig mainConfig)
        {
            // Assigned before the flag is set, so the change handler below saves into this
            // section.
            config = mainConfig.AddSection(nameSection);

            // A missing value reads as empty and counts as false; only "1" means true.
            if ((config?.GetValue(keyAutoEnableRefOut) ?? "") == "1")
            {
                IsAutoEnableRefOutGeneratorConnected = true;
            }
            else
            {
               IsAutoEnableRefOutGeneratorConnected= false;
            }
        }

        partial void OnIsAutoEnableRefOutGeneratorConnectedChanged(bool value)
        {
            // Before SetConfig, config is null and the change is not saved.
            config?.SetValue(keyAutoEnableRefOut , value ? "1" : "0");
        }
        #endregion

        #region Description Events ViewModel
        partial void OnAllowSynchronizationFrequencyChanged(bool value)
        {
            // Turning permission off forces sync off; turning it back on leaves sync off until it
            // is set again.
            if (value == false)
            {
                IsSynchronizationFrequency = false;
            }
        }
        partial void OnIsSynchronizationFrequencyChanged(bool value)
        {
            if (Selected==null)
                return;

            // Runs on both transitions, so switching sync off also writes the stored frequency to
            // the selection.
            if (lastFrequencySynchronization > 0)
            {
                Selected.Frequency = lastFrequencySynchronization;
            }
        }
        #endregion
    }
}
