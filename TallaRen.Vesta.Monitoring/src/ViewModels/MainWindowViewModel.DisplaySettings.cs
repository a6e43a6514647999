/*
 * Holds the window's display settings as observable flags, whose public properties and change
 * hooks are generated by the CommunityToolkit source generator, plus the hooks that react to them.
 * A theme change is passed straight to the running Avalonia application. A monitoring-state change
 * picks a status indicator and status text from state flags, then sets three mode flags by exact
 * state match. Toggling any of the four message-type filters refreshes both event grids.
 */
using Avalonia;
using Avalonia.Styling;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.VestaSdk.Elements.State;
using CommunityToolkit.Mvvm.ComponentModel;

namespace TallaRen.Vesta.Monitoring.ViewModels
{
    /// <summary>
    /// Главная модель представлений окна программы. 
    /// </summary>
    internal sealed partial class MainWindowViewModel : ViewModelBase
    {
        #region Общие данные

        /// <summary>
        /// Признак показа доп. параметров.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(HideElementGlyph))]
        [NotifyPropertyChangedFor(nameof(HideElementContent))]
        private bool hideElement = true;
        /// <summary>
        /// Признак включения режима обновления имени.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(UpdateNameText))]
        [NotifyPropertyChangedFor(nameof(UpdateGlyph))]
        private bool isUpdateName;
        /// <summary>
        /// Статус сборки логов.
        /// </summary>
        [ObservableProperty]
        private bool isCollectLogs;

        #endregion

        #region Отображать ошибки, предупрежжения, информация, сообщения

        /// <summary>
        /// Признак отображения ошибок.
        /// </summary>
        [ObservableProperty]
        private bool showError = true;

        /// <summary>
        /// Признак отображения предупреждений.
        /// </summary>
        [ObservableProperty]
        private bool showWarning = true;

        /// <summary>
        /// Признак отображения информационных сообщений.
        /// </summary>
        [ObservableProperty]
        private bool showInfo = true;

        /// <summary>
        /// Признак отображения команд от прибора.
        /// </summary>
        [ObservableProperty]
        private bool showCommand = false;

        #endregion

        #region Хранение событий

        /// <summary>
        /// Признак сбора событий.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(CollectEventContent))]
        [NotifyPropertyChangedFor(nameof(CollectEventsGlyph))]
        [NotifyCanExecuteChangedFor(nameof(CollectEventsCommand))]
        private bool isCollectEvent = false;

        /// <summary>
        /// True only while the state is exactly RuntimeCalibration; each change also notifies
        /// VisibleCollectDeviceType and re-evaluates whether CollectDeviceTypeCommand can execute.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(VisibleCollectDeviceType))]
        [NotifyCanExecuteChangedFor(nameof(CollectDeviceTypeCommand))]
        private bool isCollectDeviceType;

        #endregion

        #region Методы изменения параметров

        partial void OnSelectedThemeVariantChanged(ThemeVariant value)
        {
            // The null-forgiving operator only silences the compiler, so this needs a running
            // Avalonia application and throws if Current is null.
            Application.Current!.RequestedThemeVariant = value;
        }

        partial void OnStateChanged(EMonitoringState value)
        {
            // HasFlag is true only when every bit of the mask is set, and the branches are tried
            // in order, so a value matching both masks shows the not-connected status. If no
            // branch matches, the previous status and text stay as they were.
            if (value.HasFlag(EMonitoringState.BlockingEventsESPMask))
            {
                MonitoringStatus = NoConnectStatus;
                MonitoringStatusText = ResManager.NotConnectState;
            }
            else if (value.HasFlag(EMonitoringState.BlockingEventsAbsenceConnectionMask))
            {
                MonitoringStatus = InitConnectStatus;
                MonitoringStatusText = ResManager.InitState;
            }
            else if (value.HasFlag(EMonitoringState.MeasuringEnabled))
            {
                MonitoringStatus = ConnectStatus;
                MonitoringStatusText = ResManager.OkZoneState;

            }

            // Equality rather than HasFlag is used, so AlarmCleaning combined with any other bit
            // gives false; each assignment also raises the dependent property and command
            // notifications.
            IsCollectEvent = value == EMonitoringState.AlarmCleaning;

            IsUpdateName = value == EMonitoringState.UpdateCurrentCalibration;

            IsCollectDeviceType = value == EMonitoringState.RuntimeCalibration;
        }

        #endregion

        #region Фильрация событий ошибок, предупреждений, информации. Команд

        /// <summary>
        /// Both the current and the archive event grids are refreshed, so neither shows rows under
        /// the old filter setting.
        /// </summary>
        partial void OnShowErrorChanged(bool value)
        {
            GridUpdateServiceEvents.RefreshData();
            GridUpdateServiceArchiveEvents.RefreshData();
        }

        partial void OnShowWarningChanged(bool value)
        {
            GridUpdateServiceEvents.RefreshData();
            GridUpdateServiceArchiveEvents.RefreshData();
        }

        partial void OnShowInfoChanged(bool value)
        {
            GridUpdateServiceEvents.RefreshData();
            GridUpdateServiceArchiveEvents.RefreshData();
        }

        /// <summary>
        /// Same refresh as the other filters; commands start hidden because showCommand defaults to
        /// false.
        /// </summary>
        partial void OnShowCommandChanged(bool value)
        {
            GridUpdateServiceEvents.RefreshData();
            GridUpdateServiceArchiveEvents.RefreshData();
        }

        #endregion
    }
}
