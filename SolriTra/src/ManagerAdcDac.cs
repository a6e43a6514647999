/*
 * Keeps the list of initialized ADC/DAC devices, the selected device and the calibrator settings,
 * and stores per-device microphone and vibration sensitivities in the "adc_dac" config section.
 * DeviceInit adds devices of one type and reapplies stored sensitivities to them. SetConfig
 * attaches the section and applies the values to devices already added, so either call order ends
 * with the values applied. Microphone calibration subscribes a one-shot handler to the selected
 * device's data event. Release writes both sensitivity lists back.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SyvaRa;
using SyvaRa.MessageBox;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace SolriTra;

public partial class ManagerAdcDac : ObservableObject
{
    //--------------------------------------------------------------------------------
    [ObservableProperty]
    private ObservableCollection<AdcDacBase> all;
    /// <summary>
    /// DeviceInit sets this to the first device while it is still null. The calibration handler
    /// acts on whichever device is selected when data arrives.
    /// </summary>
    [ObservableProperty]
    private AdcDacBase selected = null;
    /// <summary>
    /// Turned on once more than one device is present; nothing here turns it back off.
    /// </summary>
    [ObservableProperty]
    private bool isVisibleSelection = false;

    /// <summary>
    /// Calibrator sound level in dB used by microphone calibration. Changes are written to config
    /// only once SetConfig has run.
    /// </summary>
    [ObservableProperty]
    private double levelCalibrator = 94D;
    /// <summary>
    /// Only stored and restored in this class; the calibration math does not use it.
    /// </summary>
    [ObservableProperty]
    private double frequencyCalibrator = 1000D;

    /// <summary>
    /// The null-conditional means changes made before SetConfig are not saved.
    /// </summary>
    partial void OnLevelCalibratorChanged(double value) => config?.SetValue(keyLevelCalibrator, value.ToString());
    partial void OnFrequencyCalibratorChanged(double value) => config?.SetValue(keyFrequencyCalibrator, value.ToString());
    //--------------------------------------------------------------------------------
    public ManagerAdcDac()
    {
        All = new ObservableCollection<AdcDacBase>();
    }
    //--------------------------------------------------------------------------------
    [RelayCommand]
    private void CalibrationMicrophone()
    {
        if (Selected == null) return;

        // Calibration needs a microphone input, so other measure types are rejected with an error
        // message.
        if (Selected.InputTypeMeasure.Type != TypeInputMeasure.Types.Microphone)
        {
            MessageBoxWindow.ShowError("Измените вид измерений на \"Микрофон\"");
            return;
        }

        // The handler removes itself after the first data event, so calibration uses one spectrum.
        Selected.DataGetted += UpdateCalibrationMicrophone;
    }

    private void UpdateCalibrationMicrophone(object? s, DataGettedEventArgs a)
    {
        if (Selected == null) return;

        // Takes the strongest spectral line as the calibrator tone and divides it by the tone's
        // pressure, 20e-6 * 10^(LevelCalibrator/20) Pa. At 94 dB that is about 1.002 Pa, so a
        // largest Spectrum_mkV entry of 50,000 (max = 50) gives a sensitivity of about 49.9.
        double max = Selected.Spectrum_mkV.Max() / 1e3;//V
        double microphonSensitivity = max / (20 * Math.Pow(10, LevelCalibrator / 20) / 1e6);
        Selected.MicrophoneSensitivity = microphonSensitivity;
        
        MessageBoxWindow.ShowInfo("Калибровка микрофона успешно произведена!\nДанные калибровки сохранены");

        // Saves before unsubscribing and writes the sensitivities of all devices, not only the
        // selected one.
        SaveMicrophoneSensitivity();
        Selected.DataGetted -= UpdateCalibrationMicrophone;
    }
    //--------------------------------------------------------------------------------
    public void DeviceInit<T>(bool isSimulated=false) where T : AdcDacBase
    {
        // Simulated mode adds no device of this type.
        if (isSimulated & typeof(T) == typeof(Adlink9527l))
        {
            return;
        }

        if (typeof(T) == typeof(Ni4461)) 
        {
            // Skipped on Linux; devices of this type are only enumerated on other systems.
            if (OperatingSystem.IsLinux())
            {
                return;
            }

            foreach (var device in NI_PCI4461.GetListDevices())
            {
                // Each enumerated device is passed to the T constructor. Activator throws if T has
                // no matching constructor.
                var dev = Activator.CreateInstance(typeof(T), device) as AdcDacBase;
                if (dev != null)
                {
                    // A device is kept only when its simulated flag matches the request and Init
                    // succeeds.
                    if (dev is Ni4461 ni && (ni.IsSimulated == isSimulated) && dev.Init())
                    {
                        All.Add(dev);
                    }
                }
            }
        }
        else
        {
            // Other types need a parameterless constructor and add at most one device per call.
            var dev = Activator.CreateInstance(typeof(T)) as AdcDacBase;
            if (dev == null) return;
            if ((dev != null) && dev.Init())
            {
                All.Add(dev);
            }
        }

        // The first device becomes the selection only if nothing was selected before.
        if ((Selected == null) & (All.Count > 0)) Selected = All[0];

        if (All.Count > 1) IsVisibleSelection = true;

        // Gives newly added devices their saved sensitivities. This does nothing until SetConfig
        // has supplied a section.
        GetValueConfigForAdcDac(keyMicrophoneSensitivity, (adcdac, value) => adcdac.MicrophoneSensitivity = value);
        GetValueConfigForAdcDac(keyVibrationSensorSensitivity, (adcdac, value) => adcdac.VibrationSensorSensitivity = value);
    }
    //--------------------------------------------------------------------------------
    private const string nameSection = "adc_dac";
    private const string keyMicrophoneSensitivity = "microphone_sensitivity";
    private const string keyVibrationSensorSensitivity = "vibration_sensorSensitivity";
    private const string keyFrequencyCalibrator = "frequency_calibrator";
    private const string keyLevelCalibrator = "level_calibrator";
    private SectionMainConfig? config;

    private void SaveMicrophoneSensitivity()
    {
        var str = "";
        foreach (var adcdac in All)
        {
            // Stored format is name:value entries, each ended by ';', for example
            // "DevA:49.9;DevB:50;". The number is formatted with the current culture.
            var line = $"{adcdac.Name}:{adcdac.MicrophoneSensitivity}";
            str = str + line + ";";
        }
        config?.SetValue(keyMicrophoneSensitivity, str);
    }
    private void SaveVibrationSensorSensitivity()
    {
        var str = "";
        foreach (var adcdac in All)
        {
            var line = $"{adcdac.Name}:{adcdac.VibrationSensorSensitivity}";
            str = str + line + ";";
        }
        config?.SetValue(keyVibrationSensorSensitivity, str);
    }

    /// <summary>
    /// Parses the name:value list written by the save methods and calls setValue for every device
    /// whose Name matches. The trailing empty entry and entries without exactly one ':' are
    /// skipped, and values that fail to parse are ignored. The return value is always null.
    /// </summary>
    private double? GetValueConfigForAdcDac(string key, Action<AdcDacBase, double> setValue)
    {
        var values = config?.GetValue(key);
        if (values != null)
        {
            var list = values.Split(";");
            foreach (var line in list)
            {
                var split = line.Split(":");
                if (split.Length == 2)
                {
                    var name = split[0];
                    if (Tools.ValueToDouble(split[1], out double value))
                    {
                        foreach (var adcdac in All)
                        {
                            if(adcdac.Name == name) setValue(adcdac, value);
                        }
                    }
                }
            }
        }
        return null;
    }


    public void SetConfig(MainConfig mainConfig)
    {
        // Every later read and save goes through this section, so values are neither loaded nor
        // stored before this call.
        config = mainConfig.AddSection(nameSection);

        string? microphone_sensitivity = config?.GetValue(keyMicrophoneSensitivity);
        GetValueConfigForAdcDac(keyMicrophoneSensitivity, (adcdac, value) => adcdac.MicrophoneSensitivity = value);
        GetValueConfigForAdcDac(keyVibrationSensorSensitivity, (adcdac, value) => adcdac.VibrationSensorSensitivity = value);

        if (microphone_sensitivity != null)
        {
            var list = microphone_sensitivity.Split(";");
            foreach (var line in list)
            {
                var split = line.Split(":");
                if (split.Length == 2)
                {
                    var name = split[0];
                    if(Tools.ValueToDouble(split[0], out double sens_mkB_Pa))
                    {
                        foreach (var adcdac in All)
                        {
                            if(adcdac.Name == name) adcdac.MicrophoneSensitivity = sens_mkB_Pa;
                        }
                    }
                }
            }
        }
         
        // Assigning these properties runs the change handlers, which write the same values back to
        // config.
        if(Tools.ValueToDouble(config?.GetValue(keyFrequencyCalibrator), out double frequencyCalibratorOut)) FrequencyCalibrator = frequencyCalibratorOut;
        if(Tools.ValueToDouble(config?.GetValue(keyLevelCalibrator), out double levelCalibratorOut)) LevelCalibrator = levelCalibratorOut;
    }

    /// <summary>
    /// Writes the current sensitivities of all listed devices. Nothing is saved if SetConfig was
    /// never called.
    /// </summary>
    public void Release()
    {
        SaveMicrophoneSensitivity();
        SaveVibrationSensorSensitivity();
    }
}
