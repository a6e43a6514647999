using Avalonia.Media;
using TallaRen.Vesta.VestaSdk;
using TallaRen.Vesta.Common.UI.Services.Interfaces;

namespace TallaRen.Vesta.Monitoring.Service.Interfaces
{
    /// <summary>
    /// Interface for panel command turn on/turn off
    /// </summary>
    internal interface ITurnToggle
    {
        /// <summary>
        /// Text and glyph are exposed for switching on only; there is no matching pair for
        /// switching off.
        /// </summary>
        string TurnOnText { get; }

        IImage TurnOnGlyph { get; }

        /// <summary>
        /// TurnOff takes only the SDK, while TurnOn is also handed the splash screen service.
        /// </summary>
        void TurnOff(IPanelSdk sdk);

        void TurnOn(IPanelSdk sdk, ISplashScreenService screenService);

        bool CanTurnOn();

        bool CanTurnOff();
    }

    /// <summary>
    /// Interface for panel command autoOn/autoOff
    /// </summary>
    internal interface IAutoToggle
    {
        void AutoOn(IPanelSdk sdk);

        void AutoOff(IPanelSdk sdk);

        bool CanAutoOff();

        bool CanAutoOn();
    }

    /// <summary>
    /// Interface for panel command block
    /// </summary>
    internal interface IBlockToggle
    {
        void Block(IPanelSdk sdk);

        void Unblock(IPanelSdk sdk);

        bool CanBlock();

        bool CanUnblock();
    }

    /// <summary>
    /// Interface for panel command StartFireZone
    /// </summary>
    internal interface IStartFireZone
    {
        void StartFireZone(IPanelSdk sdk);

        bool CanStartFireZone();
    }

    /// <summary>
    /// Interface for panel command DelayedStart/SuspendLaunch
    /// </summary>
    internal interface IDelayedStartToggle
    {
        /// <summary>
        /// Delayed start and suspended launch share one interface, yet each has its own Can check.
        /// </summary>
        void DelayedStart(IPanelSdk sdk);

        bool CanDelayedStart();

        void SuspendLaunch(IPanelSdk sdk);

        bool CanSuspendLaunch();
    }

    /// <summary>
    /// Interface for panel command StartWithoutDelay
    /// </summary>
    internal interface IStartWithoutDelay
    {
        void StartWithoutDelay(IPanelSdk sdk);

        bool CanStartWithoutDelay();
    }

    /// <summary>
    /// Interface for panel command SetTime
    /// </summary>
    internal interface ISetTime
    {
        /// <summary>
        /// SetTime, Reset and the commands after them have no Can check, so nothing in this
        /// contract gates them.
        /// </summary>
        void SetTime(IPanelSdk sdk);
    }

    /// <summary>
    /// Interface for panel command Reset
    /// </summary>
    internal interface IReset
    {
        void Reset(IPanelSdk sdk);
    }

    /// <summary>
    /// Interface for panel command DisableNotification
    /// </summary>
    internal interface IDisableNotification
    {
        void DisableNotification(IPanelSdk sdk);
    }

    /// <summary>
    /// Interface for panel command GetVersion
    /// </summary>
    internal interface IGetVersion
    {
        /// <summary>
        /// Like TurnOn, the version request receives the splash screen service as well as the SDK.
        /// </summary>
        void GetVersion(IPanelSdk sdk, ISplashScreenService splashScreenService);
    }

    /// <summary>
    /// Interface for panel command GetDeviceType
    /// </summary>
    internal interface IGetDeviceType
    {
        void GetDeviceType(IPanelSdk sdk);
    }

    /// <summary>
    /// Interface for panel command UpdateName
    /// </summary>
    internal interface IUpdateName
    {
        void UpdateName(IPanelSdk sdk);
    }

    /// <summary>
    /// Interface for panel command GetAnalogSignal
    /// </summary>
    internal interface IGetAnalogSignal
    {
        void GetAnalogSignal(IPanelSdk sdk, ISplashScreenService splashScreenService);

        /// <summary>
        /// Visibility is queried apart from CanGetAnalogSignal, so the command may be shown yet
        /// unavailable.
        /// </summary>
        bool VisibleGetAnalogSignal();

        bool CanGetAnalogSignal();
    }
}
