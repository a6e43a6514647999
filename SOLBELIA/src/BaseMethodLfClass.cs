/*
 * Base view model for measurement modes: holds the ADC/DAC, audio and switch managers, an enabled
 * flag, dock column widths, overridable loop start and stop hooks, and a Reset that idles the
 * selected devices.
 */
using Avalonia.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using SolriTra;
using PelriLix;
using ObdeTra;
using System.Threading.Tasks;

namespace SOLBELIA
{
    public abstract partial class BaseMethodLf : ObservableObject
    {
        [ObservableProperty] public ManagerAdcDac _ManagerAdcDac = null!;
        [ObservableProperty] public ManagerAudio _ManagerAudio = null!;
        [ObservableProperty] public ManagerSwitches _ManagerSwitches = null!;
        [ObservableProperty] private bool isEnabledAll;

        /// <summary>
        /// Star sizing gives the center six of eight shares, e.g. 800 px splits into 100, 600 and
        /// 100.
        /// </summary>
        public GridLength DockWidthLeft => GridLength.Parse("*");
        public GridLength DockWidthRight => GridLength.Parse("*");
        public GridLength DockWidthCenter => GridLength.Parse("6*");

        public virtual async Task StartLoopAsync()
        {
            await Task.Delay(10);
        }
        public virtual async Task StopLoopAsync()
        {
            await Task.Delay(10);
        }

        public virtual void Reset()
        {
            // Each guard ends the whole reset, so without an ADC the generator and playback device
            // are left untouched.
            if (ManagerAdcDac?.Selected is null)
            {
                return;
            }

            ManagerAdcDac.Selected.Reset();

            if (ManagerAudio?.SelectedGenerator is null)
            {
                return;
            }
            ManagerAudio.SelectedGenerator.Enable = false;
            ManagerAudio.SelectedGenerator.Frequency = 1025;

            if (ManagerAudio?.SelectedDeviceForPlaybackData is null)
            {
                return;
            }
            ManagerAudio.SelectedDeviceForPlaybackData.Enable = false;
        }
    }
}
