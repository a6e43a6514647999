/*
 * Byte codes for panel protocol commands. Most queries pair a Get code with its reply, such as
 * GetZoneText (10) and ZoneText (11). Codes 13, 18–20 and 27 have no member.
 */
namespace TallaRen.Vesta.VestaSdk.Elements
{
    internal enum ECommand : byte
    {
        NewDeviceState = 1,
        DeviceState = 2,
        NewZoneState = 3,
        ZoneState = 4,
        PanelState = 5,
        GetZoneState = 6,
        GetDeviceState = 7,
        GetDeviceText = 8,
        DeviceText = 9,
        GetZoneText = 10,
        ZoneText = 11,
        PanelCommand = 12,
        PanelMessage = 14,
        GetPanelInfo = 15,
        PanelInfo = 16,
        FirstPackage = 17,
        PanelConfig = 21,
        GetEvent = 22,
        Event = 23,
        SetTime = 24,
        AnalogValue = 25,
        GetAnalogValue = 26,
        GetPanelText = 28,
        PanelText = 29,
        GetDeviceFirmware = 30,
        DeviceFirmware = 31,
        /// <summary>
        /// These have no explicit value, so they follow DeviceFirmware as 32, 33 and 34.
        /// </summary>
        GetUnknownDeviceInfo,
        GetDeviceType,
        DeviceType,
    }
}
