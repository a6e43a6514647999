/*
 * Builds the key name for a key type from a key number and the device type. For example,
 * StartSection with num 2 gives "start2" on most devices but "key_start" on DCWF.
 */
using System;

namespace TallaRen.Vesta.Common.Enums.Converter;

public static class EKeyTypeConverter
{
    /// <summary>
    /// num is used only by None, ResetSection and the four section keys on devices other than DCWF.
    /// Reset and Test always give fixed names. An undefined type throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static string GetTypeString(EKeyType type, int num, EDeviceType deviceType)
    {
        return type switch
        {
            EKeyType.None => $"key_{num}",
            EKeyType.Reset => "key_reset",
            EKeyType.Test => "key_test",
            EKeyType.ResetSection => $"reset{num}",
            EKeyType.StartSection => deviceType == EDeviceType.DCWF ? "key_start" : $"start{num}",
            EKeyType.StopSection => deviceType == EDeviceType.DCWF ? "key_stop" : $"stop{num}",
            EKeyType.AutoOffSection => deviceType == EDeviceType.DCWF ? "key_auto_off" : $"autoOff{num}",
            EKeyType.AutoOnSection => deviceType == EDeviceType.DCWF ? "key_auto_on" : $"autoOn{num}",
            _ => throw new ArgumentOutOfRangeException()
        };
    }
}
