using TallaRen.Vesta.VestaSdk.Elements.State;
using TallaRen.Vesta.VestaSdk.Event;
using TallaRen.Vesta.VestaSdk.Messages;

namespace TallaRen.Vesta.VestaSdk;

/// <summary>
/// Poller of the fire-alarm panels on one line (RS-485 port or an Ethernet converter): states,
/// events, the panels' event archive and the operator commands.
/// </summary>
public interface IPanelSdk : IDisposable
{
    /// <summary>
    /// Opens the serial line and starts polling. timeout is how many seconds a request waits for
    /// the panel's data. Returns false when the port cannot be opened.
    /// </summary>
    bool Initialize(string comPort, byte address = 0, ILogger? logger = null, int timeout = 10, bool isAutoReconnect = true);

    /// <summary>
    /// Connects to an Ethernet converter and starts polling (reconnecting when the link drops).
    /// Returns false when the connection is refused.
    /// </summary>
    bool InitializeTcp(string ip, int port, byte address, ILogger? logger = null);

    IAsyncEnumerable<(EEventType, Event.Event)> GetEventStream(CancellationToken token);

    IAsyncEnumerable<(EMessageType, Message)> GetMessageStream(CancellationToken token);

    /// <summary>
    /// Takes the archive records loaded since the last call.
    /// </summary>
    IEnumerable<(EMessageType, Message)> GetArchiveMessages();

    EMonitoringState GetMonitoringState();

    void ResetAll();
    void DisableNotification();
    void SetTime(DateTime dateTime);

    void UpdateNamePanel(int panel);
    void UpdateElementsName(int panel);
    void StopUpdateElementName();
    void StartCollectDeviceType(int panel);
    void StopLoadDeviceType();
    void StartLoadEvent(int panel, int count);
    void StartLoadEvent(int panel, DateTime from);
    void StopLoadEvent();

    void AutoOnZone(int panel, int zone);
    void AutoOffZone(int panel, int zone);
    void DelayedStartZone(int panel, int zone);
    void StartWithoutDelayZone(int panel, int zone);
    void SuspendLaunchZone(int panel, int zone);
    void BlockZone(int panel, int zone);
    void UnblockZone(int panel, int zone);
    void ResetAlarmZone(int panel, int zone);
    void UpdateNameZone(int panel, int zone);

    void BlockDevice(int panel, int device);
    void UnblockDevice(int panel, int device);
    void ResetDevice(int panel, int device);
    void TurnOnDevice(int panel, int device);
    void TurnOffDevice(int panel, int device);
    void UpdateNameDevice(int panel, int device);
    void GetDeviceType(int panel, int device);
    Dictionary<EAnalogType, byte> GetAnalogValue(int panel, int device);
    (byte firmware, byte board) GetFirmwareBoardVersionValue(int panel, int device);

    /// <summary>
    /// Asks each device by serial for its version; a device that does not answer gives 0, 0.
    /// </summary>
    IEnumerable<(uint serial, uint version, uint formatVersion)> GetVersions(IEnumerable<uint> serials);

    byte GetDeviceType(uint serial, CancellationToken token);

    IEnumerable<(uint, byte)> GetDeviceSerials(uint serial, CancellationToken token);

    string? GetAccessKey(uint serial);
}
