/*
 * Backs a button group that runs Start, Stop, Open and Save through replaceable async handlers
 * held in observable properties. Each command awaits its handler, so the view can swap a handler
 * without touching the commands. The constructor's defaults only wait briefly, and the Start and
 * Stop defaults set IsAuto. A null handler makes its command throw when run.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System;
using System.Threading.Tasks;

namespace SyvaRa;

public partial class ButtonsStartStopViewModel : ObservableObject
{
    [ObservableProperty]
    private bool isEnabled = true;

    [ObservableProperty]
    private bool isAuto = false;

    [ObservableProperty]
    private string textStart = "Старт";

    [ObservableProperty]
    private string textStop = "Стоп";

    [ObservableProperty]
    private bool isVisibleButtonsSaveOpen = false;


    /// <summary>
    /// These handlers run behind the commands below. Start shows Stop (IsAuto) while its handler
    /// runs, so a replacement that awaits its whole run can be stopped from the button.
    /// </summary>
    [ObservableProperty] public Func<Task> startAuto;

    [ObservableProperty] public Func<Task> stopAuto;

    [ObservableProperty] public Func<Task> openData;

    [ObservableProperty] public Func<Task> saveData;

    [RelayCommand]
    private async Task Start()
    {
        // IsAuto stays true for the whole await, then drops to false once the handler completes,
        // even after the default StartAuto has set it true itself.
        IsAuto = true;
        await StartAuto();
        IsAuto = false;
    }

    [RelayCommand]
    private async Task Stop()
    {
        // Stop does not touch IsAuto; clearing it is left to the handler, as the default StopAuto
        // does.
        await StopAuto();
    }

    [RelayCommand]
    private async Task Open()
    {
        await OpenData();
    }

    [RelayCommand]
    private async Task Save()
    {
        await SaveData();
    }

    public ButtonsStartStopViewModel()
    {
        StartAuto = new(async () =>
        {
            await Task.Delay(10);
            IsAuto = true;
        });

        StopAuto = new(async () =>
        {
            await Task.Delay(10);
            IsAuto = false;
        });

        OpenData = new(async () =>
        {
            await Task.Delay(10);
        });

        SaveData = new(async () =>
        {
            await Task.Delay(10);
        });
    }
}
