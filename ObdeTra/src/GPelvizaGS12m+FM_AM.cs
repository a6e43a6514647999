/*
 * Drives a signal generator's modulation settings from bound properties, where each change of
 * type, enable, rate, depth or deviation reruns UpdateParameters. That method first asks for the
 * DAC to be switched off and turns off both FM and AM on the device. If modulation and output are
 * both enabled, it then configures either the device's internal FM or AM fed externally by the
 * DAC. DAC settings go out through the static UpdateDac event, and subscribers answer by setting
 * IsTurn on the shared UpdateDacArgs object.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using SyvaRa.MessageBox;

namespace ObdeTra;

public partial class GPelvizaGS12mModulations : GeneratorBaseViewModel
{
    /// <summary>
    /// Offers four modulation choices; sine or square shape is picked by the entry's Type in
    /// UpdateParameters.
    /// </summary>
    [ObservableProperty] private ObservableCollection<TypeModulation> _typeModulationList =
        [TypeModulation.AM, TypeModulation.AMn, TypeModulation.FM, TypeModulation.FMn];

    [ObservableProperty] private TypeModulation _typeModulation = TypeModulation.AM;

    [ObservableProperty] private bool enableModulation;
    [ObservableProperty] private double frequencyModulation = 1000;
    [ObservableProperty] private double depthModulation = 100;
    [ObservableProperty] private double depthModulationMinimum;
    [ObservableProperty] private double depthModulationMaximum = 100;
    /// <summary>
    /// This flag and IsAvailableDeviationModulation are set opposite each other by
    /// OnTypeModulationChanged.
    /// </summary>
    [ObservableProperty] private bool isAvailableDepthModulation = true;


    [ObservableProperty] private double deviationModulation = 20000;
    [ObservableProperty] private double indexFM = 1;
    [ObservableProperty] private bool isAvailableDeviationModulation;

    private async Task ShowMessageErrorDac()
    {
        await MessageBoxWindow.ShowError("Не удалось включить ЦАП для формирования модулирующего сигнала");
    }

    public GPelvizaGS12mModulations(PelvizaGS12mModulations pelvizaGS12)
        : base(pelvizaGS12)
    {
        FrequencyMinimum = 0;
        FrequencyMaximum = 12e9;
        Frequency = 1e8;
        LevelMinimum = 13;
        LevelMaximum = 25;
        Level = 15;
        Name = "Парнас ГС-12m (с модуляцией)";
    }

    public override async void UpdateEnable(bool value)
    {
        await UpdateParameters();
        base.UpdateEnable(value);
    }


    /// <summary>
    /// The event is static, so subscribers get requests from every instance, and they must fill
    /// IsTurn before Invoke returns because it is read right after.
    /// </summary>
    public static event EventHandler<UpdateDacArgs>? UpdateDac;

    public async Task UpdateParameters()
    {
        // The first request has amplitude 0, offset 0 and is disabled, so the DAC stays off on
        // every path except AM.
        var updateDacArgs = new UpdateDacArgs(FrequencyModulation, 0, 0, false);
        UpdateDac?.Invoke(this, updateDacArgs);
        // Both states are turned off first, so at most one modulation type is active after the
        // update.
        ComDevice.SetParameters("FM:STATe", false, "1", "0");
        ComDevice.SetParameters("AM:STATe", false, "1", "0");
        if (EnableModulation && Enable && TypeModulation is not null)
        {
            if (TypeModulation.Type is TypeModulation.Types.FM or TypeModulation.Types.FMn)
            {
                if (TypeModulation.Type == TypeModulation.Types.FM)
                    ComDevice.SetParameters("FM:INTernal:shape", "sin");
                else if (TypeModulation.Type == TypeModulation.Types.FMn)
                    ComDevice.SetParameters("FM:INTernal:shape", "squ");
                ComDevice.SetParameters("FM:DEViation", DeviationModulation, "");
                ComDevice.SetParameters("FM:INTernal:FREQuency", FrequencyModulation, "");
                ComDevice.SetParameters("FM:STATe", true, "1", "0");
            }
            else
            {
                ComDevice.SetParameters("AM:SOURce", "EXT");


                if (TypeModulation.Type == TypeModulation.Types.AM)
                    updateDacArgs.IsSin = true;
                else if (TypeModulation.Type == TypeModulation.Types.AMn)
                    updateDacArgs.IsSin = false;
                updateDacArgs.Frequency = FrequencyModulation;
                // Depth is a percentage: 100 gives amplitude 0.45 and offset 1.05, so the wave
                // spans 0.6 to 1.5; at 50 it is 0.225 and 0.825.
                updateDacArgs.Amplitude = 0.9 / 2 * (DepthModulation / 100);
                updateDacArgs.Offset = updateDacArgs.Amplitude + 0.3 * 2;
                // This is always true here, because the enclosing branch already requires both
                // flags.
                updateDacArgs.Enable = EnableModulation && Enable;
                updateDacArgs.Channel = 0;
                UpdateDac?.Invoke(this, updateDacArgs);


                // IsTurn starts false, so with no subscriber the error is shown. Clearing
                // EnableModulation then fires OnEnableModulationChanged, which reruns the update
                // with everything off.
                if (!updateDacArgs.IsTurn && EnableModulation && Enable)
                {
                    await ShowMessageErrorDac();
                    EnableModulation = false;
                    return;
                }

                ComDevice.SetParameters("AM:STATe", true, "1", "0");
            }
        }
    }

    async partial void OnTypeModulationChanged(TypeModulation value)
    {
        // A null value matches no case and leaves both flags as they were. The update that follows
        // skips configuration because of its null check.
        switch (value?.Type)
        {
            case TypeModulation.Types.AM:
            case TypeModulation.Types.AMn:
                IsAvailableDepthModulation = true;
                IsAvailableDeviationModulation = false;
                break;
            case TypeModulation.Types.FM:
            case TypeModulation.Types.FMn:
                IsAvailableDepthModulation = false;
                IsAvailableDeviationModulation = true;
                break;
        }

        await UpdateParameters();
    }

    async partial void OnEnableModulationChanged(bool value)
    {
        await UpdateParameters();
    }


    async partial void OnFrequencyModulationChanged(double value)
    {
        await UpdateParameters();
    }

    async partial void OnDepthModulationChanged(double value)
    {
        await UpdateParameters();
    }


    async partial void OnDeviationModulationChanged(double value)
    {
        await UpdateParameters();
    }
}

/// <summary>
/// Carries one DAC request. IsTurn is the only field subscribers are expected to write back.
/// </summary>
public class UpdateDacArgs(double frequency, double amplitude, double offset, bool enable)
{
    public double Frequency = frequency;
    public double Amplitude = amplitude;
    public double Offset = offset;
    public bool Enable = enable;
    public bool IsTurn;
    public bool IsSin = true;
    public int Channel;
}
