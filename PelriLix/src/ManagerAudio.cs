/*
 * Keeps the list of BASS output devices and two chosen devices, one for the generator and one for
 * playback data, and stores their names in the "audio" config section. The constructor fills the
 * list before any config is attached, so both selections start at the first device. SetConfig then
 * attaches the section and re-selects devices by their saved names. Once a section is attached,
 * every non-null selection change writes that device's name back to it.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ManagedBass;
using SolriTra;
using SyvaRa;
using System;
using System.Collections.ObjectModel;

namespace PelriLix
{

    public partial class ManagerAudio : ObservableObject
    {
        #region DeviceSelect
        [ObservableProperty]
        private AudioDevice selectedGenerator;

        [ObservableProperty]
        private AudioDevice selectedDeviceForPlaybackData;

        public SectionMainConfig config;

        /// <summary>
        /// Turns off both flags on every listed device; the two selections are left unchanged.
        /// </summary>
        public void DisableAllDevice()
        {
            foreach (AudioDevice device in All)
            {
                device.Enable = false;
                device.EnablePlaybackData = false;
            }
        }

        /// <summary>
        /// A null selection is not written, so the saved name survives a list rebuild.
        /// </summary>
        partial void OnSelectedGeneratorChanged(AudioDevice value)
        {
            if (value != null)
            {
                config?.SetValue(keyGeneratorLF, value.Name);
            }
        }

        partial void OnSelectedDeviceForPlaybackDataChanged(AudioDevice value)
        {
            if (value != null)
            {
                config?.SetValue(keyDeviceForPlaybackData, value.Name);
            }
        }

        public const string nameSection = "audio";
        public const string keyGeneratorLF = "generator_lf";
        public const string keyDeviceForPlaybackData = "for_playback";

        public void SetConfig(MainConfig mainConfig)
        {
            config = mainConfig.AddSection(nameSection);
            var nameCodec = config?.GetValue(keyGeneratorLF);
            var forPlayer = config?.GetValue(keyDeviceForPlaybackData);

            // Names are compared exactly; if no device matches, the earlier selection stays, and
            // with duplicate names the last match wins.
            foreach( var device in All)
            {
                if (device.Name == nameCodec)
                {
                    SelectedGenerator = device;
                }

                if (device.Name == forPlayer)
                {
                    SelectedDeviceForPlaybackData = device;
                }
            }
        }



        [ObservableProperty]
        private ObservableCollection<AudioDevice> all = new ObservableCollection<AudioDevice>();

        [ObservableProperty]
        private ObservableCollection<TypeSignalGeneratorLf> _typeSignalList = TypeSignalGeneratorLf.All;

        public ManagerAudio()
        {
            All = new ObservableCollection<AudioDevice>();
            UpdateListDevices();
        }

        [RelayCommand]
        private void Update()
        {
            UpdateListDevices();
        }

        public void UpdateListDevices()
        {
            // The list owns its devices, so each one is freed before it is dropped.
            for (int i = 0; i < All.Count; i++)
            {
                All[i].Free();
            }
            All.Clear();

            try
            {
                // Indexing starts at 1, skipping BASS device 0, the "no sound" device.
                for (int n = 1; n < Bass.DeviceCount; n++)
                {
                    AudioDevice audioDevice = new AudioDevice(n);
                    All.Add(audioDevice);
                }
            }
            catch (Exception ex)
            {
                // Only a failed load of the bass library shows a message; any exception returns
                // early, leaving the selections unchanged.
                if (ex.Message.Contains("Unable to load DLL 'bass"))
                {
                    BaseMessages.ShowError($"Не удается загрузить библиотеку DLL 'bass' или одну из ее зависимостей");
                }

                return;
            }


            var nameCodec = config?.GetValue(keyGeneratorLF);
            var forPlayer = config?.GetValue(keyDeviceForPlaybackData);
            // Clearing first keeps no reference to freed devices; the change handlers ignore null,
            // so config is untouched.
            SelectedGenerator   = null;
            SelectedDeviceForPlaybackData   = null;

            foreach ( var device in All)
            {
                if (device.Name == nameCodec)
                {
                    SelectedGenerator = device;
                }

                if (device.Name == forPlayer)
                {
                    SelectedDeviceForPlaybackData = device;
                }
            }

            // When the saved device is gone, selecting the first device also writes its name to
            // config, replacing the saved name.
            if ( SelectedGenerator == null)
            {
                SelectedGenerator = All.Count > 0 ? All[0] : null ;
            }

            if (SelectedDeviceForPlaybackData == null)
            {
                SelectedDeviceForPlaybackData = All.Count > 0 ? All[0] : null;
            }

        }


        #endregion DeviceSelect
    }
}
